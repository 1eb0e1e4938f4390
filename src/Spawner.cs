/*
 * Builds the world at startup. It fixes or loads a seed, then over many frames instantiates a grid
 * of chunk prefabs, each generating its own blocks, and stores them in a flat array. After all
 * chunks exist, it places trees, replays each chunk's saved changes and starts the loading panel.
 * GetChunk and GetBlock translate grid and world block coordinates into that array for other
 * classes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.IO;

public class Spawner : MonoBehaviour
{
    public static int width = 5;
    public static int height = 5;
    public static int length = 5;
    public static int seed = 314;

    [SerializeField]
    // the chunk prefab
    private GameObject chunk;


    // how many chunks wide, tall, and long the total world is gonna be
    public int chunksX;
    public int chunksY;
    public int chunksZ;

    // how many completely empty chunks the player starts with
    [SerializeField]
    private int atmosphereLayers;

    // the world, which consists of every chunk
    private Chunk[] world;

    public static Spawner instance;
    public Miner PlayerMinerComponent;
    public static TMP_Text loadingText;


    [SerializeField]
    private LoadingPanel loader; // the loading panel on the start menu

    public static bool finishedLoading;

    // a place to save the seed so the world maintains consistency between open, close, and re-opens
    private string savePath;

    private void Start()
    {
        finishedLoading = false;
        // Must be assigned before chunks generate, because ChunkBlocks reads
        // Spawner.instance.chunksY.
        instance = this;
        world = new Chunk[chunksX*chunksY*chunksZ];
        PlayerMinerComponent.Start();
        savePath = Overlord.saveDirectory + "/worldInfo.chicken";
        CreateChunks();
    }

    private void CreateChunks()
    {
        StartCoroutine(GenerateWorld());
    }
    
    /// <summary>
    /// The index x + chunksX*y + chunksX*chunksY*z matches setChunk; only the flat index is
    /// range-checked, and null is returned outside the array.
    /// </summary>
    public Chunk GetChunk(int x, int y, int z)
    {
        if(x + chunksX * y + chunksY * chunksX * z < world.Length && x + chunksX * y + chunksY * chunksX * z >= 0)
        {
            Debug.Log("index value: " + (x + chunksX * y + chunksY * chunksX * z).ToString());
            return world[x + chunksX * y + chunksY * chunksX * z];
        }
        return null;
    }

    public void setChunk(Chunk c, int x, int y, int z)
    {
        world[x + chunksX * y + chunksY * chunksX * z] = c;
    }

    /// <summary>
    /// Converts world block coordinates; chunk y is counted down from chunksY because grid y grows
    /// downward. Example: (12, 23, 7) looks up chunk (2, chunksY - 4, 1) and local block (2, 3, 2).
    /// </summary>
    public Block GetBlock(int x, int y, int z)
    {
        Debug.Log("requested Block Y: " + y.ToString());
        Debug.Log("Requested Chunk Y of " + (chunksY - y/5).ToString());
        Chunk chunk = GetChunk(x/5, chunksY - y/5, z/5);
        if(chunk == null)
        {
            return null;
        }

        int blockX = x%5;
        int blockY = y%5;
        int blockZ = z%5;

        return chunk.GetBlock(blockX, blockY, blockZ);
    }

    IEnumerator GenerateWorld()
    {
        // Overwrite mode draws and saves a new seed in 100..99999; otherwise the saved seed is
        // reused. Seeding Random with it makes ore and tree placement repeat between sessions.
        if(Overlord.OverwriteMode)
        {
            Random.InitState((int)(Time.deltaTime * Time.time * Random.Range(0, 10000)));

            seed = Random.Range(100, 100000);

            File.WriteAllText(savePath, seed.ToString());
        }
        else
        {
            seed = int.Parse(File.ReadAllText(savePath));
        }
        Random.InitState(seed);

        for(int x = 0; x < chunksX; x++)
        {
            for(int z = 0; z < chunksZ; z++)
            {
                for(int y = 0; y < chunksY; y++)
                {
                    
                    // Chunks stack downward from the origin, one chunk size apart.
                    Vector3 position = new Vector3(x * width, -y * height, z * length);

                    GameObject chunkPrefab = Instantiate(chunk, position, Quaternion.identity);
                    Chunk c = chunkPrefab.GetComponent<Chunk>();
                    if(y < atmosphereLayers)
                    {
                        c.emptyStart = true;
                    }

                    // The identifier names the chunk's save file, so it is set before Initialize.
                    c.SetIdentifier("Chunk." + x.ToString() + "." + z.ToString() + "." + y.ToString());

                    c.SetLocation(new Vector3(x, y, z));
                    c.Initialize();

                    setChunk(c, x, y, z);

                    // Neighbour lookups in the chunk need the spawner, so they work only after
                    // this call.
                    c.SetSpawner(this);

                    // always expose the highest layer
                    if(y == atmosphereLayers)
                    {
                        c.Expose();
                    }

                    if(loadingText != null)
                    {
                        loadingText.text = "Loading . . . " + (int)(100.0f*(x*chunksY*chunksZ + z*chunksY + y) / (chunksX*chunksY*chunksZ)) + "%\n" + (x*chunksY*chunksZ + z*chunksY + y) + " chunks loaded out of 2800";
                    }
                }
                // Yields once per x,z column, so generation spreads over frames and the loading
                // text can update.
                yield return null;
            }
        }
        // Trees are placed first and saved changes after, so recorded edits are applied over trees
        // on the same blocks.
        TreeSpawner.world = this;
        TreeSpawner.Do();
        foreach(Chunk c in world)
        {
            c.ApplyChanges();
        }

        loader.Begin();

        finishedLoading = true;

        Random.InitState((int) (Time.deltaTime*12838));      // random the lower the later you are since seed is saved already
        
    }

}
