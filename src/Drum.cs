/*
 * Plays a random clip from drumSounds when an object tagged Player collides with it, but only if
 * no clip is still playing.
 */
using UnityEngine;

public class Drum : MonoBehaviour {
    public AudioClip[] drumSounds;


    private void OnCollisionEnter(Collision col) {
        if (col.collider.tag == "Player") {
            if(!GetComponent<AudioSource>().isPlaying) {
                GetComponent<AudioSource>().clip = drumSounds[Random.Range(0, drumSounds.Length)];
                GetComponent<AudioSource>().Play();
            }
        }
    }
}
