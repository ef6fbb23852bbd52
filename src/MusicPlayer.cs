using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
    public bool playOnWake;
    public AudioClip intro;
    public AudioClip loop;
    public float crossfadeTime = 0.2f;

    // Start is called before the first frame update
    public void Start()
    {
        if (playOnWake)
            PlayMusic();
    }

    /// <summary>
    /// Plays the intro then loops the second clip, crossfading over crossfadeTime seconds.
    /// </summary>
    public void PlayMusic()
    {
        AudioManager.Instance.PlayMusicLooped(intro, loop, crossfadeTime);
    }
}
