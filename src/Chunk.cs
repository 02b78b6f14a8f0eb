/*
 * Holds a 5x5x5 grid of Block objects addressed by local coordinates, its JSON edit log and its
 * draw state. Spawner sets the identifier and location, then Initialize loads or creates the save
 * file and has ChunkBlocks build the blocks. After generation, ApplyChanges replays logged edits
 * on top. ApplyChange routes any coordinate outside this chunk to the neighbour that owns it, so
 * templates can spill across chunk borders. Each frame Update switches renderers on or off from
 * distance, exposure and camera angle.
 */
using System.IO;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using UnityEngine.Serialization;

public class Chunk : MonoBehaviour
{
    public static GameObject mainCamera;
    private static int renderDist = 60;
    private static int closeRenderDist = 20;
    private static int playerFOV = 90;

    [SerializeField] private GameObject blocks;
    /// <summary>
    /// Flat array indexed 25*z + 5*y + x, so it assumes 5 blocks on each axis.
    /// </summary>
    private Block[] chunk;
    private BlockChange changeLog;
    private string savepath;
    private string identifier;
    private Vector3 loc;
    private Spawner spawn;
    public bool emptyStart;
    [SerializeField] private Transform top;
    public bool exposed;

    /// <summary>
    /// Tracks renderer state so Update only walks the renderers when visibility changes.
    /// </summary>
    private bool disabled = false;
    private JobHandle visibilityCheckHandle;
    private NativeArray<bool> visibilityCheckResult;

    void Update()
    {
        
            if (IsVisibleChunk())
            {
                if (disabled)
                {
                    Enable();
                }
            }
            else
            {
                if (!disabled)
                {
                    Disable();
                }
            }
        
    }

    /// <summary>
    /// Builds "x/y/z/" + change from the block's local position and replaces any earlier entry for
    /// that block, so only the latest edit per cell is kept.
    /// </summary>
    public void RecordChange(string change, Block block)
    {
        string currentChange = block.transform.localPosition.x.ToString()
            + "/" + block.transform.localPosition.y.ToString() +
            "/" + block.transform.localPosition.z.ToString() + "/" + change;
        int indexofChange = changeLog.FindChangeToBlock(block.transform.localPosition);
        if (indexofChange != -1)
        {
            changeLog.changeCodes[indexofChange] = currentChange;
        }
        else
        {
            changeLog.changeCodes.Add(currentChange);
        }
    }

    private void SaveDataToFile(string filePath, BlockChange change)
    {
        string json = JsonUtility.ToJson(change);
        File.WriteAllText(filePath, json);
    }

    private void SaveDataToFile()
    {
        string json = JsonUtility.ToJson(changeLog);
        File.WriteAllText(savepath, json);
    }

    private void ReadData(string path)
    {
        string json = File.ReadAllText(path);
        changeLog = JsonUtility.FromJson<BlockChange>(json);
    }

    /// <summary>
    /// Replays saved edits after restoring the exposed flag; each code splits into x, y, z, type
    /// and rotation.
    /// </summary>
    public void ApplyChanges()
    {
        exposed = changeLog.exposed;
        foreach (string codes in changeLog.changeCodes)
        {
            string[] splitCodes = codes.Split('/');
            int x = int.Parse(splitCodes[0]);
            int y = int.Parse(splitCodes[1]);
            int z = int.Parse(splitCodes[2]);
            ApplyChange(new Vector3(x, y, z), splitCodes);
        }
    }

    /// <summary>
    /// Applies a template log after turning each coordinate rotationalOffset quarter turns
    /// (positive clockwise, negative counter-clockwise) and then shifting it by offset, relative to
    /// this chunk. The template's exposed flag overwrites this chunk's.
    /// </summary>
    public void ApplyAlternateChanges(BlockChange changes, Vector3 offset, int rotationalOffset)
    {
        exposed = changes.exposed;
        foreach (string codes in changes.changeCodes)
        {
            string[] splitCodes = codes.Split('/');
            int x = int.Parse(splitCodes[0]);
            int y = int.Parse(splitCodes[1]);
            int z = int.Parse(splitCodes[2]);

            Vector3 input = new Vector3(x, y, z);
            if(rotationalOffset > 0)
            {
                for (int i = 0; i < rotationalOffset; i++)
                {
                    input = CW(input);
                }
            }
            if(rotationalOffset < 0)
            {
                for (int i = 0; i < -1*rotationalOffset; i++)
                {
                    input = CCW(input);
                }
            }

            ApplyChange(input + offset, splitCodes);
        }

        
    }

