/*
 * Checks that the inventory keeps equal items next to each other in its list, counts and indexes
 * them by group rather than by entry, and swaps or removes items by group or by single entry. A
 * helper builds each inventory by adding the items one at a time in order.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class InventoryTests
{
    static Inventory Of(params string[] items)
    {
        Inventory inventory = new Inventory();
        foreach (string item in items) inventory.AddItem(item);
        return inventory;
    }

    [Fact]
    public void AddItemKeepsEqualItemsTogether()
    {
        // The second dirt is inserted beside the first one, so the list is dirt, dirt, stone.
        // There are two groups, so index 1 is stone and index 2 is past the end and gives null.
        Inventory inventory = Of("dirt", "stone", "dirt");
        Assert.Equal(new List<string> { "dirt", "dirt", "stone" }, inventory.items);
        Assert.Equal(2, inventory.ItemCount());
        Assert.Equal("stone", inventory.GetItem(1));
        Assert.Null(inventory.GetItem(2));
    }

    [Fact]
    public void SwitchItemsSwapsWholeGroups()
    {
        Inventory inventory = Of("dirt", "dirt", "stone", "wood", "wood", "wood");
        // Groups 0 and 2 trade places while keeping their sizes: three woods move to the front and
        // the two dirts move to the back.
        inventory.SwitchItems(2, 0);
        Assert.Equal(new List<string> { "wood", "wood", "wood", "stone", "dirt", "dirt" }, inventory.items);
    }

    [Fact]
    public void RawIndexCountsGroupsAndRemovalTakesOne()
    {
        Inventory inventory = Of("dirt", "dirt", "stone", "wood", "wood");
        // The groups start at list positions 0 (dirt), 2 (stone) and 3 (wood). Group 3 does not
        // exist, and any index in an empty inventory also gives -1.
        Assert.Equal(new[] { 0, 2, 3, -1 }, new[] { 0, 1, 2, 3 }.Select(inventory.GetRawIndex));
        Assert.Equal(-1, new Inventory().GetRawIndex(0));
        // UseItems takes both woods out, but RemoveItem takes only one of the two dirts.
        inventory.UseItems("wood", 2);
        inventory.RemoveItem("dirt");
        Assert.Equal(new List<string> { "dirt", "stone" }, inventory.items);
        Assert.Equal(1, inventory.Quantity("dirt"));
    }
}
