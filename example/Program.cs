using System;
using System.IO;
using UnityEngine;

/// <summary>
/// dotnet run --project example -- DATA_DIR: boots the start menu, then reads one command a line
/// and prints the screen after each.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string dataDir = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "minegame-data");
        Console.WriteLine(Game.Boot(dataDir));
        string line;
        while (Engine.Running && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine(Game.Run(line.Trim()));
        }
    }
}
