/*
 * Hands one ambience clip and its crossfade time to the audio manager's looped ambience playback,
 * optionally at Start.
 */
using UnityEngine;

public class AmbiencePlayer : MonoBehaviour
{
    public bool playOnWake;
    public AudioClip ambience;
    public float crossFadeTime;

    public void Start()
    {
        if (playOnWake)
            PlayAmbience();   
    }

    public void PlayAmbience()
    {
        AudioManager.Instance.PlayAmbienceLooped(ambience, crossFadeTime);
    }
}
