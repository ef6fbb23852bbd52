/*
 * Holds a list of clips with per-clip volumes and plays them by index through the shared audio
 * manager, optionally playing defaultClip at Start.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// This class is just to trigger sounds on UnityEvents
/// </summary>
public class SoundPlayer : MonoBehaviour
{
    [System.Serializable]
    public class SoundClip
    {
        public AudioClip clip;
        [Range(0f, 1f)]
        public float volume = 1;
    }

    public bool playOnWake;
    public List<SoundClip> clips=new List<SoundClip>();
    public int defaultClip;


    public void Start()
    {
        if (playOnWake)
            PlaySound(defaultClip);
    }
    [ContextMenu("Play Default Clip")]
    public void PlayDefaultClip()
    {
        PlaySound(defaultClip);
    }

    /// <summary>
    /// An index outside clips throws from the list indexer.
    /// </summary>
    public void PlaySound(int clip)
    {
        AudioManager.Instance.PlaySound(clips[clip].clip, clips[clip].volume);
    }

    public AudioSource PlaySoundLooped(int clip)
    {
       // Returns the looping source so the caller can stop it later, as the footstep loop does.
       return AudioManager.Instance.PlaySound(clips[clip].clip, clips[clip].volume, true);
    }
}
