/*
 * Component that stores one public, serialized integer named itemNumber.
 */
using UnityEngine;

public class ItemNumber : MonoBehaviour {
    public int itemNumber;
}
