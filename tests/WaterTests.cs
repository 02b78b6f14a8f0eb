/*
 * Builds small walled pools in the arena and checks how water flows out, falls, splits, soaks into
 * dirt and drains, and how it sets the inWater flags and lifts rigidbodies. The last test checks
 * the HUD, skybox, rotators, doors, panels and the save counter against game time. Wait's default
 * 40 frames is two game seconds.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class WaterTests : WorldPlay
{
    static Water WaterAt(int x, int y, int z) => Cell(x, y, z).GetComponentInChildren<Water>();

    static void Wait(int frames = 40) => Do("frames " + frames);

    [Fact]
    public void MiningBesideRestingWaterLetsItSpreadAndTheWorldsEdgeDrainsIt()
    {
        NewGame();
        Arena();
        Walls(38, (28, 28));
        Cell(28, 37, 28).Place("water4");
        Wait();
        // Walled in, the water is not exposed; mining a wall sets isExposed within the same call,
        // before any frame, and within two seconds water fills the opened cell.
        Assert.False(WaterAt(28, 37, 28).isExposed);
        Cell(29, 37, 28).Mine();
        Assert.True(WaterAt(28, 37, 28).isExposed);
        Wait();
        Assert.StartsWith("water", Cell(29, 37, 28).typeName);
        Assert.True(Cell(29, 37, 28).gameObject.activeSelf);

        // Water at height 5 by the world's corner is gone after the wait.
        Cell(1, 5, 1).Place("water4");
        Wait();
        Assert.False(Cell(1, 5, 1).gameObject.activeSelf);
    }

    [Fact]
    public void WaterFallsRefillsSharesHalfTheGapAndSoaksIntoDirtAsClay()
    {
        NewGame();
        Arena();
        Walls(38, (21, 21));
        Cell(21, 39, 21).Place("water3");
        Wait();
        // water3 placed two above the floor falls to height 37 and keeps its level.
        Assert.False(Cell(21, 39, 21).gameObject.activeSelf);
        Assert.Equal("water3", Cell(21, 37, 21).typeName);

        Cell(21, 38, 21).Place("water3");
        Wait();
        // water3 added above water3 makes 6: the lower cell fills to 4 and 2 stay above.
        Assert.Equal(("water4", "water2"), (Cell(21, 37, 21).typeName, Cell(21, 38, 21).typeName));

        Walls(38, (24, 23), (25, 23));
        Cell(24, 37, 23).Place("water4");
        Wait();
        // Side by side, water4 beside an empty cell ends as 2 and 2.
        Assert.Equal(("water2", "water2"), (Cell(24, 37, 23).typeName, Cell(25, 37, 23).typeName));

        Cell(27, 36, 21).Place("dirt");
        Cell(27, 37, 21).Place("water1");
        Wait();
        // A water1 cell on dirt turns the dirt to clay and is used up.
        Assert.Equal("clay", Cell(27, 36, 21).typeName);
        Assert.False(Cell(27, 37, 21).gameObject.activeSelf);
    }

    [Fact]
    public void WaterSetsThePlayersFlagAndBuoysRigidbodies()
    {
        NewGame();
        Arena();
        Walls(38, (25, 25));
        Cell(25, 37, 25).Place("water4");
        FirstPersonMovement swimmer = ThePlayer.GetComponent<FirstPersonMovement>();
        Do("frames 3");
        Assert.True(swimmer.inWater);
        // Opening the wall south of the pool lets the player stand at z = 23, outside the water,
        // and the flag clears.
        Cell(25, 38, 24).Mine();
        Cell(25, 37, 24).Mine();
        Teleport(new Vector3(25, -13.05f, 23));
        Do("frames 3");
        Assert.False(swimmer.inWater);

        var ball = new GameObject("ball");
        ball.transform.position = new Vector3(25, -13.2f, 25);
        Rigidbody body = ball.AddComponent<Rigidbody>();
        ball.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
        Do("frames 5");
        // A small box body placed in the water moves upward within five frames.
        Assert.True(body.velocity.y > 0);

        // shared with the ball and a crawler, water that goes clears both flags
        ChasingEnemy crawler = Object.Instantiate(Prefabs.Crawler, new Vector3(25, -13.05f, 24), Quaternion.identity).GetComponent<ChasingEnemy>();
        Teleport(new Vector3(25, -13.05f, 25));
        Do("frames 3");
        Assert.True(swimmer.inWater && crawler.inWater);
        Cell(25, 37, 25).Mine();
        Cell(25, 37, 24).Mine();
        Do("frames 1");
        Assert.False(swimmer.inWater || crawler.inWater);
    }

    [Fact]
    public void HudAndPropsTickWithGameTime()
    {
        NewGame();
        Do("frames 19");
        // 21 frames read 20 FPS, one frame per 0.05 s of game time; 10 frames at 90 degrees a
        // second turn the spinner 45.
        Assert.Contains("FPS: FPS: 20 |  Average FPS: 20", Do("frames 2"));
        Assert.Equal(Time.time, RenderSettings.skybox.GetFloat("_Rotation"), 3);
        Rotator spinner = new GameObject("spinner").AddComponent<Rotator>();
        spinner.rot = new Vector3(0, 0, 90);
        Do("frames 10");
        Assert.Equal(45, spinner.transform.eulerAngles.z, 1);

        SlidingDoor door = Find<SlidingDoor>();
        door.Slide();
        Assert.True(door.GetComponent<Animator>().GetBool("open"));
        door.Slide();
        Assert.False(door.GetComponent<Animator>().GetBool("open"));

        GameObject panel = Engine.Objects.First(g => g.name == "Upgrades Panel");
        UItility utility = Find<UItility>();
        utility.Toggle(panel);
        Assert.True(panel.activeSelf);
        utility.TurnOFf(panel);
        Assert.False(panel.activeSelf);
        utility.TurnOn(panel);
        Assert.True(panel.activeSelf);

        // the part-second counted so far carries over from earlier games: start on a fresh second
        for (int i = 0, start = SaveCaptain.count; i < 21 && SaveCaptain.count == start; i++) Do("frames 1");
        // From a fresh tick, 42 frames (2.1 s) add exactly 2; with timeScale 0 the same frames add
        // none.
        int seconds = SaveCaptain.count;
        Do("frames 42");
        Assert.Equal(seconds + 2, SaveCaptain.count);
        Time.timeScale = 0;
        Do("frames 42");
        Assert.Equal(seconds + 2, SaveCaptain.count);
        // Restored so later tests in the same run do not start with time stopped.
        Time.timeScale = 1;
    }
}
