using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;
    [SerializeField] int soundSourcesQuantity;
    [SerializeField] AudioMixerGroup musicGroup;
    [SerializeField] AudioMixerGroup ambienceGroup;
    [SerializeField] AudioMixerGroup soundGroup;

    AudioSource musicSource;
    AudioSource ambience;
    List<AudioSource> soundSources = new List<AudioSource>();

    public void Awake()
    {


        // A second instance still builds its own sources but does not replace Instance.
        if (Instance == null)
        {
            Instance = this;
        }

        //Main Source Creation
        var mSource = new GameObject("Music Source");
        mSource.transform.SetParent(transform);
        musicSource = mSource.AddComponent<AudioSource>();
        musicSource.outputAudioMixerGroup = musicGroup;


        //Ambience source creation
        var amSource = new GameObject("Ambience Source");
        amSource.transform.SetParent(transform);
        ambience = amSource.AddComponent<AudioSource>();
        ambience.outputAudioMixerGroup = ambienceGroup;

        //SFX Sources creation
        var rootSource = new GameObject("Sound Sources");
        rootSource.transform.SetParent(transform);
        Debug.Log("Adding " + soundSourcesQuantity + " audio sources");
        // The pool is sized once here; PlaySound never adds sources.
        for (int i = 0; i < soundSourcesQuantity; i++)
        {
            var src = new GameObject("Sound Source " + i);
            src.transform.SetParent(rootSource.transform);
            AudioSource s = src.AddComponent<AudioSource>();
            s.outputAudioMixerGroup = soundGroup;
            soundSources.Add(s);
        }

    }

    #region Sonidos
    public AudioSource PlaySound(AudioClip clip, float volume, bool loop = false)
    {
        // The first idle source is used; a paused source counts as idle. With all busy the sound
        // is dropped and null returned.
        foreach (AudioSource src in soundSources)
        {
            if (!src.isPlaying)
            {
                src.clip = clip;
                src.volume = volume;
                src.loop = loop;
                src.Play();
                return src;
            }
        }
        Debug.Log("No Audio Player Available");
        return null;
    }
    #endregion

    #region Music Management
    public AudioSource PlayMusicLooped(AudioClip intro, AudioClip loop, float crossFadeTime)
    {
        GameObject src = new GameObject(musicSource.name);
        src.transform.SetParent(transform);
        AudioSource newSrc = src.AddComponent<AudioSource>();

        newSrc.clip = intro;
        newSrc.loop = false;
        newSrc.outputAudioMixerGroup = musicGroup;

        // The intro becomes musicSource at once, so a later call fades it out; after the fade
        // WaitForMusic swaps in the loop clip, unless another call has replaced the intro.
        StartCoroutine(CrossFadeAudioSource(musicSource, newSrc, crossFadeTime, delegate (AudioSource src) { if (src == musicSource) StartCoroutine(WaitForMusic(loop)); }));
        musicSource = newSrc;
        // Returns the incoming source, which goes on to play the loop clip.
        return musicSource;
    }
    #endregion

    #region Ambience Management
    public void PlayAmbienceLooped(AudioClip clip, float crossFadeTime)
    {
        GameObject src = new GameObject(ambience.name);
        src.transform.SetParent(transform);
        AudioSource newSrc = src.AddComponent<AudioSource>();

        newSrc.clip = clip;
        newSrc.loop = true;
        newSrc.outputAudioMixerGroup = ambienceGroup;


        // The new source becomes ambience at once, so a call made during this fade fades it out.
        StartCoroutine(CrossFadeAudioSource(ambience, newSrc, crossFadeTime, null));
        ambience = newSrc;
        Debug.Log("Crossfading");
    }
    #endregion

    /// <summary>
    /// velocity is volume change per second, not a duration: 0.5 takes a source at volume 1 to
    /// silence in 2 s. The loop ends when the old source reaches 0, so the new one only climbs as
    /// far as the old one fell: an old volume of 0.4 leaves the new one at 0.4.
    /// </summary>
    IEnumerator CrossFadeAudioSource(AudioSource src, AudioSource newSrc, float velocity, Action<AudioSource> callback, bool loops = false)
    {
        newSrc.volume = 0;
        newSrc.Play();
        while (src.volume > 0)
        {
            src.volume = Mathf.MoveTowards(src.volume, 0, velocity * Time.deltaTime);
            newSrc.volume = Mathf.MoveTowards(newSrc.volume, 1, velocity * Time.deltaTime);
            yield return null;
        }
        // The old source's GameObject is destroyed, so references to it go stale.
        Destroy(src.gameObject);
        if (callback != null) callback(newSrc);
    }


    IEnumerator WaitForMusic(AudioClip loop)
    {
        // musicSource is read every frame, so a swap made meanwhile changes which clip is watched.
        // A finished intro stops and its time returns to 0, so stopping also counts as its end.
        yield return new WaitUntil(() => !musicSource.isPlaying || musicSource.time >= musicSource.clip.length - .003f);
        musicSource.clip = loop;
        musicSource.Play();
        musicSource.loop = true;
    }

}
