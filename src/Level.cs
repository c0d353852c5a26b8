/*
 * Counts levelTime down once per second on this object's TextMesh. At zero it disables each
 * player's UI child and PlayerScore, and stops controller vibration. It then spawns two random
 * items and smoke at spwnLocation, destroys Log, plays a random end clip, shows BackButton and
 * removes itself once the clip has played.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Level : MonoBehaviour {
    public int levelTime = 50;
    public GameObject BackButton;
    public GameObject Log;
    public GameObject spwnLocation;
    public GameObject smoke;
    public GameObject[] items;
    public AudioClip[] endSounds;

    void Start() {
        StartCoroutine(Tick());
    }

    /// <summary>
    /// Each call starts a fresh Tick instead of looping. With levelTime 50 the text reads 49 after
    /// one second, and the ending runs when it reaches 0, fifty seconds in.
    /// </summary>
    IEnumerator Tick() {
        yield return new WaitForSeconds(1.0f);
        levelTime--;
        GetComponent<TextMesh>().text = levelTime.ToString();
        if (levelTime > 0) {
            StartCoroutine(Tick());
        }
        else {

            GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
            for(int i = 0; i < players.Length; i++) {
                players[i].transform.FindChild("UI").gameObject.SetActive(false);
                players[i].GetComponent<PlayerScore>().enabled = false;
            }
            // Four slots are reset, matching XInput player indices 0 to 3.
            for(int i = 0; i < 4; i++)
            {
                XInputDotNetPure.GamePad.SetVibration(
                    (XInputDotNetPure.PlayerIndex)i, 0, 0);
            }
            Instantiate(items[Random.Range(0, items.Length)], spwnLocation.transform.position, Quaternion.identity);
            Instantiate(items[Random.Range(0, items.Length)], spwnLocation.transform.position, Quaternion.identity);
            Instantiate(smoke, spwnLocation.transform.position, Quaternion.identity);
            Destroy(Log);

            AudioSource s = GetComponent<AudioSource>();
            s.clip = endSounds[Random.Range(0, endSounds.Length)];
            s.Play();
            BackButton.SetActive(true);
            StartCoroutine(DelayDestroy(s.clip.length, gameObject));
        }
    }
    IEnumerator DelayDestroy(float length, GameObject gameObject) {
        yield return new WaitForSeconds(length);
        Destroy(gameObject);
    }
}
