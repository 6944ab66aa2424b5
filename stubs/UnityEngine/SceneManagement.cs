// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes the host registers with a build function.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement;

internal sealed class SceneData
{
    public string name;
    public int buildIndex;
    public bool loaded = true;
}

public enum LoadSceneMode { Single, Additive }

public struct Scene
{
    internal readonly SceneData m_Data;
    internal Scene(SceneData data) { m_Data = data; }
    public string name => m_Data?.name;
    public int buildIndex => m_Data?.buildIndex ?? -1;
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

    /// <summary>Host API: build index = registration order; registering a name again replaces its build function.</summary>
    public static void Register(string name, Action build)
    {
        int i = IndexOf(name);
        if (i >= 0) s_Registered[i] = (name, build);
        else s_Registered.Add((name, build));
    }

    public static int sceneCountInBuildSettings => s_Registered.Count;
    internal static string NameOf(int i) => i >= 0 && i < s_Registered.Count ? s_Registered[i].name : null;
    static int IndexOf(string nameOrPath) => s_Registered.FindIndex(r => r.name == Path.GetFileNameWithoutExtension(nameOrPath));

    public static Scene GetActiveScene() => new Scene(s_Active);
    public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene(s_Loaded.Find(s => s.buildIndex == buildIndex));

    public static bool SetActiveScene(Scene scene)
    {
        if (scene.m_Data?.loaded != true) return false;
        s_Active = scene.m_Data;
        return true;
    }

    /// <summary>Happens at the end of the current frame, or of the next Engine.Step() outside a frame.</summary>
    public static void LoadScene(string sceneName) => LoadScene(IndexOf(sceneName));

    public static void LoadScene(int sceneBuildIndex)
    {
        if (NameOf(sceneBuildIndex) == null) Debug.LogError("Scene " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
        else s_Pending = sceneBuildIndex;
    }

    /// <summary>Additive: builds that scene now, beside the others, without changing the active scene.</summary>
    public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
    {
        if (mode == LoadSceneMode.Single) LoadScene(sceneName);
        else if (IndexOf(sceneName) >= 0) Build(IndexOf(sceneName), false);
        else Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
        return new AsyncOperation();
    }

    internal static SceneData ActiveOrUntitled()
    {
        if (s_Active == null) s_Loaded.Add(s_Active = new SceneData { name = "Untitled", buildIndex = -1 });
        return s_Active;
    }

    // Objects created meanwhile belong to the new scene; no message runs until the outermost build returns.
    static void Build(int i, bool makeActive)
    {
        var scene = new SceneData { name = s_Registered[i].name, buildIndex = i };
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

    // At the end of a frame, after the pending destroys: OnDisable everywhere, destroy and unload every scene, build the pending one, make it active.
    internal static void LoadPending()
    {
        int i = s_Pending;
        if (i < 0) return;
        s_Pending = -1;
        foreach (Component c in Engine.components.ToArray())
            if (c is Behaviour b && b.m_On && !b.m_Destroyed) { b.m_On = false; Engine.Send(b, "OnDisable"); }
        foreach (GameObject go in Engine.objects.ToArray())
            if (go.transform.m_Parent is null && go.m_Scene != null) Engine.DestroyNow(go);
        s_Loaded.ForEach(s => s.loaded = false);
        s_Loaded.Clear();
        s_Active = null;
        Build(i, true);
    }
}
