/*
 * Starts a one- or two-player round from the menu. It spawns player prefabs at the P0/P1 spawn
 * points, records the player count, enables the tutorial and the time keeper, turns off the blur
 * and destroys the menu.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public GameObject player0;
    public GameObject player1; //Player 2
    public GameObject mainMenu;
    public GameObject tutorial;
    /// <summary>
    /// Looked up by tag on each frame until found; both load methods assume it has already been
    /// found.
    /// </summary>
    private GameObject timeKeeper;

    /// <summary>
    /// Static, so it keeps its value across scene reloads; PlayerScore.Start reads it to hide
    /// unused score labels.
    /// </summary>
    public static int totalPlayers = 0;
    
    void Update()
    {
        if(timeKeeper == null)
        {
            timeKeeper = GameObject.FindWithTag("TimeKeeper");
        }
    }

    public void LoadSinglePlayer()
    {
        tutorial.GetComponent<Tutorial>().enabled = true;
        // Set before the players spawn, so their PlayerScore.Start sees the count.
        totalPlayers = 1;
        GameObject SpawnToUse = GameObject.Find("P0_Spawn");
        Instantiate(player0, SpawnToUse.transform.position, SpawnToUse.transform.rotation);
        GetComponent<UnityStandardAssets.ImageEffects.Blur>().enabled = false;
        Destroy(mainMenu);
        timeKeeper.GetComponent<MeshRenderer>().enabled = true;
        timeKeeper.GetComponent<Level>().enabled = true;
    }

    public void LoadMultiplayer()
    {
        tutorial.GetComponent<Tutorial>().enabled = true;
        totalPlayers = 2;
        GameObject SpawnToUse = GameObject.Find("P0_Spawn");
        GameObject SpawnToUse1 = GameObject.Find("P1_Spawn");
        Instantiate(player0, SpawnToUse.transform.position, SpawnToUse.transform.rotation);
        Instantiate(player1, SpawnToUse1.transform.position, SpawnToUse1.transform.rotation);// Player 2
        GetComponent<UnityStandardAssets.ImageEffects.Blur>().enabled = false;
        Destroy(mainMenu);
        timeKeeper.GetComponent<MeshRenderer>().enabled = true;
        timeKeeper.GetComponent<Level>().enabled = true;

    }

    public void QuitGame()
    {
        // quit the game
        Application.Quit();
    }
}
