using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh through the host (example/), with its own saved data, and plays it by commands.
public abstract class Game : IDisposable
{
    /// <summary>
    /// A fresh folder per test instance, so no saved data leaks between tests.
    /// </summary>
    protected readonly string data = Path.Combine(Path.GetTempPath(), "fish-tests", Guid.NewGuid().ToString("N"));

    protected Game()
    {
        Host.Start(data);
    }

    public void Dispose()
    {
        // Errors caught during the test fail it here, and then the folder is left behind, since
        // the delete below never runs.
        Assert.Empty(PlayerLoop.Errors);
        Directory.Delete(data, true);
    }

    protected static string Do(string line)
    {
        return Host.Do(line);
    }

    protected static GameManager gm => GameManager.instance;

    protected static bool Showing(string path) => Host.Find(path).activeInHierarchy;

    protected static string Panel => PanelManager.instance.panelStack.Count == 0 ? "none" : PanelManager.instance.panelStack.Peek().name;

    // A player who has played before: Play on the main menu opens the map.
    protected static void ToMap()
    {
        // Play opens the map only once this key is set; the key must be spelt exactly as the game
        // spells it.
        PlayerPrefs.SetInt("PalyGameTimes", 1);
        Do("tap MainScene PlayGame");
        Assert.Equal(SceneType.Level, SceneManager.instance.nowScene);
    }

    // From the main menu through the map and the level panel into level `stage`, as a player goes.
    protected static void PlayLevel(int stage)
    {
        // false marks a level open: a fresh save has level 1 false and level 2 true.
        DataManager.SetStageStatus(stage, false);
        ToMap();
        Do("tap LevelButton" + stage);
        Do("tap " + (DataManager.hardLevel.Contains(stage) ? "LevelHard" : "Level") + " Play");
        Assert.Equal(SceneType.Play, SceneManager.instance.nowScene);
        Do("wait 2");
    }
}
