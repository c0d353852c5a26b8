/*
 * Holds per-item state, and PlayerItemManager sets held while a player carries the item.
 */
using UnityEngine;
using System;

public class ItemManager : MonoBehaviour {
    public AudioClip itemSound;
    [NonSerialized]
    public bool held;
}
