// Stand-in for the Unity engine (scene management): written for this project from its callers; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly List<(string name, Action build)> registered = new List<(string, Action)>();
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        private static readonly List<(string name, LoadSceneMode mode, bool unload)> pending = new List<(string, LoadSceneMode, bool)>();

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            pending.Add((sceneName, mode, false));
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadScene(registered[sceneBuildIndex].name, mode);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            pending.Add((sceneName, LoadSceneMode.Additive, true));
            return new AsyncOperation();
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene.name, buildIndex = Engine.activeScene.buildIndex };
        }

        internal static void ProcessPending()
        {
            while (pending.Count > 0)
            {
                (string name, LoadSceneMode mode, bool unload) = pending[0];
                pending.RemoveAt(0);
                if (unload)
                {
                    Unload(loaded.Where(s => s.name == name).ToArray());
                }
                else
                {
                    LoadNow(name, mode);
                }
            }
        }

        internal static void LoadNow(string name, LoadSceneMode mode)
        {
            int index = registered.FindIndex(s => s.name == name);
            if (index < 0)
            {
                // An unknown name throws here; Unity instead logs an error and loads nothing.
                throw new ArgumentException("Scene '" + name + "' is not registered by the host");
            }
            if (mode == LoadSceneMode.Single)
            {
                Unload(loaded.ToArray());
            }
            SceneData scene = new SceneData { name = name, buildIndex = index, loaded = true };
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single || Engine.activeScene.buildIndex < 0 || !Engine.activeScene.loaded)
            {
                Engine.activeScene = scene;
            }
            Engine.building = scene;
            try
            {
                registered[index].build();
            }
            finally
            {
                Engine.building = null;
            }
            Engine.ActivateScene(scene);
        }

        private static void Unload(SceneData[] scenes)
        {
            GameObject[] doomed = Engine.objects.Where(go => scenes.Contains(go.scene)).ToArray();
            foreach (GameObject go in doomed)
            {
                foreach (Component c in go.components.ToArray())
                {
                    Engine.Deactivate(c);
                }
            }
            foreach (GameObject go in doomed.Where(go => go.transform.parent == null))
            {
                Engine.DestroyNow(go);
            }
            foreach (SceneData scene in scenes)
            {
                scene.loaded = false;
                loaded.Remove(scene);
            }
        }

        internal static void Clear()
        {
            registered.Clear();
            loaded.Clear();
            pending.Clear();
        }
    }

    /// <summary>
    /// Carries nothing here, while Unity's operation reports isDone and progress and raises a
    /// completed event.
    /// </summary>
    public class AsyncOperation
    {
    }
}
