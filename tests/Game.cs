/*
 * Starts each test on a reset host whose DataPath is a fresh temporary folder, can load the
 * registered Level scene, and offers component lookup by object name and keyboard presses through
 * Host control paths.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does, with saved preferences in a new temporary folder.
public static class Game
{
    public static void Reset()
    {
        Host.Reset();
        Host.DataPath = Path.Combine(Path.GetTempPath(), "jetgame-tests-" + Guid.NewGuid().ToString("N"));
    }

    public static void StartLevel()
    {
        Reset();
        GameScenes.Register();
        Host.LoadScene("Level");
    }

    public static T Find<T>(string name = null) where T : Component
    {
        return Host.SceneObjects.Where(go => name == null || go.name == name).Select(go => go.GetComponent<T>()).First(c => c != null);
    }

    public static void Key(string name, bool down)
    {
        Host.SetControl("<Keyboard>/" + name, down ? 1 : 0);
    }

    /// <summary>
    /// Releases after the held frames, then runs one more frame so the release is processed.
    /// </summary>
    public static void Press(string name, int frames = 1)
    {
        Key(name, true);
        Host.Frames(frames);
        Key(name, false);
        Host.Frame();
    }
}
