using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game through the example host with a save folder of its own. The scripts keep
// static state, so the tests run one at a time.
public abstract class GameTest
{
    protected readonly string saves = Directory.CreateTempSubdirectory("program-test").FullName;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", saves);
        Console.SetError(TextWriter.Null);
        PlayerInventory.ClearCrafting();
        Host.Start();
    }

    protected static string Play(params string[] commands) => string.Concat(commands.Select(Host.Run));

    // A new world, with the player landed on it.
    protected static void NewWorld(string type = "countryside") => Play("click new " + type, "wait 80");

    protected static Player Player => Overlord.player;
    protected static Inventory Items => PlayerInventory.instance.inventory;
    protected string SaveFile(string name) => Path.Combine(saves, name);
    protected static T[] All<T>() => Engine.SceneObjects().Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();

    // The block at a world position (world y is 0 at the top of the world and falls below).
    protected static Block BlockAt(float x, float y, float z) => Spawner.instance.GetBlock((int)Math.Round(x), (int)Math.Round(y) + Spawner.instance.chunksY * 5, (int)Math.Round(z));
    protected static Block Below(Player player) => BlockAt(player.transform.position.x, player.transform.position.y - 1.5f, player.transform.position.z);

    protected static void Give(params string[] items)
    {
        foreach (string item in items) PlayerInventory.StaticAddItem(item);
    }

    // Jumps and puts the item under the player's feet, as a player builds a pillar.
    protected static Block PlaceUnderfoot(string item)
    {
        Give(item);
        Play("key " + (PlayerInventory.indexOf(item) + 1), "look 0 -180", "key space", "wait 9", "key mouse 1", "wait 15");
        return Below(Player);
    }

    protected static void Restart() => Host.Start();
}
