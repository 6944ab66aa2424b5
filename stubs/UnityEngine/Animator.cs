// Stand-in for the Unity engine (UnityEngine): Animator driven by a plain-data controller (states, bools, events).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Plain data the scene builds and shares by reference.</summary>
    public class RuntimeAnimatorController : Object
    {
        public string defaultState = "Idle";
        public List<AnimatorState> states = new List<AnimatorState>();

        /// <summary>next = null: the state stays when done.</summary>
        public AnimatorState AddState(string name, float length, string enterBool = null, string exitBool = null, string next = "Idle")
        {
            var s = new AnimatorState { name = name, length = length, enterBool = enterBool, exitBool = exitBool, next = next };
            states.Add(s);
            return s;
        }

        internal AnimatorState Find(string n) => states.Find(s => s.name == n);
    }

    public class AnimatorState
    {
        public string name;
        public float length = 1;
        public string enterBool, exitBool, next;
        public List<(float time, string method)> events = new List<(float time, string method)>();

        public AnimatorState Event(float normalizedTime, string method)
        {
            events.Add((normalizedTime, method));
            return this;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string m_Name;
        internal AnimatorStateInfo(string name, float time, float length) { m_Name = name; normalizedTime = time; this.length = length; }
        public float normalizedTime { get; }
        public float length { get; }
        public bool IsName(string name) => !string.IsNullOrEmpty(m_Name) && (name == m_Name || name == "Base Layer." + m_Name);
    }

    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        public float speed = 1;
        [SerializeField] List<string> m_Names = new List<string>();
        [SerializeField] List<float> m_Values = new List<float>();
        [NonSerialized] RuntimeAnimatorController m_For;
        [NonSerialized] AnimatorState m_State;
        [NonSerialized] float m_Time;
        [NonSerialized] bool m_Fresh;
        [NonSerialized] int m_Serial;

        /// <summary>Setting it restarts in the controller's default state.</summary>
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; m_For = null; }
        }

        AnimatorState Current
        {
            get
            {
                if (!ReferenceEquals(m_For, m_Controller) || m_For is null)
                {
                    m_For = m_Controller;
                    Enter(m_Controller is null ? null : m_Controller.defaultState, 0);
                }
                return m_State;
            }
        }

        void Enter(string state, float time)
        {
            m_State = null;
            if (m_Controller is not null)
                m_State = m_Controller.Find(state) ?? m_Controller.Find(m_Controller.defaultState) ?? new AnimatorState { name = m_Controller.defaultState };
            m_Time = time;
            m_Fresh = true;
            m_Serial++;
        }

        float Get(string n)
        {
            int i = m_Names.IndexOf(n);
            return i < 0 ? 0 : m_Values[i];
        }

        void Set(string n, float value)
        {
            int i = m_Names.IndexOf(n);
            if (i >= 0) m_Values[i] = value;
            else { m_Names.Add(n); m_Values.Add(value); }
        }

        public bool GetBool(string name) => Get(name) != 0;
        public void SetBool(string name, bool value) => Set(name, value ? 1 : 0);
        public float GetFloat(string name) => Get(name);
        public void SetFloat(string name, float value) => Set(name, value);
        public int GetInteger(string name) => (int)Get(name);
        public void SetInteger(string name, int value) => Set(name, value);

        /// <summary>Enters the state now.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0)
        {
            if (Current == null || m_Controller.Find(stateName) == null)
            {
                Debug.LogWarning("Animator.Play: state '" + stateName + "' could not be found");
                return;
            }
            Enter(stateName, normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorState s = Current;
            return s == null ? default : new AnimatorStateInfo(s.name, m_Time, s.length);
        }

        // Frame step 5: transitions, time, events, end of state.
        internal void Tick()
        {
            AnimatorState s = Current;
            if (s == null) return;
            bool isDefault = s.name == m_Controller.defaultState;
            if (isDefault)
            {
                AnimatorState e = m_Controller.states.Find(x => x.enterBool != null && GetBool(x.enterBool));
                if (e != null) Enter(e.name, 0);
            }
            else if (s.exitBool != null && GetBool(s.exitBool)) Enter(s.next ?? m_Controller.defaultState, 0);
            s = m_State;
            isDefault = s.name == m_Controller.defaultState;
            float prev = m_Time;
            m_Time += s.length > 0 ? Time.deltaTime * speed / s.length : 1;
            bool fresh = m_Fresh;
            m_Fresh = false;
            int serial = m_Serial;
            foreach ((float t, string method) in s.events.ToArray())
            {
                if (!((prev < t || fresh && t == prev) && t <= m_Time)) continue;
                foreach (Component c in gameObject.m_Components.ToArray())
                    if (c is MonoBehaviour && !c.m_Destroyed) Engine.Send(c, method);
                if (m_Serial != serial || m_Destroyed || !ReferenceEquals(m_For, m_Controller)) return;
            }
            if (m_Time >= 1 && s.next != null && !isDefault) Enter(s.next, 0);
        }
    }
}
