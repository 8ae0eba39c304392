using System.Reflection;
using IxveVel.InternalGameCode;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game afresh through the runner, as `dotnet run --project host` does, and records what it logs.
public static class Game
{
    public static readonly List<string> Errors = new List<string>();

    public static void StartToMainMenu(string persistentDataPath = null)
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
        Init.IsQuitting = false;
        typeof(HUDGeneral).GetField("_modalWindowsCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        Application.persistentDataPath = persistentDataPath ?? Directory.CreateTempSubdirectory("ixvevel").FullName;
        Errors.Clear();
        Application.logMessageReceived -= Record;
        Application.logMessageReceived += Record;
        Runner.Start();
        Runner.RunFrames(10);
    }

    static void Record(string text, string stack, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
        {
            Errors.Add(type + ": " + text);
        }
    }
}
