/*
 * Drives one player's rigidbody from input axes and buttons named by the player number, including
 * a forward boost and a jump that needs ground contact. Legs swing while moving on the ground and
 * ease back to rest otherwise. The body turns toward its horizontal velocity. Contact with objects
 * tagged Ground sets the grounded flag.
 */
using UnityEngine;

public class PlayerMovment : MonoBehaviour {
    public PlayerTypes player;
    public float movmentSpeed = 5f;
    public float rotationSpeed = 5f;
    public float jumpForce = 80f;
    public GameObject leftLeg;
    public GameObject rightLeg;
    public float legMovment = 10f;
    public AudioClip[] jumpSounds;

    private bool isGrounded;
    private float movmentAmount;
    void Update () {
        float y = Input.GetAxis("P" + (int)player + "_Vertical");
        float x = Input.GetAxis("P" + (int)player + "_Horizontal");

        // The vertical axis is negated into z, so positive vertical input pushes toward negative
        // z.
        Vector3 moveDirection = new Vector3(x, 0, -y);
        moveDirection *= Time.deltaTime;


        gameObject.GetComponent<Rigidbody>().AddForce(moveDirection * movmentSpeed * 50);

        if (Input.GetButtonDown("P" + (int)player + "_Boost")) {
            gameObject.GetComponent<Rigidbody>().AddForce(transform.TransformDirection(Vector3.forward) * 250);
        }
        if (moveDirection != Vector3.zero && isGrounded) {
            // movmentAmount grows by one radian per frame, so swing speed follows frame rate. With
            // legMovment 10, the legs swing between 170 and 190 degrees.
            movmentAmount += 1.0f;
            float legSwing = Mathf.Sin(movmentAmount);
            legSwing *= legMovment;
            leftLeg.transform.localRotation = Quaternion.Euler(new Vector3(0, legSwing + 180, 0));
            rightLeg.transform.localRotation = Quaternion.Euler(new Vector3(0, -legSwing + 180, 0));
        }
        else {
            Quaternion target = Quaternion.Euler(new Vector3(0, 180, 0));
            leftLeg.transform.localRotation = Quaternion.Lerp(leftLeg.transform.localRotation, target, Time.deltaTime * 10);
            rightLeg.transform.localRotation = Quaternion.Lerp(rightLeg.transform.localRotation, target, Time.deltaTime * 10);
        }

        // A jump also needs the AudioSource to be idle, so a jump sound that is still playing
        // blocks the next jump.
        if (Input.GetButtonDown("P" + (int)player + "_Jump") && isGrounded && !GetComponent<AudioSource>().isPlaying) {
            gameObject.GetComponent<Rigidbody>().AddForce(Vector3.up * jumpForce * 10);
            GetComponent<AudioSource>().clip = jumpSounds[Random.Range(0, jumpSounds.Length)];
            GetComponent<AudioSource>().Play();
        }

        if (moveDirection != Vector3.zero) {
            Vector3 newVec = GetComponent<Rigidbody>().velocity;
            newVec.y = 0;
            // Turning is skipped below one unit of horizontal speed, so LookRotation never gets a
            // near-zero vector.
            if (Vector3.Distance(Vector3.zero, newVec) > 1) {
                Quaternion targetRotation = Quaternion.LookRotation(newVec);
                transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * rotationSpeed);
            }
        }
    }
    void OnCollisionEnter(Collision col) {
        if (col.collider.tag == "Ground") {
            isGrounded = true;
        }
    }
    /// <summary>
    /// Leaving any Ground collider clears the flag, even while still touching another one.
    /// </summary>
    void OnCollisionExit(Collision col) {
        if (col.collider.tag == "Ground") {
            isGrounded = false;
        }
    }
}
