using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the example's scenes in a data folder of the test's own and plays commands.</summary>
public abstract class Play
{
    protected readonly string dir = Directory.CreateTempSubdirectory("minegame-test").FullName;

    protected string Boot() => Game.Boot(dir);

    /// <summary>Runs the commands and returns the last screen.</summary>
    protected static string Do(params string[] commands)
    {
        string screen = null;
        foreach (string command in commands) screen = Game.Run(command);
        return screen;
    }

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
}
