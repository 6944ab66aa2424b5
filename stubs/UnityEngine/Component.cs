// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour with coroutines.
using System;
using System.Collections;

namespace UnityEngine;

public class Component : Object
{
    [NonSerialized] internal GameObject m_GameObject;

    public GameObject gameObject => m_GameObject;
    public Transform transform => m_GameObject.transform;
    public T GetComponent<T>() => m_GameObject.GetComponent<T>();
    public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
}

public class Behaviour : Component
{
    [SerializeField] bool m_Enabled = true;
    // Awake done; OnEnable called and no OnDisable since; Start done.
    [NonSerialized] internal bool m_Awoken, m_On, m_Started;

    public bool enabled
    {
        get { return m_Enabled; }
        set { if (m_Enabled != value) { m_Enabled = value; Engine.Sync(this); } }
    }
}

public class MonoBehaviour : Behaviour
{
    // Runs the routine at once up to its first yield.
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (!gameObject.IsLive)
        {
            Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
            return null;
        }
        var co = new Coroutine { owner = this, routine = routine };
        Engine.coroutines.Add(co);
        Engine.Run(co);
        return co;
    }

    public void StopCoroutine(Coroutine routine)
    {
        // This stub has only the Coroutine overload; Unity can also stop a routine by its
        // IEnumerator or by method name.
        if (routine != null) routine.done = true;
    }

    public void StopAllCoroutines()
    {
        foreach (Coroutine co in Engine.coroutines)
            if (ReferenceEquals(co.owner, this)) co.done = true;
    }
}
