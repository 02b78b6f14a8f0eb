/*
 * Generates each world type and scans its cells for the expected materials, and checks that
 * Continue rebuilds a saved world with its seed, edits, player position and sun. Cells reads every
 * cell of the 50 by 50 area at heights 5 to 54, so its checks cover only that band.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class WorldTests : WorldPlay
{
    /// <summary>
    /// Player data with every bossesCleared flag true, written before the Mountain and Desert games
    /// start.
    /// </summary>
    const string AllLevels = "{\"bossesCleared\":[true,true,true,true],\"highScores\":[0,0,0],\"sceneToPlay\":0,\"tutorialStep\":1}";

    /// <summary>Every live cell as (type, height counted upward).</summary>
    static List<(string type, int y)> Cells() =>
        (from x in Enumerable.Range(0, 50) from y in Enumerable.Range(5, 50) from z in Enumerable.Range(0, 50)
         let b = Cell(x, y, z) where b.gameObject.activeSelf select (b.typeName, y)).ToList();

    [Fact]
    public void CountrysideLoadsGrassOverStoneWithWaterAndTrees()
    {
        Boot();
        Do("click New Countryside", "frames 3");
        var percents = new List<int>();
        // Percentages are collected from each 10-frame screen until loading ends; more than five
        // are expected, never falling, the last at 90 or above.
        while (!Spawner.finishedLoading)
            percents.AddRange(Regex.Matches(Do("frames 10"), @"Loading \. \. \. (\d+)%").Select(m => int.Parse(m.Groups[1].Value)));
        string screen = Do("frames 10");
        Assert.True(percents.Count > 5 && percents.SequenceEqual(percents.OrderBy(p => p)) && percents.Last() >= 90);
        Assert.DoesNotContain("Loading", screen);
        Assert.Contains("Health: Health: 20", screen);
        Assert.Equal(1, Time.timeScale);
        Assert.True(ThePlayer.GetComponent<CharacterController>().isGrounded || ThePlayer.GetComponent<FirstPersonMovement>().inWater);

        var cells = Cells();
        Assert.Contains(cells, c => c.type == "grass");
        Assert.Contains(cells, c => c.type == "stone");
        Assert.Contains(cells, c => c.type == "metal");
        Assert.Contains(cells, c => c.type == "water4");
        // Generated water4 never sits above height 33.
        Assert.DoesNotContain(cells, c => c.type == "water4" && c.y > 33);
        Assert.Contains(cells, c => c.type == "wood");
        Assert.Contains(cells, c => c.type == "leaves");
        Assert.Contains(cells, c => c.type == "bush");
    }

    [Fact]
    public void MountainsHaveSnowAboveFiftyAndPines()
    {
        Save("pData.save", AllLevels);
        NewGame(Overlord.WorldType.Mountain);
        var cells = Cells();
        Assert.DoesNotContain(cells, c => c.type == "snow" && c.y < 50);
        for (int x = 0; x < 50; x++)
            for (int z = 0; z < 50; z++)
            {
                // The truncated Perlin value gives the column's top height; where it is 50 to 54,
                // that cell must be snow or a tree cell.
                int top = (int)ChunkBlocks.GetPerlinValue(x, z);
                if (top >= 50 && top <= 54) Assert.Contains(Cell(x, top, z).typeName, new[] { "snow", "wood", "leaves" });
            }
        Assert.Contains(cells, c => c.type == "wood");
        Assert.DoesNotContain(cells, c => c.type == "palm wood");
    }

    [Fact]
    public void DesertIsSandWithPalmsAndNoWater()
    {
        Save("pData.save", AllLevels);
        NewGame(Overlord.WorldType.Desert);
        var cells = Cells();
        Assert.Contains(cells, c => c.type == "sand");
        Assert.Contains(cells, c => c.type == "palm wood");
        Assert.DoesNotContain(cells, c => c.type.StartsWith("water") || c.type == "grass");
    }

    [Fact]
    public void ContinueRebuildsTheSavedWorldWithItsEditsThePlayerAndTheSun()
    {
        NewGame();
        // the player stands in two cells that it mined, solid in the generated world
        int h = Enumerable.Range(1, 40).First(y => Enumerable.Range(y - 1, 3).All(k => Cell(25, k, 25).gameObject.activeSelf && !Cell(25, k, 25).typeName.StartsWith("water")));
        Cell(25, h, 25).Mine();
        Cell(25, h + 1, 25).Mine();
        Teleport(new Vector3(25, h - 50.05f, 25));
        Do("frames 20");
        int seed = Spawner.seed;
        // One generated cell is mined and a top-height cell gets planks turned 90 degrees, so both
        // edits must come back from the save.
        Block mined = Cell(10, 20, 10), placed = Cell(40, 54, 40);
        mined.Mine();
        placed.Place("planks", 90);
        Vector3 where = ThePlayer.transform.position, sun = Overlord.GetRawTimeVector();
        Do("quit");

        Continue();
        Assert.Equal(seed, Spawner.seed);
        Assert.False(Cell(10, 20, 10).gameObject.activeSelf);
        Assert.True(Cell(40, 54, 40).gameObject.activeSelf);
        Assert.Equal("planks", Cell(40, 54, 40).typeName);
        Assert.Equal(90, Cell(40, 54, 40).transform.eulerAngles.y, 1);
        // Position must match within 0.01 and the sun vector within 1.
        Assert.True((ThePlayer.transform.position - where).magnitude < 0.01f);
        Assert.True((Overlord.GetRawTimeVector() - sun).magnitude < 1);
    }
}
