/*
 * Drives the pause-screen inventory and crafting panels with clicks and keys and reads their text
 * through show. Add puts an item on the crafting list through the add button at its slot, and
 * Label reads a button's text colour. The tests cover paging, swapping slots, crafting, the recipe
 * book and going back to the menu; those that restart check what the save brings back.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;

public class InventoryPanelTests : GameTest
{
    /// <summary>
    /// indexOf counts from 0 while the add buttons count from 1.
    /// </summary>
    static string Add(string item) => Play("click add " + (PlayerInventory.indexOf(item) + 1), "wait 1", "show");
    static Color Label(string button) => Engine.SceneObjects().First(g => g.name == button + " button").GetComponentInChildren<TMP_Text>().color;

    [Fact]
    public void TabPausesPagesTwelveSlotsSwapsClickedSlotsAndKeepsTheInventory()
    {
        NewWorld();
        // Fourteen items with dirt twice make thirteen kinds, so stick, the thirteenth, falls on
        // the second page of twelve while dirt shows x2.
        Give("dirt", "stone", "grass", "sand", "snow", "clay", "metal", "bush", "wood", "palm wood", "leaves", "planks", "stick", "dirt");
        string page = Play("key tab", "show");
        Assert.True(Overlord.paused);
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("Name: dirt", page);
        Assert.Contains("Quantity: x2", page);
        Assert.DoesNotContain("Name: stick", page);
        page = Play("key d", "show");
        Assert.Contains("Name: stick", page);
        Assert.DoesNotContain("Name: dirt", page);
        // Clicking dirt holds it on the cursor and clicking stone swaps them; items holds each
        // unit, so both dirts follow stone.
        Play("key a", "click dirt");
        Assert.Contains("Cursor: [dirt]", Play("show"));
        Play("click stone");
        Assert.Equal(new[] { "stone", "dirt", "dirt", "grass" }, Items.items.Take(4));
        List<string> kept = new List<string>(Items.items);
        Play("key tab", "quit");
        Restart();
        Play("click continue", "wait 20");
        Assert.Equal(kept, Items.items);
        // With stick gone twelve kinds remain, and key d still shows stone.
        PlayerInventory.StaticRemoveItem("stick");
        Assert.Contains("Name: stone", Play("key tab", "key d", "show"));
    }

    [Fact]
    public void CraftingShowsTheResultCraftsRepeatsTakesBackAndReturnsTheList()
    {
        NewWorld();
        Give("wood", "wood", "wood", "stone");
        Play("key tab");
        Assert.Contains("Crafting result: planks x2", Add("wood"));
        Play("key e");
        Assert.Equal(2, Items.Quantity("planks"));
        Assert.Equal(0, CraftingManager.Cnt());
        Add("wood");
        // Shift+E crafts again and refills the list from the inventory, leaving the last wood
        // listed and none in the inventory.
        Play("key left shift+e");
        Assert.Equal(4, Items.Quantity("planks"));
        Assert.Equal(0, Items.Quantity("wood"));
        Assert.Equal(1, CraftingManager.Cnt());
        Play("key q");
        Assert.Equal(1, Items.Quantity("wood"));
        // Stone matches no recipe, so the result reads Invalid; closing with tab gives it back.
        Play("click stone", "key mouse 1", "wait 1");
        Assert.Contains("Crafting result: Invalid", Play("show"));
        Play("key tab");
        Assert.Equal(0, CraftingManager.Cnt());
        Assert.Equal(1, Items.Quantity("stone"));
    }

    [Fact]
    public void CraftingMatchesSortedItemsAndTakesFiveAtMost()
    {
        NewWorld();
        Give("stick", "metal", "beam", "pebble", "pebble", "pebble", "pebble", "pebble", "pebble");
        Play("key tab");
        Add("stick");
        Add("metal");
        // Stick, metal and beam give a sword whatever order they are added in.
        Assert.Contains("Crafting result: sword x1", Add("beam"));
        Play("key e");
        // Only five pebbles go on the list; the sixth stays in the inventory.
        for (int i = 0; i < 6; i++) Add("pebble");
        Assert.Equal(5, CraftingManager.Cnt());
        Assert.Equal(1, Items.Quantity("pebble"));
        Assert.Contains("Crafting result: stone x1", Play("show"));
        Play("key e", "key tab");
        Assert.Equal(new[] { "pebble", "sword", "stone" }, Items.items);
    }

    [Fact]
    public void RecipeBookListsPagesTogglesAndCraftsARow()
    {
        NewWorld();
        Give("wood", "planks", "planks");
        Play("key tab", "wait 1");
        // craftableMode is static and outlives a test, so the book is set to All Recipes first and
        // again at the end.
        if (!RecipeDisplayManager.craftableMode) Play("click All Recipes");
        string book = Play("show");
        Assert.Contains("Name: planks x2", book);
        Assert.Contains("Name: stick x3", book);
        Assert.DoesNotContain("Name: ramp x1", book);
        book = Play("click Craftable only", "wait 1", "show");
        Assert.Contains("Name: stone x1", book);
        Assert.Contains("Cost: pebble | pebble | pebble | pebble | pebble", book);
        Assert.Equal(Color.white, Label("craft 1"));
        Assert.Equal(Color.red, Label("craft 4"));
        Assert.Contains("Name: ramp x1", Play("key s", "wait 1", "show"));
        Assert.Contains("Name: planks x1", Play("key w", "wait 1", "show"));
        // Crafting the first row turns the wood into two more planks.
        Play("click craft 1");
        Assert.Equal(4, Items.Quantity("planks"));
        Assert.Equal(0, Items.Quantity("wood"));
        Play("click All Recipes");
    }

    [Fact]
    public void ReturnToMenuGivesBackTheCraftingListAndOpensTheMenu()
    {
        NewWorld();
        Give("wood");
        Play("key tab");
        Add("wood");
        // Leaving for the menu returns the listed wood and loads scene 0.
        Play("click menu");
        Assert.Equal(0, CraftingManager.Cnt());
        Assert.Equal(new[] { "wood" }, Items.items);
        Assert.Equal(0, Engine.ActiveScene);
    }
}
