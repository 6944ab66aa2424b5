// Stand-in for the Unity engine (UnityEngine): Camera, Canvas, ParticleSystem, audio and Sprite, as plain state.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first enabled Camera on an active object of the loaded scenes.</summary>
        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.components)
                    if (c is Camera cam && !cam.m_Destroyed && cam.enabled && cam.gameObject.IsLive) return cam;
                return null;
            }
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    /// <summary>Plays for duration seconds of scaled time after Play, until Stop.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1;
        [NonSerialized] bool m_Playing;
        [NonSerialized] double m_Start;

        public bool isPlaying => m_Playing && gameObject.IsLive && Time.m_Time - m_Start < duration;

        public void Play(bool withChildren = true)
        {
            m_Playing = true;
            m_Start = Time.m_Time;
        }

        public void Stop(bool withChildren = true) => m_Playing = false;
    }

    /// <summary>A named sound asset with a length in seconds.</summary>
    public class AudioClip : Object
    {
        public AudioClip() { }
        public AudioClip(string name, float length = 1) { this.name = name; this.length = length; }
        public float length { get; set; } = 1;
    }

    /// <summary>Plays its clip on unscaled time; a looping clip plays until Stop.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        [NonSerialized] bool m_Playing;
        [NonSerialized] double m_Start;

        public bool isPlaying => m_Playing && clip is not null && (loop || Time.m_Unscaled - m_Start < clip.length);

        public void Play()
        {
            m_Playing = true;
            m_Start = Time.m_Unscaled;
        }

        public void Stop() => m_Playing = false;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
    }

    /// <summary>A named placeholder picture.</summary>
    public class Sprite : Object
    {
        public Sprite() { }
        public Sprite(string name) { this.name = name; }
    }
}
