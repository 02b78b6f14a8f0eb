/*
 * Plays games across quit and Continue to check the score, upgrades, tutorial goals, machines,
 * dropped items and the high score, most of which must come back from the test's data folder. Each
 * test starts a new game, and the machine tests build the arena and put their block two cells
 * ahead of the player at (25, 37, 27). Timings are counted in frames at 20 per game second, so 41
 * frames is just over two seconds.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressTests : WorldPlay
{
    /// <summary>
    /// Unlike Find, this gathers every matching component, so tests can check how many exist.
    /// </summary>
    static T[] All<T>() => Engine.Objects.Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();

    /// <summary>Places an item in the cell ahead of the player and looks at it, with the item to use equipped.</summary>
    static Block Machine(string item, params string[] use)
    {
        Give(use);
        Cell(25, 37, 27).Place(item);
        // Pitch adds to the current tilt, so Machine relies on the level view the arena leaves and
        // is called once per test.
        Pitch(30);
        // Key 1 equips the first stack, which is the first item given.
        Do("down 1", "frames 1", "up 1");
        return Cell(25, 37, 27);
    }

    [Fact]
    public void MiningScoresAndTheScoreIsSavedAndRestored()
    {
        NewGame();
        Arena();
        Pitch(90);
        Do("down mouse 0", "frames 1", "up mouse 0");
        // One mined block raises both the total and the active score to 1.
        Assert.Contains("Score: Score: 1 | Active Score: 1", Do("frames 1"));
        // Spending lowers only the active score; quit and Continue restore both values, while a
        // new game resets them to zero.
        ScoreManager.SpendScore(1);
        Do("quit");
        Assert.Contains("Score: Score: 1 | Active Score: 0", Continue());
        Assert.Contains("Score: Score: 0 | Active Score: 0", NewGame());
    }

    [Fact]
    public void UpgradesSpendActiveScoreDoubleTheirCostAndAreKept()
    {
        NewGame();
        Press("tab");
        Do("click Upgrades", "frames 2");
        // With no score the purchase fails and the price stays 10.
        Assert.Contains("Upgrade defense cost: 10", Do("click Buy defense", "frames 1"));
        Assert.Equal(0, UpgradeManager.GetUpgradeAmount("defense"));
        // 45 points buy one level at 10, leaving 35; the price doubles to 20, and each defense
        // level adds 4 to the base 20 health, giving 24.
        ScoreManager.AddScore(45);
        string screen = Do("click Buy defense", "frames 2");
        Assert.Contains("Upgrade defense cost: 20\nUpgrade defense bought: 1", screen);
        Assert.Equal(35, ScoreManager.GetActiveScore());
        Assert.Equal(24, ThePlayer.GetHealth());
        // The second defense costs 20, leaving 15, still enough for one mining level; GetCost is a
        // tenth of the shown price, 4 for the next defense at 40.
        Do("click Buy defense", "click Buy mining");
        Assert.Equal(2, UpgradeManager.GetUpgradeAmount("defense"));
        Assert.Equal(1, UpgradeManager.GetUpgradeAmount("mining"));
        Assert.Equal(40, UpgradeManager.GetCost("defense") * 10);
        Assert.Equal(0, UpgradeManager.GetUpgradeAmount("damage"));
        Do("quit");
        Continue();
        Assert.Equal(2, UpgradeManager.GetUpgradeAmount("defense"));
        // After Continue the two defense levels give 20 + 2 × 4 = 28 health.
        Assert.Equal(28, ThePlayer.GetHealth());
    }

    [Fact]
    public void TheTutorialTypesItsMessagesAndFollowsTheGoals()
    {
        NewGame();
        // After 20 frames only the opening of the subtitle has been typed, not its later sentence;
        // by 320 frames the panel is hidden.
        string screen = Do("frames 20");
        Assert.Contains("Subtitle: You've", screen);
        Assert.DoesNotContain("Subtitle: You've probably noticed how strange", screen);
        Do("frames 300");
        Assert.False(Engine.Objects.First(g => g.name == "Subtitles").activeSelf);
        Assert.Contains("Goal: Gather 5 wood", Do("frames 150"));
        // Palm wood counts toward the wood goal: three wood and two palm wood make five.
        Give("wood", "wood", "palm wood", "palm wood", "wood");
        Assert.Contains("Goal: Craft 5 planks", Do("frames 2"));
        Give("planks", "planks", "planks", "planks", "planks");
        Assert.Contains("Goal: Craft a pickaxe", Do("frames 2"));
        Give("pickaxe");
        Do("frames 2");
        // Finishing the pickaxe goal leaves 30 active score, enough for the upgrade the next goal
        // asks for.
        Assert.Equal(30, ScoreManager.GetActiveScore());
        Assert.Contains("Goal: Get an upgrade", Do("frames 600"));
        Press("tab");
        Do("click Upgrades", "frames 2", "click Buy mining", "frames 1");
        Press("tab");
        // Once the upgrade is bought and the panel closed, no goal line remains.
        Assert.DoesNotContain("Goal:", Do("frames 2"));
        Do("click Menu");
        NewGame();
        // The tutorial step, 12 at the end, is kept through the menu and into a new game.
        Assert.Equal(12, PersistentData.tutorialStep);
    }

    [Fact]
    public void AnExtracterDropsItsItemOnTimeAndResumesAfterContinue()
    {
        NewGame();
        Arena();
        Block cell = Machine("extracter", "wood");
        Assert.Contains("Interact: E to extract the equipped item", Do("frames 1"));
        Press("e");
        Extracter extracter = cell.GetComponentInChildren<Extracter>();
        Assert.Equal("wood", extracter.itemGenerating);
        // spawnTime 10 is 200 frames: at 150 frames (7.5 s) the progress child's scale is about
        // 0.75, and by 205 frames one wood drop exists and has scored 1.
        Assert.Equal(10, extracter.spawnTime);
        Do("frames 150");
        Assert.InRange(extracter.transform.GetChild(1).localScale.y, 0.7f, 0.8f);
        Do("frames 55");
        DroppedItem drop = Assert.Single(All<DroppedItem>());
        Assert.Equal("wood", drop.item);
        Assert.Equal(1, ScoreManager.GetScore());
        Do("frames 100");
        // 100 frames later the drop has fallen to rest above the floor, its y between -12.4 and
        // -12.
        Assert.InRange(drop.transform.position.y, -12.4f, -12f);

        Do("quit");
        // Quitting writes one JSON file per extracter under Extracters; mining the block deletes
        // it within a frame.
        string file = Assert.Single(Directory.GetFiles(Path.Combine(dir, "Extracters")));
        Assert.Contains("\"itemGenerating\":\"wood\"", File.ReadAllText(file));
        Continue();
        Assert.Equal("wood", Cell(25, 37, 27).GetComponentInChildren<Extracter>().itemGenerating);
        Cell(25, 37, 27).Mine();
        Do("frames 1");
        Assert.False(File.Exists(file));

        // (1, -2, 34) and (1, -23, 4) join to the same digits
        Cell(1, 48, 34).Place("extracter");
        Cell(1, 27, 4).Place("extracter");
        Do("frames 1");
        // Only the first extracter is set; after Continue the other still reads empty, so their
        // saves stay apart.
        Cell(1, 48, 34).GetComponentInChildren<Extracter>().itemGenerating = "wood";
        Do("quit");
        Continue();
        Assert.Equal("wood", Cell(1, 48, 34).GetComponentInChildren<Extracter>().itemGenerating);
        Assert.Equal("empty", Cell(1, 27, 4).GetComponentInChildren<Extracter>().itemGenerating);
    }

    [Fact]
    public void ABiofuelPlantTakesAcceptedFuelRunsItsPumpAndBurnsItDown()
    {
        NewGame();
        Arena();
        ResourceUser plant = Machine("biofuel plant", "leaves", "leaves", "leaves", "leaves").GetComponentInChildren<ResourceUser>();
        ScorePump pump = plant.GetComponent<ScorePump>();
        Assert.False(pump.enabled);
        // Four presses with four leaves take three, leaving one, enable the pump and show child 3.
        for (int i = 0; i < 4; i++) Press("e");
        Assert.Equal(1, PlayerInventory.Quantity("leaves"));
        Assert.True(pump.enabled);
        Assert.True(plant.transform.GetChild(3).gameObject.activeSelf);
        // 41 frames give the first point; 360 frames later child 3 is off and child 2 on, a state
        // Continue restores.
        Do("frames 41");
        Assert.Equal(1, ScoreManager.GetScore());
        Do("frames 360");
        Assert.False(plant.transform.GetChild(3).gameObject.activeSelf);
        Assert.True(plant.transform.GetChild(2).gameObject.activeSelf);

        Do("quit");
        Continue();
        plant = Cell(25, 37, 27).GetComponentInChildren<ResourceUser>();
        Assert.True(plant.transform.GetChild(2).gameObject.activeSelf);
        Assert.False(plant.transform.GetChild(3).gameObject.activeSelf);

        // (1, -2, 34) and (1, -23, 4) join to the same digits
        Cell(1, 48, 34).Place("biofuel plant");
        Cell(1, 27, 4).Place("biofuel plant");
        Give("wood");
        Do("down 1", "frames 1", "up 1");
        // AddTo feeds the equipped wood into one plant only, and after Continue just that plant
        // shows child 1.
        Cell(1, 48, 34).GetComponentInChildren<ResourceUser>().AddTo();
        Do("quit");
        Continue();
        Assert.True(Cell(1, 48, 34).GetComponentInChildren<ResourceUser>().transform.GetChild(1).gameObject.activeSelf);
        Assert.False(Cell(1, 27, 4).GetComponentInChildren<ResourceUser>().transform.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void PumpsScoreAtTheirRateAndTorchesHealNearbyPlayers()
    {
        NewGame();
        Arena();
        Cell(25, 37, 27).Place("score pump");
        // A score pump alone gives 4 points in 41 frames; the biofuel plant's pump, enabled by
        // hand, adds only 2 in 90 frames.
        Do("frames 41");
        Assert.Equal(4, ScoreManager.GetScore());
        Cell(25, 37, 27).Place("biofuel plant");
        Do("frames 1");
        Cell(25, 37, 27).GetComponentInChildren<ScorePump>().enabled = true;
        Do("frames 90");
        Assert.Equal(6, ScoreManager.GetScore());

        // From 15 health, a torch in the cell next to the player heals 1 in 41 frames and stops at
        // 20 within 200 more.
        ThePlayer.Damage(5);
        Cell(25, 37, 26).Place("torch");
        Do("frames 41");
        Assert.Equal(16, ThePlayer.GetHealth());
        Do("frames 200");
        Assert.Equal(20, ThePlayer.GetHealth());
    }

    [Fact]
    public void DropsFallArePickedUpByWalkingAndComeBackAfterContinue()
    {
        NewGame();
        Arena();
        // Both drops start about three cells up; after 60 frames gold rests near the floor and
        // carries a cloned mesh child.
        Overlord.Drop("gold", new Vector3(25, -10, 27));
        Overlord.Drop("metal", new Vector3(22, -10, 22));
        Do("frames 60");
        DroppedItem gold = All<DroppedItem>().First(d => d.item == "gold");
        Assert.InRange(gold.transform.position.y, -13.5f, -12.9f);
        Assert.Equal("mesh(Clone)", gold.transform.GetChild(0).name);
        // Eight frames of walking reach the gold and pick it up; its dropData entry stays in the
        // list, marked deleted.
        Do("axis 1 Vertical", "frames 8", "axis 0 Vertical");
        Assert.Equal(1, PlayerInventory.Quantity("gold"));
        Assert.Equal("deleted", Overlord.instance.dropData.items[0]);
        // The metal's resting height must come back within 0.01 after Continue, and walking into
        // it collects it.
        float resting = All<DroppedItem>().Single().transform.position.y;

        Do("quit");
        Continue();
        DroppedItem metal = Assert.Single(All<DroppedItem>());
        Assert.Equal("metal", metal.item);
        Assert.Equal(resting, metal.transform.position.y, 0.01f);
        Teleport(new Vector3(22, -13.05f, 20));
        Do("axis 1 Vertical", "frames 8", "axis 0 Vertical");
        Assert.Equal(1, PlayerInventory.Quantity("metal"));
    }

    [Fact]
    public void TheMenuButtonReturnsTheGridAndRecordsABeatenHighScore()
    {
        NewGame();
        Give("stone");
        // With 12 points and stone in the crafting grid, clicking Menu records 12 as the
        // Countryside high score and saves the stone into the inventory data file.
        ScoreManager.AddScore(12);
        Press("tab");
        PlayerInventory.AddItemToCrafting("stone");
        string menu = Do("click Menu", "frames 1");
        Assert.Contains("High Score Countryside: High Score: | 12", menu);
        Assert.Contains("\"stone\"", Data("inventoryData.inventoryData"));

        NewGame();
        // A later game scoring 5 leaves the high score at 12.
        ScoreManager.AddScore(5);
        Assert.Contains("High Score Countryside: High Score: | 12", Do("click Menu", "frames 1"));
    }
}
