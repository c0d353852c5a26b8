/*
 * At startup, plays one random startup clip on a temporary object that is destroyed when the clip
 * ends. It also starts a random background track on this object's AudioSource.
 */
using UnityEngine;
using System.Collections;

public class MusicManager : MonoBehaviour {

    public AudioClip[] startUpSounds;
    public AudioClip[] backgroundSounds;
    public GameObject[] backgroundMusicVolumeFixer;

    void Start () {
        GameObject g = new GameObject("Start Up (Audio)");
        AudioSource s = g.AddComponent<AudioSource>();
        s.clip = startUpSounds[Random.Range(0, startUpSounds.Length)];
        s.Play();
        StartCoroutine(DelayDestroy(s.clip.length, g));

        s = GetComponent<AudioSource>();
        s.clip = backgroundSounds[Random.Range(0, backgroundSounds.Length)];
        s.Play();
    }
    IEnumerator DelayDestroy(float t, GameObject g) {
        yield return new WaitForSeconds(t);
        Destroy(g);
    }
    /// <summary>
    /// Each frame, picks another random background track once the current one stops, and applies
    /// Settings.musicVolume so volume changes take effect at once.
    /// </summary>
    public void Update() {
        if (!GetComponent<AudioSource>().isPlaying) {
            GetComponent<AudioSource>().clip = backgroundSounds[Random.Range(0, backgroundSounds.Length)];
            GetComponent<AudioSource>().Play();
        }
        GetComponent<AudioSource>().volume = Settings.musicVolume;
    }
}
