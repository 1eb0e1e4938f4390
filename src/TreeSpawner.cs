/*
 * Runs after all chunks exist and scatters vegetation over the world's surface by sampling the
 * same noise heights as terrain generation. Bushes set a single block directly. Trees and palm
 * trees apply JSON structure templates through Chunk.ApplyAlternateChanges, each split into two
 * templates, the second applied to the chunk one grid step up.
 */
using UnityEngine;

// separate from regular block spawner because we need to know some stuff regarding adjacent blocks, which isn't readily available in the loop
// in the ChunkBlocks script, so a second one is necessary
public class TreeSpawner : MonoBehaviour
{
    private static int spacing = 14;
    private static int seed = 1729;
    public static Spawner world;
    
    public static void Do()
    {
        // Steps are 2 or 3 blocks, since Random.Range with int bounds excludes 4, and a two-block
        // margin is kept from the world edge.
        for(int x = 2; x < world.chunksX * 5 - 2; x += Random.Range(2, 4))
        {
            for(int z = 2; z < world.chunksZ * 5 - 2; z += Random.Range(2, 4))
            {
                int height = (int)ChunkBlocks.GetPerlinValue(x, z);

                // GetBlock returns null outside the world grid, which skips the column.
                Block block = world.GetBlock(x, height+1, z);  // surface block
                if(block == null)
                {
                    continue;
                }

                // Between beach and snow line, Random.Range(0, 4) == 1 gives a one-in-four chance,
                // then two thirds bushes and one third trees. A height of exactly 34 counts as
                // beach and gets a palm tree one time in fourteen.
                if(height < ChunkBlocks.snowPeak - 1 && height > ChunkBlocks.waterLevel + 2)
                {
                    if(Random.Range(0, spacing / 3) == 1)
                    {
                        if(Random.Range(0, 3) != 1)
                        {
                            // places a bush
                            SpawnBush(block);
                        }
                        else
                        {
                            // spawns a small tree
                            SpawnTree(block);
                        }
                    }
                }
                else if(height <= ChunkBlocks.waterLevel+1 && height > ChunkBlocks.waterLevel)
                {
                    // spawning palm trees
                    if(Random.Range(0, spacing) == 1)
                    {
                        SpawnPalmTree(block);
                    }
                }
            }
        }
    }

    private static void SpawnTree(Block origin)
    {
        BlockChange structure = StructureManager.GetStructure("tree");

        Chunk chunk = origin.getChunk();

        // Shifting by -2 in x and z makes template coordinate (2, 0, 2) land on the origin block.
        Vector3 offset = origin.GetLocalPos() + new Vector3(-2, 0, -2);

        chunk.ApplyAlternateChanges(structure, offset, 0);
        BlockChange structure2 = StructureManager.GetStructure("tree pt 2");
        chunk.GetNearChunk(new Vector3(0, -1, 0)).ApplyAlternateChanges(structure2, offset, 0);

    }

    private static void SpawnBush(Block origin)
    {
        origin.gameObject.SetActive(true);
        origin.SetBlock("bush");
    }

    private static void SpawnPalmTree(Block origin)
    {
        // The value 0..3 both nudges the offset one block in a direction and rotates every
        // template position that many quarter turns clockwise.
        int rotation = Random.Range(0, 4);

        BlockChange structure = StructureManager.GetStructure("palm tree 1");

        Chunk chunk = origin.getChunk();
        
        Vector3 offset = origin.GetLocalPos() + new Vector3(-2, 0, -2);
        switch(rotation)
        {
            case 0:
            offset += new Vector3(0, 0, -1);
            break;

            case 1:
            offset += new Vector3(-1, 0, 0);
            break;

            case 2:
            offset += new Vector3(0, 0, 1);
            break;

            case 3:
            offset += new Vector3(1, 0, 0);
            break;
        }

        chunk.ApplyAlternateChanges(structure, offset, rotation);
        BlockChange structure2 = StructureManager.GetStructure("palm tree 2");
        chunk.GetNearChunk(new Vector3(0, -1, 0)).ApplyAlternateChanges(structure2, offset, rotation);
    }
}
