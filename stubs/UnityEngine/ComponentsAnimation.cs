// Plain stand-in for Unity's legacy Animation component, written for this project: it records the
// clips asked for; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationState
    {
        public string name { get; internal set; }
        public float speed { get; set; } = 1f;
    }

    public class Animation : Behaviour
    {
        List<AnimationState> states = new List<AnimationState>();

        public string lastPlayed { get; private set; }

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

        public bool Play(string name)
        {
            lastPlayed = name;
            return true;
        }
    }
}
