/*
 * Stores the fullscreen toggle and reapplies the screen mode at the resolution chosen in Settings.
 */
using UnityEngine;

public class Fullscreen : MonoBehaviour {

	public void ChangeFullscreen(bool value)
    {
        Settings.fullscreen = value;
        Screen.SetResolution(Screen.resolutions[Settings.resolution].width, Screen.resolutions[Settings.resolution].height, Settings.fullscreen);
	}
}
