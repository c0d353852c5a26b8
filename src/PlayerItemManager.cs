/*
 * Lets one player pick up, drop and throw items, building input button names from the player
 * number read from PlayerMovment in Start. Trigger events track a nearby item tagged Item. Being
 * hit by a held item knocks this player back.
 */
using UnityEngine;
using System;

public class PlayerItemManager : MonoBehaviour {
    public GameObject hand;
    [NonSerialized]
    public GameObject itemUsing;
    private GameObject itemNear;
    private PlayerTypes player;
    public AudioClip[] hitSounds;

    void Start() {
        player = GetComponent<PlayerMovment>().player;
    }

	void Update () {
        // The near-item branch is checked first, so while any item is in range, drop and throw
        // input is ignored, even when already holding one.
        if (itemNear != null) {
            if (Input.GetButtonDown("P" + (int)player + "_PickUp")) {
                if (itemUsing == null) {
                    itemUsing = itemNear;
                    itemNear = null;
                    // Being kinematic keeps physics from moving the item while it follows the
                    // hand.
                    itemUsing.GetComponent<Rigidbody>().isKinematic = true;
                    itemUsing.transform.SetParent(hand.transform);
                    itemUsing.transform.localPosition = Vector3.zero;
                    itemUsing.transform.localRotation = Quaternion.identity;
                    itemUsing.GetComponent<ItemManager>().held = true;
                    // Replaces the identity rotation above with a half turn about the vertical
                    // axis.
                    itemUsing.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                }
            }
        }
        else if (itemUsing != null) {
            if (Input.GetButtonDown("P" + (int)player + "_PickUp")) {
                // Places the item one unit ahead of the player before physics resumes.
                itemUsing.transform.position = transform.position + transform.forward;
                itemUsing.GetComponent<ItemManager>().held = false;
                itemUsing.GetComponent<Rigidbody>().isKinematic = false;
                itemUsing.transform.SetParent(null);
                itemUsing = null;
            }
            else if (Input.GetButtonDown("P" + (int)player + "_Throw")) {
                itemUsing.transform.position = transform.position + transform.forward;
                itemUsing.GetComponent<ItemManager>().held = false;
                itemUsing.GetComponent<Rigidbody>().isKinematic = false;
                itemUsing.transform.SetParent(null);
                // Same release as dropping, plus a forward force of 200.
                itemUsing.GetComponent<Rigidbody>().AddForce(transform.forward * 200);
                itemUsing = null;
            }
        }
	}

    void OnTriggerEnter(Collider col) {
        if (col.tag == "Item") {
            itemNear = col.gameObject;
        }
    }
    /// <summary>
    /// Leaving any item's trigger clears itemNear, even if another item is still in range.
    /// </summary>
    void OnTriggerExit(Collider col) {
        if (col.tag == "Item") {
            itemNear = null;
        }
    }

    void OnCollisionEnter(Collision col) {
        if (col.collider.tag == "Item") {
            // Only a held item knocks this player back, along the direction from the item to the
            // player, with force 500.
            if(col.gameObject.GetComponent<ItemManager>() != null && col.gameObject.GetComponent<ItemManager>().held) {
                GetComponent<Rigidbody>().AddForce(Vector3.Normalize(transform.position - col.transform.position) * 500);
                GetComponent<AudioSource>().clip = hitSounds[UnityEngine.Random.Range(0, hitSounds.Length)];
                GetComponent<AudioSource>().Play();
            }

        }
    }
}
