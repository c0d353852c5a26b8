/*
 * Drives the game scene through the command interface of Program and checks the resulting objects,
 * components, settings and pad vibration. Because input, settings, pad motors and the engine are
 * static, the constructor clears every button, axis and motor for player one's controls, resets
 * the quit flag, then reloads the scene, so each test starts from the menu. Run sends commands
 * such as click, wait, hold, touch and near, and requires each one to answer with an empty string.
 * The dance tests use reflection on DanceInstructions to read or force the current pose.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using XInputDotNetPure;

/// <summary>
/// Each test loads the "default" scene from the start (example/) and drives it with the start's
/// own commands. The engine is static, so the tests of this one class run one after another.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Button names without their player prefix; the constructor and Strike use them with "P0_" for
    /// player one.
    /// </summary>
    static readonly string[] buttons = { "LeftArmTrigger", "RightArmTrigger", "PickUp", "Throw", "Jump", "Boost" };
    /// <summary>
    /// Axis names without their player prefix, reset to zero with "P0_" before every test.
    /// </summary>
    static readonly string[] axes = { "Horizontal", "Vertical", "ArmHorizontal", "ArmVertical" };
    /// <summary>
    /// The private pose field of DanceInstructions, read to learn the pose shown and written to
    /// force one.
    /// </summary>
    static readonly FieldInfo instructions = typeof(DanceInstructions).GetField("instructions", BindingFlags.Instance | BindingFlags.NonPublic);

    /// <summary>
    /// Clears player one's buttons and axes, zeroes all four pads' motors and the quit flag, since
    /// these persist across tests, then reloads the scene.
    /// </summary>
    public GameTests()
    {
        foreach (string b in buttons) Input.SetButton("P0_" + b, false);
        foreach (string a in axes) Input.SetAxis("P0_" + a, 0);
        for (int i = 0; i < 4; i++) GamePad.SetVibration((PlayerIndex)i, 0, 0);
        Program.quit = false;
        Program.Load();
    }

    /// <summary>
    /// Any command that answers with text other than an empty string fails the test at that
    /// command.
    /// </summary>
    static void Run(params string[] lines)
    {
        foreach (string line in lines) Assert.Equal("", Program.Do(line));
    }

    /// <summary>
    /// Unity's GameObject.Find returns null for absent objects, which the Assert.Null checks rely
    /// on.
    /// </summary>
    static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    static T Get<T>(string name)
    {
        return Find(name).GetComponent<T>();
    }

    /// <summary>
    /// Positions and directions are compared within 0.01 units; the message shows both vectors on
    /// failure.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
    }

    /// <summary>Presses the triggers and moves the arm stick for a pose, releasing what it doesn't need.</summary>
    static void Strike(InstructionType pose)
    {
        // Left trigger for LeftUp, Left and BothUp. For example, BothUp presses both triggers and
        // pushes ArmVertical to -1.
        bool left = pose == InstructionType.LeftUp || pose == InstructionType.Left || pose == InstructionType.BothUp;
        bool right = pose == InstructionType.RightUp || pose == InstructionType.Right || pose == InstructionType.BothUp;
        bool up = pose == InstructionType.LeftUp || pose == InstructionType.RightUp || pose == InstructionType.BothUp;
        Input.SetButton("P0_LeftArmTrigger", left);
        Input.SetButton("P0_RightArmTrigger", right);
        // Up poses push the arm stick to -1, all others leave it at rest.
        Input.SetAxis("P0_ArmVertical", up ? -1 : 0);
        // HeadLeft tilts the arm stick to +1 and HeadRight to -1; None releases every trigger and
        // centres the stick.
        Input.SetAxis("P0_ArmHorizontal", pose == InstructionType.HeadLeft ? 1 : pose == InstructionType.HeadRight ? -1 : 0);
    }

    [Fact]
    public void SinglePlayerRoundStartsFromTheMenu()
    {
        Run("click SinglePlayer");
        Near(Find("P0_Spawn").transform.position, Find("Player1(Clone)").transform.position);
        Assert.Null(Find("Player2(Clone)"));
        Assert.True(Get<Tutorial>("Tutorial").enabled);
        Assert.False(Get<UnityStandardAssets.ImageEffects.Blur>("Main Camera").enabled);
        Assert.Null(Find("Menu"));
        Assert.True(Get<MeshRenderer>("TimeKeeper").enabled);
        Run("wait 1");
        // One second into the round the timer text is expected to read 49.
        Assert.Equal("49", Get<TextMesh>("TimeKeeper").text);
    }

    [Fact]
    public void TwoPlayerRoundSpawnsBothPlayersAndScoreTexts()
    {
        Run("click Multiplayer");
        Near(Find("P0_Spawn").transform.position, Find("Player1(Clone)").transform.position);
        Near(Find("P1_Spawn").transform.position, Find("Player2(Clone)").transform.position);
        Assert.Equal("Player 1: 0", Get<UnityEngine.UI.Text>("P0_score").text);
        Assert.Equal("Player 2: 0", Get<UnityEngine.UI.Text>("P1_score").text);
        Assert.Null(Find("P2_score"));
        Assert.Null(Find("P3_score"));
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        Run("click Quit");
        Assert.True(Program.quit);
    }

    [Fact]
    public void StickBoostAndJumpMoveThePlayer()
    {
        Run("click SinglePlayer", "touch Player1(Clone) Ground", "axis P0_Horizontal 1", "axis P0_Vertical 1", "wait 1");
        Transform player = Find("Player1(Clone)").transform;
        Vector3 v = player.GetComponent<Rigidbody>().velocity;
        // With both stick axes at +1 the body is expected to move toward +x and -z, staying level.
        Assert.True(v.x > 1 && v.z < -1 && v.y == 0, v.ToString());
        Assert.True(Vector3.Distance(player.forward, Vector3.Normalize(v)) < 0.3f, "turns toward its velocity");
        Assert.True(Vector3.Distance(Find("LeftLeg").transform.forward, Find("RightLeg").transform.forward) > 0.1f, "legs swing");

        // A jump needs ground contact, which the touch command above supplies.
        Run("hold P0_Jump", "wait 0.1");
        Assert.True(player.GetComponent<Rigidbody>().velocity.y > 15);
        Assert.StartsWith("Jump", player.GetComponent<AudioSource>().clip.name);
        Assert.True(player.GetComponent<AudioSource>().isPlaying);

        Vector3 before = player.GetComponent<Rigidbody>().velocity;
        Run("hold P0_Boost", "wait 0.02");
        Assert.True(Vector3.Distance(before, player.GetComponent<Rigidbody>().velocity) > 4.5f, "boost");

        Run("axis P0_Horizontal 0", "axis P0_Vertical 0", "wait 1");
        // With the stick released, the left leg settles back to facing local -z.
        Near(Vector3.forward * -1, Find("LeftLeg").transform.localRotation * Vector3.forward);
    }

    [Fact]
    public void JumpIsRefusedInTheAirAndWhileAClipPlays()
    {
        // Without any ground contact the jump is refused.
        Run("click SinglePlayer", "hold P0_Jump", "wait 0.1", "release P0_Jump");
        Rigidbody body = Get<Rigidbody>("Player1(Clone)");
        Assert.Equal(0, body.velocity.y);

        // Touching and then leaving the ground also counts as being airborne.
        Run("touch Player1(Clone) Ground", "part Player1(Clone) Ground", "hold P0_Jump", "wait 0.1", "release P0_Jump");
        Assert.Equal(0, body.velocity.y);

        // A playing clip on the player blocks the jump even while it is grounded.
        Get<AudioSource>("Player1(Clone)").clip = new AudioClip("Hit", 1);
        Get<AudioSource>("Player1(Clone)").Play();
        Run("touch Player1(Clone) Ground", "hold P0_Jump", "wait 0.1");
        Assert.Equal(0, body.velocity.y);
    }

    [Fact]
    public void ItemsArePickedUpDroppedThrownAndKnockPlayersBack()
    {
        // The near command brings the ball into pickup range before the button is pressed.
        Run("click Multiplayer", "near Ball Player1(Clone)", "hold P0_PickUp", "wait 0.1", "release P0_PickUp");
        GameObject ball = Find("Ball");
        Assert.Same(Find("Player1(Clone)").transform.FindChild("Hand"), ball.transform.parent);
        Assert.True(ball.GetComponent<Rigidbody>().isKinematic);
        Assert.True(ball.GetComponent<ItemManager>().held);

        // A held ball touching the other player knocks it back and plays a hit sound.
        Run("touch Ball Player2(Clone)", "wait 0.02");
        Assert.True(Get<Rigidbody>("Player2(Clone)").velocity.x > 9, "knocked away from the ball");
        Assert.StartsWith("Hit", Get<AudioSource>("Player2(Clone)").clip.name);

        // Pressing PickUp again while holding drops the ball one unit in front of the player.
        Run("hold P0_PickUp", "wait 0.1", "release P0_PickUp");
        Transform player = Find("Player1(Clone)").transform;
        Near(player.position + player.forward, ball.transform.position);
        Assert.Null(ball.transform.parent);
        Assert.False(ball.GetComponent<Rigidbody>().isKinematic || ball.GetComponent<ItemManager>().held);

        // The ball leaves pickup range and comes back, then is picked up again and thrown at
        // forward times 4.
        Run("far Ball Player1(Clone)", "near Ball Player1(Clone)", "hold P0_PickUp", "wait 0.1", "hold P0_Throw", "wait 0.02");
        Assert.Null(ball.transform.parent);
        Near(player.forward * 4, ball.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void AnItemThatIsNotHeldDoesNothing()
    {
        // A loose ball touching a player gives no knockback and no sound.
        Run("click Multiplayer", "touch Ball Player2(Clone)", "wait 0.1");
        Assert.Equal(Vector3.zero, Get<Rigidbody>("Player2(Clone)").velocity);
        Assert.False(Get<AudioSource>("Player2(Clone)").isPlaying);
    }

    [Fact]
    public void DancePosesShowAfterTheCountdownAndScoreWhileHeld()
    {
        // One second into the round the countdown reads 19, and no pose has appeared yet.
        Run("click Multiplayer", "wait 1");
        Assert.Equal("19", Get<TextMesh>("Countdown").text);
        Assert.Null(Find("Pose"));
        Run("wait 19.05");
        Assert.Null(Find("Countdown"));

        DanceInstructions dance = Find("Player1(Clone)").transform.FindChild("UI").GetComponent<DanceInstructions>();
        var pose = (InstructionType)instructions.GetValue(dance);
        SpriteRenderer shown = dance.imageDisplayer.GetComponent<SpriteRenderer>();
        // The sprites are listed in the order of the InstructionType values. Right-side poses
        // reuse the left sprite, mirrored through flipX.
        Sprite[] sprites = { dance.armUp, dance.armLeft, dance.armUp, dance.armLeft, dance.bothArmUp, dance.headLeft, dance.headLeft };
        Assert.Same(sprites[(int)pose], shown.sprite);
        Assert.Equal(pose == InstructionType.RightUp || pose == InstructionType.Right || pose == InstructionType.HeadRight, shown.flipX);

        Strike(pose);
        Run("wait 0.02");
        Assert.True(dance.player.GetComponent<PlayerScore>().score > 0);
        Assert.True(dance.GetComponent<SpriteRenderer>().color.b < 1, "turns gold");
        Assert.True(dance.GetComponent<AudioSource>().isPlaying);
        // After a successful pose, pad Two's left motor is expected at 0.5.
        Assert.Equal(0.5f, GamePad.leftMotor[(int)PlayerIndex.Two]);

        float difficulty = dance.difficulty;
        // After two more seconds the difficulty value should have grown by more than 0.1.
        Run("wait 2");
        Assert.True(dance.difficulty > difficulty + 0.1f, "poses keep changing, faster each time");
    }

    [Fact]
    public void EachPoseScoresOnlyForItsOwnTriggersAndStick()
    {
        Run("click SinglePlayer");
        DanceInstructions dance = Find("UI").GetComponent<DanceInstructions>();
        PlayerScore score = Find("Player1(Clone)").GetComponent<PlayerScore>();
        // Every pose is paired with every held input, including None, and scores only when the two
        // match.
        for (var pose = InstructionType.LeftUp; pose < InstructionType.None; pose++)
        {
            for (var held = InstructionType.LeftUp; held <= InstructionType.None; held++)
            {
                // The pose is forced on each pass so that the test does not depend on which pose
                // was picked.
                instructions.SetValue(dance, pose);
                Strike(held);
                float before = score.score;
                Run("wait 0.02");
                Assert.True((score.score > before) == (pose == held), pose + " held as " + held);
            }
        }
        // In single player, pad Two's left motor is expected to stay at zero.
        Assert.Equal(0, GamePad.leftMotor[(int)PlayerIndex.Two]);
    }

    [Fact]
    public void ScoreTextShowsTheRoundedScoreAndHidesUnusedSeats()
    {
        Run("click SinglePlayer");
        // A score of 2.6 is expected to show as "Player 1: 3".
        Get<PlayerScore>("Player1(Clone)").score = 2.6f;
        Run("wait 0.02");
        Assert.Equal("Player 1: 3", Get<UnityEngine.UI.Text>("P0_score").text);
        Assert.Null(Find("P1_score"));
        Assert.Null(Find("P2_score"));
        Assert.Null(Find("P3_score"));
    }

    [Fact]
    public void RoundEndsWhenTheTimerRunsOut()
    {
        Run("click Multiplayer");
        // The round is shortened to two seconds.
        Get<Level>("TimeKeeper").levelTime = 2;
        // A motor is set on purpose so that the end of the round must clear every pad.
        GamePad.SetVibration(PlayerIndex.Three, 1, 1);
        Run("wait 1");
        Assert.Equal("1", Get<TextMesh>("TimeKeeper").text);
        Assert.Null(Find("Back"));
        Run("wait 1");
        Assert.Equal("0", Get<TextMesh>("TimeKeeper").text);
        Assert.Null(Find("UI"));
        Assert.False(Get<PlayerScore>("Player1(Clone)").enabled || Get<PlayerScore>("Player2(Clone)").enabled);
        Assert.Equal(new float[4], GamePad.leftMotor);
        // The end of the round produces two Prize clones at PrizeSpawn, plus smoke at the same
        // point.
        Assert.Equal(2, Array.FindAll(GameObject.FindGameObjectsWithTag("Item"), g => g.name == "Prize(Clone)").Length);
        Near(Find("PrizeSpawn").transform.position, Find("Prize(Clone)").transform.position);
        Near(Find("PrizeSpawn").transform.position, Find("Smoke(Clone)").transform.position);
        Assert.Null(Find("Log"));
        Assert.StartsWith("End", Get<AudioSource>("TimeKeeper").clip.name);
        Assert.NotNull(Find("Back"));
        // The TimeKeeper is destroyed between 1.9 and 2.1 seconds after the round ends.
        Run("wait 1.9");
        Assert.NotNull(Find("TimeKeeper"));
        Run("wait 0.2");
        Assert.Null(Find("TimeKeeper"));
    }

    [Fact]
    public void BackReloadsTheSceneAndKeepsThePlayerCount()
    {
        Run("click Multiplayer");
        Get<Level>("TimeKeeper").levelTime = 1;
        // Waiting 1.1 seconds passes the end of a one-second round, so Back exists to click.
        Run("wait 1.1", "click Back");
        Assert.NotNull(Find("Menu"));
        Assert.Null(Find("Player1(Clone)"));
        Assert.Null(Find("Back"));
        // The player count is static and survives the scene reload.
        Assert.Equal(2, MainMenu.totalPlayers);
    }

    [Fact]
    public void MusicPlaysStartUpSoundThenBackgroundTracksAtTheSetVolume()
    {
        Assert.True(Get<AudioSource>("Start Up (Audio)").isPlaying);
        AudioSource music = Get<AudioSource>("Music");
        Assert.StartsWith("Track", music.clip.name);
        Run("click MusicVolume 0.25");
        Assert.Equal(0.25f, music.volume);
        // After 2.1 seconds the start-up sound object is gone and the music has moved on to
        // another track.
        Run("wait 2.1");
        Assert.Null(Find("Start Up (Audio)"));
        Assert.True(music.isPlaying, "a new track starts when one ends");
    }

    [Fact]
    public void SlidersSetTheirSettings()
    {
        Run("click FxVolume 0.2", "click MusicVolume 0.3", "click Quality 2");
        Assert.Equal(0.2f, Settings.fxVolume);
        Assert.Equal(0.3f, Settings.musicVolume);
        Assert.Equal(2f, Settings.graphicQuality);
        // Setting the UI volume leaves the other settings as they were.
        Run("click UiVolume 0.4");
        Assert.Equal(0.4f, Settings.uiVolume);
        Assert.Equal(0.2f, Settings.fxVolume);

        Slider slider = Get<Slider>("Quality");
        // Four is not a setting the slider knows, so it only prints an error.
        slider.variableToChange = 4;
        var log = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is captured so the error line can be checked. The original writer is
        // restored before asserting, so later output is not lost.
        Console.SetOut(log);
        slider.ChangedValue();
        Console.SetOut(console);
        Assert.Equal("Error: unknown slider", log.ToString().Trim());
    }

    [Fact]
    public void ResolutionDropdownAndFullscreenToggleSetTheScreen()
    {
        UnityEngine.UI.Dropdown dropdown = Get<UnityEngine.UI.Dropdown>("Resolution");
        Assert.Equal(new[] { "1280X720", "1600X900", "1920X1080" }, dropdown.options.ConvertAll(o => o.text));
        // The dropdown starts on 1920X1080 in fullscreen.
        Assert.Equal(2, dropdown.value);
        Assert.True(Screen.width == 1920 && Screen.fullScreen);
        Run("click Resolution 0");
        Assert.True(Screen.width == 1280 && Screen.height == 720 && Screen.fullScreen);
        // Turning fullscreen off keeps the chosen resolution.
        Run("click Fullscreen false");
        Assert.True(Screen.width == 1280 && !Screen.fullScreen);
    }

    [Fact]
    public void DrumPlaysForPlayersOnlyAndNotOverItself()
    {
        // Only a player hitting the drum plays it; the ball does not.
        Run("click SinglePlayer", "touch Ball Drum");
        AudioSource drum = Get<AudioSource>("Drum");
        Assert.False(drum.isPlaying);
        Run("touch Player1(Clone) Drum");
        Assert.True(drum.isPlaying);
        Assert.StartsWith("Drum", drum.clip.name);
        // A second hit one second in does not restart the clip, so it has stopped by 2.1 seconds.
        Run("wait 1", "touch Player1(Clone) Drum", "wait 1.1");
        Assert.False(drum.isPlaying, "the second hit did not restart the sound");
    }

    [Fact]
    public void TutorialShowsTheStickHintThenTheTriggerHints()
    {
        // The stick hint shows at about five seconds. The trigger hints replace it five seconds
        // later and are gone after ten more.
        Run("click SinglePlayer", "wait 5.1");
        Assert.NotNull(Find("Analog"));
        Assert.Null(Find("LB"));
        Run("wait 5");
        Assert.Null(Find("Analog"));
        Assert.True(Find("LB") != null && Find("RB") != null);
        Run("wait 10");
        Assert.True(Find("LB") == null && Find("RB") == null);
    }

    [Fact]
    public void GrassFacesTheCamera()
    {
        Transform grass = Find("Grass").transform;
        // The grass's forward axis points at the main camera.
        Near(Vector3.Normalize(Find("Main Camera").transform.position - grass.position), grass.forward);
    }
}
