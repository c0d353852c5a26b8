// The start: plays Unity's part. It builds and loads the "default" scene, runs frames of 1/60 s and
// reads one command a line from standard input (see README). Clips and sprites are blank placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using XInputDotNetPure;

public static class Program
{
    /// <summary>
    /// Length of one simulated frame. A wait turns seconds into a count of these, so "wait 0.5"
    /// runs Math.Round(0.5 / (1/60)) = 30 steps, and "wait 0.005" rounds to 0 and runs none.
    /// </summary>
    public const float Frame = 1 / 60f;
    /// <summary>
    /// Set when Application.Quit raises quitting. Once it is true, Main stops reading input and a
    /// wait in progress stops stepping.
    /// </summary>
    public static bool quit;
    /// <summary>What each menu control does when clicked, wired as the scene's buttons are.</summary>
    static readonly Dictionary<string, Action<string>> clicks = new Dictionary<string, Action<string>>();

    /// <summary>
    /// Runs before Main, so the "default" builder is registered when Load asks for it. LoadScene
    /// indexes the builders table directly, so a name with no builder would throw
    /// KeyNotFoundException.
    /// </summary>
    static Program()
    {
        SceneManager.builders["default"] = BuildDefault;
        Application.quitting += () => quit = true;
    }

    public static void Main()
    {
        Load();
        string line;
        // Reads until quit is set or input ends (ReadLine gives null). Successful commands return
        // "" and print nothing.
        while (!quit && (line = Console.ReadLine()) != null)
        {
            string said = Do(line);
            if (said != "") Console.WriteLine(said);
        }
    }

    /// <summary>
    /// LoadScene empties the scene and runs BuildDefault. The single step after it calls Start on
    /// the enabled behaviours of active objects, so the first command meets a started scene.
    /// </summary>
    public static void Load()
    {
        SceneManager.LoadScene("default");
        Engine.Step(Frame);
    }

