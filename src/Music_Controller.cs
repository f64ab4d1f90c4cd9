/*
 * Plays the clip list as continuous music by alternating two AudioSources and crossfading between
 * them with DOTween. Play_Music restarts the Loop coroutine. Loop starts clip 0 on a_source, then,
 * just before each clip ends, starts the next clip on the other source, fading one out and the
 * other in. Mute, the low-pass filters and the mixer group are always applied to both sources
 * together. The mute choice is stored in "Settings.music".
 */
using UnityEngine;
using UnityEngine.Audio;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Music_Controller : MonoBehaviour
{
    public static Music_Controller instance = null;

    public AudioSource a_source;
    public AudioSource b_source;
    public AudioLowPassFilter filter_a;
    public AudioLowPassFilter filter_b;
    public AudioClip[] clips;

    [SerializeField][Range(0f, 1f)] float maxVolume = 0.5f;

    /// <summary>
    /// Kept so that Play_Music and Stop_Music can stop the running sequence.
    /// </summary>
    IEnumerator loop_enumerator = null;
    AudioSource current_source;

    public event MusDel OnMusicMute;
    public delegate void MusDel(bool b);

    void Awake()
    {
        instance = this;

        if (!PlayerPrefs.HasKey("Settings.music"))
        {
            PlayerPrefs.SetInt("Settings.music", 1);
        }
    }

    public void Play_Music(float fade_lenght,bool loop = true)
    {
        if (loop_enumerator != null)
        {
            // Stopping the old sequence keeps two loops from switching the same sources.
            StopCoroutine(loop_enumerator);
        }

        a_source.enabled = true;
        b_source.enabled = true;
        loop_enumerator = Loop(clips, fade_lenght , loop);
        StartCoroutine(loop_enumerator);
    }

    /// <summary>
    /// The first clip plays only once; each later pass of the while loop walks clips 1 onward
    /// again, so clip 0 is not repeated unless it is the only clip.
    /// </summary>
    IEnumerator Loop(AudioClip[] _clips, float fade_lenght, bool loop = true)
    {
        current_source = a_source;
        current_source.clip = _clips[0];
        current_source.Play();
        // Both volumes are zeroed after Play, so the first clip fades in from silence over 3 s.
        a_source.volume = 0;
        b_source.volume = 0;
        current_source.DOFade(maxVolume, 3).SetEase(Ease.Linear);
        // With loop false only clip 0 plays, once, with no crossfade.
        while (loop)
        {
            for (int i = _clips.Length > 1 ? 1 : 0; i < _clips.Length; i++)
            {
                // The next clip starts fade_lenght before the current one ends; a 120 s clip with
                // a 5 s fade waits 115 s.
                float fade_time = current_source.clip.length - fade_lenght;
                yield return new WaitForSeconds(fade_time);
                if (current_source == a_source)
                {
                    current_source = b_source;
                    current_source.clip = _clips[i];
                    current_source.Play();
                    a_source.DOFade(0, fade_lenght).SetEase(Ease.Linear);
                    b_source.DOFade(maxVolume, fade_lenght).SetEase(Ease.Linear);
                }
                else
                {
                    current_source = a_source;
                    current_source.clip = _clips[i];
                    current_source.Play();
                    a_source.DOFade(maxVolume, fade_lenght).SetEase(Ease.Linear);
                    b_source.DOFade(0, fade_lenght).SetEase(Ease.Linear);
                }
            }
        }
    }

    public void Mute(bool b)
    {
        a_source.mute = b;
        b_source.mute = b;

        if (OnMusicMute != null)
            OnMusicMute(b);

        // The stored setting is what Is_Muted reads, not the sources' mute state.
        if (b) PlayerPrefs.SetInt("Settings.music", 0);
        else PlayerPrefs.SetInt("Settings.music", 1);
    }

    public bool Is_Muted()
    {
        if (PlayerPrefs.GetInt("Settings.music") == 1) return false;
        else return true;
    }

    public void Stop_Music()
    {
        StopCoroutine(loop_enumerator);
        // Each source fades out over one second and is stopped when its fade completes.
        a_source.DOFade(0, 1).OnComplete(()=>a_source.Stop());
        b_source.DOFade(0, 1).OnComplete(()=>b_source.Stop());
    }

    public void Set_Audio_Filter(bool b)
    {
        filter_a.enabled = b;
        filter_b.enabled = b;
    }

    public void Set_Audio_Mixer(AudioMixerGroup mixer)
    {
        a_source.outputAudioMixerGroup = mixer;
        b_source.outputAudioMixerGroup = mixer;
    }

    public bool is_Music_Playing()
    {
        if (a_source.isPlaying || b_source.isPlaying) return true;
        else return false;
    }
}
