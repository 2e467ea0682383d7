using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a reset host, a new game and an empty save folder.</summary>
public static class TestHost
{
    public static void Reset()
    {
        Host.Reset();
        var save = Path.Combine(Path.GetTempPath(), "game-tests-save");
        if (Directory.Exists(save)) Directory.Delete(save, true);
        Directory.CreateDirectory(save);
        Application.persistentDataPath = save;
        DropLoadedProgress();
        Lorvizo.DebugModule.DebugFacade.CheatsEnabled = false;
        Lorvizo.DebugModule.DebugFacade.isDebug = false;
        Store.AppStore.PaysForTests = false;
        LevelDifficultyManager.instance.currentLevelDifficult = LevelDifficult.Easy;
        Audio.isPaused = Audio.isMusicPaused = false;
        Game.currentState = Game.gameState.Race;
        Scenes.RegisterAll();
    }

    /// <summary>What ACT prints.</summary>
    public static string Console(System.Action act)
    {
        var old = System.Console.Out;
        var sw = new StringWriter();
        System.Console.SetOut(sw);
        try { act(); } finally { System.Console.SetOut(old); }
        return sw.ToString();
    }

    /// <summary>Forgets the loaded progress, so the next use reads the save as a new run does.</summary>
    public static void DropLoadedProgress()
    {
        typeof(Progress).GetField("data", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

}
