using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the example's scenes in a data folder of the test's own and plays commands.</summary>
public abstract class Play
{
    protected readonly string dir = Directory.CreateTempSubdirectory("minegame-test").FullName;

    /// <summary>Quits what an earlier test left running, as a player would, then starts afresh.</summary>
    protected string Boot()
    {
        if (Engine.Running && Engine.ActiveScene >= 0) Game.Run("quit");
        // a new process would start with no save callbacks from earlier games
        typeof(SaveManager).GetField("saveCommands", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new List<SaveManager.Save>());
        return Game.Boot(dir);
    }

    /// <summary>Runs the commands and returns the last screen.</summary>
    protected static string Do(params string[] commands)
    {
        string screen = null;
        foreach (string command in commands) screen = Game.Run(command);
        return screen;
    }

    protected static T Find<T>() => Engine.Objects.Select(g => g.GetComponent<T>()).First(c => c != null);

    /// <summary>Presses and releases a key over one frame; returns the screen.</summary>
    protected static string Press(string key) => Do("down " + key, "frames 1", "up " + key);

    protected string Data(string file) => File.ReadAllText(Path.Combine(dir, file));
    protected void Save(string file, string text) => File.WriteAllText(Path.Combine(dir, file), text);
}

/// <summary>A new game of a world type, played until the world has loaded.</summary>
public abstract class WorldPlay : Play
{
    protected string NewGame(Overlord.WorldType type = Overlord.WorldType.Countryside)
    {
        Boot();
        Do("click New " + type, "frames 2");
        return Load();
    }

    protected string Continue()
    {
        Boot();
        Do("click Continue", "frames 1");
        return Load();
    }

    string Load()
    {
        Do("frames 1");
        for (int i = 0; i < 30 && !Spawner.finishedLoading; i++) Game.Run("frames 10");
        return Do("frames 1");
    }

    /// <summary>The cell at a height counted upward from the world's bottom, as the generator counts.</summary>
    protected static Block Cell(int x, int y, int z) => Spawner.instance.GetBlock(x, y, z);

    protected static Player ThePlayer => Overlord.player;
    protected static Transform Eye => Chunk.mainCamera.transform;

    /// <summary>Clears the cells around (25, 25) above a stone floor at height 36 and stands the player on it, facing +z.</summary>
    protected static void Arena()
    {
        for (int x = 20; x <= 30; x++)
            for (int z = 20; z <= 30; z++)
            {
                for (int y = 37; y <= 54; y++)
                    if (Cell(x, y, z).gameObject.activeSelf) Cell(x, y, z).Mine();
                Cell(x, 36, z).Place("stone");
            }
        Teleport(new Vector3(25, -13.05f, 25));
        Do("frames 2");
    }

    /// <summary>Stone walls round the given cells, from height 37 up to top.</summary>
    protected static void Walls(int top, params (int x, int z)[] cells)
    {
        foreach (var (x, z) in cells)
            foreach (var (dx, dz) in new[] { (1, 0), (-1, 0), (0, 1), (0, -1) })
                if (!cells.Contains((x + dx, z + dz)))
                    for (int y = 37; y <= top; y++) Cell(x + dx, y, z + dz).Place("stone");
    }

    protected static void Teleport(Vector3 position)
    {
        ThePlayer.transform.position = position;
        ThePlayer.transform.rotation = Quaternion.identity;
        ThePlayer.GetComponent<FirstPersonMovement>().Vvelocity = 0;
    }

    /// <summary>Tilts the view by the given degrees, down positive, as the mouse does.</summary>
    protected static void Pitch(float degrees) => Do($"axis {-degrees / 2} Mouse Y", "frames 1", "axis 0 Mouse Y");

    protected static void Give(params string[] items)
    {
        foreach (string item in items) PlayerInventory.StaticAddItem(item);
        PlayerInventory.StaticRefresh();
    }
}
