/*
 * References the object that DroppedItem copies as a dropped item's visible model.
 */
using UnityEngine;

public class MeshUnifier : MonoBehaviour
{
    public GameObject meshRoot;

}
