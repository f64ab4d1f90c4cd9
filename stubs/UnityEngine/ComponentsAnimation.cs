// Plain stand-in for Unity's legacy Animation component, written for this project: it records the
// clips asked for; nothing is animated and clips have no length, so a clip plays until Stop or the
// next Play.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationState
    {
        public string name { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();
        List<string> playedNames = new List<string>();
        bool playing;

        public string lastPlayed { get; private set; }
        public IReadOnlyList<string> played => playedNames; // every clip name given to Play, in order

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in states) if (s.name == name) return s;
                var state = new AnimationState { name = name };
                states.Add(state);
                return state;
            }
        }

        public bool isPlaying => playing;
        public bool IsPlaying(string name) => playing && lastPlayed == name;

        public bool Play(string name)
        {
            lastPlayed = name;
            playedNames.Add(name);
            this[name].time = 0f;
            playing = true;
            return true;
        }

        // Replays the last clip played; false when none was.
        public bool Play() => lastPlayed != null && Play(lastPlayed);

        public void Stop() => playing = false;

        public IEnumerator GetEnumerator() => states.GetEnumerator();
    }
}
