using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The prefabs, built once in code: templates outside every scene. Art is a blank placeholder.
/// </summary>
public static class Prefabs
{
    /// <summary>Every item name that src/ uses: the world types' blocks, the recipes, enemy loot.</summary>
    public static readonly string[] Items =
    {
        "grass", "dirt", "sand", "snow", "stone", "metal", "gold", "clay", "bush", "wood", "leaves", "palm wood",
        "water1", "water2", "water3", "water4",
        "planks", "stick", "pebble", "stone slab", "ramp", "platform", "stairs", "pickaxe", "frame", "mace", "beam",
        "truss", "sword", "torch", "processor", "extracter", "score pump", "turbine", "biofuel plant", "reactor",
        "electric sword", "gold pick", "wires", "battery", "fan", "qubit",
    };

    public static List<GameObject> Blocks;
    public static List<Sprite> Sprites;
    public static GameObject Cell, Chunk, Drop;

    public static void Build()
    {
        if (Blocks != null) return;
        using (Engine.Prefabs())
        {
            Blocks = Items.Select(MakeBlock).ToList();
            Sprites = Items.Select(i => new Sprite { name = i }).ToList();

            Cell = new GameObject("Block");
            MakeBlock("dirt").transform.SetParent(Cell.transform, false);
            Cell.AddComponent<Block>().Set("substance", Cell.transform.GetChild(0).gameObject);

            Chunk = new GameObject("Chunk");
            var blocks = new GameObject("blocks");
            blocks.transform.SetParent(Chunk.transform, false);
            blocks.AddComponent<ChunkBlocks>().Set("cube", Cell);
            var top = new GameObject("top");
            top.transform.SetParent(Chunk.transform, false);
            top.transform.localPosition = new Vector3(2, 5, 2);
            Chunk.AddComponent<Chunk>().Set("blocks", blocks).Set("top", top.transform);

            Drop = new GameObject("drop");
            Drop.AddComponent<DroppedItem>();
            Drop.AddComponent<drop>().Set("speed", 2f);
            CharacterController body = Drop.AddComponent<CharacterController>();
            body.radius = 0.2f;
            body.height = 0.4f;
            Drop.AddComponent<BoxCollider>().isTrigger = true;
        }
    }

    public static GameObject Block(string item) => Blocks.First(b => b.name == item);

    static GameObject MakeBlock(string item)
    {
        var root = new GameObject(item);
        BlockDetails details = root.AddComponent<BlockDetails>();
        details.value = item == "gold" ? 3 : item == "metal" ? 2 : 1;
        details.alternate = item == "grass" ? "dirt" : item.StartsWith("water") ? "none" : item == "bush" ? "leaves" : "";
        Weapon weapon = root.AddComponent<Weapon>();
        (weapon.damage, weapon.hitDelay) = item switch
        {
            "pickaxe" => (2f, 0.25f),
            "gold pick" => (3f, 0.15f),
            "sword" => (5f, 0.4f),
            "mace" => (4f, 0.6f),
            "electric sword" => (8f, 0.3f),
            _ => (1f, 0.5f),
        };
        var mesh = new GameObject("mesh");
        mesh.transform.SetParent(root.transform, false);
        mesh.AddComponent<Renderer>();
        root.AddComponent<MeshUnifier>().meshRoot = mesh;
        BoxCollider box = root.AddComponent<BoxCollider>();
        if (item.StartsWith("water"))
        {
            box.isTrigger = true;
            Water water = root.AddComponent<Water>().Set("density", 1f);
            water.amount = item[5] - '0';
        }
        if (item == "stone" || item == "metal" || item == "gold") root.AddComponent<Dense>().multiplier = item == "stone" ? 1.5f : 2f;
        return root;
    }
}
