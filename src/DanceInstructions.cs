/*
 * Runs a pose game for one player. After a countdown it shows a random pose sprite, then keeps
 * drawing new poses at a shrinking interval. The coroutine writes the current pose into
 * instructions, and Update reads it each frame to test the player's triggers and stick. A matching
 * pose adds score to the player's PlayerScore, tints this sprite gold, vibrates a pad and plays a
 * sound once per entry into the pose. A miss fades the tint back to white and stops that
 * vibration.
 */
using UnityEngine;
using System.Collections;
using XInputDotNetPure;

/// <summary>
/// DoMove casts a random value below None to this enum, so None must stay last and is never
/// drawn.
/// </summary>
public enum InstructionType
{
    LeftUp = 0,
    Left,
    RightUp,
    Right,
    BothUp,
    HeadLeft,
    HeadRight,
    None
}

public class DanceInstructions : MonoBehaviour
{
    /// <summary>
    /// Must carry PlayerMovment, PlayerScore and a Rigidbody: Start reads its player type, and
    /// Update reads its velocity and adds to its score.
    /// </summary>
    public GameObject player;
    /// <summary>
    /// Needs a SpriteRenderer. It stays hidden until the first pose is drawn, then shows that
    /// pose's sprite, flipped on X for the mirrored poses.
    /// </summary>
    public GameObject imageDisplayer;
    /// <summary>
    /// Needs a TextMesh; it shows the countdown seconds and is hidden when the count reaches zero.
    /// </summary>
    public GameObject text;
    /// <summary>
    /// Each mirrored pair shares one sprite: RightUp, Right and HeadRight reuse armUp, armLeft and
    /// headLeft with flipX set.
    /// </summary>
    public Sprite armUp, armLeft, bothArmUp, headLeft;

    /// <summary>
    /// Grows by 0.05 for each drawn pose and divides bpm to give the delay before the next pose.
    /// </summary>
    public float difficulty = 4;
    /// <summary>
    /// Numerator of the pose interval: with bpm 2 and difficulty 4.05 after the first pose, the
    /// next pose comes about 0.49 s later.
    /// </summary>
    public float bpm = 2;
    public float rotationSpeed = 20.0f;
    /// <summary>
    /// Delay before the first pose, and the starting value of the countdown.
    /// </summary>
    public float startOffTime = 20f;

    private float timer = 20;
    /// <summary>
    /// None matches no case in Update, so nothing is scored until DoMove first runs.
    /// </summary>
    private InstructionType instructions = InstructionType.None;
    private PlayerTypes playerT;
    /// <summary>
    /// Set by any non-matching frame and cleared when the sound plays, so the clip sounds once per
    /// entry into the pose. If the flag is still false when a pose is drawn (at start, or right
    /// after a success) and the player already matches it, no sound plays.
    /// </summary>
    private bool playCorrectSoundMusic = false;
    // Use this for initialization
    void Start ()
    {
        timer = startOffTime;
        // The coroutine starts itself again at its end, so this one call keeps poses coming for as
        // long as this behaviour runs.
        StartCoroutine(DoMove(startOffTime));
        imageDisplayer.SetActive(false);
        text.SetActive(true);
        // The first tick comes after 1 s, then one every second; with startOffTime 20 the label
        // reaches 0 at about 20 s, when the first pose appears.
        InvokeRepeating("CountDownTimer", 1, 1);
        // Cached once; the input axis names and the pad picked for vibration both depend on it.
        playerT = player.GetComponent<PlayerMovment>().player;
	}

    void Update()
    {
        // Turns this object's forward axis toward the main camera. The factor rotationSpeed ×
        // deltaTime (20 × 0.016 ≈ 0.33 at 60 fps) closes about a third of the gap each frame.
        Quaternion targetRotation = Quaternion.LookRotation(Camera.main.gameObject.transform.position - transform.position);
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * rotationSpeed);

        // Axis names use the numeric player value, so Player2 reads P1_ArmHorizontal and
        // P1_ArmVertical.
        float h = Input.GetAxis("P" + (int)playerT + "_ArmHorizontal");
        float v = Input.GetAxis("P" + (int)playerT + "_ArmVertical");

