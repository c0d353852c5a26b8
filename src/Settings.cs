/*
 * Static option values shared across scripts, and MusicManager reads musicVolume every frame.
 */
using UnityEngine;

public class Settings : MonoBehaviour {
    public static float musicVolume = 0.7f;
    public static float fxVolume = 1;
    public static float uiVolume = 1;
    public static float graphicQuality;
    public static bool fullscreen = true;
    public static int resolution;
}
