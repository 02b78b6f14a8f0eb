/*
 * Destroys blocks outward from a starting block in layers, one layer every 0.1 s. Bomb starts a
 * coroutine on the singleton, which mines each block of the current layer and collects its active
 * neighbours as the next layer. Blocks holding a Durable component are never collected, so they
 * stop the spread along that path.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class TerroristManager : MonoBehaviour//destroys the blocks around a block, layer by layer
{
    public static TerroristManager instance;//singleton pattern

    // Start is called before the first frame update
    void Start()
    {
        if (instance!=null)
        {
            Debug.Log("you messed up");
        }
        instance = this;
    }

    /// <summary>
    /// Mines the block if it is still active, then returns its active, non-Durable neighbours in
    /// the six axis directions. A block reached twice is mined only while it is still active.
    /// </summary>
    private static List<Block> BombShell(Block block)
    {
        if (block.gameObject.activeSelf) { block.Mine(); }
        List<Block> ret = new List<Block>();
        Block adj = block.GetAdjacent(new Vector3(0,0,1));
        if (adj != null && adj.gameObject.activeSelf && !adj.gameObject.GetComponentInChildren<Durable>()){ret.Add(adj);}
        adj = block.GetAdjacent(new Vector3(0,0,-1));
        if (adj != null && adj.gameObject.activeSelf && !adj.gameObject.GetComponentInChildren<Durable>()){ret.Add(adj);}
        adj = block.GetAdjacent(new Vector3(0,1,0));
        if (adj != null && adj.gameObject.activeSelf && !adj.gameObject.GetComponentInChildren<Durable>()){ret.Add(adj);}
        adj = block.GetAdjacent(new Vector3(0,-1,0));
        if (adj != null && adj.gameObject.activeSelf && !adj.gameObject.GetComponentInChildren<Durable>()){ret.Add(adj);}
        adj = block.GetAdjacent(new Vector3(1,0,0));
        if (adj != null && adj.gameObject.activeSelf && !adj.gameObject.GetComponentInChildren<Durable>()){ret.Add(adj);}
        adj = block.GetAdjacent(new Vector3(-1,0,0));
        if (adj != null && adj.gameObject.activeSelf && !adj.gameObject.GetComponentInChildren<Durable>()){ret.Add(adj);}
        return ret;
    }
    IEnumerator BombRoutine(Block block, int depth)
    {
        List<Block> nextLayer = new List<Block>();
        List<Block> lastLayer = new List<Block>();
        lastLayer.Add(block);
        // depth counts the layers that get mined: depth 2 mines the start block and then its
        // collected neighbours, while the layer collected on the last pass is not mined.
        for (int i = 0; i < depth; i++)
        {
            yield return new WaitForSeconds(0.1f);
            foreach (var b in lastLayer)
            {
                nextLayer.AddRange(BombShell(b));
            }
            lastLayer = nextLayer;
            nextLayer = new List<Block>();
        }
    }
    public static void Bomb(Block block, int depth)
    {
        if (block==null){return;}
        if (!block.gameObject.activeSelf){return;}
        // A Durable start block lowers depth by its bonusStrength; for example, depth 3 with
        // strength 3 gives 0, and nothing is mined.
        if (block.gameObject.GetComponentInChildren<Durable>()){depth-=block.gameObject.GetComponentInChildren<Durable>().bonusStrength;}
        instance.StartCoroutine(instance.BombRoutine(block,depth));
    }
}
