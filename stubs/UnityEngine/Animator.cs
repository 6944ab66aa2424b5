// Stand-in for the Unity engine (UnityEngine): Animator driven by a plain-data controller (states, bools, events).
using System;
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>Plain data the scene builds and shares by reference.</summary>
public class RuntimeAnimatorController : Object
{
    public string defaultState = "Idle";
    public List<AnimatorState> states = new List<AnimatorState>();

    /// <summary>enterBool enters it from the default state, exitBool leaves it early; next = null: stays when done.</summary>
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
    public string name, enterBool, exitBool, next;
    public float length = 1;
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
    /// <summary>
    /// Only the bare state name matches in this stub; Unity also accepts the layer-qualified form,
    /// such as "Base Layer.Idle".
    /// </summary>
    public bool IsName(string name) => m_Name != null && name == m_Name;
}

public class Animator : Behaviour
{
    [SerializeField] RuntimeAnimatorController m_Controller;
    public float speed = 1;
    [SerializeField] List<(string name, float value)> m_Params = new List<(string, float)>();
    [NonSerialized] AnimatorState m_State;
    [NonSerialized] float m_Time;
    [NonSerialized] bool m_Fresh;
    [NonSerialized] int m_Entries;

    /// <summary>Setting it restarts in the controller's default state; parameters stay.</summary>
    public RuntimeAnimatorController runtimeAnimatorController
    {
        get { return m_Controller; }
        set { m_Controller = value; Enter(value?.defaultState); }
    }

    AnimatorState Current => m_State ?? (m_Controller is null ? null : Enter(m_Controller.defaultState));

    AnimatorState Enter(string state)
    {
        RuntimeAnimatorController c = m_Controller;
        m_State = c is null ? null : c.Find(state) ?? c.Find(c.defaultState) ?? new AnimatorState { name = c.defaultState };
        m_Time = 0;
        m_Fresh = true;
        m_Entries++;
        return m_State;
    }

    /// <summary>
    /// In this stub a parameter that was never set reads as 0, and SetBool or SetFloat silently
    /// creates one. Unity warns that the parameter does not exist in both cases.
    /// </summary>
    float Get(string n) => m_Params.Find(p => p.name == n).value;

    void Set(string n, float value)
    {
        m_Params.RemoveAll(p => p.name == n);
        m_Params.Add((n, value));
    }

    public bool GetBool(string name) => Get(name) != 0;
    public void SetBool(string name, bool value) => Set(name, value ? 1 : 0);
    public float GetFloat(string name) => Get(name);
    public void SetFloat(string name, float value) => Set(name, value);

    public void Play(string stateName)
    {
        if (Current != null && m_Controller.Find(stateName) != null) Enter(stateName);
        else Debug.LogWarning("Animator.Play: state '" + stateName + "' could not be found");
    }

    /// <summary>
    /// In this stub layerIndex is ignored and there is one state for the whole animator, unlike
    /// Unity, which keeps a separate current state per layer.
    /// </summary>
    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
        Current is AnimatorState s ? new AnimatorStateInfo(s.name, m_Time, s.length) : default;

    // Each frame after the coroutines resumed: one transition, time, events (sent to every MonoBehaviour here), end of state.
    internal void Tick()
    {
        AnimatorState s = Current;
        if (s == null) return;
        string idle = m_Controller.defaultState;
        if (s.name == idle) s = m_Controller.states.Find(x => x.enterBool != null && GetBool(x.enterBool)) is AnimatorState e ? Enter(e.name) : s;
        else if (s.exitBool != null && GetBool(s.exitBool)) s = Enter(s.next ?? idle);
        float prev = m_Time;
        m_Time += s.length > 0 ? Time.deltaTime * speed / s.length : 1;
        bool fresh = m_Fresh;
        m_Fresh = false;
        int entries = m_Entries;
        foreach ((float t, string method) in s.events.ToArray())
        {
            if (!(prev < t || fresh && t == prev) || t > m_Time) continue;
            foreach (Component c in gameObject.m_Components.ToArray())
                if (c is MonoBehaviour && !c.m_Destroyed) Engine.Send(c, method);
            if (m_Entries != entries || m_Destroyed) return;
        }
        if (m_Time >= 1 && s.next != null && s.name != idle) Enter(s.next);
    }
}
