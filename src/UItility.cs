/*
 * Flips the active state of the GameObject passed in.
 */
using UnityEngine;

public class UItility : MonoBehaviour
{
    public void Toggle(GameObject obj)
    {
        obj.SetActive(!obj.activeSelf);
    }
}
