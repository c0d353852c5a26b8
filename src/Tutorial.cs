/*
 * Shows timed control hints once the component first runs: the analog hint from 5 s to 10 s, then
 * the LB and RB hints until 20 s.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour
{
    public GameObject LB, RB, Analog;

    // Use this for initialization
    IEnumerator Start ()
    {
        yield return new WaitForSeconds(5);
        Analog.SetActive(true);
        yield return new WaitForSeconds(5);
        Analog.SetActive(false);

        LB.SetActive(true);
        RB.SetActive(true);
        yield return new WaitForSeconds(10);
        RB.SetActive(false);
        LB.SetActive(false);
    }
}
