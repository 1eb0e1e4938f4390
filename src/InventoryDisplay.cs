/*
 * Holds the hotkey bar that PlayerInventory shows only on the first page.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryDisplay : MonoBehaviour
{
    public GameObject hotkeysDisp;
    
}
