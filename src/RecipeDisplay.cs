/*
 * One row of the recipe list. Each frame it picks the recipe for its slot, either from all recipes
 * or only from those the player can craft. It then fills in the name, the ingredient lines, the
 * preview image and the button colour (white if craftable, red if not). A recipe's element 0 is a
 * comma-separated ingredient list and element 1 is "name/count". The items field holds the
 * ingredients that PlayerCanCraft checks and that Craft loads into crafting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class RecipeDisplay : MonoBehaviour
{
    public int index;
    [SerializeField] private TMP_Text nameText;
    [SerializeField] private TMP_Text costText;
    [SerializeField] private TMP_Text buttonText;
    [SerializeField] private Image img;
    [SerializeField] private GameObject toggle;
    private string[] items;
    /// <summary>
    /// Uses the ingredient list left by the most recent Update.
    /// </summary>
    public void Craft()
    {
        if(PlayerCanCraft())
        {
            PlayerInventory.ClearCrafting();
            foreach(string s in items)
            {
                PlayerInventory.AddItemToCrafting(s);
            }
            CraftingManager.Craft();
        }
    }
    void Update()
    {
        string[] rec = null;
        if(RecipeDisplayManager.craftableMode)
        {
            // n is 1-based, so slot 0 at offset 0 asks for the first craftable recipe.
            rec = CraftingManager.GetRecipe(GetNthCraftableRecipe(index + RecipeDisplayManager.offset + 1));
        }
        else
        {
            rec = CraftingManager.GetRecipe(index + RecipeDisplayManager.offset);
        }
        if(rec == null)
        {
            toggle.SetActive(false);
        }
        else
        {
            toggle.SetActive(true);
            // For example, "plank/4" is shown as "plank x4".
            nameText.text = rec[1].Split("/")[0] + " x" + rec[1].Split("/")[1];
            string costTextString = "";
            items = rec[0].Split(",");
            foreach(string s in items)
            {
                costTextString += s;
                costTextString += "\n";
            }
            costText.text = costTextString;
            if(PlayerCanCraft())
            {
                buttonText.color = Color.white;
            }
            else
            {
                buttonText.color = Color.red;
            }
            img.sprite = PlayerInventory.instance.GetBlockPreview(rec[1].Split("/")[0]);
        } 
    }



    /// <summary>
    /// Counts craftable recipes until the nth is found and returns its index, or -1 if there are
    /// fewer than n. For example, if recipes 0, 2 and 5 are craftable and n is 2, countUp reaches 2
    /// at i = 2 and the method returns 2. The scan overwrites items, which Update then sets again.
    /// </summary>
    private int GetNthCraftableRecipe(int n)
    {
        int countUp = 0;
        int i = 0;
        while(countUp < n && i < CraftingManager.RecipeCount())
        {
            items = CraftingManager.GetRecipe(i)[0].Split(",");
            if(PlayerCanCraft())
            {
                countUp++;
            }
            i++;
        }
        if(countUp != n)
        {
            return -1;
        }
        else
        {
            return i-1;
        }
    }
    /// <summary>
    /// Treats the needs as a multiset: each inventory item removes one matching need. For example,
    /// needs of wood and wood with only one wood in the inventory leave one need, so the result is
    /// false.
    /// </summary>
    private bool PlayerCanCraft()
    {
        List<string> itemsNeeded = new List<string>(items);
        foreach(string s in PlayerInventory.instance.inventory.items)
        {
            if(itemsNeeded.Contains(s))
            {
                itemsNeeded.Remove(s);
            }
        }
        if(itemsNeeded.Count == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
