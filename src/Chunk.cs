/*
 * Owns one 5×5×5 cube of blocks in the world grid. It allocates the block array, loads or creates
 * a saved list of change codes, and asks its ChunkBlocks child to generate terrain. Change codes
 * of the form x/y/z/status/rotation are parsed and applied through ApplyChange, which forwards any
 * position outside 0..4 to the neighbouring chunk via the Spawner. Each frame it decides
 * visibility from camera distance, camera direction and its exposed flag, and switches block
 * renderers only when that state changes. The exposed flag is mirrored into the change log, so it
 * is saved and restored with it.
 */
using UnityEngine;
using System.IO;
using Unity.Jobs;
using Unity.Collections;

public class Chunk : MonoBehaviour
{
    private static int renderDist = 60;
    private static int closeRenderDist = 20;
    private static int playerFOV = 90;
    public static GameObject mainCamera;
    [SerializeField]
    private GameObject blocks;

    /// <summary>
    /// Flat array indexed 25*z + 5*y + x, so it assumes the 5×5×5 size that Initialize allocates.
    /// </summary>
    private Block [] chunk;
    private BlockChange changeLog;   // keeps track of changes differing from the world gen

    /// <summary>
    /// Full file path built in Initialize from the save directory and identifier; the argument-less
    /// SaveDataToFile writes here.
    /// </summary>
    private string savepath;
    private string identifier;
    /// <summary>
    /// Chunk grid coordinates, not world position; grid y grows downward because chunks are placed
    /// at -y*height.
    /// </summary>
    private Vector3 loc;
    private Spawner spawn;

    public bool emptyStart = false;

    [SerializeField]
    // the highest level of blocks in this chunk
    private Transform top;

    public bool exposed;   // determines if any blocks in this chunk are above ground level

    // determines if the chunk will be actively rendered, or rendered as a dummy (boolean for logic's sake)
    private bool disabled;

    private JobHandle visibilityCheckHandle;
    private NativeArray<bool> visibilityCheckResult;

    /// <summary>
    /// Renderers are toggled only when visibility differs from the disabled flag, so
    /// GetComponentsInChildren runs on transitions rather than every frame.
    /// </summary>
    private void Update()
    {
        if(IsVisibleChunk())
        {
            if(disabled)
            {
                Enable();
            }
        }
        else
        {
            if(!disabled)
            {
                Disable();
            }
        }
    }

    /// <summary>
    /// Keys the change by the block's local position: an existing entry for the same block is
    /// overwritten, so each block keeps at most one code. ApplyChange later splits the code on "/"
    /// and reads field 3 as status and field 4 as rotation.
    /// </summary>
    public void RecordChange(string change, Block block)
    {
        string code = block.transform.localPosition.x.ToString() + "/" + block.transform.localPosition.y.ToString() + "/" + block.transform.localPosition.z.ToString() + "/" + change;

        int index = changeLog.FindChangeToBlock(block.transform.localPosition);

        if(index != -1)
        {
            changeLog.changeCodes[index] = code;
            return;
        }

        changeLog.changeCodes.Add(code);
    }

    private void SaveDataToFile(string filePath, BlockChange change)
    {
        string json = JsonUtility.ToJson(change);

        File.WriteAllText(filePath, json);
    }

    /// <summary>
    /// Registered with SaveManager in Initialize, so it writes the current change log whenever that
    /// manager invokes it.
    /// </summary>
    private void SaveDataToFile()
    {
        string json = JsonUtility.ToJson(changeLog);

        File.WriteAllText(savepath, json);
    }

    private void ReadData(string path)
    {
        changeLog = JsonUtility.FromJson<BlockChange>(File.ReadAllText(path));
    }

    /// <summary>
    /// Replays saved codes onto freshly generated blocks and restores the saved exposed flag;
    /// Spawner calls it after trees are placed.
    /// </summary>
    public void ApplyChanges()
    {
        exposed = changeLog.exposed;

        foreach(string changeCode in changeLog.changeCodes)
        {
            string[] changeDetails = changeCode.Split("/");

            int x = int.Parse(changeDetails[0]);
            int y = int.Parse(changeDetails[1]);
            int z = int.Parse(changeDetails[2]);

            ApplyChange(new Vector3(x, y, z), changeDetails);
        }
    }

