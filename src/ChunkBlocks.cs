/*
 * Generates one chunk's blocks. For each of the 5×5 columns it samples a noise height at the
 * column's world coordinates, instantiates a cube per level and registers it with the owning
 * Chunk. It picks each block's type from its world height relative to the surface and to the water
 * and snow levels. The height functions are static so TreeSpawner can sample the same surface.
 */
using System.Collections.Generic;
using UnityEngine;

// spawns all the blocks instead of the chunk, so that the chunk can disable and re-enable the blocks, not itself
public class ChunkBlocks : MonoBehaviour
{
    [SerializeField]
    private GameObject cube;

    private Chunk chunk;
    private List<Vector2> trees = new List<Vector2>();

    // ground level
    private static int ground = 20;
    private static int scale = 30;
    private static float size = 0.05f;

    public static readonly float waterLevel = 33;
    public static readonly float snowPeak = 50;

    public void SpawnChunk(int seed)
    {
        chunk = transform.root.gameObject.GetComponent<Chunk>();
        for(int x = 0; x < Spawner.width; x++)
        {
            for(int z = 0; z < Spawner.length; z++)
            {
                // Column world x and z are the column index plus chunk grid coordinate times 5, so
                // adjacent chunks sample a continuous surface.
                float height = GetPerlinValue(x + chunk.GetLocation().x*5, z + chunk.GetLocation().z*5);

                int round = (int) height;

                for(int y = 0; y < Spawner.height; y++)
                {
                    Vector3 position = new Vector3(x, y, z) + transform.position;

                    GameObject cubePrefab = Instantiate(cube, position, Quaternion.identity);
                    cubePrefab.transform.SetParent(transform);
                    Block block = cubePrefab.GetComponent<Block>();
                    block.parentChunk = chunk;
                    block.localPos = position - transform.position;
                    block.typeName = "stone";

                    chunk.addBlock(cubePrefab.GetComponent<Block>(), x, y, z);

                    // World height of this block: deeper chunks (larger grid y) get lower h.
                    // Example: with round 36, h 36 becomes grass and exposes the chunk, and h 37
                    // is above the surface and above water level 33, so it is deactivated as air.
                    // With round 33, h 32 lies within two of a beach-level surface and becomes
                    // sand.
                    int h = (int)(Spawner.instance.chunksY - chunk.GetLocation().y) * 5 + y;
                    // regular blocks
                    if(h > round)
                    {
                        if(h <= waterLevel)
                        {
                            block.SetBlock("water4");
                        }
                        else
                        {
                            cubePrefab.SetActive(false);
                        }
                    }
                    else if(round <= waterLevel + 1 && h > round - 2)
                    {
                        block.SetBlock("sand");
                    }
                    else if(h >= snowPeak)
                    {
                        block.SetBlock("snow");
                    }
                    else if(h == round)
                    {
                        block.SetBlock("grass");
                    }
                    if(h >= round)
                    {
                        chunk.Expose();
                    }

                    // randomly spawning some ores at the bottom of the world
                    if(height - h > 3)
                    {
                        if(Random.Range(0, 50) == 25)
                        {
                            block.SetBlock("metal");
                        }
                        else
                        {
                            block.SetBlock("stone");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Any world type other than Countryside or Mountain gets a flat surface at 40.
    /// </summary>
    public static float GetPerlinValue(float x, float y)
    {
        if(Overlord.type == Overlord.WorldType.Countryside)
        {
            return RegularGen(x, y);
        }
        if(Overlord.type == Overlord.WorldType.Mountain)
        {
            return MountainGen(x, y);
        }
        return ground + 20;
    }

    /// <summary>
    /// Sums two full-scale noise layers and one at double frequency and half amplitude. With noise
    /// of roughly 0..1, the total of 0..75 divided by 2.5 puts the surface roughly between 20 and
    /// 50.
    /// </summary>
    public static float RegularGen(float x, float y)
    {
        float val = Mathf.PerlinNoise(Spawner.seed + x * size, Spawner.seed + y * size) * scale;
        float val2 = Mathf.PerlinNoise(Mathf.Pow(Spawner.seed, 0.7f) + x * size, Mathf.Pow(Spawner.seed, 0.7f) + y * size) * scale;
        float val3 = Mathf.PerlinNoise(Mathf.Pow(Spawner.seed, 0.5f) + x * size*2, Mathf.Pow(Spawner.seed, 0.5f) + y * size*2) * scale * 0.5f;

        return (val+val3+val2) / 2.5f + ground;
    }

    /// <summary>
    /// One noise layer at double frequency scaled by 39, giving surfaces roughly from 20 to 59.
    /// </summary>
    public static float MountainGen(float x, float y)
    {
        return (Mathf.PerlinNoise(Spawner.seed + x * size*2, Spawner.seed + y * size*2) * scale * 1.3f) + ground;

    }
}
