/*
 * Turns the object once at startup to face the main camera's position.
 */
using UnityEngine;

public class Grass : MonoBehaviour {
    void Start() {
        transform.LookAt(Camera.main.transform.position);
    }
}
