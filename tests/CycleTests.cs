/*
 * Plays the game through text commands to test the day and night clock, periodic saving, loading a
 * saved world, enemies and item drops. CycleTests covers the clock's effect on difficulty and day
 * length, and what returns after quitting and continuing. EnemyTests spawns enemies from prefabs
 * near the player. Each test starts from a new world, and any restart reads from that test's own
 * save folder.
 */
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class CycleTests : GameTest
{
    [Fact]
    public void NightStartsPastOneEightyShortensTheDayRaisesDifficultyAndIsSaved()
    {
        NewWorld();
        // At 170 it is still day at difficulty -1 after 150 steps; 100 steps later night has
        // begun, difficulty is 0, the day is 210 and the night 150.
        Overlord.SetRawTime(170);
        Play("wait 150");
        Assert.False(Overlord.IsNight());
        Assert.Equal(-1, Overlord.difficulty);
        Play("wait 100");
        Assert.True(Overlord.IsNight());
        Assert.Equal(0, Overlord.difficulty);
        Assert.Equal(210, Overlord.instance.secondsPerDay);
        Assert.Equal(150, Overlord.instance.secondsPerNight);
        // Tab pauses the game, so the raw time must not move during the 30 steps.
        Play("key tab");
        float angle = Overlord.GetRawTime();
        Play("wait 30");
        Assert.Equal(angle, Overlord.GetRawTime());
        Overlord.SetRawTime(100);
        Play("key tab", "wait 1", "quit");
        // This is set after quitting, so reading 0 after continuing shows the difficulty comes
        // from the save and not from static state left behind.
        Overlord.difficulty = 5;
        Restart();
        Play("click continue", "wait 20");
        Assert.Equal(0, Overlord.difficulty);
        Assert.Equal(210, Overlord.instance.secondsPerDay);
        // The raw time was 100 before quitting; after continuing and 20 steps it must lie between
        // 80 and 81.
        Assert.InRange(Overlord.GetRawTime(), 80f, 81f);
    }

    [Fact]
    public void SaveCaptainTicksEachSecondAndEachPeriodicSaverSavesOnceATick()
    {
        NewWorld();
        int ticks = SaveCaptain.count;
        Play("wait 31");
        Assert.Equal(ticks + 1, SaveCaptain.count);
        File.Delete(SaveFile("PlayerData.savedata"));
        File.Delete(SaveFile("gameInfo.potato"));
        while (SaveCaptain.count == ticks + 1) Play("wait 1");
        Play("wait 1");
        Assert.True(File.Exists(SaveFile("PlayerData.savedata")));
        Assert.True(File.Exists(SaveFile("gameInfo.potato")));
        File.Delete(SaveFile("PlayerData.savedata"));
        // 20 steps is fewer than the 31 that gave one tick, so the deleted file must stay gone.
        Play("wait 20");
        Assert.False(File.Exists(SaveFile("PlayerData.savedata")));
    }

    [Fact]
    public void ContinueBringsBackTheWorldThePlayerTheInventoryAndTheMinedHole()
    {
        NewWorld();
        int seed = Spawner.seed;
        Block top = Below(Player);
        Vector3 hole = top.transform.position;
        // Looks straight down and holds the left button to mine the block underfoot, so the player
        // must end lower than one above that block.
        Play("look 0 -90", "hold 10 mouse 0", "wait 30");
        Vector3 at = Player.transform.position;
        string[] kept = Items.items.ToArray();
        Assert.True(at.y < hole.y + 1);
        Play("quit");
        Restart();
        Play("click continue", "wait 20");
        Assert.Equal(seed, Spawner.seed);
        Assert.Equal(at, Player.transform.position);
        Assert.Equal(kept, Items.items);
        Assert.False(BlockAt(hole.x, hole.y, hole.z).gameObject.activeSelf);
    }
}

public class EnemyTests : GameTest
{
    /// <summary>
    /// The copy takes its prefab's name, which the turret test compares after loading.
    /// </summary>
    static GameObject Spawn(int kind, Vector3 at)
    {
        GameObject enemy = Object.Instantiate(Prefabs.Enemies[kind], at, Quaternion.identity);
        enemy.name = Prefabs.Enemies[kind].name;
        return enemy;
    }

    static void Night()
    {
        // 200 is past the 180 at which the cycle test sees night begin.
        Overlord.SetRawTime(200);
        Play("wait 1");
        Assert.True(Overlord.IsNight());
    }

    [Fact]
    public void NightSpawnsChasersThatHuntThePlayer()
    {
        NewWorld();
        Night();
        Play("wait 160");
        ChasingEnemy chaser = All<ChasingEnemy>().First();
        Assert.Equal("ChasingEnemy", chaser.name);
        chaser.transform.position = Player.transform.position + new Vector3(0, 0.1f, 3);
        Play("wait 60");
        Assert.True(Player.GetHealth() < 10);
    }

    [Fact]
    public void AChaserThatLosesSightMidJumpFallsBack()
    {
        NewWorld();
        Vector3 me = Player.transform.position;
        // A stone one block above the one underfoot, two units ahead, stands between the player
        // and a chaser spawned four ahead, so the chaser must jump with its flames on.
        BlockAt(me.x, me.y - 0.5f, me.z + 2).Place("stone");
        GameObject chaser = Spawn(0, me + new Vector3(0, 0.1f, 4));
        GameObject flames = chaser.GetComponentsInChildren<Transform>().First(t => t.name == "jet pack flames").gameObject;
        for (int i = 0; i < 30 && !flames.activeSelf; i++) Play("wait 1");
        Assert.True(flames.activeSelf);
        // Moving the player 6 down mid-jump; within 40 steps the chaser must be down and its
        // flames off.
        Player.transform.position = me + new Vector3(0, -6, 0);
        Play("wait 40");
        Assert.True(chaser.transform.position.y < me.y + 1);
        Assert.False(flames.activeSelf);
    }

