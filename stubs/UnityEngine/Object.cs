// Stand-in for the Unity engine (UnityEngine): Object with Unity's fake null, Instantiate, Destroy, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine;

/// <summary>
/// Imitates Unity's Object. A destroyed object equals null and converts to false, and Destroy waits
/// until the frame ends. Instantiate of a GameObject or component first builds the copied
/// hierarchy, then copies fields so that references inside it point at the copies.
/// </summary>
public class Object
{
    [NonSerialized] internal bool m_Destroyed;
    [NonSerialized] string m_Name;

    public string name
    {
        get { return this is Component c ? c.gameObject.name : m_Name; }
        set { if (this is Component c) c.gameObject.name = value; else m_Name = value; }
    }

    static bool Alive(Object o) => o is not null && !o.m_Destroyed;
    public static implicit operator bool(Object o) => Alive(o);
    public static bool operator ==(Object a, Object b) => a is null ? !Alive(b) : b is null ? !Alive(a) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object other) => (other == null || other is Object) && this == (Object)other;
    public override int GetHashCode() => base.GetHashCode();
    public override string ToString() => name + " (" + GetType().FullName + ")";

    public static Object Instantiate(Object original) => Clone(original, null, true);
    public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false);
    public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) => Clone(original, parent, worldPositionStays);
    public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, true);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false);
    public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays);

    // Takes effect at the end of the frame.
    public static void Destroy(Object obj) { if (Alive(obj)) Engine.pendingDestroy.Add(obj); }
    public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

    public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

    // Components on active objects of the loaded scenes, first created first.
    public static Object FindObjectOfType(Type type) =>
        Engine.components.FirstOrDefault(c => !c.m_Destroyed && type.IsInstanceOfType(c) && c.gameObject.IsLive);

    static Object Clone(Object original, Transform parent, bool stays)
    {
        if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
        GameObject src = original as GameObject ?? (original as Component)?.gameObject;
        // Any other object gets a shallow MemberwiseClone here, so its arrays and lists stay
        // shared; Unity copies their serialized contents.
        if (src is null) return (Object)original.MemberwiseClone();
        var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        GameObject root = CloneTree(src, map);
        foreach (var pair in map.ToArray())
            if (pair.Key is Component c) CopyFields(c, pair.Value, map, 0);
        Transform t = root.transform;
        if (parent is null) root.m_Scene = Engine.TargetScene();
        else t.SetParentRaw(parent);
        if (stays || parent is null) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
        Engine.Refresh(root);
        return (Object)map[original];
    }

    // Built as a prefab (no scene) so no message runs before the fields are copied.
    static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
    {
        var go = new GameObject(src.name, null) { m_ActiveSelf = src.m_ActiveSelf };
        map[src] = go;
        map[src.transform] = go.transform;
        foreach (Component c in src.m_Components)
            if (!(c is Transform) && !c.m_Destroyed) go.Attach((Component)(map[c] = Activator.CreateInstance(c.GetType(), true)));
        foreach (Transform child in src.transform.m_Children)
            CloneTree(child.gameObject, map).transform.SetParentRaw(go.transform);
        return go;
    }

    static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
    {
        // Every instance field that is not [NonSerialized] and not a delegate is copied, private
        // ones included; Unity copies only public fields and fields marked [SerializeField].
        for (Type t = src.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    f.SetValue(dst, Remap(f.GetValue(src), map, depth));
    }

    // Objects of the copied hierarchy map to their copies; arrays, lists and [Serializable] classes are copied.
    static object Remap(object value, Dictionary<object, object> map, int depth)
    {
        switch (value)
        {
            case null: return null;
            case Object o: return map.TryGetValue(o, out object copy) ? copy : o;
            case UnityEventBase e: return e.Clone(v => Remap(v, map, depth + 1));
            case Array a when a.Rank == 1:
                Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) array.SetValue(Remap(a.GetValue(i), map, depth + 1), i);
                return array;
        }
        Type type = value.GetType();
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            var list = (IList)Activator.CreateInstance(type);
            foreach (object item in (IList)value) list.Add(Remap(item, map, depth + 1));
            return list;
        }
        if (!type.IsClass || depth > 7 || type.Assembly == typeof(object).Assembly || !type.IsDefined(typeof(SerializableAttribute), false)) return value;
        object clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        CopyFields(value, clone, map, depth + 1);
        return clone;
    }
}