        // A vertical value below -0.2 counts as raised, one within ±0.2 counts as level, and a
        // horizontal value past ±0.2 picks the head side.
        bool correctInstruction = false;
        switch (instructions)
        {
            // Both triggers must be held and the stick pushed below -0.2 vertically.
            case InstructionType.BothUp:
                if (Input.GetButton("P" + (int)playerT + "_LeftArmTrigger") && Input.GetButton("P" + (int)playerT + "_RightArmTrigger"))
                {
                    if (v < -0.2f)
                    {
                        correctInstruction = true;
                        if (playCorrectSoundMusic == true)
                        {
                            GetComponent<AudioSource>().Play();
                            playCorrectSoundMusic = false;
                        }
                    }
                    else
                    {
                        playCorrectSoundMusic = true;
                    }
                }
                else
                {
                    playCorrectSoundMusic = true;
                }
                break;
            // Neither trigger may be held; a horizontal value above 0.2 matches.
            case InstructionType.HeadLeft:
                if (!Input.GetButton("P" + (int)playerT + "_LeftArmTrigger") && !Input.GetButton("P" + (int)playerT + "_RightArmTrigger"))
                {
                    if (h > 0.2f)
                    {
                        correctInstruction = true;
                        if (playCorrectSoundMusic == true)
                        {
                            GetComponent<AudioSource>().Play();
                            playCorrectSoundMusic = false;
                        }
                    }
                    else
                    {
                        playCorrectSoundMusic = true;
                    }
                }
                else
                {
                    playCorrectSoundMusic = true;
                }
                break;
            // Neither trigger may be held; a horizontal value below -0.2 matches.
            case InstructionType.HeadRight:
                if (!Input.GetButton("P" + (int)playerT + "_LeftArmTrigger") && !Input.GetButton("P" + (int)playerT + "_RightArmTrigger"))
                {
                    if (h < -0.2f)
                    {
                        correctInstruction = true;
                        if (playCorrectSoundMusic == true)
                        {
                            GetComponent<AudioSource>().Play();
                            playCorrectSoundMusic = false;
                        }
                    }
                    else
                    {
                        playCorrectSoundMusic = true;
                    }
                    
                }
                else
                {
                    playCorrectSoundMusic = true;
                }
                break;
            // The left trigger alone, with the stick vertically inside the ±0.2 band; holding both
            // triggers fails.
            case InstructionType.Left:
                if (Input.GetButton("P" + (int)playerT + "_LeftArmTrigger") && !Input.GetButton("P" + (int)playerT + "_RightArmTrigger"))
                {
                    if (v < 0.2f && v > -0.2f)
                    {
                        correctInstruction = true;
                        if (playCorrectSoundMusic == true)
                        {
                            GetComponent<AudioSource>().Play();
                            playCorrectSoundMusic = false;
                        }
                    }
                    else
                    {
                        playCorrectSoundMusic = true;
                    }
                }
                else
                {
                    playCorrectSoundMusic = true;
                }
                break;
            // Same triggers as Left, but the stick must be raised.
            case InstructionType.LeftUp:
                if (Input.GetButton("P" + (int)playerT + "_LeftArmTrigger") && !Input.GetButton("P" + (int)playerT + "_RightArmTrigger"))
                {
                    if (v < -0.2f)
                    {
                        correctInstruction = true;
                        if (playCorrectSoundMusic == true)
                        {
                            GetComponent<AudioSource>().Play();
                            playCorrectSoundMusic = false;
                        }
                    }
                    else
                    {
                        playCorrectSoundMusic = true;
                    }
                }
                else
                {
                    playCorrectSoundMusic = true;
                }
                break;
            // Mirror of Left: only the right trigger may be held.
            case InstructionType.Right:
                if (!Input.GetButton("P" + (int)playerT + "_LeftArmTrigger") && Input.GetButton("P" + (int)playerT + "_RightArmTrigger"))
                {
                    if (v < 0.2f && v > -0.2f)
                    {
                        correctInstruction = true;
                        if (playCorrectSoundMusic == true)
                        {
                            GetComponent<AudioSource>().Play();
                            playCorrectSoundMusic = false;
                        }
                    }
                    else
                    {
                        playCorrectSoundMusic = true;
                    }
                }
                else
                {
                    playCorrectSoundMusic = true;
                }
                break;
            case InstructionType.RightUp:
                if (!Input.GetButton("P" + (int)playerT + "_LeftArmTrigger") && Input.GetButton("P" + (int)playerT + "_RightArmTrigger"))
                {
                    if (v < -0.2f)
                    {
                        correctInstruction = true;
                        if (playCorrectSoundMusic == true)
                        {
                            GetComponent<AudioSource>().Play();
                            playCorrectSoundMusic = false;
                        }
                    }
                    else
                    {
                        playCorrectSoundMusic = true;
                    }
                }
                else
                {
                    playCorrectSoundMusic = true;
                }
                break;
        }

