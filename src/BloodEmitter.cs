/*
 * Restarts this object's ParticleSystem, so every call starts a fresh burst even while one is
 * playing.
 */
using UnityEngine;

public class BloodEmitter : MonoBehaviour
{
    public void Emit()
    {
        ParticleSystem particles = GetComponent<ParticleSystem>();
        if (particles.isPlaying) particles.Stop();
        particles.Play();
    }
}
