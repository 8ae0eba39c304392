using System.Reflection;
using IxveVel.InternalGameCode;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game afresh through the runner, as `dotnet run --project host` does, and records what it logs.
public static class Game
{
    public static readonly List<string> Errors = new List<string>();

    // dataPath: the persistent data folder to start with (a fresh temp folder unless given).
    public static void StartToMainMenu(string dataPath = null)
    {
        StandInPlayer.Reset();
        if (GameManager.Instance != null)
        {
            GameManager.DestroyInstance();
        }
        if (TextManager.Instance != null)
        {
            TextManager.DestroyInstance();
        }
        Init.PrefabCache.Clear();
        Runner.SectorTriggers.Clear();
        DebugCommands.CheatInputsEnabled = false;
        Init.IsQuitting = false;
        // a new process starts with no modal window open
        typeof(HUDGeneral).GetField("_modalWindowsCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        Application.persistentDataPath = dataPath ?? Directory.CreateTempSubdirectory("ixvevel").FullName;
        Errors.Clear();
        Application.logMessageReceived -= Record;
        Application.logMessageReceived += Record;
        Runner.Start();
        Runner.RunFrames(10);
    }

    // New Game, Normal: the tutorial, as a player starts it. Its preamble read, its first step taken (Cecaelia chosen and
    // dragged onto the next sector), from which on the turn may end, and Cecaelia dragged back to guard the first sector.
    public static void StartTutorial()
    {
        StartToMainMenu();
        Runner.Execute("click New Game", TextWriter.Null);
        Runner.Execute("click Normal", TextWriter.Null);
        Runner.RunFrames(40);
        StoryTriggerTests.ReadDialogs();
        foreach (string sector in new[] { "Sector02", "Sector01" })
        {
            StandInPlayer.PointAt(Object.FindObjectsOfType<CharacterToken>().First(t => t.Character.CharacterLogic is CecaeliaCharacter).gameObject);
            foreach (string line in new[] { "frames 10", "mouse 0 click", "frames 10", "mouse 0 down", "point " + sector, "frames 1", "mouse 0 up", "frames 2" })
            {
                Runner.Execute(line, TextWriter.Null);
            }
        }
    }

    static void Record(string text, string stack, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
        {
            Errors.Add(type + ": " + text);
        }
    }
}
