/*
 * Drives a fresh Countryside game through key, axis and click commands and checks the player's
 * walking, jumping, turning, pausing, falling, swimming, mining, attacking, placing, hotbar
 * choice, interaction, health and death. Most tests first build the arena: the player stands in
 * cell height 37 at (25, 25) facing +z, with a stone floor at height 36, and the cell positions
 * below follow from that spot. World y is height minus 50, so standing at -13.05 means standing in
 * height 37. Timings are counted in frames, at 20 frames per game second.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : WorldPlay
{
    static Vector3 Position => ThePlayer.transform.position;
    /// <summary>
    /// The Miner sits on a child of the player, so it is found with GetComponentInChildren; its
    /// transform also holds the in-hand model whose layer is checked below.
    /// </summary>
    static Miner Hands => ThePlayer.GetComponentInChildren<Miner>();

    [Fact]
    public void WalkingStopsAtBlocksJumpsTurnsAndFreezesWhilePaused()
    {
        NewGame();
        Arena();
        // Six frames of full forward input move the player about 1.5 cells from z = 25, to between
        // 26.2 and 26.8.
        Do("axis 1 Vertical", "frames 6", "axis 0 Vertical");
        Assert.InRange(Position.z, 26.2f, 26.8f);
        // Two stacked stone cells at z = 28 make a wall two high, and the walk ends against it,
        // between z 27 and 27.2.
        Cell(25, 37, 28).Place("stone");
        Cell(25, 38, 28).Place("stone");
        Do("axis 1 Vertical", "frames 20", "axis 0 Vertical");
        Assert.InRange(Position.z, 27f, 27.2f);

        // Four frames of held space lift the player above -12.6, over half a cell above standing
        // height; 30 more frames bring them back to rest.
        Do("down space", "frames 4", "up space");
        Assert.True(Position.y > -12.6f);
        Do("frames 30");
        Assert.InRange(Position.y, -13.1f, -13f);

        // An axis value of 45 for one frame yaws the body 90 degrees; Pitch halves its degrees for
        // that same 2-to-1 scale and tilts only the camera.
        Do("axis 45 Mouse X", "frames 1", "axis 0 Mouse X");
        Assert.Equal(90, ThePlayer.transform.eulerAngles.y, 1);
        Pitch(30);
        Assert.Equal(30, Eye.localEulerAngles.x, 1);

        Vector3 before = Position;
        // Tab pauses, and five frames of walking and turning input given while paused must leave
        // position and yaw exactly as they were.
        Do("down tab", "frames 1", "up tab", "axis 1 Vertical", "axis 20 Mouse X", "frames 5", "axis 0 Vertical", "axis 0 Mouse X");
        Assert.Equal(before, Position);
        Assert.Equal(90, ThePlayer.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void FallsHurtOnlyPastTheThresholdAndWaterSlowsThem()
    {
        NewGame();
        Arena();
        // From -10 the player falls about three cells and loses nothing; from 0 the fall is about
        // thirteen cells and leaves 1 to 5 of 20 health.
        Teleport(new Vector3(25, -10f, 25));
        Do("frames 40");
        Assert.Equal(20, ThePlayer.GetHealth());
        Teleport(new Vector3(25, 0f, 25));
        string screen = Do("frames 60");
        Assert.InRange(ThePlayer.GetHealth(), 1, 5);
        Assert.Contains("Health: Health: " + ThePlayer.GetHealth(), screen);

        ThePlayer.Heal(100);
        // walled in, the water has nowhere to flow, so it lies still
        Walls(40, (25, 25));
        // Four stacked water4 cells inside the one-cell wall make a pool from height 37 to 40 for
        // the player to fall into from 0.
        for (int y = 37; y <= 40; y++) Cell(25, y, 25).Place("water4");
        Teleport(new Vector3(25, 0f, 25));
        FirstPersonMovement movement = ThePlayer.GetComponent<FirstPersonMovement>();
        // The loop stops on the first frame that sets inWater, at most 40, so the speed check
        // comes two frames after entry.
        for (int i = 0; i < 40 && !movement.inWater; i++) Do("frames 1");
        Assert.True(movement.inWater);
        Do("frames 2");
        Assert.InRange(movement.Vvelocity, -8f, 1f);
        Do("frames 40");
        Assert.Equal(20, ThePlayer.GetHealth());
    }

    [Fact]
    public void MiningEmptiesTheCellFillsTheInventoryAndWaitsForTheCooldown()
    {
        NewGame();
        Arena();
        Cell(25, 35, 25).Place("dirt");
        Pitch(90);
        // Mouse 0 stays held: the first frame mines the floor, the dirt below survives 25 more
        // frames and is gone by 33, so the cooldown lies between those counts.
        Do("down mouse 0", "frames 1");
        Assert.False(Cell(25, 36, 25).gameObject.activeSelf);
        Assert.Equal(1, PlayerInventory.Quantity("stone"));
        Assert.Equal(1, ScoreManager.GetScore());
        Assert.Equal(60, Hands.crosshairRotator.rot.y, 1);
        Assert.Equal(1, Hands.GetComponentInChildren<Animator>(true).TriggerCount("attack"));
        SaveManager.SaveAll(false);
        // SaveAll writes the world save at once, and one file under worldSaves must record the
        // mined cell.
        Assert.Contains(Directory.GetFiles(Path.Combine(dir, "worldSaves")), f => File.ReadAllText(f).Contains("/mined/0"));

        Do("frames 25");
        Assert.True(Cell(25, 35, 25).gameObject.activeSelf);
        Do("frames 8", "up mouse 0");
        Assert.False(Cell(25, 35, 25).gameObject.activeSelf);
        Assert.Equal(1, PlayerInventory.Quantity("dirt"));
    }

    [Fact]
    public void MinedCellsGiveTheirAlternates()
    {
        NewGame();
        Arena();
        Pitch(90);
        foreach (string type in new[] { "grass", "bush", "sand" })
        {
            // Each type goes into the floor cell under the player; teleporting puts the player
            // back on top, and 25 frames let the cooldown pass before the swing.
            Cell(25, 36, 25).Place(type);
            Teleport(new Vector3(25, -13.05f, 25));
            Do("frames 25", "down mouse 0", "frames 1", "up mouse 0");
        }
        Assert.Equal(new[] { "dirt", "leaves", "sand" }, ThePlayer.GetComponent<PlayerInventory>().inventory.items);
    }

    [Fact]
    public void AttackingAnEnemyDealsWeaponDamageAndScores()
    {
        NewGame();
        Arena();
        // The Gunner spawns three cells ahead at eye level; one frame lets it appear before the
        // click, and one hit leaves it at 7 health.
        GameObject enemy = Object.Instantiate(Prefabs.Gunner, new Vector3(25, -12f, 28), Quaternion.identity);
        Do("frames 1", "down mouse 0", "frames 1", "up mouse 0");
        Assert.Equal(7, enemy.GetComponent<Enemy>().getHealth());
        Assert.Equal(1, ScoreManager.GetScore());

        // kinds whose trigger box alone would let the ray pass through
        foreach (GameObject kind in new[] { Prefabs.Bomber, Prefabs.Spiker })
        {
            Object.Destroy(enemy);
            enemy = Object.Instantiate(kind, new Vector3(25, -12f, 28), Quaternion.identity);
            // 21 frames pass the cooldown; each kind loses exactly 1 from its prefab health, and
            // each hit scores 1, giving 3 in all.
            Do("frames 21", "down mouse 0", "frames 1", "up mouse 0");
            Assert.Equal(kind.GetComponent<Enemy>().getHealth() - 1, enemy.GetComponent<Enemy>().getHealth());
        }
        Assert.Equal(3, ScoreManager.GetScore());
    }

    [Fact]
    public void PlacingPutsTheEquippedItemOnTheFaceTurnedToThePlayer()
    {
        NewGame();
        Arena();
        Give("planks", "planks", "planks");
        Pitch(90);
        // Looking straight down, the right click places nothing and all three planks stay.
        Do("down mouse 1", "frames 1", "up mouse 1");
        Assert.Equal(3, PlayerInventory.Quantity("planks"));

        // Pitch adds to the current tilt, so this leaves the view 45 degrees down and the plank
        // lands at (25, 37, 27), turned 180 degrees toward the player.
        Pitch(-45);
        Do("down mouse 1", "frames 1", "up mouse 1");
        Assert.Equal("planks", Cell(25, 37, 27).typeName);
        Assert.True(Cell(25, 37, 27).gameObject.activeSelf);
        Assert.Equal(180, Cell(25, 37, 27).transform.eulerAngles.y, 1);
        Assert.Equal(2, PlayerInventory.Quantity("planks"));

        // After a 90-degree yaw toward +x, the same click places at (27, 37, 25), turned 270
        // degrees.
        Do("axis 45 Mouse X", "frames 1", "axis 0 Mouse X", "frames 10", "down mouse 1", "frames 1", "up mouse 1");
        Assert.Equal("planks", Cell(27, 37, 25).typeName);
        Assert.Equal(270, Cell(27, 37, 25).transform.eulerAngles.y, 1);
    }

    [Fact]
    public void KeysAndTheWheelPickStacksThatTheHotbarShowsAndTheHandHolds()
    {
        NewGame();
        Arena();
        Give("wood", "stone", "dirt", "sand");
        Hotbar bar = Find<Hotbar>();
        Image Slot(string name) => bar.transform.GetComponentsInChildren<Image>(true).First(i => i.name == "Hotbar " + name);

        // Key 1 picks the first given stack; the +1 slot shows the next stack, and the -1 slot is
        // disabled since nothing comes before wood.
        Do("down 1", "frames 1", "up 1");
        Assert.Equal("wood", Miner.GetEquippedItemName());
        Assert.Equal("wood", Slot("0").sprite.name);
        Assert.Equal("stone", Slot("+1").sprite.name);
        Assert.False(Slot("-1").enabled);
        Assert.Equal(8, Hands.transform.GetChild(0).GetChild(0).gameObject.layer);

        // Scrolling down from the first stack wraps to the last, sand, but the neighbour slots do
        // not wrap: +1 is disabled and -1 shows dirt.
        Do("axis -0.5 Mouse ScrollWheel", "frames 1", "axis 0 Mouse ScrollWheel");
        Assert.Equal("sand", Miner.GetEquippedItemName());
        Assert.False(Slot("+1").enabled);
        Assert.Equal("dirt", Slot("-1").sprite.name);
        Do("axis 0.5 Mouse ScrollWheel", "frames 1", "axis 0 Mouse ScrollWheel");
        Assert.Equal("wood", Miner.GetEquippedItemName());
        Do("down 3", "frames 1", "up 3");
        Assert.Equal("dirt", Miner.GetEquippedItemName());
        // a key past the last stack wraps to the first in the same frame
        Do("down 9", "frames 1", "up 9");
        Assert.Equal("wood", Miner.GetEquippedItemName());
    }

    [Fact]
    public void InteractablesShowTheirMessageAndActOnEAndDoorsSlideOnAClick()
    {
        NewGame();
        Arena();
        Give("wood");
        Cell(25, 37, 27).Place("extracter");
        Pitch(30);
        // Pitch(30) aims at the extracter two cells ahead; its prompt shows on the next frame, and
        // E sets it to the equipped wood.
        Assert.Contains("Interact: E to extract the equipped item", Do("frames 1"));
        Do("down e", "frames 1", "up e");
        Assert.Equal("wood", Cell(25, 37, 27).GetComponentInChildren<Extracter>().itemGenerating);

        Cell(25, 37, 27).Mine();
        SlidingDoor door = Find<SlidingDoor>();
        // The door takes the extracter's place, and Pitch(-30) levels the view so the left click
        // reaches it and sets the animator's open flag.
        door.transform.position = new Vector3(25, -12, 28);
        Pitch(-30);
        Do("frames 1", "down mouse 0", "frames 1", "up mouse 0");
        Assert.True(door.GetComponent<Animator>().GetBool("open"));
    }

    [Fact]
    public void DamageFlashesHealingStopsAtTheMaximumAndDeathEndsTheGame()
    {
        NewGame();
        ThePlayer.Damage(5);
        // Damage 5 leaves 15 of 20, shown on the next frame with the hit overlay's alpha above
        // 0.1; healing 100 stops at 20.
        Assert.Contains("Health: Health: 15", Do("frames 1"));
        Assert.True(Find<HitEffect>().GetComponent<Image>().color.a > 0.1f);
        ThePlayer.Heal(100);
        Assert.Equal(20, ThePlayer.GetHealth());
        ThePlayer.Damage(20);
        // 20 damage from full health ends the game: the next screen is scene 1, whose Menu button
        // leads to the start buttons.
        Assert.StartsWith("scene 1", Do("frames 1"));
        Assert.Contains("buttons: New Countryside, Quit", Do("click Menu", "frames 1"));
    }

    [Fact]
    public void FallingOutOfTheWorldKillsThePlayer()
    {
        NewGame();
        // y -70 is height -20, below the bottom of the world, and two frames are enough to end the
        // game.
        Teleport(new Vector3(25, -70, 25));
        Assert.StartsWith("scene 1", Do("frames 2"));
    }
}
