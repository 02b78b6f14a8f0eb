/*
 * One cell of a 5x5x5 chunk that can be mined or placed, with a model it can swap out. Mining and
 * placing both log the edit to the owning Chunk so it can be saved and replayed. Both also mark
 * neighbouring chunks exposed and flag adjacent Water. GetAdjacent walks one cell in a direction
 * and crosses into the neighbouring chunk when the step leaves this one.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
    public string typeName = "dirt";
    public Chunk parentChunk;
    public Vector3 localPos;
    [SerializeField] private GameObject substance;

    void Start()
    {
        // Recomputes the owner from the hierarchy root and the integer position from the
        // transform, replacing whatever the spawning code assigned.
        parentChunk = transform.root.GetComponent<Chunk>();
        localPos = new Vector3((int)transform.localPosition.x, (int)transform.localPosition.y, (int)transform.localPosition.z);
        gameObject.name = "Block_" + localPos.ToString();
    }

    public void Mine()
    {
        gameObject.SetActive(false);
        // Logged as "mined/0", so replaying the log hides the block and also sets its rotation to
        // 0.
        parentChunk.RecordChange("mined/0", this);
        // Indices 0 and 4 are the faces of a 5-wide chunk, and a block on a face opens the chunk
        // across it. Chunk y indices grow downward, so Vector3.up reaches the chunk below.
        if (localPos.y == 0)
        {
            parentChunk.GetNearChunk(Vector3.up).Expose();
        }
        if (localPos.y == 4)
        {
            parentChunk.GetNearChunk(Vector3.down).Expose();
        }
        if (localPos.x == 0)
        {
            parentChunk.GetNearChunk(Vector3.left).Expose();
        }
        if (localPos.x == 4)
        {
            parentChunk.GetNearChunk(Vector3.right).Expose();
        }
        if (localPos.z == 0)
        {
            parentChunk.GetNearChunk(Vector3.back).Expose();
        }
        if (localPos.z == 4)
        {
            parentChunk.GetNearChunk(Vector3.forward).Expose();
        }
        if (parentChunk.IsEmpty())
        {
            parentChunk.Hide();
        }
        // Down is not in this list, so Water at the sides and above is flagged but the cell below
        // is not.
        foreach (Vector3 dir in new Vector3[] {Vector3.forward, Vector3.right, Vector3.back, Vector3.left, Vector3.up })
        {
            Block cell = GetAdjacent(dir);
            if(cell != null && cell.gameObject.GetComponentInChildren<Water>())
            {
                cell.GetComponentInChildren<Water>().isExposed = true;
            }
        }
    }

    public void Place(string type, int rotation)
    {
        gameObject.SetActive(true);
        // Recorded as "place: type/rotation", which ApplyChange later splits back into type and
        // rotation.
        transform.root.GetComponent<Chunk>().RecordChange("place: "+ type + "/" + rotation.ToString(), this);
        SetBlock(type);
        transform.root.GetComponent<Chunk>().Expose();
        transform.rotation = Quaternion.Euler(new Vector3(0, rotation, 0));

        //update adjacent water blocks
        if (type.Length >= 5 && type.Substring(0, 5) == "water")
        {
            // Only types whose name starts with "water" reach here; the Length check keeps
            // Substring from throwing on shorter names.
            foreach (Vector3 dir in new Vector3[] { Vector3.forward, Vector3.right, Vector3.back, Vector3.left, Vector3.up })
            {
                Block cell = GetAdjacent(dir);
                if (cell != null && cell.gameObject.GetComponentInChildren<Water>())
                {
                    cell.GetComponentInChildren<Water>().isExposed = true;
                }
            }
        }
    }

    public void Place(string type)
    {
        Place(type, 0);
    }

    /// <summary>
    /// Returns the block one step along dir, or null past the world edge. Example: localPos (0,2,3)
    /// with dir left gives x -1, so the lookup moves to the chunk on the left and uses x 4.
    /// </summary>
    public Block GetAdjacent(Vector3 dir)
    {
        int x = (int)localPos.x + (int)dir.x;
        int y = (int)localPos.y + (int)dir.y;
        int z = (int)localPos.z + (int)dir.z;

        Chunk currentChunk = parentChunk;

        if (x < 0)
        {
            currentChunk = currentChunk.GetNearOtherChunk(Vector3.left);
            x = 4;
        }
        if (z < 0)
        {
            currentChunk = currentChunk.GetNearOtherChunk(Vector3.back);
            z = 4;
        }
        // Local y rises upward while chunk y indices rise downward, so leaving through the bottom
        // steps to the chunk at Vector3.up.
        if (y < 0)
        {
            currentChunk = currentChunk.GetNearOtherChunk(Vector3.up);
            y = 4;
        }
        if (x > 4)
        {
            currentChunk = currentChunk.GetNearOtherChunk(Vector3.right);
            x = 0;
        }
        if (z > 4)
        {
            currentChunk = currentChunk.GetNearOtherChunk(Vector3.forward);
            z = 0;
        }
        if (y > 4)
        {
            currentChunk = currentChunk.GetNearOtherChunk(Vector3.down);
            y = 0;
        }


        if (currentChunk != null)
        {
            return currentChunk.GetBlock(x, y, z);
        }

        return null;
    }

    public void SetBlock(string materialName)
    {
        typeName = materialName;
        // If Miner has no model for the name, only typeName changes and the old model stays.
        GameObject replace = Miner.GetBlock(materialName);

        if (replace != null)
        {
            Destroy(substance);
            substance = Instantiate(replace, transform.position, transform.rotation);
            substance.transform.SetParent(transform);
        }
    }

    public bool IsCellClear()
    {
        // Half extents of 0.4 test a 0.8-unit cube centred on the cell for any collider.
        return !Physics.CheckBox(transform.position, new Vector3(0.4f, 0.4f, 0.4f));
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
