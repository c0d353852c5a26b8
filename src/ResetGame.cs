/*
 * Reloads the scene named default; static fields such as totalPlayers keep their values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ResetGame : MonoBehaviour
{                      
    public void ResetGameNow()
    {                
        SceneManager.LoadScene("default");
    }
}
