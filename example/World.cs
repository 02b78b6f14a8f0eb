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
        Text("Score", "", hud).gameObject.AddComponent<ScoreDisplay>();
        Text("FPS", "", hud).gameObject.AddComponent<FPStracker>();
        GameObject subtitles = UI("Subtitles", hud);
        Text("Subtitle", "", subtitles.transform).gameObject.AddComponent<TextReader>();
        TextWriter writer = Obj("Writer").AddComponent<TextWriter>();
        GameObject goalPanel = UI("Goal Panel", hud);
        TMP_Text goal = Text("Goal", "", hud);
        UI("Tutorial", hud).AddComponent<Tutorial>().Set("writer", writer).Set("waitToHideTime", 5f)
            .Set("nextGoalText", goal).Set("nextGoalPanel", goalPanel).Set("hide", subtitles);
        Button("Menu", hud).OnClick.AddListener(ReturnToMenu.Return);
        GameObject bossBar = UI("Boss Health", hud);
        GameObject bossName = Text("Boss Name", "Boss", hud).gameObject;
        bossName.SetActive(false);
        bossBar.AddComponent<BossHealthBar>().Set("linked", bossName);
        BossBeater beater = Obj("Boss Beater").AddComponent<BossBeater>();
        beater.globalWriter = writer;
        beater.quit.AddListener(ReturnToMenu.Return);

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

        eye.AddComponent<Clicker>().hitlayers = BlockLayers;
        Transform bar = UI("Hotbar", hud).transform;
        Image[] cells = new[] { "-2", "-1", "0", "+1", "+2" }.Select(i => UI("Hotbar " + i, bar).AddComponent<Image>()).ToArray();
        bar.gameObject.AddComponent<Hotbar>().Set("minus2", cells[0]).Set("minus1", cells[1]).Set("centerCell", cells[2])
            .Set("plus1", cells[3]).Set("plus2", cells[4]).Set("player", player);

        InventoryPanel(panel.transform);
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

        // enemies, bosses, storms
        EnemySpawner enemies = Obj("Enemy Spawner").AddComponent<EnemySpawner>();
        enemies.sets = new[]
        {
            new EnemySet { enemies = new[] { Prefabs.Crawler, Prefabs.Hoverer, Prefabs.Gunner, Prefabs.Bomber } },
            new EnemySet { enemies = new[] { Prefabs.Crawler, Prefabs.Spiker, Prefabs.Sentry, Prefabs.Worm } },
            new EnemySet { enemies = new[] { Prefabs.Crawler, Prefabs.Hoverer, Prefabs.Spiker, Prefabs.Gunner } },
        };
        enemies.bosses = new EnemySet { enemies = new[] { Prefabs.Boss1, Prefabs.Dragon, Prefabs.Cactaboss } };
        Obj("Boss Spawner").AddComponent<BossSpawner>().spawner = enemies;
        Obj("Storms").AddComponent<StormSpawner>().Set("thingies", new[] { Prefabs.Meteor }).Set("rate", 10f).worldScale = 50;
        Obj("Terrorist Manager").AddComponent<TerroristManager>();

        // props
        RenderSettings.skybox = new Material();
        Obj("Skybox").AddComponent<SkyboxRotator>().speed = 1;
        GameObject door = Obj("Sliding Door");
        door.transform.position = new Vector3(24, 6, 24);
        door.AddComponent<BoxCollider>().size = new Vector3(2, 3, 0.2f);
        door.AddComponent<Animator>();
        door.AddComponent<Clickable>().OnClick.AddListener(door.AddComponent<SlidingDoor>().Slide);

        Spawner spawner = Obj("Spawner").AddComponent<Spawner>().Set("chunk", Prefabs.Chunk).Set("atmosphereLayers", 1);
        (spawner.chunksX, spawner.chunksY, spawner.chunksZ) = (10, 10, 10);
        spawner.PlayerMinerComponent = miner;
        spawner.camera = camera;
        spawner.loadingCam = loadingCam;
        spawner.player = playerScript;
        spawner.Set("loader", loader);
    
    }

    /// <summary>Slots, cursor, crafting grid, recipe book and upgrades, inside the inventory panel.</summary>
    static void InventoryPanel(Transform panel)
    {
        GameObject hotkeys = UI("Hotkeys", panel);
        Text("Hotkey help", "1-9 equip", hotkeys.transform);
        panel.gameObject.AddComponent<InventoryDisplay>().hotkeysDisp = hotkeys;
        for (int i = 1; i <= 12; i++)
        {
            Clickable button = Button("Slot " + i, panel);
            InventorySlot slot = button.gameObject.AddComponent<InventorySlot>().Set("nameText", Text("Slot " + i + " name", "", button.transform))
                .Set("qText", Text("Slot " + i + " count", "", button.transform)).Set("Sprite", UI("Slot " + i + " sprite", button.transform).AddComponent<Image>());
            button.OnClick.AddListener(slot.OnClick);
            Button("Slot " + i + " +", button.transform).OnClick.AddListener(slot.AddToCrafting);
        }
        GameObject cursor = UI("Cursor", panel);
        cursor.AddComponent<InventoryCursor>().image = cursor.AddComponent<Image>();
        UI("Crafting", panel).AddComponent<CraftingManager>().Set("itemsDisplayText", Text("Crafting Grid", "", panel)).Set("craftedItemText", Text("Crafting Result", "", panel));

        RecipeDisplayManager book = UI("Recipes", panel).AddComponent<RecipeDisplayManager>();
        book.txt = Text("Recipe Mode", "", panel);
        Button("Recipes Up", panel).OnClick.AddListener(book.Up);
        Button("Recipes Down", panel).OnClick.AddListener(book.Down);
        Button("Craftable Toggle", panel).OnClick.AddListener(book.ToggleCraftableMode);
        foreach (string category in new[] { "all", "basics", "construction", "tools", "machines", "other" })
        {
            Clickable button = Button("Category " + category, panel);
            button.gameObject.AddComponent<Image>();
            button.gameObject.AddComponent<RecipeCategoryButton>().Set("category", category);
            button.OnClick.AddListener(() => book.SetCategory(category));
        }
        for (int i = 0; i < 5; i++)
        {
            GameObject entry = UI("Recipe " + i, panel);
            GameObject shown = UI("Recipe " + i + " entry", entry.transform);
            Clickable craft = Button("Craft " + i, shown.transform);
            RecipeDisplay display = entry.AddComponent<RecipeDisplay>().Set("nameText", Text("Recipe " + i + " name", "", shown.transform))
                .Set("costText", Text("Recipe " + i + " cost", "", shown.transform)).Set("buttonText", Text("Craft " + i + " label", "Craft", craft.transform))
                .Set("img", UI("Recipe " + i + " image", shown.transform).AddComponent<Image>()).Set("toggle", shown);
            display.index = i;
            craft.OnClick.AddListener(display.Craft);
        }

        GameObject upgrades = UI("Upgrades Panel", panel);
        UItility utility = Button("Upgrades", panel).gameObject.AddComponent<UItility>();
        utility.GetComponent<Clickable>().OnClick.AddListener(() => utility.Toggle(upgrades));
        foreach (string name in new[] { "mining", "damage", "defense" })
        {
            Upgrade upgrade = UI("Upgrade " + name, upgrades.transform).AddComponent<Upgrade>().Set("name", name)
                .Set("costText", Text("Upgrade " + name + " cost", "", upgrades.transform)).Set("purchasedText", Text("Upgrade " + name + " bought", "", upgrades.transform));
            upgrade.initialCost = 10;
            Button("Buy " + name, upgrades.transform).OnClick.AddListener(upgrade.Buy);
        }
        upgrades.SetActive(false);
    }
}
