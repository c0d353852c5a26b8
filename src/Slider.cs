/*
 * Copies a UI slider's value into one static Settings field, picked by variableToChange.
 */
using UnityEngine;
using UnityEngine.UI;

public class Slider : MonoBehaviour {

    /// <summary>
    /// Picks the setting: 0 sets fxVolume, 1 musicVolume, 2 uiVolume, 3 graphicQuality; anything
    /// else only logs.
    /// </summary>
    public int variableToChange;
	
	/// <summary>
	/// Reads the slider's current value at call time, since no value is passed in.
	/// </summary>
	public void ChangedValue ()
    {
	    switch(variableToChange)
        {
            case 0:
                // The full name is needed because this class is also called Slider and would
                // otherwise be the one found.
                Settings.fxVolume = GetComponent<UnityEngine.UI.Slider>().value;
                break;
            case 1:
                Settings.musicVolume = GetComponent<UnityEngine.UI.Slider>().value;
                break;
            case 2:
                Settings.uiVolume = GetComponent<UnityEngine.UI.Slider>().value;
                break;
            case 3:
                Settings.graphicQuality = GetComponent<UnityEngine.UI.Slider>().value;
                break;
            default:
                Debug.Log("Error: unknown slider");
                break;
        }
	}
}
