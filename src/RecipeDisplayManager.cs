/*
 * Shared paging state for all recipe rows. The W and S keys or the Up and Down buttons move offset
 * in steps of 5. craftableMode switches the rows between craftable-only and all recipes, and the
 * label shows which mode is on.
 */
using UnityEngine;
using TMPro;

public class RecipeDisplayManager : MonoBehaviour
{
    public static int offset;
    public static bool craftableMode = true;

    public TMP_Text txt;
    // Start is called before the first frame update
    void Start()
    {
        offset = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown("w"))
        {
            Up();
        }
        if(Input.GetKeyDown("s"))
        {
            Down();
        }
        if(craftableMode)
        {
            txt.text = "Craftable only";
        }
        else
        {
            txt.text = "All Recipes";
        }
    }
    public void Up()
    {
        offset-= 5;
        if(offset < 0)
        {
            offset = 0;
        }
    }
    public void Down()
    {
        offset+= 5;
        // For example, with 12 recipes, moving down from offset 10 gives 15, which is reverted to
        // 10. The limit uses the total recipe count even in craftable mode.
        if(offset >= CraftingManager.RecipeCount())
        {
            offset -= 5;
        }
    }
    public void ToggleCraftableMode()
    {
        craftableMode = !craftableMode;
    }
}
