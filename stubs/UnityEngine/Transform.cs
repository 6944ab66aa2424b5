// Stand-in for the Unity engine (UnityEngine): Transform, the parent/children tree with local and world pose (no scale).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine;

/// <summary>
/// Keeps the pose as local values and derives world position and rotation up the parent chain;
/// SetParent silently ignores a parent that is this transform or one of its descendants.
/// </summary>
public class Transform : Component, IEnumerable
{
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    [NonSerialized] internal Transform m_Parent;
    [NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();

    public Vector3 position
    {
        get { return m_Parent is null ? localPosition : m_Parent.position + m_Parent.rotation * localPosition; }
        set { localPosition = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position); }
    }

    public Quaternion rotation
    {
        get { return m_Parent is null ? localRotation : m_Parent.rotation * localRotation; }
        set { localRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
    }

    public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
    public Transform root => m_Parent is null ? this : m_Parent.root;
    public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();

    public void SetParent(Transform p) => SetParent(p, true);

    public void SetParent(Transform p, bool worldPositionStays)
    {
        for (Transform t = p; t is not null; t = t.m_Parent)
            if (ReferenceEquals(t, this)) return;
        Vector3 pos = position;
        Quaternion rot = rotation;
        SetParentRaw(p);
        if (worldPositionStays) { position = pos; rotation = rot; }
        Engine.Refresh(gameObject);
    }

    // Links only: no pose kept, no messages. A detached root stays in its old root's scene.
    internal void SetParentRaw(Transform p)
    {
        SceneData scene = gameObject.Root.m_Scene;
        m_Parent?.m_Children.Remove(this);
        m_Parent = p;
        if (p is null) gameObject.m_Scene = scene;
        else p.m_Children.Add(this);
    }
}
