/*
 * Plays the click, correct and win sound effects through one shared AudioSource, each at its own
 * volume set in the inspector.
 */
using UnityEngine;

public class SoundControl : MonoBehaviour {

    public AudioSource sound;
    public AudioClip click;
    [Range(0, 1)] public float volume_click;
    public AudioClip correct;
    [Range(0, 1)] public float volume_correct;
    public AudioClip winSound;
    [Range(0, 1)] public float volume_winSound;

    public void ClickSound()
    {
        // PlayOneShot layers the clip over any sound already playing rather than replacing it.
        sound.PlayOneShot(click, volume_click);
    }

    public void CorrectSound()
    {
        sound.PlayOneShot(correct, volume_correct);
    }

    public void WinSound()
    {
        sound.PlayOneShot(winSound, volume_winSound);
    }

}
