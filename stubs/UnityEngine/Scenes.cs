// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are builders registered by the host
// (stand-in only: SceneManager.RegisterSceneBuilder) and run on the next Engine.Step.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly string sceneName;
        internal Scene(string name) { sceneName = name; }

        public string name { get { return sceneName ?? ""; } }
        public bool isLoaded { get { return SceneManager.loaded.Contains(name); } }
        public bool IsValid() { return !string.IsNullOrEmpty(sceneName); }
    }

    public static class SceneManager
    {
        sealed class Pending
        {
            public string name;
            public LoadSceneMode mode;
            public AsyncOperation op;
        }

        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<Pending> pending = new List<Pending>();
        internal static readonly List<string> loaded = new List<string>();
        static string active = "";

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // Stand-in only: what loading the named scene creates.
        public static void RegisterSceneBuilder(string name, Action build) { builders[name] = build; }

        public static int sceneCount { get { return loaded.Count; } }
        public static Scene GetActiveScene() { return new Scene(active); }
        public static Scene GetSceneByName(string name) { return new Scene(loaded.Contains(name) ? name : null); }

        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            Pending p = new Pending { name = sceneName, mode = mode, op = new AsyncOperation() };
            pending.Add(p);
            return p.op;
        }

        internal static void ProcessPending()
        {
            foreach (Pending p in pending.ToArray())
            {
                if (!p.op.allowSceneActivation) { p.op.progress = 0.9f; continue; }
                pending.Remove(p);
                Load(p);
            }
        }

        static void Load(Pending p)
        {
            Action build;
            if (!builders.TryGetValue(p.name, out build))
            {
                Debug.LogError("Scene '" + p.name + "' couldn't be loaded because it has not been added to the build settings");
                p.op.Complete();
                return;
            }
            if (p.mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Engine.gameObjects.ToArray())
                    if (!go.destroyed && (object)go.transform.parent == null && !go.dontDestroyOnLoad) Engine.DestroyNow(go);
                loaded.Clear();
            }
            try { build(); }
            catch (Exception e) { Engine.Report(e); }
            // Here, loading a scene additively when it is already loaded leaves sceneCount
            // unchanged. Unity loads a second instance and counts it.
            if (!loaded.Contains(p.name)) loaded.Add(p.name);
            if (p.mode == LoadSceneMode.Single || active == "") active = p.name;
            if (sceneLoaded != null) sceneLoaded(new Scene(p.name), p.mode);
            p.op.Complete();
        }

        internal static void Reset()
        {
            pending.Clear();
            loaded.Clear();
            active = "";
        }
    }
}
