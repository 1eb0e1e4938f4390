/*
 * Plays a fresh world through text commands to check the machines. It places each machine under
 * the player, feeds it items with the interact key and waits a number of steps. Then it checks the
 * score, the held item counts, the indicator objects and the state files written on quit, and for
 * the extracter it also checks that the state is reloaded.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MachineTests : GameTest
{
    /// <summary>
    /// Items are selected with number keys counted from 1, so the item's zero-based position in the
    /// player inventory gets 1 added.
    /// </summary>
    static void Equip(string item) => Play("key " + (PlayerInventory.indexOf(item) + 1));

    [Fact]
    public void ExtracterDropsItsItemEveryValueTimesTenSecondsAndKeepsItsState()
    {
        NewWorld();
        Block block = PlaceUnderfoot("extracter");
        Give("stick");
        Equip("stick");
        Assert.Contains("Prompt: E to interact", Play("show"));
        Play("key e");
        Extracter extracter = block.GetComponentInChildren<Extracter>();
        Assert.Equal("stick", extracter.itemGenerating);
        // The test expects a spawn time of 5 here, and the timing waits below are checked against
        // it.
        Assert.Equal(5, extracter.spawnTime);
        int score = ScoreManager.GetScore();
        // After 140 steps no item has dropped yet, and the indicator has grown to between 0.9 and
        // 0.95 of its full height. Fifteen more steps finish the cycle, which adds one point and a
        // second stick.
        Play("wait 140");
        Assert.Equal(score, ScoreManager.GetScore());
        Assert.InRange(extracter.GetComponentsInChildren<Transform>().First(t => t.name == "indicator").localScale.y, 0.9f, 0.95f);
        Play("wait 15");
        Assert.Equal(score + 1, ScoreManager.GetScore());
        Assert.Equal(2, Items.Quantity("stick"));

        Play("quit");
        Vector3 at = extracter.transform.position;
        // The file name is built from the extracter's position, with each coordinate cut to an
        // integer and the three joined by underscores.
        string file = SaveFile("Extracters/EXTR_" + (int)at.x + "_" + (int)at.y + "_" + (int)at.z);
        Assert.Contains("\"itemGenerating\":\"stick\"", File.ReadAllText(file));
        Restart();
        // The world is loaded, left through the pause menu and continued a second time.
        // Assert.Single then shows that reloading twice did not leave a duplicate extracter.
        Play("click continue", "wait 20", "key tab", "click menu", "click continue", "wait 20");
        Assert.Equal("stick", Assert.Single(All<Extracter>()).itemGenerating);
        // Turning round and holding the mine button for three steps removes the extracter, and its
        // state file goes with it.
        Play("look 0 -180", "hold 3 mouse 0");
        Assert.False(File.Exists(file));
    }

    [Fact]
    public void ExtractersWhoseCoordinatesRunTogetherKeepTheirOwnState()
    {
        NewWorld();
        BlockAt(1, -3, 12).Place("extracter");
        BlockAt(1, -31, 2).Place("extracter");
        Give("stick");
        Equip("stick");
        BlockAt(1, -3, 12).GetComponentInChildren<Extracter>().SetItem();
        Play("quit");
        Restart();
        Play("click continue", "wait 20");
        Assert.Equal("stick", BlockAt(1, -3, 12).GetComponentInChildren<Extracter>().itemGenerating);
        Assert.Equal("empty", BlockAt(1, -31, 2).GetComponentInChildren<Extracter>().itemGenerating);
    }

    [Fact]
    public void ScorePumpAddsAPointEveryOneOverSpsSeconds()
    {
        NewWorld();
        PlaceUnderfoot("score pump");
        int score = ScoreManager.GetScore();
        // Forty steps add nothing, and the point arrives within the next ten.
        Play("wait 40");
        Assert.Equal(score, ScoreManager.GetScore());
        Play("wait 10");
        Assert.Equal(score + 1, ScoreManager.GetScore());
    }

    [Fact]
    public void ReactorTakesAcceptedItemsUpToItsIndicatorsAndRunsWhileItHoldsAny()
    {
        NewWorld();
        Block block = PlaceUnderfoot("reactor");
        ResourceUser reactor = block.GetComponentInChildren<ResourceUser>();
        Assert.False(reactor.GetComponent<ScorePump>().enabled);
        // Dirt is not accepted, so its count stays at 1. Of the four metals offered, only three
        // are taken, one for each indicator that lights up.
        Give("metal", "metal", "metal", "metal", "dirt");
        Equip("dirt");
        Play("key e");
        Assert.Equal(1, Items.Quantity("dirt"));
        Equip("metal");
        Play("key e", "key e", "key e", "key e");
        Assert.Equal(1, Items.Quantity("metal"));
        Transform[] parts = reactor.GetComponentsInChildren<Transform>();
        Assert.Equal(3, parts.Count(t => t.name.StartsWith("indicator") && t.gameObject.activeSelf));
        Assert.True(parts.First(t => t.name == "running").gameObject.activeSelf);
        Assert.True(reactor.GetComponent<Torch>().enabled);
        int score = ScoreManager.GetScore();
        // While the reactor holds items, its running marker and torch are on and its score pump
        // earns 5 points in 31 steps. After 575 more steps one metal has been used up, leaving two
        // indicators and a saved list of two metals.
        Play("wait 31");
        Assert.Equal(score + 5, ScoreManager.GetScore());
        Play("wait 575");
        Assert.Equal(2, parts.Count(t => t.name.StartsWith("indicator") && t.gameObject.activeSelf));
        Play("quit");
        Vector3 at = reactor.transform.position;
        // This save path puts no underscore between the prefix and x, unlike the extracter path.
        Assert.Contains("\"stored\":[\"metal\",\"metal\"]", File.ReadAllText(SaveFile("ResourceUsers/RES_USE" + (int)at.x + "_" + (int)at.y + "_" + (int)at.z)));
    }

    [Fact]
    public void ScoreIsShownSavedAndLoaded()
    {
        NewWorld();
        ScoreManager.AddScore(7);
        // The label text already starts with "Score: ", so the shown line repeats it. The save
        // file holds only the bare number.
        Assert.Contains("Score: Score: 7", Play("wait 1", "show"));
        Play("quit");
        Assert.Equal("7", File.ReadAllText(SaveFile("score_data")));
        Restart();
        Play("click continue", "wait 20");
        Assert.Equal(7, ScoreManager.GetScore());
    }
}