        if (correctInstruction == true)
        {
            // Score grows by deltaTime × |vx + vy + 1|. Standing still earns 1 per second, vx 2
            // earns 3, and vx -1 with vy 0 earns nothing, because the components are summed before
            // the absolute value.
            player.GetComponent<PlayerScore>().score += Time.deltaTime * Mathf.Abs(player.GetComponent<Rigidbody>().velocity.x + player.GetComponent<Rigidbody>().velocity.y + 1);
            //Press correct combo effect
            GetComponent<SpriteRenderer>().color = Color.Lerp(GetComponent<SpriteRenderer>().color, new Color(204.0f/255.0f,171.0f/255.0f,61.0f/255.0f), Time.deltaTime * 5);
            // Player1 drives pad index Two and Player2 pad One; other player types get no
            // vibration. Half-strength vibration is set again on every matching frame.
            switch(playerT)
            {
                case PlayerTypes.Player1:
                    GamePad.SetVibration(PlayerIndex.Two, 0.5f, 0.5f);
                    break;
                case PlayerTypes.Player2:
                    GamePad.SetVibration(PlayerIndex.One, 0.5f, 0.5f);
                    break;
            }
        }
        else
        {
            // Fades toward white by 5 × deltaTime per frame, about 8% at 60 fps, and zeroes the
            // same pad that matching frames vibrate.
            GetComponent<SpriteRenderer>().color = Color.Lerp(GetComponent<SpriteRenderer>().color, Color.white, Time.deltaTime * 5);
            switch (playerT)
            {
                case PlayerTypes.Player1:
                    GamePad.SetVibration(PlayerIndex.Two, 0, 0);
                    break;
                case PlayerTypes.Player2:
                    GamePad.SetVibration(PlayerIndex.One, 0, 0);
                    break;
            }
        }
    }

    public void CountDownTimer()
    {
        // The label hides only when startOffTime is a whole number, since steps of 1 land exactly
        // on zero only then.
        timer--;
        text.GetComponent<TextMesh>().text = timer.ToString();
        if (timer == 0)
        {
            text.SetActive(false);
        }
    }
	
	/// <summary>
	/// Waits sec seconds, draws one of the seven poses and shows its sprite, then starts itself
	/// again with a shorter delay, forming an endless chain of coroutines.
	/// </summary>
	public IEnumerator DoMove (float sec)
    {
        yield return new WaitForSeconds(sec);
        imageDisplayer.SetActive(true);
        // The integer overload of Random.Range excludes the upper bound, giving 0 to 6.
        instructions = (InstructionType)Random.Range(0, (int)InstructionType.None);
        switch (instructions)
        {
            // Every case sets flipX explicitly because the renderer keeps its last value; without
            // that, a pose could show mirrored from the previous one.
            case InstructionType.LeftUp:
                imageDisplayer.GetComponent<SpriteRenderer>().sprite = armUp;
                imageDisplayer.GetComponent<SpriteRenderer>().flipX = false;
                break;
            case InstructionType.Left:
                imageDisplayer.GetComponent<SpriteRenderer>().sprite = armLeft;
                imageDisplayer.GetComponent<SpriteRenderer>().flipX = false;
                break;
            case InstructionType.RightUp:
                imageDisplayer.GetComponent<SpriteRenderer>().sprite = armUp;
                imageDisplayer.GetComponent<SpriteRenderer>().flipX = true;
                break;
            case InstructionType.Right:
                imageDisplayer.GetComponent<SpriteRenderer>().sprite = armLeft;
                imageDisplayer.GetComponent<SpriteRenderer>().flipX = true;
                break;
            case InstructionType.BothUp:
                imageDisplayer.GetComponent<SpriteRenderer>().sprite = bothArmUp;
                imageDisplayer.GetComponent<SpriteRenderer>().flipX = false;
                break;
            case InstructionType.HeadLeft:
                imageDisplayer.GetComponent<SpriteRenderer>().sprite = headLeft;
                imageDisplayer.GetComponent<SpriteRenderer>().flipX = false;
                break;
            case InstructionType.HeadRight:
                imageDisplayer.GetComponent<SpriteRenderer>().sprite = headLeft;
                imageDisplayer.GetComponent<SpriteRenderer>().flipX = true;
                break;
        }
        // With the defaults, the delay after n poses is 2 / (4 + 0.05n): about 0.49 s after the
        // first pose and 0.4 s after the twentieth, shrinking without reaching zero.
        difficulty += 0.05f;
        StartCoroutine(DoMove(bpm / difficulty));
    
    }
}
