using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the start, on a fresh save folder, and plays console lines.</summary>
public static class Game
{
    /// <summary>Loads scene main on an empty (or the given) save folder; returns the folder.</summary>
    public static string Start(string saveFolder = null)
    {
        Engine.Reset();
        saveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(saveFolder);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saveFolder);
        Launcher.LoadMain();
        return saveFolder;
    }

    /// <summary>Runs the lines as typed at the console (dialog and ad answers included) and returns what it printed.</summary>
    public static string Play(params string[] lines)
    {
        TextWriter output = Console.Out;
        TextReader input = Console.In;
        StringWriter captured = new StringWriter();
        Console.SetOut(captured);
        Console.SetIn(new StringReader(string.Join("\n", lines)));
        try { Launcher.Play(Console.In); }
        finally
        {
            Console.SetOut(output);
            Console.SetIn(input);
        }
        return captured.ToString();
    }
}
