// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent with runtime listeners and Inspector-like persistent calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events;

public delegate void UnityAction();
public delegate void UnityAction<T0>(T0 arg0);

public abstract class UnityEventBase
{
    // Persistent calls: target, method, fixed arguments (or null).
    List<(Object target, MethodInfo method, object[] args)> m_Calls = new List<(Object, MethodInfo, object[])>();
    [NonSerialized] internal List<Delegate> m_Listeners = new List<Delegate>();

    /// <summary>Host API: a call set like in the Inspector; the delegate's Target must be a UnityEngine.Object.</summary>
    public void AddPersistentListener(UnityAction call) => AddCall(call, null);

    /// <summary>Host API: a persistent call with a fixed argument, e.g. (someGameObject.SetActive, false).</summary>
    public void AddPersistentListener<T>(UnityAction<T> call, T argument) => AddCall(call, new object[] { argument });

    void AddCall(Delegate call, object[] args) =>
        m_Calls.Add((call.Target as Object ?? throw new ArgumentException("A persistent call needs a UnityEngine.Object target."), call.Method, args));

    /// <summary>Runtime listeners only, as in Unity.</summary>
    public void RemoveAllListeners() => m_Listeners.Clear();

    // Invoke: these first, skipping destroyed targets, then the runtime listeners.
    protected void InvokePersistent()
    {
        foreach (var (target, method, fixedArgs) in m_Calls.ToArray())
        {
            try
            {
                if (target) method.Invoke(target, fixedArgs);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Throw(e.InnerException);
            }
        }
    }

    // The copy Instantiate makes: persistent calls with remapped targets, no runtime listeners.
    internal UnityEventBase Clone(Func<object, object> remap)
    {
        var e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
        foreach (var (target, method, args) in m_Calls)
            e.m_Calls.Add(((Object)remap(target), method, args == null ? null : new[] { remap(args[0]) }));
        return e;
    }
}

public class UnityEvent : UnityEventBase
{
    public void AddListener(UnityAction call) => m_Listeners.Add(call);

    public void Invoke()
    {
        InvokePersistent();
        foreach (Delegate d in m_Listeners.ToArray()) ((UnityAction)d)();
    }
}