    [Fact]
    public void PlayerHitsAddScoreAndANightKillDropsLoot()
    {
        NewWorld();
        Night();
        int score = ScoreManager.GetScore();
        GameObject enemy = Spawn(0, Player.transform.position + new Vector3(0, 0, 2));
        Play("key mouse 0");
        Assert.Equal(score + 1, ScoreManager.GetScore());
        // Health 1 makes the next hit lethal; the destroyed enemy then compares false, and at
        // night it leaves wires.
        enemy.GetComponent<Enemy>().InitializeHealth(1);
        Play("key mouse 0", "wait 2");
        Assert.False(enemy);
        Assert.Contains(All<DroppedItem>(), d => d.item == "wires");
    }

    [Fact]
    public void TurretsShootHoverersFloatDaylightBurnsAndEnemiesAreSaved()
    {
        NewWorld();
        Vector3 me = Player.transform.position;
        Spawn(3, me + new Vector3(0, 0, 4));
        Enemy hoverer = Spawn(1, me + new Vector3(0, 3, -6)).GetComponent<Enemy>();
        Play("wait 9");
        Assert.True(Vector3.Distance(hoverer.transform.position, me) < 6);
        Play("wait 81");
        Assert.True(Player.GetHealth() < 10);
        Assert.True(Vector3.Distance(hoverer.transform.position, me) < 6);
        // With 1 health the hoverer dies in daylight within 61 steps and, unlike the night kill,
        // leaves no drop; on continuing only the turret returns.
        hoverer.InitializeHealth(1);
        Play("wait 61");
        Assert.False(hoverer);
        Assert.Empty(All<DroppedItem>());
        Play("quit");
        Assert.Equal(2, Directory.GetFiles(SaveFile("enemies")).Length);
        Restart();
        Play("click continue", "wait 20");
        Assert.Equal("TurretEnemy", Assert.Single(All<Enemy>()).name);
    }

    [Fact]
    public void ExplodyBlowsUpOnTouch()
    {
        NewWorld();
        GameObject bomb = Spawn(2, Player.transform.position + new Vector3(0, 0, 1));
        Play("wait 2");
        Assert.False(bomb);
        Assert.True(Player.GetHealth() <= 0);
    }

    [Fact]
    public void MeteorsFallAtNightAndBlastBlocksForScore()
    {
        NewWorld();
        Night();
        int score = ScoreManager.GetScore();
        Play("wait 190");
        Assert.NotEmpty(All<Meteor>());
        Play("wait 300");
        Assert.True(ScoreManager.GetScore() >= score + 5);
    }

    [Fact]
    public void DurableBlocksResistTheBlast()
    {
        NewWorld();
        Vector3 p = Below(Player).transform.position;
        // p is the block underfoot; stone is 6 below it, sand 4 along x at its height, and
        // sandOnStone 1 below it.
        Block stone = BlockAt(p.x, p.y - 6, p.z), sand = BlockAt(p.x + 4, p.y, p.z), sandOnStone = BlockAt(p.x, p.y - 1, p.z);
        TerroristManager.Bomb(stone, 1);
        Play("wait 10");
        Assert.True(stone.gameObject.activeSelf);
        // Strength 1 left the stone; strength 2 clears it, the sand, the block under the sand and
        // the block at x+1 one down, but not the blocks 7 down, 2 down, or at x-1 one down.
        TerroristManager.Bomb(stone, 2);
        TerroristManager.Bomb(sand, 2);
        TerroristManager.Bomb(sandOnStone, 2);
        Play("wait 10");
        Assert.False(stone.gameObject.activeSelf);
        Assert.True(BlockAt(p.x, p.y - 7, p.z).gameObject.activeSelf);
        Assert.False(sand.gameObject.activeSelf);
        Assert.False(BlockAt(p.x + 4, p.y - 1, p.z).gameObject.activeSelf);
        Assert.False(BlockAt(p.x + 1, p.y - 1, p.z).gameObject.activeSelf);
        Assert.True(BlockAt(p.x, p.y - 2, p.z).gameObject.activeSelf);
        Assert.True(BlockAt(p.x - 1, p.y - 1, p.z).gameObject.activeSelf);
    }

    [Fact]
    public void DropsShowTheirItemArePickedUpAndSaved()
    {
        NewWorld();
        Overlord.Drop("wood", Player.transform.position + new Vector3(0, 0, 3));
        // The stick falls far from the player, so it is the drop still in the world after the walk
        // and the restart.
        Overlord.Drop("stick", new Vector3(1, -25, 13));
        Play("wait 30");
        // Each drop must hold exactly one child transform besides its own.
        Assert.All(All<DroppedItem>(), d => Assert.Equal(2, d.GetComponentsInChildren<Transform>().Length));
        Play("hold 20 w");
        Assert.Equal(new[] { "wood" }, Items.items);
        Play("quit");
        Restart();
        Play("click continue", "wait 20");
        Assert.Equal("stick", Assert.Single(All<DroppedItem>()).item);
    }
}
