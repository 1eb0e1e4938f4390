/*
 * Plays the player's movement, mining, placing, hotbar, health and HUD through text commands and
 * checks positions, cursor lock, inventory contents, shown labels and saved files. Each test
 * starts from a new world.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    [Fact]
    public void WalksJumpsAndLooksUnlessPaused()
    {
        NewWorld();
        Vector3 start = Player.transform.position;
        Play("hold 10 w");
        Assert.True(Player.transform.position.z > start.z + 1);
        // Turning 90 degrees to the side makes the same forward key move the player along x
        // instead of z.
        Play("look 90 0", "hold 10 w");
        Assert.True(Player.transform.position.x > start.x + 1);
        float ground = Player.transform.position.y;
        Play("key space", "wait 5");
        Assert.True(Player.transform.position.y > ground + 0.5f);
        // Pitch is clamped, so looking 500 down leaves the camera pointing straight down.
        Play("look 0 -500");
        Assert.Equal(-1, Chunk.mainCamera.transform.forward.y, 3);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // While paused, the cursor is free and look input is ignored. The camera stays pointing
        // down, and the body still faces +x from the earlier turn.
        Play("key tab", "look 90 500");
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Equal(-1, Chunk.mainCamera.transform.forward.y, 3);
        Assert.Equal(1, Player.transform.forward.x, 3);
    }

    [Fact]
    public void MiningPutsTheBlockOrItsAlternateInTheInventoryAndRecordsIt()
    {
        NewWorld();
        Block top = Below(Player);
        // Mining the top block under the player yields sand plus a pebble as its alternate drop,
        // and no stone.
        Play("look 0 -90", "hold 70 mouse 0");
        Assert.False(top.gameObject.activeSelf);
        Assert.Contains("sand", Items.items);
        Assert.Contains("pebble", Items.items);
        Assert.DoesNotContain("stone", Items.items);
        Assert.Contains("Hotbar centerCell: [", Play("show"));
        Play("quit");
        string chunkFile = SaveFile("worldSaves/" + "Chunk.1." + 1 + "." + (int)top.getChunk().GetLocation().y + ".savedata");
        // The chunk file records the mined block as its local x/y/z followed by "mined/0".
        Assert.Contains(top.GetLocalPos().x + "/" + top.GetLocalPos().y + "/" + top.GetLocalPos().z + "/mined/0", System.IO.File.ReadAllText(chunkFile));
    }

    [Fact]
    public void PlacingPutsTheEquippedItemOnTheFaceThatWasHit()
    {
        NewWorld();
        Block placed = PlaceUnderfoot("planks");
        Assert.Equal("planks", placed.typeName);
        Assert.True(placed.gameObject.activeSelf);
        // The placed block is turned only in steps of 90 degrees about y.
        Assert.Equal(0, placed.transform.rotation.eulerAngles.y % 90, 3);
        Assert.DoesNotContain("planks", Items.items);
        // Only one planks item was given, so right-clicking again has nothing to place and the
        // inventory stays empty.
        Play("look 0 90", "key mouse 1");
        Assert.Empty(Items.items);
    }

    [Fact]
    public void HotbarShowsTheChosenSlotAndItsNeighboursAndTheHeldItemAttacks()
    {
        NewWorld();
        Give("dirt", "stone", "wood", "planks", "stick");
        // Key 3 centres the third item, and the two items on each side fill the neighbouring
        // cells.
        string bar = Play("key 3", "show");
        Assert.Contains("Hotbar minus2: [dirt]", bar);
        Assert.Contains("Hotbar minus1: [stone]", bar);
        Assert.Contains("Hotbar centerCell: [wood]", bar);
        Assert.Contains("Hotbar plus1: [planks]", bar);
        Assert.Contains("Hotbar plus2: [stick]", bar);
        // A positive scroll moves the selection one slot forward, from wood to planks.
        Play("scroll 0.5");
        Assert.Equal("planks", Miner.GetEquippedItemName());
        GameObject held = Chunk.mainCamera.GetComponentInChildren<HeldObject>().gameObject;
        // The held item is drawn on the "Hand" layer, and the left mouse button sets its "attack"
        // trigger.
        Assert.Contains(held.GetComponentsInChildren<Transform>(), t => t.gameObject.layer == LayerMask.NameToLayer("Hand"));
        Play("key mouse 0");
        Assert.Contains("attack", held.GetComponent<Animator>().triggers);
    }
}

public class HealthTests : GameTest
{
    [Fact]
    public void DamageFlashesATorchHealsAndDeathSavesAndEndsTheGame()
    {
        NewWorld();
        PlaceUnderfoot("torch");
        // Health drops from 10 to 7 and a flash effect shows.
        Player.Damage(3);
        string hurt = Play("wait 1", "show");
        Assert.Contains("Health: Health: 7", hurt);
        Assert.Contains("HitEffect: [flash 0.", hurt);
        // Standing on a torch heals the player: after 62 steps health is 8, and after 200 more it
        // is 10.
        Play("wait 62");
        Assert.Equal(8, Player.GetHealth());
        Play("wait 200");
        Assert.Equal(10, Player.GetHealth());

        ScoreManager.AddScore(3);
        // Damage of 10 kills the player. The game returns to scene 1, shows the score as " | 3"
        // and saves health 0, so continue is no longer offered.
        Player.Damage(10);
        string over = Play("wait 2", "show");
        Assert.Equal(1, StandIn.Engine.ActiveScene);
        Assert.Contains("Score: Score:  | 3", over);
        Assert.Contains("\"health\":0", System.IO.File.ReadAllText(SaveFile("PlayerData.savedata")));
        Assert.DoesNotContain("continue", Play("click menu", "show"));
        Assert.Equal("no button: continue\n", Play("click continue"));
    }

    [Fact]
    public void FallingBelowTheWorldKills()
    {
        NewWorld();
        // Placing the player at y = -80 sends the game back to scene 1 within three steps.
        Player.transform.position = new Vector3(7, -80, 7);
        Play("wait 3");
        Assert.Equal(1, StandIn.Engine.ActiveScene);
    }
}

public class HudTests : GameTest
{
    [Fact]
    public void FpsCrosshairAndPanelToggle()
    {
        NewWorld();
        // The current and average FPS both read 29 in this run.
        Assert.Contains("FPS: FPS: 29 |  Average FPS: 29", Play("show"));
        Give("pickaxe");
        // With a pickaxe held, a left click while looking up spins the crosshair to 600 about y.
        // Ten steps later it is back at 0.
        Play("look 0 90", "key mouse 0");
        Rotator crosshair = All<Rotator>()[0];
        Assert.Equal(600, crosshair.rot.y, 1);
        Play("wait 10");
        Assert.Equal(0, crosshair.rot.y);
        Play("key tab");
        Assert.Contains("Label: mode", Play("show"));
        // Tab opens the panel with the mode label, and clicking recipes replaces it.
        Assert.DoesNotContain("Label: mode", Play("click recipes", "show"));
    }
}
