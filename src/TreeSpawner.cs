/*
 * Runs after terrain is built and scatters bushes and trees over the surface using the profile for
 * the current world type. A tree is a pair of BlockChange templates. One goes to the chunk holding
 * the cell above the surface and the other to the chunk one layer index lower. Chunk.ApplyChange
 * spreads both across chunk borders.
 */
using UnityEngine;

public class TreeSpawner : MonoBehaviour
{
    public static Spawner world;
    private static int spacing = 14;
    private static int seed = 1729;

    public TreeProfile[] TheTreeProfiles;
    static TreeProfile[] treeProfiles;

    private void Awake()
    {
        // Copies the inspector array into a static field so static Spawn can read it.
        treeProfiles = TheTreeProfiles;
    }

    public static void Spawn()
    {
        // Profiles are indexed by the world type's enum value.
        TreeProfile currentProfile = treeProfiles[(int)Overlord.type];
        spacing = currentProfile.spacing;
        // Steps of 2 or 3 (integer Range excludes 4), staying two cells inside the world edge.
        for (int x = 2; x < world.chunksX * Spawner.width - 2; x += Random.Range(2, 4))
        {
            for (int z = 2; z < world.chunksZ * Spawner.length - 2; z += Random.Range(2, 4))
            {
                // Recomputes the surface from the generation noise, so ground is the surface cell
                // and above the cell over it.
                int y = (int)ChunkBlocks.GetPerlinValue(x, z);
                Block ground = world.GetBlock(x, y, z);

                Block above = world.GetBlock(x, y + 1, z);
                if (ground == null) {
                    continue;
                }

                // With spacing 14, Range(0,7) == 1 picks 1 in 7 grass cells. Of those, two in
                // three become bushes (or nothing when bushes are off) and one in three become a
                // pine or a broadleaf tree.
                if (ground.typeName == "grass" && Random.Range(0, spacing/2) == 1)
                {
                    if (Random.Range(0, 3) != 1)
                    {
                        if (currentProfile.bushes)
                        {
                            SpawnBush(above);
                        }
                        continue;
                    }
                    if (currentProfile.pines)
                    {
                        SpawnPineTree(above);
                    }
                    else if (currentProfile.trees)
                    {
                        SpawnTree(above);
                    }

                }
                else if (ground.typeName == "sand" && above.typeName != "water4" && Random.Range(0, spacing) == 1)
                {
                    // Reached for sand with no water above after a 1 in spacing roll.
                    if (currentProfile.palms)
                    {
                        SpawnPalmTree(above);
                    }
                }
            }
        }
    }

    private static void SpawnTree(Block origin)
    {
        BlockChange tree1 = StructureManager.GetStructure("tree");
        Chunk current = origin.getChunk();
        // The -2,-2 shift centres a 5x5 template on the cell.
        Vector3 blockOffset = (origin.GetLocalPos() + new Vector3(-2, 0, -2));
        current.ApplyAlternateChanges(tree1, blockOffset, 0);

        BlockChange tree2 = StructureManager.GetStructure("tree pt 2");
        // GetNearChunk(Vector3.down) gives the chunk with y index one smaller, the layer above in
        // the world, for the upper part; at the top layer it returns the same chunk.
        Chunk next = current.GetNearChunk(Vector3.down);
        next.ApplyAlternateChanges(tree2, blockOffset, 0);

    }
    private static void SpawnPineTree(Block origin)
    {
        BlockChange tree1 = StructureManager.GetStructure("pine tree");
        Chunk current = origin.getChunk();
        Vector3 blockOffset = (origin.GetLocalPos() + new Vector3(-2, 0, -2));
        current.ApplyAlternateChanges(tree1, blockOffset, 0);

        BlockChange tree2 = StructureManager.GetStructure("pine tree 2");
        Chunk next = current.GetNearChunk(Vector3.down);
        next.ApplyAlternateChanges(tree2, blockOffset, 0);

    }

    private static void SpawnBush(Block origin)
    {
        origin.SetBlock("bush");
        origin.gameObject.SetActive(true);
    }

    private static void SpawnPalmTree(Block origin)
    {
        // 0 to 3 quarter turns, each also nudging the template one cell in its own direction.
        int rotational = UnityEngine.Random.Range(0, 4);
        BlockChange tree1 = StructureManager.GetStructure("palm tree 1");
        Chunk current = origin.getChunk();
        Vector3 blockOffset = (origin.GetLocalPos() + new Vector3(-2, 0, -2));
        switch (rotational)
        {
            case 0:
                blockOffset += new Vector3(0, 0, -1);
                break;
            case 1:
                blockOffset += new Vector3(-1, 0, 0);
                break;
            case 2:
                blockOffset += new Vector3(0, 0, 1);
                break;
            case 3:
                blockOffset += new Vector3(1, 0, 0);
                break;
        }
        current.ApplyAlternateChanges(tree1, blockOffset, rotational);

        BlockChange tree2 = StructureManager.GetStructure("palm tree 2");
        Chunk next = current.GetNearChunk(Vector3.down);
        next.ApplyAlternateChanges(tree2, blockOffset, rotational);

    }
}
