/*
 * Builds worlds and checks their terrain, the hiding of chunks, exposure at chunk faces, structure
 * placement, saved changes and the behaviour of water. Blocks are read and placed through
 * world-coordinate helpers, and chunks are fetched from the spawner by chunk index. Several tests
 * let the world run for a number of steps before asserting.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
    [Fact]
    public void NewWorldCountsUpGeneratesTerrainBySeedAndShowsTheHud()
    {
        string loading = Play("click new countryside", "wait 4", "show");
        // While loading, the loading text counts up and no health label is shown yet.
        Assert.Contains("LoadingText: Loading . . . ", loading);
        Assert.DoesNotContain("Health", loading);
        Play("wait 20");
        Assert.True(Spawner.finishedLoading);
        Assert.False(Overlord.paused);
        // The seed is written as plain text, so a reloaded world can generate the same terrain.
        Assert.Equal(Spawner.seed.ToString(), File.ReadAllText(SaveFile("worldInfo.chicken")));
        Assert.Contains("Health: Health: 10", Play("show"));
        for (int x = 0; x < 15; x++)
        {
            for (int z = 0; z < 15; z++)
            {
                // Each column's surface height comes from the rounded Perlin value shifted down by
                // chunksY times 5. A column whose value is at most waterLevel + 1 has sand on top,
                // and higher columns have grass.
                int round = (int)ChunkBlocks.GetPerlinValue(x, z), ground = round - Spawner.instance.chunksY * 5;
                string top = BlockAt(x, ground, z).typeName;
                Assert.Equal(round <= ChunkBlocks.waterLevel + 1 ? "sand" : "grass", top);
                Block above = BlockAt(x, ground + 1, z);
                // The cell above the surface is empty, full water, or one of the plant or tree
                // types.
                Assert.True(!above.gameObject.activeSelf || above.typeName == "water4" || new[] { "palm wood", "wood", "leaves", "bush" }.Contains(above.typeName));
                // Five blocks down the ground is stone or metal.
                Assert.Contains(BlockAt(x, ground - 5, z).typeName, new[] { "stone", "metal" });
            }
        }
        Assert.Contains(All<Block>(), b => b.typeName == "palm wood");
    }

    [Fact]
    public void MountainWorldShowsItsBushesAndTrees()
    {
        NewWorld("mountain");
        Block[] blocks = All<Block>();
        Assert.Contains(blocks, b => b.typeName == "snow");
        Assert.Contains(blocks, b => b.typeName == "wood");
        Assert.Contains(blocks, b => b.typeName == "bush");
        // Every bush block generated on the mountain must be active.
        Assert.All(blocks.Where(b => b.typeName == "bush"), b => Assert.True(b.gameObject.activeSelf));
    }

    [Fact]
    public void FarOrBuriedChunksHideTheirRenderersAndShowThemAgain()
    {
        NewWorld();
        Chunk deep = Spawner.instance.GetChunk(2, 12, 2);
        // Chunk (2,12,2) starts with all of its renderers off. Moving the player into it turns
        // them back on after one step.
        Assert.All(deep.GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));
        Player.transform.position = deep.transform.position + new Vector3(2, 12, 2);
        Play("wait 1");
        Assert.All(deep.GetComponentsInChildren<Renderer>(), r => Assert.True(r.enabled));
    }

    [Fact]
    public void MiningAtAChunkFaceExposesTheNeighbourOnThatSideAndWakesWater()
    {
        NewWorld();
        Chunk chunk = Spawner.instance.GetChunk(1, 10, 1);
        Chunk[] neighbours = { Spawner.instance.GetChunk(1, 10, 0), Spawner.instance.GetChunk(1, 10, 2), Spawner.instance.GetChunk(0, 10, 1), Spawner.instance.GetChunk(2, 10, 1) };
        // All four side neighbours are hidden first, so each one's exposed flag shows which faces
        // the two mined blocks touched.
        foreach (Chunk c in neighbours) c.Hide();
        chunk.GetBlock(2, 2, 0).Mine();
        // Mining a block with local z 0 exposes only the neighbour at chunk z 0, which is first in
        // the array.
        Assert.Equal(new[] { true, false, false, false }, neighbours.Select(c => c.exposed));
        chunk.GetBlock(4, 2, 4).Mine();
        // Local x and z of 4 lie on both high faces here, so the z+2 and x+2 neighbours are
        // exposed as well, while the x 0 neighbour stays hidden.
        Assert.Equal(new[] { true, true, false, true }, neighbours.Select(c => c.exposed));

        Block cell = chunk.GetBlock(2, 3, 3);
        cell.Place("water4");
        Play("wait 40");
        Water water = cell.GetComponentInChildren<Water>();
        // Water resting on a solid block stays unexposed until the block beneath it is mined.
        Assert.False(water.isExposed);
        chunk.GetBlock(2, 2, 3).Mine();
        Assert.True(water.isExposed);
    }

    /// <summary>
    /// Builds an exposed change holding codes of the form "x/y/z/place: type/rotation".
    /// </summary>
    static BlockChange Change(params string[] codes) => new BlockChange { exposed = true, changeCodes = new List<string>(codes) };

    [Fact]
    public void StructuresTurnAndCrossChunkBorders()
    {
        NewWorld();
        Chunk chunk = Spawner.instance.GetChunk(1, 1, 1);
        // Applied with a last argument of 1, the offset (1,0,0) ends up at (0,0,3) and the
        // rotation gains 90. With -1 the same offset ends up at (4,0,1).
        chunk.ApplyAlternateChanges(Change("1/0/0/place: wood/90"), Vector3.zero, 1);
        Assert.Equal("wood", chunk.GetBlock(0, 0, 3).typeName);
        Assert.Equal(90, chunk.GetBlock(0, 0, 3).transform.rotation.eulerAngles.y, 2);
        chunk.ApplyAlternateChanges(Change("1/0/0/place: planks/0"), Vector3.zero, -1);
        Assert.Equal("planks", chunk.GetBlock(4, 0, 1).typeName);
        // From origin (1,1,0), offset (4,0,0) crosses into chunk (2,1,1) at local (0,1,0), and
        // offset (0,5,0) lands in chunk (1,0,1) at local (1,1,0).
        chunk.ApplyAlternateChanges(Change("4/0/0/place: stick/0", "0/5/0/place: dirt/0"), new Vector3(1, 1, 0), 0);
        Assert.Equal("stick", Spawner.instance.GetChunk(2, 1, 1).GetBlock(0, 1, 0).typeName);
        Assert.Equal("dirt", Spawner.instance.GetChunk(1, 0, 1).GetBlock(1, 1, 0).typeName);

        Block block = chunk.GetBlock(3, 3, 3);
        // Placing twice on the same cell saves only the last placement, so the earlier wood/180
        // code is gone from the file.
        block.Place("wood", 180);
        block.Place("planks");
        Play("quit");
        string saved = File.ReadAllText(SaveFile("worldSaves/Chunk.1.1.1.savedata"));
        Assert.Contains("3/3/3/place: planks/0", saved);
        Assert.DoesNotContain("wood/180", saved);
    }

    static void Put(int x, int y, int z, string type) => BlockAt(x, y, z).Place(type);

    [Fact]
    public void WaterFallsMergesSoaksSpreadsAndFloatsThePlayer()
    {
        NewWorld();
        // Four setups run side by side: water over an empty cell, a walled well holding water3
        // under water2, water on dirt, and water2 on a stone cross.
        Put(1, 0, 1, "stone");
        Put(1, 2, 1, "water1");
        Put(5, 0, 5, "stone");
        foreach (int d in new[] { -1, 1 })
        {
            Put(5 + d, 1, 5, "stone");
            Put(5, 1, 5 + d, "stone");
        }
        Put(5, 1, 5, "water3");
        Put(5, 2, 5, "water2");
        Put(9, 0, 9, "dirt");
        Put(9, 1, 9, "water1");
        foreach (int d in new[] { -1, 0, 1 })
        {
            Put(13 + d, 0, 2, "stone");
            Put(13, 0, 2 + d, "stone");
        }
        Put(13, 1, 2, "water2");
        Play("wait 120");
        // The single water falls from y 2 onto the stone at y 1.
        Assert.False(BlockAt(1, 2, 1).gameObject.activeSelf);
        Assert.Equal("water1", BlockAt(1, 1, 1).typeName);
        // The walled water3 fills to water4, and water1 is left above it.
        Assert.Equal("water4", BlockAt(5, 1, 5).typeName);
        Assert.Equal("water1", BlockAt(5, 2, 5).typeName);
        // Water resting on dirt soaks in, turning the dirt to clay, and then disappears.
        Assert.Equal("clay", BlockAt(9, 0, 9).typeName);
        Assert.False(BlockAt(9, 1, 9).gameObject.activeSelf);
        // Water2 on the cross spreads, leaving water1 on the centre and on the (13,1,3) arm.
        Assert.Equal("water1", BlockAt(13, 1, 2).typeName);
        Assert.Equal("water1", BlockAt(13, 1, 3).typeName);

        // Inside the full well the player counts as in water, and mining both water blocks clears
        // that flag.
        Player.transform.position = new Vector3(5, 1.2f, 5);
        Object.Instantiate(Prefabs.Enemies[0], Player.transform.position, Quaternion.identity);
        Play("wait 2");
        Assert.True(Player.GetComponent<FirstPersonMovement>().inWater);
        BlockAt(5, 1, 5).Mine();
        BlockAt(5, 2, 5).Mine();
        Play("wait 2");
        Assert.False(Player.GetComponent<FirstPersonMovement>().inWater);
    }
}
