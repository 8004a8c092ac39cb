/*
 * Plays a wrapped AudioClip once through the AudioSource on the main camera, which must have one.
 */
using UnityEngine;

public class MyAudioClip
{
    AudioClip clip;
    public MyAudioClip(AudioClip clip)
    {
        this.clip = clip;
    }

    public void Play()
    {
        Camera.main.GetComponent<AudioSource>().PlayOneShot(clip);
    }
}
