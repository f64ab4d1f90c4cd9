// Plain stand-in for Unity's audio components, written for this project: sources keep their play
// state on game time and record one-shots; no sound is made.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine
{
    using UnityEngine.Audio;

    public class AudioClip : Object
    {
        AudioClip() { }

        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    public class AudioSource : Behaviour
    {
        AudioClip clipValue;
        float volumeValue = 1f;
        bool playing;
        float playStart;

        public AudioClip clip
        {
            get => clipValue;
            set
            {
                if (value != clipValue) playing = false; // changing the clip stops it
                clipValue = value;
            }
        }

        public float volume { get => volumeValue; set => volumeValue = Mathf.Clamp01(value); }
        public bool mute { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        // One-shots are recorded, not mixed in: the last clip played.
        public AudioClip lastOneShot { get; private set; }

        // True from Play until the clip's length in game time has passed; false after Stop, without a
        // clip, or while disabled or inactive.
        public bool isPlaying => playing && clipValue != null && isActiveAndEnabled && Time.time - playStart < clipValue.length;

        public void Play()
        {
            if (!isActiveAndEnabled) return; // Unity does not play a disabled source
            playing = clipValue != null;
            playStart = Time.time;
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null) lastOneShot = clip;
        }
    }

    public class AudioLowPassFilter : Behaviour { }
}
