/*
 * Each block is one cell of a chunk, with local coordinates 0 to 4 on every axis. Mine hides the
 * block and records the change. It exposes the chunk across any chunk face the block sits on,
 * hides the parent chunk once it is empty, and flags water in neighbouring blocks as exposed.
 * Place reactivates the block, records the change, swaps its visual model and exposes its own
 * chunk. GetAdjacent finds face neighbours, including ones across chunk borders. BlockChange
 * stores change codes as strings and finds the first one that mentions a position.
 */
using System.Collections.Generic;
using UnityEngine;

public class Block : MonoBehaviour
{
    public string typeName = "dirt";
    [SerializeField] private GameObject substance;
    public Chunk parentChunk;

    public Vector3 localPos;
    // Start is called before the first frame update
    void Start()
    {
        // Takes the Chunk from the hierarchy root, so the chunk component must sit on the
        // top-level object, not on a direct parent.
        parentChunk = transform.root.GetComponent<Chunk>();
        // Truncates to whole numbers so the face checks in Mine and the wraparound in GetAdjacent
        // can compare against exact values 0 and 4.
        localPos = new Vector3((int)transform.localPosition.x, (int)transform.localPosition.y, (int)transform.localPosition.z);
        gameObject.name = "Block_" + localPos.ToString();
    }
    public void Mine()
    {
        gameObject.SetActive(false);
        parentChunk.RecordChange("mined/0", this);
        // On a chunk face, the chunk across that face is exposed. For example, localPos (0,2,4)
        // exposes the neighbours at (-1,0,0) and (0,0,1). Chunk offsets on y run opposite to local
        // y, matching GetAdjacent.
        if(localPos.y == 0)
        {
            parentChunk.GetNearChunk(new Vector3(0, 1, 0)).Expose();
        }
        if(localPos.y == 4)
        {
            parentChunk.GetNearChunk(new Vector3(0, -1, 0)).Expose();
        }
        if(localPos.x == 0)
        {
            parentChunk.GetNearChunk(new Vector3(-1, 0, 0)).Expose();
        }
        if(localPos.x == 4)
        {
            parentChunk.GetNearChunk(new Vector3(1, 0, 0)).Expose();
        }
        if(localPos.z == 0)
        {
            parentChunk.GetNearChunk(new Vector3(0, 0, -1)).Expose();
        }
        if(localPos.z == 4)
        {
            parentChunk.GetNearChunk(new Vector3(0, 0, 1)).Expose();
        }
        if(parentChunk.IsEmpty())
        {
            parentChunk.Hide();
        }
        // Four horizontal directions plus (0,1,0). Straight down is not checked.
        Vector3[] vecs = {new Vector3(0f,0f,1f),new Vector3(1f,0f,0f),new Vector3(0f,0f,-1f),new Vector3(-1f,0f,0f),new Vector3(0f,1f,0f)};
        foreach(Vector3 v in vecs)
        {
            Block b = GetAdjacent(v);
            if(b != null && b.gameObject.GetComponentInChildren<Water>() != null)
            {
                b.GetComponentInChildren<Water>().isExposed = true;
            }
        }
    }
    public void Place(string type, int rotation)
    {
        gameObject.SetActive(true);
        // Records codes such as "place: stone/90" for Place("stone", 90). This method looks up the
        // chunk through transform.root each time rather than using parentChunk.
        transform.root.GetComponent<Chunk>().RecordChange("place: " + type + "/" + rotation.ToString(), this);
        SetBlock(type);
        transform.root.GetComponent<Chunk>().Expose();
        transform.rotation = Quaternion.Euler(new Vector3(0f, rotation, 0f));
        // The length test keeps Substring from throwing on names shorter than five characters.
        if(type.Length >= 5 && type.Substring(0,5) == "water")
        {
            Vector3[] vecs = {new Vector3(0f,0f,1f),new Vector3(1f,0f,0f),new Vector3(0f,0f,-1f),new Vector3(-1f,0f,0f),new Vector3(0f,1f,0f)};
            foreach(Vector3 v in vecs)
            {
                Block b = GetAdjacent(v);
                if(b != null && b.gameObject.GetComponentInChildren<Water>() != null)
                {
                    b.GetComponentInChildren<Water>().isExposed = true;
                }
            }
        }
    }
    public void Place(string type)
    {
        Place(type, 0);
    }
    /// <summary>
    /// Adds dir to localPos. Any coordinate that leaves 0 to 4 switches to the neighbouring chunk
    /// and wraps to the opposite edge. For example, (4,1,2) plus (1,0,0) gives x = 5, which moves
    /// to chunk offset (1,0,0) and returns that chunk's GetBlock(0,1,2). Returns null when no
    /// neighbouring chunk is found.
    /// </summary>
    public Block GetAdjacent(Vector3 dir)
    {
        int x = (int)localPos.x + (int)dir.x;
        int y = (int)localPos.y + (int)dir.y;
        int z = (int)localPos.z + (int)dir.z;
        Chunk c = parentChunk;
        if(x<0)
        {
            c = c.GetNearOtherChunk(new Vector3(-1,0,0));
            x = 4;
        }
        if(z<0)
        {
            c = c.GetNearOtherChunk(new Vector3(0,0,-1));
            z = 4;
        }
        // Stepping below local y 0 moves to chunk offset (0,1,0), the same inverted y mapping Mine
        // uses.
        if(y<0)
        {
            c = c.GetNearOtherChunk(new Vector3(0,1,0));
            y = 4;
        }
        if(x>4)
        {
            c = c.GetNearOtherChunk(new Vector3(1,0,0));
            x = 0;
        }
        if(z>4)
        {
            c = c.GetNearOtherChunk(new Vector3(0,0,1));
            z = 0;
        }
        if(y>4)
        {
            c = c.GetNearOtherChunk(new Vector3(0,-1,0));
            y = 0;
        }
        if(c != null)
        {
            return c.GetBlock(x,y,z);
        }
        return null;
    }
    /// <summary>
    /// typeName is always updated. The visual is replaced only when Miner.GetBlock returns a
    /// prefab, and the new copy is parented to this block so it moves and deactivates with it.
    /// </summary>
    public void SetBlock(string materialName)
    {
        typeName = materialName;
        GameObject block = Miner.GetBlock(materialName);
        if(block != null)
        {
            Destroy(substance);
            substance = Instantiate(block, transform.position, transform.rotation);
            substance.transform.SetParent(this.transform);
        }
    }
    public bool IsCellClear()
    {
        // True when no collider overlaps a box with half-extents 0.4 centred on the block.
        return(!Physics.CheckBox(transform.position, new Vector3(0.4f, 0.4f, 0.4f)));
    }
    public Chunk getChunk()
    {
        return parentChunk;
    }
    public Vector3 GetLocalPos()
    {
        return localPos;
    }
}
/// <summary>
/// Serializable record of a chunk's edits. FindChangeToBlock builds "x/y/z" from the position, for
/// example "1/2/3" for (1,2,3). It returns the index of the first code containing that text, or -1
/// if none does.
/// </summary>
[System.Serializable]
public class BlockChange
{
    public bool exposed;
    public List<string> changeCodes = new List<string>();
    public int FindChangeToBlock(Vector3 position)
    {
            string s = position.x.ToString() + "/"+ position.y.ToString() + "/" + position.z.ToString();
            for(int i = 0; i < changeCodes.Count; i++)
            {
                if(changeCodes[i].Contains(s))
                {
                    return i;
                }
            }
            return -1;
    }
}
