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

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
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
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true; // kept only: nothing plays by itself here
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        // One-shots are recorded, not mixed in: the last clip and scale, and how many were played.
        public AudioClip lastOneShot { get; private set; }
        public float lastOneShotVolume { get; private set; }
        public int oneShotCount { get; private set; }

        float Elapsed => (Time.time - playStart) * System.Math.Abs(pitch);

        // True from Play until the clip's length in game time has passed (scaled by pitch), or for
        // ever when looping; false after Stop, without a clip, or while disabled or inactive.
        public bool isPlaying => playing && clipValue != null && isActiveAndEnabled && (loop || Elapsed < clipValue.length);

        public float time
        {
            get
            {
                if (!isPlaying) return 0f;
                float len = clipValue.length;
                return loop && len > 0f ? Elapsed % len : Elapsed;
            }
            set => playStart = Time.time - value / System.Math.Max(System.Math.Abs(pitch), 1e-6f);
        }

        public void Play()
        {
            if (!isActiveAndEnabled) return; // Unity does not play a disabled source
            playing = clipValue != null;
            playStart = Time.time;
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null) return;
            lastOneShot = clip;
            lastOneShotVolume = volumeScale;
            oneShotCount++;
        }
    }

    public class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency { get; set; } = 5000f;
    }
}
