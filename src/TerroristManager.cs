/*
 * Carries out an explosion that mines blocks outward in layers. Bomb checks the starting block,
 * lowers depth by its Durable bonusStrength and starts a coroutine on the singleton. Every 0.1
 * seconds, each block of the previous layer is mined and its active, non-Durable face neighbours
 * become the next layer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TerroristManager : MonoBehaviour
{
    public static TerroristManager instance;
    // Start is called before the first frame update
    void Start()
    {
        // Bomb runs its coroutine on instance, so it can only be called after this Start.
        if(instance != null)
        {
            Debug.Log("you messed up");
        }
        instance = this;
    }
    /// <summary>
    /// Mines the block if it is still active and returns up to six active face neighbours without a
    /// Durable component. A block reached from two sides can be listed twice; the second visit
    /// skips Mine because the block is already inactive.
    /// </summary>
    static List<Block> BombShell(Block block) 
    {
        if(block.gameObject.activeSelf)
        {
            block.Mine();
        }
        List<Block> blocks = new List<Block>();
        Block b = block.GetAdjacent(new Vector3(0f,0f,1));
        if(b != null && b.gameObject.activeSelf && b.gameObject.GetComponentInChildren<Durable>() == null)
        {
            blocks.Add(b);
        }

        b = block.GetAdjacent(new Vector3(0f,0f,-1));
        if(b != null && b.gameObject.activeSelf && b.gameObject.GetComponentInChildren<Durable>() == null)
        {
            blocks.Add(b);
        }
        b = block.GetAdjacent(new Vector3(0f,1,0f));
        if(b != null && b.gameObject.activeSelf && b.gameObject.GetComponentInChildren<Durable>() == null)
        {
            blocks.Add(b);
        }
        b = block.GetAdjacent(new Vector3(0f,-1,0f));
        if(b != null && b.gameObject.activeSelf && b.gameObject.GetComponentInChildren<Durable>() == null)
        {
            blocks.Add(b);
        }
        b = block.GetAdjacent(new Vector3(1,0f,0f));
        if(b != null && b.gameObject.activeSelf && b.gameObject.GetComponentInChildren<Durable>() == null)
        {
            blocks.Add(b);
        }
        b = block.GetAdjacent(new Vector3(-1,0f,0f));
        if(b != null && b.gameObject.activeSelf && b.gameObject.GetComponentInChildren<Durable>() == null)
        {
            blocks.Add(b);
        }
        return blocks;
    }
    IEnumerator BombRoutine(Block block, int depth)
    {
        List<Block> nextLayer = new List<Block>();
        List<Block> lastLayer = new List<Block>();
        lastLayer.Add(block);
        // Depth 1 mines just the starting block after 0.1 seconds, and depth 3 reaches blocks two
        // steps away. If depth is zero or less after the Durable reduction, nothing is mined.
        for(int i = 0; i < depth; i++)
        {
            yield return new WaitForSeconds(0.1f);
            foreach(Block b in lastLayer)
            {
                nextLayer.AddRange(BombShell(b));
            }
            lastLayer = nextLayer;
            nextLayer = new List<Block>();
        }
    }
    public static void Bomb(Block block, int depth)
    {
        if(block == null)
        {
            return;
        }
        if(!block.gameObject.activeSelf)
        {
            return;
        }
        if(block.gameObject.GetComponentInChildren<Durable>())
        {
            depth -= block.gameObject.GetComponentInChildren<Durable>().bonusStrength;
        }
        instance.StartCoroutine(instance.BombRoutine(block, depth));
    }
}
