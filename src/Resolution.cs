/*
 * Fills a dropdown with every screen resolution, starts at the last listed entry in fullscreen,
 * and reapplies the mode when a new index is chosen.
 */
using UnityEngine;
using UnityEngine.UI;

public class Resolution : MonoBehaviour
{
	// Use this for initialization
    void Start()
    {
        // Start overrides any earlier choice, selecting the last resolution entry and turning
        // fullscreen on.
        Settings.resolution = Screen.resolutions.Length - 1;
        Settings.fullscreen = true;
        // Read the resolution list into the dropdown
        for (int i = 0; i < Screen.resolutions.Length; i++)
        {
            // Labels read like 1920X1080. A dropdown index matches a resolution index only if the
            // dropdown starts with no options.
            GetComponent<Dropdown>().options.Add(new Dropdown.OptionData(Screen.resolutions[i].width + "X" + Screen.resolutions[i].height));
        }

        // Select the current resolution in the dropdown
        GetComponent<Dropdown>().value = Settings.resolution;


        Screen.SetResolution(Screen.resolutions[Settings.resolution].width, Screen.resolutions[Settings.resolution].height, Settings.fullscreen);
    }


    public void ChangeResolution(int value)
    {
        Settings.resolution = value;
        Screen.SetResolution(Screen.resolutions[Settings.resolution].width, Screen.resolutions[Settings.resolution].height, Settings.fullscreen);
    }
}
