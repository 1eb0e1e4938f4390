using UnityEngine;
using UnityEngine.Events;

public class Interactable : MonoBehaviour
{
    public UnityEvent Action;       // an event to call when a player interacts with this collider

    public string interactMessage = "E to interact";
}
