/*
 * Keeps one player's running score and writes it, rounded, to that player's label. Labels for
 * absent players are hidden according to the player count from MainMenu.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
public class PlayerScore : MonoBehaviour
{

	public float score = 0;
	GameObject p0_score;
	GameObject p1_score;
	GameObject p2_score;
	GameObject p3_score;
	PlayerTypes player;

	// Use this for initialization
	public void Start ()
    {
		// Any exception from a missing component or label is swallowed, leaving the fields
		// assigned so far set and the rest null.
		try
		{

			player = GetComponent<PlayerMovment>().player;
            p0_score = GameObject.Find("P0_score");
            p1_score = GameObject.Find("P1_score");
            p2_score = GameObject.Find("P2_score");
            p3_score = GameObject.Find("P3_score");
            // A count of 1 keeps only P0_score, and 2 keeps P0 and P1; any other count hides none.
            if (MainMenu.totalPlayers == 1)
            {
                p1_score.SetActive(false);
                p2_score.SetActive(false);
                p3_score.SetActive(false);
            }
            if (MainMenu.totalPlayers == 2)
            {
                p2_score.SetActive(false);
                p3_score.SetActive(false);
            }
        }
		catch(Exception)
		{

		}
	}

	
	// Update is called once per frame
	void Update () 
	{
		switch(player)
		{
		case PlayerTypes.Player1:
			// RoundToInt rounds halves to even, so 12.5 shows as 12 and 13.5 as 14.
			p0_score.GetComponent<Text>().text ="Player 1: " + Mathf.RoundToInt(score);
			break;
		case PlayerTypes.Player2:
			p1_score.GetComponent<Text>().text ="Player 2: " + Mathf.RoundToInt(score);
			break;
		case PlayerTypes.Player3:
			p2_score.GetComponent<Text>().text ="Player 3: " + Mathf.RoundToInt(score);
			break;
		case PlayerTypes.Player4:
			p3_score.GetComponent<Text>().text ="Player 4: " + Mathf.RoundToInt(score);
			break;
		}
	}
}
