/*
 * Owns the player's single Inventory and loads it from JSON at start, unless overwrite mode is set
 * or no file exists. It saves through SaveManager and on every refresh. Tab opens the paged panel
 * and pauses the game, or closes it, returns the crafting ingredients and resumes. Static helpers
 * reach the one instance set in Start, so CraftingManager and InventorySlot can move items without
 * a reference. clickedItemIndex holds the slot chosen for swapping or crafting, with -1 meaning
 * none.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.IO;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerInventory : MonoBehaviour
{
    public Inventory inventory;
    [SerializeField] private GameObject inventoryPanel;
    public List<Sprite> blockPreviews;
    private string inventorySavePath;
    public static PlayerInventory instance;
    public int offset;

    public static int clickedItemIndex;
    void Start()
    {
        clickedItemIndex = -1;
        instance = this;
        inventorySavePath = Overlord.saveDirectory + "/inventoryData.inventoryData";

        if(!File.Exists(inventorySavePath) || Overlord.OverwriteMode) {
            inventory = new Inventory();
            } else {
                LoadInventory();
            }

        SaveManager.Register(SaveInventory);
        offset = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown("tab") && Spawner.finishedLoading){
            if(inventoryPanel.activeSelf){
                inventoryPanel.SetActive(false);
                // Closing the panel hands every ingredient back so none stay in the crafting list.
                ClearCrafting();
                Overlord.Resume();
            }else{
                inventoryPanel.SetActive(true);
                RefreshInventory();
                Overlord.Pause();
            }
        }
        if(Input.GetMouseButtonDown(1) && clickedItemIndex != -1){
            ToCrafting();
        }
        if(Input.GetKeyDown("a") && inventoryPanel.activeSelf) ChangeOffset(-1);
        if(Input.GetKeyDown("d") && inventoryPanel.activeSelf) ChangeOffset(1);
    }

    private void SaveInventory(){
        string jsonString = JsonUtility.ToJson(inventory);
        File.WriteAllText(inventorySavePath, jsonString);
    }

    private void LoadInventory(){
        inventory = JsonUtility.FromJson<Inventory>(File.ReadAllText(inventorySavePath));
    }

    public void RefreshInventory(){
        InventorySlot[] inventorySlots = inventoryPanel.GetComponentsInChildren<InventorySlot>();
        foreach(InventorySlot slot in inventorySlots){
            slot.item = null;
            slot.quantity = 0;
        }
        if(inventory.items.Count > 0){
            for(int i = 0; i < inventorySlots.Length; i++){
                InventorySlot slot = inventorySlots[i];
                // Each slot shows one page position: with 12 slot objects, page 1 covers slot
                // indexes 12 to 23, and GetItem returns null past the end, which leaves the slot
                // empty.
                int index = inventorySlots.Length * offset + i;
                string newitem = inventory.GetItem(index);
                if(newitem != null){
                    slot.item = newitem;
                    slot.quantity = inventory.Quantity(newitem);
                }
            }
        }
        foreach(InventorySlot slot in inventorySlots){
            slot.sprite = GetBlockPreview(slot.item);
            slot.Refresh();
        }
        GameObject hotkeys = inventoryPanel.GetComponent<InventoryDisplay>().hotkeysDisp;
        if(offset == 0){
            hotkeys.SetActive(true);
        }else{
            hotkeys.SetActive(false);
        }
        // Every refresh also writes the save file.
        SaveInventory();
    }
    public Sprite GetBlockPreview(string name){
        foreach(Sprite s in blockPreviews){
            if(s.name == name) return s;
        }
        return null;
    }
    public void AddItem(string name){
        inventory.AddItem(name);
    }
    public void RemoveItem(string name){
        inventory.RemoveItem(name);
    }
    public string GetItem(int index){
        return inventory.GetItem(index);
    }
    public int GetItemCount(){
        return inventory.ItemCount();
    }
    public static void StaticRefresh(){
        instance.RefreshInventory();
    }
    public static void StaticAddItem(string name){
        instance.inventory.AddItem(name);
    }
    public static void StaticRemoveItem(string name){
        instance.inventory.RemoveItem(name);
    }
    public static void ClearCrafting(){
        while(CraftingManager.Cnt() > 0){
            CraftingManager.RemoveLatest();
        }
    }
    void OnApplicationQuit(){
        ClearCrafting();
    }
    public void ChangeOffset(int howMuch){
        offset += howMuch;
        // Pages are counted as 12 slots here, and a step onto a page starting at or past the last
        // slot is undone: with 20 slots the offset stops at 1.
        if((offset * 12 ) >= inventory.ItemCount()) offset--;
        if(offset < 0) offset = 0;
        RefreshInventory();
    }
    public static bool ContainsItem(string i){
        return instance.inventory.Quantity(i) > 0;
    }
    /// <summary>
    /// Checks each slot in turn and returns the first whose item matches, or -1.
    /// </summary>
    public static int indexOf(string item){
        for(int i = 0; i < instance.inventory.ItemCount(); i++){
            if(instance.inventory.GetItem(i) == item){
                return i;
        }}
        return -1;
    }
    public void SwapClicked(int index){

        // SwitchItems orders the two indexes itself, so the argument order does not matter.
        inventory.SwitchItems(index, clickedItemIndex);
        RefreshInventory();
        
    }
    /// <summary>
    /// The item leaves the inventory only if crafting had room for it, meaning fewer than five
    /// ingredients; the selection is cleared either way.
    /// </summary>
    public void ToCrafting(){
        if(clickedItemIndex == -1) return;
        GetItem(clickedItemIndex);
        if(CraftingManager.AddItemToCrafting(inventory.GetItem(clickedItemIndex))){
            RemoveItem(inventory.GetItem(clickedItemIndex));
        }
        clickedItemIndex = -1;
        RefreshInventory();
    }
    /// <summary>
    /// Works like ToCrafting but takes an item name instead of the selected slot.
    /// </summary>
    public static void AddItemToCrafting(string item){
        if(CraftingManager.AddItemToCrafting(item)){
            instance.RemoveItem(item);
        }
        StaticRefresh();
    }
}