    /// <summary>
    /// Like ApplyChanges but for a structure template. Each position gets one quarter turn per step
    /// of rotationalOffset (CW for positive, CCW for negative) inside the 0..4 square, then is
    /// shifted by offset, so results can land outside this chunk.
    /// </summary>
    public void ApplyAlternateChanges(BlockChange changes, Vector3 offset, int rotationalOffset)
    {
        exposed = changes.exposed;

        foreach(string changeCode in changes.changeCodes)
        {
            string[] changeDetails = changeCode.Split("/");

            int x = int.Parse(changeDetails[0]);
            int y = int.Parse(changeDetails[1]);
            int z = int.Parse(changeDetails[2]);

            Vector3 position = new Vector3(x, y, z);

            if(rotationalOffset > 0)
            {
                for(int i = 0; i < rotationalOffset; i++)
                {
                    position = CW(position);
                }
            }
            if(rotationalOffset < 0)
            {
                for(int i = 0; i < -1*rotationalOffset; i++)
                {
                    position = CCW(position);
                }
            }

            ApplyChange(position + offset, changeDetails);
        }
    }

    /// <summary>
    /// Splits a position into a chunk offset and a local 0..4 position. Example: (7, -3, 2) gives
    /// offset (1, 0, 0) by integer division; y % 5 is -3, so offset.y becomes 1 and y becomes 2,
    /// and the change goes to the neighbour at (1, 1, 0) as (2, 2, 2). Offset y is negated because
    /// grid y grows downward. A neighbour outside the world drops the change.
    /// </summary>
    public void ApplyChange(Vector3 position, string[] code)
    {
        Vector3 offset = new Vector3((int)position.x / 5, -1 * ((int)position.y / 5), (int)position.z / 5);

        position.x %= 5;
        position.y %= 5;
        position.z %= 5;

        if(position.x < 0)
        {
            offset.x--;
            position.x += 5;
        }

        if(position.y < 0)
        {
            offset.y++;
            position.y += 5;
        }

        if(position.z < 0)
        {
            offset.z--;
            position.z += 5;
        }

        if(offset.sqrMagnitude > 0)
        {
            Chunk correctChunk = GetNearOtherChunk(offset);

            if(correctChunk != null)
            {
                correctChunk.ApplyChange(position, code);
            }
        }
        else
        {
            // Status "mined" hides the block; "place: name" reactivates it and sets its type; the
            // rotation is applied either way.
            string blockStatus = code[3];

            int rotation = int.Parse(code[4]);

            Block block = GetBlock((int)position.x, (int)position.y, (int)position.z);

            if(blockStatus == "mined")
            {
                block.gameObject.SetActive(false);
            }
            if(blockStatus.Length > 7)
            {
                if(blockStatus.Substring(0, 7) == "place: ")
                {
                    block.gameObject.SetActive(true);

                    block.SetBlock(blockStatus.Substring(7));
                }
            }
            block.transform.rotation = Quaternion.Euler(0, rotation, 0);
        }
    }

    /// <summary>
    /// Quarter turn inside a 5-wide square: (0, y, 0) maps to (0, y, 4). CCW undoes it, since
    /// CCW(CW(p)) returns p.
    /// </summary>
    private Vector3 CW(Vector3 input)
    {
        return new Vector3(input.z, input.y, 4 - input.x);
    }

    private Vector3 CCW(Vector3 input)
    {
        return new Vector3(4 - input.z, input.y, input.x);
    }

    /// <summary>
    /// The identifier must be set first because it names the file, and Init must run before
    /// SpawnChunk because spawning fills the block array. In overwrite mode or when no file exists,
    /// an empty log is written at once; otherwise the saved log is loaded.
    /// </summary>
    public void Initialize()
    {
        SaveManager.Register(SaveDataToFile);

        savepath = Overlord.saveDirectory + "/worldSaves/";

        Directory.CreateDirectory(savepath);

        savepath = savepath + identifier + ".savedata";

        Init(5, 5, 5);

        if(!File.Exists(savepath) || Overlord.OverwriteMode)
        {
            changeLog = new BlockChange();
            SaveDataToFile(savepath, changeLog);
        }
        else
        {
            ReadData(savepath);
        }

        blocks.GetComponent<ChunkBlocks>().SpawnChunk(Spawner.seed);
    }
    public void Init(int x, int y, int z)
    {
        chunk = new Block[x*y*z];
    }

