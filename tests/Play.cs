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
