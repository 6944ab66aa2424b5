// Stand-in for the Unity engine (UnityEngine): GameObject, the holder of components in a scene or a prefab.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public sealed class GameObject : Object
{
    [NonSerialized] internal bool m_ActiveSelf = true;
    [NonSerialized] internal SceneData m_Scene;
    [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
    [NonSerialized] readonly Transform m_Transform = new Transform();

    public GameObject(string name) : this(name, Engine.TargetScene()) { }

    internal GameObject(string name, SceneData scene)
    {
        this.name = name;
        m_Scene = scene;
        Engine.objects.Add(this);
        Attach(m_Transform);
    }

    /// <summary>Host API: a new root that is a prefab, with all under it: in no scene, never found, no messages.</summary>
    public static GameObject CreatePrefab(string name) => new GameObject(name, null);

    public Transform transform => m_Transform;
    public bool activeSelf => m_ActiveSelf;
    public bool activeInHierarchy => m_ActiveSelf && (m_Transform.m_Parent is null || m_Transform.m_Parent.gameObject.activeInHierarchy);
    public Scene scene => new Scene(Root.m_Scene);
    internal GameObject Root => m_Transform.root.gameObject;
    internal bool IsLive => !m_Destroyed && Root.m_Scene?.loaded == true && activeInHierarchy;

    public void SetActive(bool value)
    {
        if (m_ActiveSelf == value) return;
        m_ActiveSelf = value;
        Engine.Refresh(this);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type componentType)
    {
        var c = (Component)Activator.CreateInstance(componentType, true);
        Attach(c);
        Engine.Sync(c);
        return c;
    }

    internal void Attach(Component c)
    {
        c.m_GameObject = this;
        m_Components.Add(c);
        Engine.components.Add(c);
    }

    public T GetComponent<T>()
    {
        foreach (Component c in m_Components)
            if (!c.m_Destroyed && c is T t) return t;
        return default;
    }

    public T GetComponentInParent<T>()
    {
        T c = GetComponent<T>();
        return c != null || m_Transform.m_Parent is null ? c : m_Transform.m_Parent.gameObject.GetComponentInParent<T>();
    }

    public T GetComponentInChildren<T>(bool includeInactive = false)
    {
        var list = new List<T>();
        Collect(list, includeInactive, true);
        return list.Count > 0 ? list[0] : default;
    }

    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
    {
        var list = new List<T>();
        Collect(list, includeInactive, false);
        return list.ToArray();
    }

    // Depth-first, self first; first: stop at the first match.
    internal void Collect<T>(List<T> list, bool includeInactive, bool first)
    {
        if (m_Destroyed || !includeInactive && !activeInHierarchy) return;
        foreach (Component c in m_Components.ToArray())
        {
            if (c.m_Destroyed || !(c is T t)) continue;
            list.Add(t);
            if (first) return;
        }
        foreach (Transform child in m_Transform.m_Children.ToArray())
        {
            child.gameObject.Collect(list, includeInactive, first);
            if (first && list.Count > 0) return;
        }
    }
}