    /// <summary>
    /// Coordinates may lie outside 0..4 and are split into a chunk step and a local cell. Example:
    /// (7,-2,3) gives x step 1 and local x 2; y -2 wraps to 3 and adds 1 to the y step. The edit
    /// goes to the chunk one east and one layer lower, at (2,3,3).
    /// </summary>
    public void ApplyChange(Vector3 position, string[] code)
    {
        // Block y rises upward but chunk y indices rise downward, hence the negated y step.
        Vector3 chunkSpaces = new Vector3((int)(position.x / Spawner.width), -1 * ((int)(position.y / Spawner.height)), ((int)(position.z / Spawner.length)));
        position.x %= Spawner.width;
        position.y %= Spawner.height;
        position.z %= Spawner.length;

        // C# % keeps the dividend's sign and the cast truncates toward zero, so a negative
        // remainder means one more chunk in the negative direction: x -2 gives step -1 and local
        // 3.
        if (position.x < 0)
        {
            chunkSpaces.x -= 1;
            position.x += Spawner.width;
        }

        if (position.y < 0)
        {
            chunkSpaces.y += 1;
            position.y += Spawner.height;
        }

        if (position.z < 0)
        {
            chunkSpaces.z -= 1;
            position.z += Spawner.length;
        }


        // Any non-zero step has length at least 1, so this tests for a neighbour; an edit past the
        // world edge finds no chunk and is dropped.
        if (chunkSpaces.sqrMagnitude > 0.25)
        {
            Chunk c = GetNearOtherChunk(chunkSpaces);
            if (c != null)
            {
                c.ApplyChange(position, code);
            }
        }
        else
        {
            string type = code[3];
            int rotation = int.Parse(code[4]);
            Block current = GetBlock((int)position.x, (int)position.y, (int)position.z);
            // "mined" hides the block and a "place: " prefix activates it and swaps in the named
            // model; every code still sets the rotation.
            if (type == "mined")
            {
                current.gameObject.SetActive(false);
            }
            if (type.Length > 7 && type.Substring(0, 7) == "place: ")
            {
                current.gameObject.SetActive(true);
                current.SetBlock(type.Substring(7));
            }

            current.transform.rotation = Quaternion.Euler(0, rotation, 0);
        }
    }

    /// <summary>
    /// Quarter turn within the 5-wide footprint, (x,y,z) to (z,y,4-x), e.g. (0,0,1) to (1,0,4);
    /// four turns return to the start and CCW undoes one.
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
    /// SetIdentifier and SetLocation must run first, because the file name comes from identifier
    /// and block generation reads the location. In overwrite mode, or when no file exists, a fresh
    /// empty log is written immediately.
    /// </summary>
    public void Initialize()
    {
        SaveManager.Register(SaveDataToFile);
        savepath = Overlord.saveDirectory + "/worldSaves/";
        Directory.CreateDirectory(savepath);
        savepath = savepath + identifier + ".savedata";
        Init(Spawner.width, Spawner.height, Spawner.length);
        if (!File.Exists(savepath)|| Overlord.OverwriteMode)
        {
            changeLog = new BlockChange();
            SaveDataToFile(savepath, changeLog);
        }
        else
        {
            ReadData(savepath);
        }
        // Runs after the log exists, because generation calls Expose, which writes into changeLog.
        blocks.GetComponent<ChunkBlocks>().SpawnChunk(Spawner.seed);
    }

    public void Init(int x, int y, int z)
    {
        //goal: make a n*n*n array among x,y,z axis.
        chunk = new Block[x * y * z];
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

    /// <summary>
    /// Returns the chunk at loc + offset, or this chunk itself when that spot is outside the world.
    /// </summary>
    public Chunk GetNearChunk(Vector3 offset)
    {
        Vector3 nearspot = loc + offset;
        if (InWorld(nearspot))
        {
            return spawn.GetChunk((int)nearspot.x, (int)nearspot.y, (int)nearspot.z);
        }
        return this;
    }

    /// <summary>
    /// Like GetNearChunk but returns null outside the world.
    /// </summary>
    public Chunk GetNearOtherChunk(Vector3 offset)
    {
        Vector3 nearspot = loc + offset;
        if (InWorld(nearspot))
        {
            return spawn.GetChunk((int)nearspot.x, (int)nearspot.y, (int)nearspot.z);
        }
        return null;
    }

    public void SetLocation(Vector3 location)
    {
        loc = location;
    }

    /// <summary>
    /// Bounds come from spawn's chunk counts, so SetSpawner must have been called.
    /// </summary>
    private bool InWorld(Vector3 location)
    {
        if (location.x < 0)
        {
            return false;
        }
        if (location.y < 0)
        {
            return false;
        }
        if (location.z < 0)
        {
            return false;
        }
        if (location.x >= spawn.chunksX)
        {
            return false;
        }
        if (location.y >= spawn.chunksY)
        {
            return false;
        }
        if (location.z >= spawn.chunksZ)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Within 20 units a chunk always draws; beyond that it draws only if exposed and within 90
    /// degrees of the camera's forward direction.
    /// </summary>
    private bool IsVisibleChunk()
    {
        if ((transform.position - mainCamera.transform.position).sqrMagnitude < (closeRenderDist * closeRenderDist))
        {
            return true;
        }
        if (!exposed)
        {
            return false;
        }
        if (Vector3.Angle(transform.position - mainCamera.transform.position, mainCamera.transform.forward) < playerFOV)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Mirrors the flag into the log so it persists in the save.
    /// </summary>
    public void Expose()
    {
        exposed = true;
        changeLog.exposed = true;
    }

    public void Hide()
    {
        exposed=false;
        changeLog.exposed = false;
    }
    /// <summary>
    /// Returns false at the first active block, so only a chunk whose blocks are all inactive
    /// counts as empty.
    /// </summary>
    public bool IsEmpty()
    {
        //checks all blocks to see if they are all empty
        foreach (Block b in chunk)
        {
            if (b.gameObject.activeSelf)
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

    private void Disable()
    {
        disabled = true;
        foreach (Renderer renderer in blocks.GetComponentsInChildren<Renderer>())
        {
            renderer.enabled = false;
        }
    }

    private void Enable()
    {
        disabled = false;
        foreach (Renderer renderer in blocks.GetComponentsInChildren<Renderer>())
        {
            renderer.enabled = true;
        }
    }
}
