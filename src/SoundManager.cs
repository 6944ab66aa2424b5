/*
 * Plays each clip through its own AudioSource, made on first use and kept in a dictionary, so
 * playing a clip again restarts it instead of layering a second copy. The two music clips loop;
 * all other clips play once.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private static SoundManager _instance;
    /// <summary>
    /// Found with FindObjectOfType on first use and cached; searched again while none exists.
    /// </summary>
    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SoundManager>();
            }
            return _instance;
        }
    }

    public AudioClip musicMenu;
    public AudioClip musicGame;
    public AudioClip miss;
    public AudioClip heavyMale;
    public AudioClip heavyFemale;
    public AudioClip deathMale;
    public AudioClip deathFemale;
    public float enemyVolume = 0.7f;

    // One source per clip, so each sound can be checked and stopped on its own.
    readonly Dictionary<AudioClip, AudioSource> sources = new Dictionary<AudioClip, AudioSource>();

    AudioSource SourceFor(AudioClip clip)
    {
        if (!sources.TryGetValue(clip, out AudioSource source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            // Looping is set only once, when the source is made for the clip.
            source.loop = clip == musicMenu || clip == musicGame;
            sources[clip] = source;
        }
        return source;
    }

    public void PlaySound(AudioClip clip, float volume = 1f)
    {
        AudioSource source = SourceFor(clip);
        // The volume stays on that clip's source until the next PlaySound, and
        // PlaySoundIfNotPlaying always passes 1.
        source.volume = volume;
        source.Play();
    }

    public void PlaySoundIfNotPlaying(AudioClip clip)
    {
        if (!SourceFor(clip).isPlaying)
        {
            PlaySound(clip);
        }
    }

    public void StopSound(AudioClip clip)
    {
        // Stopping a clip that was never played still makes its source.
        SourceFor(clip).Stop();
    }
}
