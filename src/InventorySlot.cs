/*
 * One slot of the inventory panel. PlayerInventory fills its item, quantity and sprite and calls
 * Refresh to draw them, and the click handlers move the item into crafting or start and finish a
 * swap.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class InventorySlot : MonoBehaviour
{
    [SerializeField] private TMP_Text nameText;
    [SerializeField] private TMP_Text qText;
    [SerializeField] private Image Sprite;
    public Sprite sprite;
    public string item;
    public int quantity;
    public void Refresh(){
        // A quantity of 0 marks an empty slot, whose text and image are cleared.
        if(quantity == 0){
            nameText.text = string.Empty;
            qText.text = string.Empty;
            Sprite.enabled = false;
            return;
        }
        gameObject.SetActive(true);
        nameText.text = item;
        qText.text = "x" + quantity.ToString();
        Sprite.sprite = sprite;
        Sprite.enabled = true;
    }
    public void AddToCrafting(){
        if(CraftingManager.AddItemToCrafting(item)){
            PlayerInventory.StaticRemoveItem(item);
            PlayerInventory.StaticRefresh();
        }
    }
    public void OnClick(){
        Debug.Log("clicked on item " + PlayerInventory.indexOf(item));
        // The first click remembers this slot's index; the second swaps it with the remembered
        // slot and clears the selection.
        if(PlayerInventory.clickedItemIndex == -1){
            PlayerInventory.clickedItemIndex = PlayerInventory.indexOf(item);
            
            return;
            
        }else{
            int index = PlayerInventory.indexOf(item);
            PlayerInventory.instance.SwapClicked(index);
            PlayerInventory.clickedItemIndex = -1;
        }
    }
}
