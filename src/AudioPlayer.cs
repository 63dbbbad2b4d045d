using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the music and sounds named after Global's sound enums, from the clips under "Sound/". It is
/// created on first use and kept across scene loads.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
    private static AudioPlayer player = null;

    private AudioSource music;
    private List<AudioSource> sounds = new List<AudioSource>();
    private bool soundOn = true;

    public static AudioPlayer instance
    {
        get
        {
            if (null == player)
            {
                GameObject obj = new GameObject("AudioPlayer");
                DontDestroyOnLoad(obj);
                player = obj.AddComponent<AudioPlayer>();
            }
            return player;
        }
    }

    void Awake()
    {
        music = gameObject.AddComponent<AudioSource>();
        music.loop = true;
    }

    private AudioClip getClip(string clipName)
    {
        return Resources.Load<AudioClip>("Sound/" + clipName);
    }

    public void playMusic(string clipName)
    {
        music.clip = getClip(clipName);
        music.Play();
    }

    public void pauseMusic()
    {
        music.Pause();
    }

    public void resumeMusic()
    {
        music.UnPause();
    }

    /// <summary>
    /// A source whose sound has ended is used again; otherwise another one is added.
    /// </summary>
    public void playSound(string clipName)
    {
        AudioSource source = sounds.Find(s => !s.isPlaying);
        if (null == source)
        {
            source = gameObject.AddComponent<AudioSource>();
            sounds.Add(source);
        }
        source.clip = getClip(clipName);
        source.mute = !soundOn;
        source.Play();
    }

    public void stopLastSounds()
    {
        for (int i = sounds.Count - 1; i >= 0; i--)
        {
            sounds[i].Stop();
        }
    }

    public void updateMusicState(bool turnOn)
    {
        music.mute = !turnOn;
    }

    public void updateSoundState(bool turnOn)
    {
        soundOn = turnOn;
        for (int i = sounds.Count - 1; i >= 0; i--)
        {
            sounds[i].mute = !turnOn;
        }
    }
}
