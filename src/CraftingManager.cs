/*
 * Holds up to five ingredient names in a static list, matches them against a fixed recipe table,
 * and turns a match into items in the player inventory. Inventory slots push ingredients in
 * through AddItemToCrafting. Each frame Update shows the list and the result, crafts on E (Shift+E
 * repeats the craft from remaining stock) and returns the latest ingredient on Q. Recipe keys are
 * ingredient names sorted and joined with commas, and values read "result/quantity". Start must
 * run Recipize before any lookup, since craftingRecipes is null until then.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class CraftingManager : MonoBehaviour
{
    /// <summary>
    /// Static so inventory scripts can reach the list without a reference to this component.
    /// </summary>
    private static List<string> items = new List<string>();
    private static int maxItems = 5;
    private static TMP_Text display;
    [SerializeField] private TMP_Text itemsDisplayText;
    [SerializeField] private TMP_Text craftedItemText;
    private static Dictionary<string, string> craftingRecipes;
    void Start()
    {
        display = itemsDisplayText;
        Recipize();
    }

    void Update()
    {
        string displayText = string.Empty;
        foreach(string s in items){
            displayText += s + "\n";
        }
        display.text = displayText;

        string[] craftedItem = CraftingResult();
        if(craftedItem != null){
            craftedItemText.text = craftedItem[0] + " x" + craftedItem[1];
            if(Input.GetKeyDown("e")){
                if(Input.GetKey("left shift")){
                    RepeatCraft();
                }else{
                    Craft();
                }
            }
        }else{
            craftedItemText.text = "Invalid";
        }
        if(Input.GetKeyDown("q")){
            RemoveLatest();
        }
    }
    public static bool AddItemToCrafting(string name){
        if(items.Count < maxItems){
            items.Add(name);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Hands the most recently added ingredient back to the inventory;
    /// PlayerInventory.ClearCrafting calls this until the list is empty.
    /// </summary>
    public static void RemoveLatest(){
        if(items.Count > 0){
        string latest = items[items.Count - 1];
            items.RemoveAt(items.Count - 1);
            PlayerInventory.StaticAddItem(latest);
            PlayerInventory.StaticRefresh();
        }
    }
    /// <summary>
    /// Ingredients were already taken from the inventory when added, so clearing the list consumes
    /// them; then the result is added quantity times, so 'wood' gives two 'planks'.
    /// </summary>
    public static void Craft(){
        string[] craftedItem = CraftingResult();
        if(craftedItem != null){
            int quantity = int.Parse(craftedItem[1]);
            items.Clear();
            for(int i = 0 ; i < quantity; i++){
                PlayerInventory.StaticAddItem(craftedItem[0]);
            }
            PlayerInventory.StaticRefresh();
        }
    }
    public static int RecipeCount(){
        return craftingRecipes.Count;
    }
    /// <summary>
    /// Refills the next craft only with ingredients the inventory still holds, taking one of each
    /// from it, then adds the result; ingredients it cannot refill are left out of the list.
    /// </summary>
    public void RepeatCraft(){
        string[] craftedItem = CraftingResult();
        
        if(craftedItem != null){
            int quantity = int.Parse(craftedItem[1]);
            List<string> nextRecipe = new List<string>();
            for(int i = 0; i < items.Count; i++){
                string item = items[i];
                if(PlayerInventory.ContainsItem(item)){
                    PlayerInventory.StaticRemoveItem(item);
                    nextRecipe.Add(item);
                }
            }
            items = nextRecipe;
            for(int i = 0 ; i < quantity; i++){
                PlayerInventory.StaticAddItem(craftedItem[0]);
            }
            PlayerInventory.StaticRefresh();
        }
    }

    /// <summary>
    /// Sorting makes the key independent of the order items were added. For example, stone, stick,
    /// stone gives 'stick,stone,stone' and the result ['mace','1']. The unsorted order is restored
    /// afterwards so RemoveLatest still takes the last one added. An empty list yields an empty
    /// key, which matches no recipe.
    /// </summary>
    private static string[] CraftingResult(){
        string craft = string.Empty;
        List<string> itemsBack = new List<string>(items);
        items.Sort();
        foreach(string s in items){
            craft += s + ",";
        }
        items = itemsBack;
        if(craft.Length > 0) craft = craft.Substring(0, craft.Length - 1);
        if(craftingRecipes.ContainsKey(craft)){
            return craftingRecipes[craft].Split('/');
        }
        return null;
    }
    /// <summary>
    /// Keys and values are copied in the same enumeration order, so keys[index] and values[index]
    /// belong to one recipe; outside 0 to Count-1 it returns null.
    /// </summary>
    public static string[] GetRecipe(int index){
        if(index >= craftingRecipes.Count || index < 0) return null;
        string[] recipe = new string[2];
        string[] keys = new string[craftingRecipes.Count];
        string[] values =  new string[craftingRecipes.Count];
        craftingRecipes.Keys.CopyTo(keys, 0);
        craftingRecipes.Values.CopyTo(values, 0);
        recipe[0] = keys[index];
        recipe[1] = values[index];
        return recipe;
    }

    private void Recipize(){
        craftingRecipes = new Dictionary<string, string>();
        craftingRecipes.Add("wood", "planks/2");
        craftingRecipes.Add("palm wood", "planks/1");
        craftingRecipes.Add("planks", "stick/3");
        craftingRecipes.Add("pebble,pebble,pebble,pebble,pebble", "stone/1");
        craftingRecipes.Add("stone,stone", "stone slab/2");
        craftingRecipes.Add("stone slab,stone slab", "ramp/1");
        craftingRecipes.Add("planks,planks,stick,stick", "pickaxe/1");
        craftingRecipes.Add("stick,stone,stone", "mace/1");
        craftingRecipes.Add("metal,metal,metal", "beam/1");
        craftingRecipes.Add("beam,beam,beam,beam", "truss/1");
        craftingRecipes.Add("beam,metal,stick", "sword/1");
        craftingRecipes.Add("metal,stick,wires", "torch/2");
        craftingRecipes.Add("metal,wires,wires,wires", "processor/1");
        craftingRecipes.Add("leaves,leaves,leaves,leaves,leaves", "dirt/1");
        craftingRecipes.Add("beam,metal,processor,wires,wires", "extracter/1"); 
        craftingRecipes.Add("beam,metal,processor,torch,wires", "score pump/1");
        craftingRecipes.Add("beam,fan,processor,truss,wires", "turbine/1");
        craftingRecipes.Add("beam,leaves,processor,truss,wires", "biofuel plant/1");
        craftingRecipes.Add("beam,processor,qubit,truss,wires", "reactor/1");
    }
    public static int Cnt(){
        return items.Count;
    }
}