    /// <summary>Carries out one command; returns what to print, "" when all went well.</summary>
    public static string Do(string line)
    {
        // Runs of spaces count as one, so "  wait   1 " gives ["wait", "1"]. A blank line gives no
        // words and falls to the empty case.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w.Length == 0 ? "" : w[0])
            {
                case "":
                    return "";
                case "wait":
                    for (int i = (int)Math.Round(Number(w[1]) / Frame); i > 0 && !quit; i--) Engine.Step(Frame);
                    return "";
                case "hold":
                case "release":
                    Input.SetButton(w[1], w[0] == "hold");
                    return "";
                case "axis":
                    Input.SetAxis(w[1], Number(w[2]));
                    return "";
                case "click":
                    // A click needs both an active object of that name and a registered handler,
                    // so hidden controls are refused. The optional third word is the handler's
                    // value, null when missing, and one frame then runs so the result can be seen
                    // with show.
                    if (GameObject.Find(w[1]) == null || !clicks.ContainsKey(w[1])) return "no active control: " + w[1];
                    clicks[w[1]](w.Length > 2 ? w[2] : null);
                    Engine.Step(Frame);
                    return "";
                case "touch":
                case "part":
                case "near":
                case "far":
                    // The verb picks the message: touch gives OnCollisionEnter, part
                    // OnCollisionExit, near OnTriggerEnter and far OnTriggerExit. Both objects
                    // receive it, a first, each seeing the other: as its Collider for triggers, or
                    // as a Collision built from it.
                    GameObject a = GameObject.Find(w[1]), b = GameObject.Find(w[2]);
                    if (a == null || b == null) return "no active object: " + (a == null ? w[1] : w[2]);
                    bool trigger = w[0] == "near" || w[0] == "far";
                    string message = (trigger ? "OnTrigger" : "OnCollision") + (w[0] == "touch" || w[0] == "near" ? "Enter" : "Exit");
                    Engine.Send(a, message, trigger ? (object)b.GetComponent<Collider>() : new Collision(b));
                    Engine.Send(b, message, trigger ? (object)a.GetComponent<Collider>() : new Collision(a));
                    return "";
                case "show":
                    return Show();
            }
            return "unknown command: " + line;
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentNullException)
        {
            return "cannot read: " + line;
        }
    }

    static float Number(string s)
    {
        // Invariant culture, so "0.5" reads as one half whatever the machine's locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// One line per active object in scene order, then a pads line, a settings line and a screen
    /// line. Each object line adds only the parts that object has.
    /// </summary>
    static string Show()
    {
        var s = new StringBuilder();
        foreach (GameObject g in Engine.Active())
        {
            s.Append(g.name).Append(' ').Append(g.transform.position);
            // The w of a unit quaternion is the cosine of half the turn. So w below 0.9999 means a
            // turn of more than about 1.6 degrees, and smaller turns print no facing.
            if (g.transform.rotation.w < 0.9999f) s.Append(" facing ").Append(g.transform.forward);
            TextMesh mesh = g.GetComponent<TextMesh>();
            MeshRenderer renderer = g.GetComponent<MeshRenderer>();
            // A TextMesh whose MeshRenderer is disabled shows as "text hidden" instead of its
            // text; the TimeKeeper is built that way.
            if (mesh != null) s.Append(renderer != null && !renderer.enabled ? " text hidden" : " text \"" + mesh.text + "\"");
            Text text = g.GetComponent<Text>();
            if (text != null) s.Append(" text \"").Append(text.text).Append('"');
            SpriteRenderer sprite = g.GetComponent<SpriteRenderer>();
            if (sprite != null) s.Append(" sprite ").Append(sprite.sprite == null ? "none" : sprite.sprite.name).Append(sprite.flipX ? " flipped" : "").Append(" colour ").Append(sprite.color);
            AudioSource audio = g.GetComponent<AudioSource>();
            if (audio != null && audio.isPlaying) s.Append(" playing ").Append(audio.clip.name).Append(" volume ").Append(audio.volume);
            Rigidbody body = g.GetComponent<Rigidbody>();
            if (body != null) s.Append(" velocity ").Append(body.velocity);
            Dropdown dropdown = g.GetComponent<Dropdown>();
            if (dropdown != null) s.Append(" options ").Append(string.Join(",", dropdown.options.Select(o => o.text))).Append(" chosen ").Append(dropdown.value);
            s.AppendLine();
        }
        s.Append("pads:");
        // Four player indices, each followed by its left and right motor values as left/right.
        for (int i = 0; i < 4; i++) s.Append(' ').Append((PlayerIndex)i).Append(' ').Append(GamePad.leftMotor[i]).Append('/').Append(GamePad.rightMotor[i]);
        s.AppendLine().AppendFormat("settings: music {0} fx {1} ui {2} quality {3} resolution {4} fullscreen {5}", Settings.musicVolume, Settings.fxVolume, Settings.uiVolume, Settings.graphicQuality, Settings.resolution, Settings.fullscreen);
        s.AppendLine().AppendFormat("screen: {0}x{1} {2}", Screen.width, Screen.height, Screen.fullScreen ? "fullscreen" : "windowed");
        return s.ToString();
    }

    /// <summary>
    /// The parent is set before localPosition because SetParent keeps the world position. Assigning
    /// localPosition afterwards makes x, y, z relative to the parent, or world values when the
    /// parent is null.
    /// </summary>
    static GameObject Make(string name, float x, float y, float z, GameObject parent = null, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.SetParent(parent == null ? null : parent.transform);
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    /// <summary>
    /// Find, Active and Step skip an inactive object and everything under it. So a click on it
    /// answers "no active control" until it is activated.
    /// </summary>
    static GameObject Hidden(string name, GameObject parent)
    {
        GameObject g = Make(name, 0, 0, 0, parent);
        g.SetActive(false);
        return g;
    }

    static AudioClip[] Clips(string name, int count)
    {
        // Names count from 1 and each clip lasts 2 seconds: Clips("Jump", 2) gives Jump1 and
        // Jump2.
        return Enumerable.Range(1, count).Select(i => new AudioClip(name + i, 2)).ToArray();
    }

    static GameObject Item(string name)
    {
        GameObject g = Make(name, 2, 0.5f, 2, null, "Item");
        g.AddComponent<Rigidbody>();
        g.AddComponent<Collider>();
        g.AddComponent<ItemManager>();
        return g;
    }

    static GameObject Player(string name, PlayerTypes type)
    {
        GameObject p = Make(name, 0, 0, 0, null, "Player");
        p.AddComponent<Rigidbody>();
        p.AddComponent<Collider>();
        p.AddComponent<AudioSource>();
        PlayerMovment move = p.AddComponent<PlayerMovment>();
        move.player = type;
        move.leftLeg = Make("LeftLeg", -0.3f, 0, 0, p);
        move.rightLeg = Make("RightLeg", 0.3f, 0, 0, p);
        move.jumpSounds = Clips("Jump", 2);
        PlayerItemManager items = p.AddComponent<PlayerItemManager>();
        items.hand = Make("Hand", 0.5f, 1, 0.5f, p);
        items.hitSounds = Clips("Hit", 2);
        p.AddComponent<PlayerScore>();
        GameObject ui = Make("UI", 0, 2.5f, 0, p);
        ui.AddComponent<SpriteRenderer>();
        ui.AddComponent<AudioSource>().clip = new AudioClip("Correct", 1);
        DanceInstructions dance = ui.AddComponent<DanceInstructions>();
        dance.player = p;
        dance.imageDisplayer = Make("Pose", 0, 0.5f, 0, ui);
        dance.imageDisplayer.AddComponent<SpriteRenderer>();
        dance.text = Make("Countdown", 0, 0, 0, ui);
        dance.text.AddComponent<TextMesh>();
        dance.armUp = new Sprite { name = "ArmUp" };
        dance.armLeft = new Sprite { name = "ArmLeft" };
        dance.bothArmUp = new Sprite { name = "BothArmUp" };
        dance.headLeft = new Sprite { name = "HeadLeft" };
        // Prefab takes the player and all its children out of the scene, so Find and show do not
        // see it. A copy made by Instantiate gets fields such as leftLeg and hand pointed at the
        // copy's own children.
        return Engine.Prefab(p);
    }

    static void BuildDefault()
    {
        // Each load reruns this builder, so the table is emptied first and then holds only
        // handlers bound to the components built here.
        clicks.Clear();
        GameObject camera = Make("Main Camera", 0, 10, -10, null, "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<UnityStandardAssets.ImageEffects.Blur>();
        MainMenu menu = camera.AddComponent<MainMenu>();
        menu.player0 = Player("Player1", PlayerTypes.Player1);
        menu.player1 = Player("Player2", PlayerTypes.Player2);
        menu.mainMenu = Make("Menu", 0, 0, 0);
        foreach (string c in new[] { "SinglePlayer", "Multiplayer", "Quit" }) Make(c, 0, 0, 0, menu.mainMenu);
        clicks["SinglePlayer"] = v => menu.LoadSinglePlayer();
        clicks["Multiplayer"] = v => menu.LoadMultiplayer();
        clicks["Quit"] = v => menu.QuitGame();

        GameObject resolutionControl = Make("Resolution", 0, 0, 0, menu.mainMenu);
        Dropdown dropdown = resolutionControl.AddComponent<Dropdown>();
        Resolution resolution = resolutionControl.AddComponent<Resolution>();
        // The value must be an option index from 0 to the option count less one. Anything else is
        // thrown as FormatException, so Do answers "cannot read"; with no options every value is
        // refused.
        clicks["Resolution"] = v =>
        {
            int value = int.Parse(v);
            if (value < 0 || value >= dropdown.options.Count) throw new FormatException();
            dropdown.value = value;
            resolution.ChangeResolution(value);
        };
        Fullscreen fullscreen = Make("Fullscreen", 0, 0, 0, menu.mainMenu).AddComponent<Fullscreen>();
        clicks["Fullscreen"] = v => fullscreen.ChangeFullscreen(bool.Parse(v));
        string[] sliders = { "FxVolume", "MusicVolume", "UiVolume", "Quality" };
        // The loop index becomes variableToChange: FxVolume 0, MusicVolume 1, UiVolume 2, Quality
        // 3. ui and slider are declared inside the loop, so each handler keeps its own pair and
        // sets the UI value before calling ChangedValue.
        for (int i = 0; i < sliders.Length; i++)
        {
            GameObject control = Make(sliders[i], 0, 0, 0, menu.mainMenu);
            UnityEngine.UI.Slider ui = control.AddComponent<UnityEngine.UI.Slider>();
            Slider slider = control.AddComponent<Slider>();
            slider.variableToChange = i;
            clicks[sliders[i]] = v =>
            {
                ui.value = Number(v);
                slider.ChangedValue();
            };
        }

        menu.tutorial = Make("Tutorial", 0, 3, -5);
        Tutorial tutorial = menu.tutorial.AddComponent<Tutorial>();
        // Disabled, so Step neither starts nor updates it, and its three hints are built inactive.
        tutorial.enabled = false;
        tutorial.LB = Hidden("LB", menu.tutorial);
        tutorial.RB = Hidden("RB", menu.tutorial);
        tutorial.Analog = Hidden("Analog", menu.tutorial);

        Make("P0_Spawn", -3, 0, 0);
        Make("P1_Spawn", 3, 0, 0);
        for (int i = 0; i < 4; i++) Make("P" + i + "_score", 0, 0, 0).AddComponent<Text>();

        GameObject keeper = Make("TimeKeeper", 0, 6, 0, null, "TimeKeeper");
        keeper.AddComponent<TextMesh>();
        keeper.AddComponent<MeshRenderer>().enabled = false;
        keeper.AddComponent<AudioSource>();
        Level level = keeper.AddComponent<Level>();
        level.enabled = false;
        // Hidden and unparented, so "click Back" is refused until something activates it.
        level.BackButton = Hidden("Back", null);
        ResetGame reset = level.BackButton.AddComponent<ResetGame>();
        clicks["Back"] = v => reset.ResetGameNow();
        level.Log = Make("Log", 0, 0, 4);
        level.spwnLocation = Make("PrizeSpawn", 0, 1, 3);
        // Smoke and the Prize are prefabs: they are out of the scene and reachable only through
        // the level's fields, while the Ball item stays in the scene.
        level.smoke = Engine.Prefab(Make("Smoke", 0, 0, 0));
        level.items = new[] { Engine.Prefab(Item("Prize")) };
        level.endSounds = Clips("End", 2);

        GameObject music = Make("Music", 0, 0, 0);
        music.AddComponent<AudioSource>();
        MusicManager musicManager = music.AddComponent<MusicManager>();
        musicManager.startUpSounds = Clips("StartUp", 1);
        musicManager.backgroundSounds = Clips("Track", 2);

        GameObject drum = Make("Drum", -4, 0, 4);
        drum.AddComponent<AudioSource>();
        drum.AddComponent<Collider>();
        drum.AddComponent<Drum>().drumSounds = Clips("Drum", 2);
        Make("Grass", 1, 0, 1).AddComponent<Grass>();
        Make("Ground", 0, -0.5f, 0, null, "Ground").AddComponent<Collider>();
        Item("Ball");
    }
}
