// Stand-in for the Unity engine (UnityEngine): Camera, Canvas, ParticleSystem, audio and Sprite, as plain state.
using System;
using System.Linq;

namespace UnityEngine;

public class Camera : Behaviour
{
    // The first enabled Camera on an active object of the loaded scenes.
    public static Camera main => Engine.components.OfType<Camera>().FirstOrDefault(c => !c.m_Destroyed && c.enabled && c.gameObject.IsLive);
}

public class Canvas : Behaviour
{
    public int sortingOrder;
}

// Plays for duration seconds of scaled time after Play, until Stop.
public class ParticleSystem : Component
{
    public float duration = 1;
    [NonSerialized] double m_Stop = -1;
    public bool isPlaying => gameObject.IsLive && Time.m_Time < m_Stop;
    public void Play() => m_Stop = Time.m_Time + duration;
    public void Stop() => m_Stop = -1;
}

// A sound asset, length in seconds.
public class AudioClip : Object
{
    public float length { get; set; } = 1;
}

// Plays on unscaled time; a looping clip plays until Stop.
public class AudioSource : Behaviour
{
    public AudioClip clip;
    public float volume = 1;
    public bool loop;
    [NonSerialized] bool m_Playing;
    [NonSerialized] double m_Start;
    public bool isPlaying => m_Playing && clip is not null && (loop || Time.m_Unscaled - m_Start < clip.length);
    public void Play() { m_Playing = true; m_Start = Time.m_Unscaled; }
    public void Stop() => m_Playing = false;
}

// A named placeholder picture.
public class Sprite : Object
{
    public Sprite(string name) { this.name = name; }
}
