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
    public static GameObject Cell, Chunk, Drop, Bullet, Spine, Meteor;
    public static GameObject Crawler, Hoverer, Gunner, Sentry, Bomber, Spiker, Worm, Boss1, Dragon, Cactaboss;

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

            Bullet = Shot("bullet", 0.2f);
            Bullet.AddComponent<Bullet>().Set("speed", 10f);
            Spine = Shot("spine", 0.3f);
            Spine.GetComponent<Rigidbody>().useGravity = true;
            Spine spine = Spine.AddComponent<Spine>();
            (spine.speed, spine.initVelocity) = (4f, new Vector3(0, 8, 0));
            TriggerDamager sting = Spine.AddComponent<TriggerDamager>();
            (sting.damage, sting.destroyOnHit) = (2, true);
            Meteor = Shot("meteor", 0.8f);
            Meteor.GetComponent<BoxCollider>().isTrigger = false;
            Meteor.AddComponent<Meteor>().Set("speed", 15f);

            Crawler = Enemy("Crawler", 10, "wires", typeof(ChasingEnemy));
            Crawler.AddComponent<CharacterController>().height = 1.8f;
            Crawler.AddComponent<BoxCollider>().Set("isTrigger", true).size = new Vector3(1.4f, 2, 1.4f);
            Crawler.GetComponent<ChasingEnemy>().Set("speed", 0.5f).Set("strength", 2).Set("attackSpeed", 1f)
                .Set("feet", Part(Crawler, "feet", 0, -0.8f, 0).transform).Set("eyeballs", Part(Crawler, "eyeballs", 0, 0.6f, 0).transform)
                .Set("jetPackFlames", Part(Crawler, "flames", 0, -0.5f, -0.4f));
            Crawler.transform.GetChild(3).gameObject.SetActive(false);

            Hoverer = Enemy("Hoverer", 6, "battery", typeof(HoveringEnemy));
            Hoverer.AddComponent<CharacterController>().height = 1;
            Hoverer.GetComponent<HoveringEnemy>().Set("floatDist", 3f);

            Gunner = Enemy("Gunner", 8, "fan");
            Gunner.AddComponent<BoxCollider>();
            Gunner.AddComponent<TurretEnemy>();
            Part(Gunner, "turret", 0, 1, 0).AddComponent<Turret>().Set("bullet", Bullet).Set("reload", 2f);

            Sentry = Enemy("Sentry", 8, "qubit");
            Sentry.AddComponent<BoxCollider>();
            Sentry.AddComponent<PersistentTurretEnemy>();
            Part(Sentry, "turret", 0, 1, 0).AddComponent<Turret>().Set("bullet", Bullet).Set("reload", 3f);

            Bomber = Enemy("Bomber", 15, "battery");
            Bomber.AddComponent<BoxCollider>().Set("isTrigger", true).size = new Vector3(1.5f, 1.5f, 1.5f);
            Bomber.AddComponent<BoxCollider>();
            Bomber.AddComponent<Explody>();

            Spiker = Enemy("Spiker", 8, "wires");
            Spiker.AddComponent<BoxCollider>().Set("isTrigger", true).size = new Vector3(1.5f, 1.5f, 1.5f);
            Spiker.AddComponent<BoxCollider>();
            Spiker.AddComponent<TriggerDamager>().damage = 3;

            Worm = Enemy("Worm", 12, "qubit");
            Worm.AddComponent<BoxCollider>();
            Chain(Worm, 3);

            Boss1 = Boss("Boss1", 1, 100);
            Boss1.AddComponent<Boss1>();
            for (int i = -1; i <= 1; i += 2)
            {
                GameObject turret = Part(Boss1, "turret", 2 * i, 2, 0);
                turret.AddComponent<Boss1Turret>().Set("bullet", Bullet).Set("reload", 1.5f).anim = turret.AddComponent<Animator>();
            }

            Dragon = Boss("Dragon", 2, 80, typeof(Dragon));
            GameObject head = Part(Dragon, "head", 0, 0.5f, 1.5f);
            head.AddComponent<DragonHead>();
            head.AddComponent<FireBreath>().damage = 2;
            Dragon.GetComponent<Dragon>().Set("floatHeight", 5f).Set("minDistance", 4f).Set("head", head);
            Chain(Dragon, 4);

            Cactaboss = Boss("Cactaboss", 3, 100);
            Cactaboss.AddComponent<Cactaboss>();
            for (int i = -1; i <= 1; i += 2)
                Part(Cactaboss, "launcher", i, 2.5f, 0).AddComponent<SpineLauncher>().Set("bullet", Spine).Set("reload", 2f);
        }
    }

    public static GameObject Block(string item) => Blocks.First(b => b.name == item);

    static GameObject Part(GameObject parent, string name, float x, float y, float z)
    {
        var part = new GameObject(name);
        part.transform.SetParent(parent.transform, false);
        part.transform.localPosition = new Vector3(x, y, z);
        return part;
    }

    static GameObject Shot(string name, float size)
    {
        var shot = new GameObject(name);
        shot.AddComponent<Rigidbody>().useGravity = false;
        BoxCollider box = shot.AddComponent<BoxCollider>();
        (box.isTrigger, box.size) = (true, new Vector3(size, size, size));
        Part(shot, "mesh", 0, 0, 0).AddComponent<Renderer>();
        return shot;
    }

    static GameObject Enemy(string name, float health, string loot, System.Type type = null)
    {
        var enemy = new GameObject(name) { layer = 9 };
        Part(enemy, "body", 0, 0, 0).AddComponent<Renderer>().material.color = new Color(0.3f, 0.8f, 0.3f);
        enemy.AddComponent(type ?? typeof(Enemy)).Set("health", health).Set("drops", new[] { loot });
        return enemy;
    }

    static GameObject Boss(string name, int number, int health, System.Type type = null)
    {
        GameObject boss = Enemy(name, health, "qubit", type);
        boss.GetComponent<Enemy>().DayDeath = false;
        boss.AddComponent<BoxCollider>().size = new Vector3(3, 3, 3);
        boss.AddComponent<Boss>().Set("enemy", boss.GetComponent<Enemy>()).Set("maxHealth", health).bossNumber = number;
        return boss;
    }

    /// <summary>A body of segments, each following the one before.</summary>
    static void Chain(GameObject leader, int segments)
    {
        leader.AddComponent<Rigidbody>().useGravity = false;
        SegmentedFollower ahead = leader.AddComponent<SegmentedFollower>();
        for (int i = 1; i <= segments; i++)
        {
            GameObject segment = Part(leader, "segment " + i, 0, 0, -1.5f * i);
            segment.AddComponent<Rigidbody>().useGravity = false;
            segment.AddComponent<Renderer>();
            ahead = segment.AddComponent<SegmentedFollower>().Set("follow", ahead);
        }
    }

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
        if (item == "metal" || item == "gold") root.AddComponent<Durable>().bonusStrength = item == "metal" ? 1 : 2;
        if (item == "extracter")
        {
            Extracter extracter = root.AddComponent<Extracter>().Set("indicator", Part(root, "indicator", 0.4f, 0, 0)).Set("dispLoc", Part(root, "display", 0, 0.7f, 0));
            Interact(root, "E to extract the equipped item", extracter.SetItem);
        }
        if (item == "biofuel plant")
        {
            ScorePump pump = root.AddComponent<ScorePump>().Set("sps", 0.5);
            ResourceUser user = root.AddComponent<ResourceUser>().Set("accepted", new List<string> { "leaves", "wood" })
                .Set("toDo", new MonoBehaviour[] { pump }).Set("useRate", 20f)
                .Set("indicators", new[] { Part(root, "fuel 1", -0.3f, 0.6f, 0), Part(root, "fuel 2", 0, 0.6f, 0), Part(root, "fuel 3", 0.3f, 0.6f, 0) });
            Interact(root, "E to add fuel", user.AddTo);
        }
        if (item == "score pump") root.AddComponent<ScorePump>().Set("sps", 2.0);
        if (item == "torch") root.AddComponent<Torch>();
        return root;
    }

    static void Interact(GameObject block, string message, UnityEngine.Events.UnityAction action)
    {
        Interactable interactable = block.AddComponent<Interactable>();
        interactable.interactMessage = message;
        interactable.Action.AddListener(action);
    }
}
