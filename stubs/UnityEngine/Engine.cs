// Stand-in for the Unity engine (UnityEngine): the host's frame loop, the object registry and message dispatch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

/// <summary>Host API: runs the engine one frame at a time.</summary>
public static class Engine
{
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<Component> components = new List<Component>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    internal static readonly List<Object> pendingDestroy = new List<Object>();
    internal static readonly Stack<SceneData> building = new Stack<SceneData>();
    static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
    static long s_EndOfFrame;

    public static int frameCount => Time.frameCount;

    /// <summary>One frame of 1/60 s unscaled time.</summary>
    public static void Step()
    {
        // Every frame here is exactly 1/60 s, whatever the real elapsed time, and only Start,
        // Update and LateUpdate are sent. Unity measures real frame time and also runs
        // FixedUpdate.
        Time.unscaledDeltaTime = 1f / 60;
        Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
        Time.m_Time += Time.deltaTime;
        Time.m_Unscaled += Time.unscaledDeltaTime;
        Time.frameCount++;
        foreach (Component c in components.ToArray())
            if (c is MonoBehaviour b && b.m_On && !b.m_Started && !b.m_Destroyed) { b.m_Started = true; Send(b, "Start"); }
        Broadcast("Update");
        Resume(false);
        foreach (Component c in components.ToArray())
            if (c is Animator a && a.m_On && !a.m_Destroyed) a.Tick();
        Broadcast("LateUpdate");
        while (pendingDestroy.Count > 0)
        {
            Object o = pendingDestroy[0];
            pendingDestroy.RemoveAt(0);
            DestroyNow(o);
        }
        SceneManager.LoadPending();
        s_EndOfFrame++;
        Resume(true);
        objects.RemoveAll(g => g.m_Destroyed);
        components.RemoveAll(c => c.m_Destroyed);
    }

    static void Broadcast(string message)
    {
        foreach (Component c in components.ToArray())
            if (c is MonoBehaviour b && b.m_On && b.m_Started && !b.m_Destroyed) Send(b, message);
    }

    internal static SceneData TargetScene() => building.Count > 0 ? building.Peek() : SceneManager.ActiveOrUntitled();

    // A parameterless instance method by name, private or inherited from the project's base classes.
    static MethodInfo FindMethod(Type type, string name)
    {
        if (s_Methods.TryGetValue((type, name), out MethodInfo m)) return m;
        // Only parameterless methods are found, so an animation event or message handler that
        // takes a parameter is never called. Unity passes an animation event its argument.
        for (Type t = type; m == null && t.Namespace?.StartsWith("UnityEngine") != true; t = t.BaseType)
            m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
        return s_Methods[(type, name)] = m;
    }

    // An exception is logged (LogType.Exception) and the frame goes on, as in Unity.
    internal static void Send(Component target, string name)
    {
        MethodInfo m = FindMethod(target.GetType(), name);
        try
        {
            // Here any message that returns IEnumerator starts a coroutine, Awake and Update
            // included; Unity does not run Awake or Update as coroutines.
            if (m?.Invoke(target, null) is IEnumerator routine) ((MonoBehaviour)target).StartCoroutine(routine);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
    }

    // Brings a behaviour in line with its object: Awake once when live, then OnEnable / OnDisable.
    internal static void Sync(Component c)
    {
        if (building.Count > 0 || c.m_Destroyed || !(c is Behaviour b)) return;
        if (!b.m_Awoken && b.gameObject.IsLive) { b.m_Awoken = true; Send(b, "Awake"); }
        bool live = b.gameObject.IsLive, on = live && b.enabled && !b.m_Destroyed;
        if (on && !b.m_On) { b.m_On = true; Send(b, "OnEnable"); }
        else if (!on && b.m_On) { b.m_On = false; Send(b, "OnDisable"); }
        if (!live && b is MonoBehaviour mb) mb.StopAllCoroutines();
    }

    internal static void Refresh(GameObject go)
    {
        var list = new List<Component>();
        go.Collect(list, true, false);
        foreach (Component c in list) Sync(c);
    }

    internal static void AwakeAll()
    {
        foreach (Component c in components.ToArray()) Sync(c);
    }

    internal static void DestroyNow(Object o)
    {
        // Destroying a Transform is silently ignored in this stub; Unity refuses it with an error.
        if (o is null || o.m_Destroyed || o is Transform) return;
        var list = new List<Component>();
        var go = o as GameObject;
        if (go is null && o is Component one) list.Add(one);
        go?.Collect(list, true, false);
        foreach (Component c in list)
            if (c is Behaviour b && b.m_On && !b.m_Destroyed) { b.m_On = false; Send(b, "OnDisable"); }
        foreach (Component c in list)
            if (c is Behaviour b && b.m_Awoken && !b.m_Destroyed) Send(b, "OnDestroy");
        if (o is Component alone) alone.gameObject.m_Components.Remove(alone);
        else if (go is not null)
        {
            list.Clear();
            go.Collect(list, true, false);
            foreach (Component c in list) c.m_Destroyed = c.gameObject.m_Destroyed = true;
        }
        o.m_Destroyed = true;
        if (go is null) return;
        go.transform.m_Parent?.m_Children.Remove(go.transform);
    }

    internal static void Run(Coroutine co)
    {
        try
        {
            co.done |= !co.routine.MoveNext();
        }
        catch (Exception e)
        {
            co.done = true;
            Debug.LogException(e);
        }
        if (co.done) return;
        co.wait = co.routine.Current;
        co.frame = Time.frameCount;
        co.start = Time.m_Time;
        co.tick = s_EndOfFrame;
    }

    // After Update (null, WaitForSeconds, WaitUntil, WaitWhile: yielded in an earlier frame) or at the end of the frame (WaitForEndOfFrame).
    static void Resume(bool endOfFrame)
    {
        foreach (Coroutine co in coroutines.ToArray())
        {
            co.done |= co.owner.m_Destroyed || !co.owner.gameObject.IsLive;
            if (co.done) continue;
            bool ready;
            try
            {
                ready = endOfFrame ? co.wait is WaitForEndOfFrame && co.tick < s_EndOfFrame
                    : !(co.wait is WaitForEndOfFrame) && co.frame < Time.frameCount && co.wait switch
                    {
                        WaitForSeconds w => Time.m_Time - co.start >= w.m_Seconds - 1e-6,
                        CustomYieldInstruction y => !y.keepWaiting,
                        _ => true
                    };
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogException(e);
                continue;
            }
            if (ready) Run(co);
        }
        coroutines.RemoveAll(c => c.done);
    }
}
