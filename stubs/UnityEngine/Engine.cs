// Stand-in for the Unity engine (UnityEngine): the host's frame loop, the object registry and message dispatch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Host API: runs the engine one frame at a time.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double time)> pendingDestroy = new List<(Object, double)>();
        internal static readonly Stack<SceneData> building = new Stack<SceneData>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static long s_EndOfFrame;

        public static int frameCount => Time.frameCount;

        /// <summary>One frame of 1/60 s unscaled time.</summary>
        public static void Step()
        {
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
            for (int i = 0; i < pendingDestroy.Count; i++)
            {
                if (pendingDestroy[i].time > Time.m_Time + 1e-9) continue;
                Object o = pendingDestroy[i].obj;
                pendingDestroy.RemoveAt(i--);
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

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t.Namespace?.StartsWith("UnityEngine") != true; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return s_Methods[(type, name)] = m;
        }

        // Calls a parameterless method by name; an exception is logged (LogType.Exception) like Unity does.
        internal static void Send(Object target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return;
            try
            {
                if (m.Invoke(target, null) is IEnumerator routine && target is MonoBehaviour b) b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // Brings one behaviour's lifecycle in line with its object's state: Awake, OnEnable, OnDisable.
        internal static void Sync(Component c)
        {
            if (building.Count > 0 || c.m_Destroyed || !(c is Behaviour b)) return;
            if (!b.m_Awoken && b.gameObject.IsLive) { b.m_Awoken = true; Send(b, "Awake"); }
            bool live = b.gameObject.IsLive;
            bool on = live && b.enabled && !b.m_Destroyed;
            if (on && !b.m_On) { b.m_On = true; Send(b, "OnEnable"); }
            else if (!on && b.m_On) { b.m_On = false; Send(b, "OnDisable"); }
            if (!live && b is MonoBehaviour mb && coroutines.Count > 0) mb.StopAllCoroutines();
        }

        internal static void Refresh(GameObject go)
        {
            if (building.Count > 0) return;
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
            if (o is null || o.m_Destroyed) return;
            if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            var list = new List<Component>();
            GameObject go = o as GameObject;
            if (go is null) list.Add((Component)o);
            else go.Collect(list, true, false);
            foreach (Component c in list)
                if (c is Behaviour b && b.m_On && !b.m_Destroyed) { b.m_On = false; Send(b, "OnDisable"); }
            foreach (Component c in list)
                if (c is Behaviour b && b.m_Awoken && !b.m_Destroyed) Send(b, "OnDestroy");
            if (go is null)
            {
                var c = (Component)o;
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
            }
            else
            {
                list.Clear();
                go.Collect(list, true, false);
                foreach (Component c in list)
                {
                    c.m_Destroyed = true;
                    c.gameObject.m_Destroyed = true;
                }
                go.transform.m_Parent?.m_Children.Remove(go.transform);
            }
            foreach (Coroutine co in coroutines)
                if (co.owner.m_Destroyed) co.done = true;
        }

        internal static void Run(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogException(e);
                return;
            }
            if (!more || co.done)
            {
                co.done = true;
                return;
            }
            object wait = co.routine.Current;
            if (wait is IEnumerator nested) wait = co.owner.StartCoroutine(nested);
            co.wait = wait;
            co.frame = Time.frameCount;
            co.start = Time.m_Time;
            co.tick = s_EndOfFrame;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.m_Destroyed || !co.owner.gameObject.IsLive) { co.done = true; continue; }
                bool ready;
                try
                {
                    if (endOfFrame) ready = co.wait is WaitForEndOfFrame && co.tick < s_EndOfFrame;
                    else if (co.wait is WaitForEndOfFrame || co.frame >= Time.frameCount) ready = false;
                    else ready = co.wait switch
                    {
                        WaitForSeconds w => Time.m_Time - co.start >= w.m_Seconds - 1e-6,
                        CustomYieldInstruction y => !y.keepWaiting,
                        Coroutine c => c.done,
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
}
