// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent with runtime listeners and Inspector-like persistent calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        sealed class PersistentCall
        {
            public Object target;
            public MethodInfo method;
            public object[] args;
        }

        List<PersistentCall> m_Calls = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> m_Listeners = new List<Delegate>();

        /// <summary>Host API: a call the scene sets like the Inspector does; its target must be a UnityEngine.Object.</summary>
        public void AddPersistentListener(UnityAction call) => AddCall(call, null);

        /// <summary>Host API: a persistent call with one fixed argument, e.g. (someGameObject.SetActive, false).</summary>
        public void AddPersistentListener<T>(UnityAction<T> call, T argument) => AddCall(call, new object[] { argument });

        void AddCall(Delegate call, object[] args)
        {
            if (!(call.Target is Object target)) throw new ArgumentException("A persistent call needs a UnityEngine.Object target.");
            m_Calls.Add(new PersistentCall { target = target, method = call.Method, args = args });
        }

        public int GetPersistentEventCount() => m_Calls.Count;
        public Object GetPersistentTarget(int index) => m_Calls[index].target;
        public string GetPersistentMethodName(int index) => m_Calls[index].method.Name;

        /// <summary>Removes the runtime listeners only, as in Unity.</summary>
        public void RemoveAllListeners() => m_Listeners.Clear();

        protected void InvokePersistent()
        {
            foreach (PersistentCall p in m_Calls.ToArray())
            {
                if (!p.target) continue;
                try
                {
                    p.method.Invoke(p.target, p.args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        // The copy Instantiate makes: persistent calls with remapped targets, no runtime listeners.
        internal UnityEventBase Clone(Func<object, object> remap)
        {
            var e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (PersistentCall p in m_Calls)
                e.m_Calls.Add(new PersistentCall { target = (Object)remap(p.target), method = p.method, args = p.args == null ? null : new[] { remap(p.args[0]) } });
            return e;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => m_Listeners.Add(call);
        public void RemoveListener(UnityAction call) => m_Listeners.Remove(call);

        public void Invoke()
        {
            InvokePersistent();
            foreach (Delegate d in m_Listeners.ToArray()) ((UnityAction)d)();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => m_Listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => m_Listeners.Remove(call);

        public void Invoke(T0 arg0)
        {
            InvokePersistent();
            foreach (Delegate d in m_Listeners.ToArray()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
