/*
 * Sets the global listener volume from the saved "audioVolume" preference at start, then follows
 * "AudioVolumeChanged" messages while enabled.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class AudioVolume : MonoBehaviour
{
    private AudioListener _audioListener;
    
    private void Start()
    {
        // A missing preference reads as 0, which mutes all audio.
        AudioListener.volume = PlayerPrefs.GetFloat("audioVolume");
    }

    private void OnEnable()
    {
        Messenger<float>.AddListener("AudioVolumeChanged", SetAudioVolume);
    }

    private void OnDisable()
    {
        Messenger<float>.RemoveListener("AudioVolumeChanged", SetAudioVolume);
    }

    private void SetAudioVolume(float volume)
    {
        AudioListener.volume = volume;
    }
}