    public Block GetBlock(int x, int y, int z)
    {
        return chunk[25 * z + 5 * y + x];
    }
    public void addBlock(Block b, int x, int y, int z)
    {
        chunk[25 * z + 5 * y + x] = b;
    }

    public void SetIdentifier(string i)
    {
        identifier = i;
    }

    public void SetSpawner(Spawner sp)
    {
        spawn = sp;
    }

    // gets the chunk to the offset side of loc
    public Chunk GetNearChunk(Vector3 offset)
    {
        Vector3 newLoc = loc + offset;
        if(InWorld(newLoc))
        {
            return spawn.GetChunk((int) newLoc.x, (int) newLoc.y, (int) newLoc.z);
        }
        return this;
    }

    // gets the chunk to the offset side of loc, and returns null if out of bounds rather than the chunk itself
    public Chunk GetNearOtherChunk(Vector3 offset)
    {
        Vector3 newLoc = loc + offset;
        if(InWorld(newLoc))
        {
            return spawn.GetChunk((int)newLoc.x, (int)newLoc.y, (int)newLoc.z);
        }
        return null;
    }

    // to be called immediately after instantiating
    public void SetLocation(Vector3 location)
    {
        loc = location;
    }

    /// <summary>
    /// Valid range is 0 inclusive to spawn.chunksX/Y/Z exclusive, so SetSpawner must have been
    /// called first.
    /// </summary>
    private bool InWorld(Vector3 location)
    {
        if(location.x < 0)
        {
            return false;
        }

        if(location.y < 0)
        {
            return false;
        }

        if(location.z < 0)
        {
            return false;
        }

        if(location.x >= spawn.chunksX)
        {
            return false;
        }

        if(location.y >= spawn.chunksY)
        {
            return false;
        }

        if(location.z >= spawn.chunksZ)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Anything within 20 units is visible; farther chunks count only if exposed and less than 90
    /// degrees from the camera's forward direction, that is, in front of it.
    /// </summary>
    private bool IsVisibleChunk()
    {
        if((transform.position - mainCamera.transform.position).sqrMagnitude < closeRenderDist * closeRenderDist)
        {
            return true;
        }
        if(!exposed)
        {
            return false;
        }
        if(Vector3.Angle(transform.position - mainCamera.transform.position, mainCamera.transform.forward) < playerFOV)
        {
            return true;
        }
        return false;
    }

    // makes sure a level 3 chunk or below isn't seen as a pocket of dirt in the bottom of a ravine
    public void Expose()
    {
        // Also stored in the change log, so the flag is saved and restored by ApplyChanges.
        exposed = true;
        changeLog.exposed = true;
    }
    public void Hide()
    {
        exposed = false;
        changeLog.exposed = false;
    }

    // determines if the chunk is only filled with air (only called by the beginning atmoshphere chunks)
    public bool IsEmpty()
    {
        foreach(Block block in chunk)
        {
            if(block.gameObject.activeSelf)
            {
                return false;
            }
        }
        return true;
    }

    public Vector3 GetLocation()
    {
        return loc;
    }

    /// <summary>
    /// Only renderers are switched off; block objects stay active, so IsEmpty and colliders are
    /// unaffected.
    /// </summary>
    private void Disable()
    {
        disabled = true;
        Renderer[] rends = blocks.GetComponentsInChildren<Renderer>();
        foreach(Renderer r in rends)
        {
            r.enabled = false;
        }
    }

    private void Enable()
    {
        disabled = false;
        Renderer[] rends = blocks.GetComponentsInChildren<Renderer>();
        foreach(Renderer r in rends)
        {
            r.enabled = true;
        }
    }
}
