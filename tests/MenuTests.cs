/*
 * Checks the main menu. It unlocks a cursor that was locked, and "new mountain" passes through the
 * loading scene and sets the mountain world type in overwrite mode. The continue button disappears
 * when the saved player has zero health, and quit closes the engine.
 */
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void NewMountainGoesThroughTheLoadingSceneWithAFreeCursor()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Play("wait 1");
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Play("click new mountain");
        // The click first moves to scene 2, and one step later the game reaches scene 3.
        Assert.Equal(2, Engine.ActiveScene);
        Play("wait 1");
        Assert.Equal(3, Engine.ActiveScene);
        Assert.Equal(Overlord.WorldType.Mountain, Overlord.type);
        Assert.True(Overlord.OverwriteMode);
    }

    [Fact]
    public void ContinueIsHiddenWhenTheSavedPlayerIsDeadAndQuitCloses()
    {
        Assert.Contains("Label: continue", Play("show"));
        // Saved health of 0 counts as a dead player, so after the restart the menu offers no
        // continue button.
        File.WriteAllText(SaveFile("PlayerData.savedata"), "{\"health\":0}");
        Restart();
        Assert.DoesNotContain("continue", Play("show"));
        Assert.Equal("no button: continue\n", Play("click continue"));
        Play("click quit");
        Assert.True(Engine.Quitting);
    }
}
