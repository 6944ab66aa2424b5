// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes the host registers with a build function.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        public string name;
        public int buildIndex;
        public int handle;
        public bool loaded;
    }

    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }
        public string name => m_Data?.name;
        public int buildIndex => m_Data?.buildIndex ?? -1;
        public string path => m_Data == null ? "" : SceneUtility.GetScenePathByBuildIndex(m_Data.buildIndex);
        public int handle => m_Data?.handle ?? 0;
        public bool isLoaded => m_Data?.loaded == true;
        public bool IsValid() => m_Data != null;
        public static bool operator ==(Scene a, Scene b) => a.m_Data == b.m_Data;
        public static bool operator !=(Scene a, Scene b) => a.m_Data != b.m_Data;
        public override bool Equals(object other) => other is Scene s && s == this;
        public override int GetHashCode() => handle;
        internal SceneData data => m_Data;
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) =>
            SceneManager.NameOf(buildIndex) is string n ? "Assets/Scenes/" + n + ".unity" : "";
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> s_Registered = new List<(string, Action)>();
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static SceneData s_Active;
        static int s_Pending = -1;
        static int s_Handles;

        /// <summary>Host API: build index = registration order; registering a name again replaces its build function.</summary>
        public static void Register(string name, Action build)
        {
            int i = s_Registered.FindIndex(r => r.name == name);
            if (i >= 0) s_Registered[i] = (name, build);
            else s_Registered.Add((name, build));
        }

        public static int sceneCountInBuildSettings => s_Registered.Count;
        public static int sceneCount => s_Loaded.Count;

        internal static string NameOf(int i) => i >= 0 && i < s_Registered.Count ? s_Registered[i].name : null;

        public static Scene GetActiveScene() => new Scene(s_Active);
        public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene(s_Loaded.Find(s => s.buildIndex == buildIndex));
        public static Scene GetSceneByName(string name) => new Scene(s_Loaded.Find(s => s.name == name));

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            s_Active = scene.data;
            return true;
        }

        /// <summary>Single mode: happens at the end of the current (or next) frame.</summary>
        public static void LoadScene(string sceneName)
        {
            int i = s_Registered.FindIndex(r => r.name == Path.GetFileNameWithoutExtension(sceneName));
            if (i < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            else s_Pending = i;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (NameOf(sceneBuildIndex) == null) Debug.LogError("Scene " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
            else s_Pending = sceneBuildIndex;
        }

        /// <summary>Additive: builds that scene now, without changing the active scene.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            int i = s_Registered.FindIndex(r => r.name == Path.GetFileNameWithoutExtension(sceneName));
            if (i < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            if (mode == LoadSceneMode.Single) s_Pending = i;
            else Build(i, false);
            return new AsyncOperation();
        }

        internal static SceneData ActiveOrUntitled()
        {
            if (s_Active == null)
            {
                s_Active = new SceneData { name = "Untitled", buildIndex = -1, handle = ++s_Handles, loaded = true };
                s_Loaded.Add(s_Active);
            }
            return s_Active;
        }

        // Objects created meanwhile belong to the new scene and get no messages until the outermost build is done.
        static void Build(int i, bool makeActive)
        {
            var scene = new SceneData { name = s_Registered[i].name, buildIndex = i, handle = ++s_Handles, loaded = true };
            s_Loaded.Add(scene);
            Engine.building.Push(scene);
            try
            {
                s_Registered[i].build();
            }
            finally
            {
                Engine.building.Pop();
            }
            if (makeActive) s_Active = scene;
            if (Engine.building.Count == 0) Engine.AwakeAll();
        }

        // Frame step 7: unload every loaded scene, build the pending one, make it active, then Awake/OnEnable.
        internal static void LoadPending()
        {
            if (s_Pending < 0) return;
            int i = s_Pending;
            s_Pending = -1;
            foreach (Component c in Engine.components.ToArray())
                if (c is Behaviour b && b.m_On && !b.m_Destroyed) { b.m_On = false; Engine.Send(b, "OnDisable"); }
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.transform.m_Parent is null && go.m_Scene != null) Engine.DestroyNow(go);
            foreach (SceneData s in s_Loaded) s.loaded = false;
            s_Loaded.Clear();
            s_Active = null;
            Build(i, true);
        }
    }
}
