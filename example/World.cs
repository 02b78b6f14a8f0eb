using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build index 3, the game: created in the order the scripts read each other (the managers, then the
/// player, then Overlord, whose Awake respawns drops that read Miner's block list, then the world).
/// </summary>
public static partial class Scenes
{
    public const int BlockLayers = ~((1 << 2) | (1 << 8) | (1 << 10));

    static void World()
    {
        Prefabs.Build();

        GameObject managers = Obj("Managers");
        managers.AddComponent<PersistentDatahandler>();
        managers.AddComponent<SaveManager>();
        managers.AddComponent<ScoreManager>();
        managers.AddComponent<UpgradeManager>();
        managers.AddComponent<SaveCaptain>();
        managers.AddComponent<Unpauser>();

        // the HUD, hidden while loading
        Transform hud = UI("HUD").transform;
        Text("Health", "", hud).gameObject.AddComponent<HealthText>();
        GameObject hit = UI("HitEffect", hud);
        hit.AddComponent<Image>().color = new Color(1, 0, 0, 0);
        HitEffect hitEffect = hit.AddComponent<HitEffect>();
        Rotator crosshair = UI("Crosshair", hud).AddComponent<Rotator>();
        TMP_Text interact = Text("Interact", "", hud);

        // the player
        GameObject player = Obj("Player");
        player.layer = 10;
        player.transform.position = new Vector3(25, 12, 25);
        CharacterController controller = player.AddComponent<CharacterController>();
        controller.height = 1.8f;
        controller.radius = 0.3f;
        controller.center = new Vector3(0, 0.45f, 0);
        Player playerScript = player.AddComponent<Player>().Set("health", 20).Set("minY", -60).Set("hitEffect", hitEffect);
        FirstPersonMovement movement = player.AddComponent<FirstPersonMovement>();
        (movement.speed, movement.jumpForce, movement.gravity, movement.fallDamageThreshold) = (5f, 6f, -15f, 15f);
        GameObject panel = UI("Inventory", hud.parent);
        PlayerInventory inventory = player.AddComponent<PlayerInventory>().Set("inventoryPanel", panel);
        inventory.blockPreviews = Prefabs.Sprites.ToList();
        player.AddComponent<PlayerIdentifier>();
        player.AddComponent<MouseLook>().Set("body", player.transform);

        GameObject eye = Obj("Camera", player.transform);
        eye.transform.localPosition = new Vector3(0, 1.1f, 0);
        Camera camera = eye.AddComponent<Camera>();
        eye.AddComponent<CameraRegisteration>();
        eye.AddComponent<MouseLook>().Set("view", eye.transform);
        GameObject held = Obj("Held", eye.transform);
        held.transform.localPosition = new Vector3(0.4f, -0.3f, 0.6f);
        held.AddComponent<Animator>();
        held.AddComponent<HeldObject>();
        Miner miner = eye.AddComponent<Miner>().Set("equippedObjectViewer", held).Set("buildLayers", (LayerMask)BlockLayers);
        miner.instanceBlocks = Prefabs.Blocks.ToList();
        miner.handLayer = 1 << 8;
        miner.crosshairRotator = crosshair;
        miner.interactableText = interact;

        // the inventory panel
        GameObject hotkeys = UI("Hotkeys", panel.transform);
        Text("Hotkey help", "1-9 equip", hotkeys.transform);
        panel.AddComponent<InventoryDisplay>().hotkeysDisp = hotkeys;
        panel.SetActive(false);

        // day and night, drops
        GameObject sun = Obj("Sun");
        sun.transform.rotation = Quaternion.Euler(10, 0, 0);
        Overlord overlord = Obj("Overlord").AddComponent<Overlord>();
        (overlord.secondsPerDay, overlord.secondsPerNight, overlord.minSecondsPerDay) = (300, 100, 120);
        overlord.sun = sun.AddComponent<Light>();
        overlord.dropPrefab = Prefabs.Drop;

        // structures and trees, in WorldType order
        TextAsset[] structures = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "structures"), "*.json")
            .Select(f => new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        Obj("Structures").AddComponent<StructureManager>().Set("structures", structures);
        Obj("Trees").AddComponent<TreeSpawner>().TheTreeProfiles = new[]
        {
            new TreeProfile { spacing = 14, trees = true, bushes = true },
            new TreeProfile { spacing = 14, pines = true, bushes = true },
            new TreeProfile { spacing = 14, palms = true },
        };

        // loading
        GameObject loadingPanel = UI("Loading Panel");
        Text("Loading Text", "", loadingPanel.transform).gameObject.AddComponent<LoadingText>();
        LoadingPanel loader = loadingPanel.AddComponent<LoadingPanel>().Set("rivalCanvases", new[] { hud.gameObject });
        GameObject loadingCamera = Obj("Loading Camera");
        loadingCamera.transform.position = new Vector3(25, 30, -20);
        Camera loadingCam = loadingCamera.AddComponent<Camera>();

        Spawner spawner = Obj("Spawner").AddComponent<Spawner>().Set("chunk", Prefabs.Chunk).Set("atmosphereLayers", 1);
        (spawner.chunksX, spawner.chunksY, spawner.chunksZ) = (10, 10, 10);
        spawner.PlayerMinerComponent = miner;
        spawner.camera = camera;
        spawner.loadingCam = loadingCam;
        spawner.player = playerScript;
        spawner.Set("loader", loader);
    }
}
