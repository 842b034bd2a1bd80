// Stand-in for Unity's Animation, AnimationState and AnimationClip (UnityEngine): clips are blank and
// one second long (length / speed of play time); any clip name can be played; playAutomatically
// plays the default clip when the component becomes enabled on an active object.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length = 1f;

        public AnimationClip() { }
        internal AnimationClip(string name) { this.name = name; }
    }

    public sealed class AnimationState
    {
        internal Animation Owner;
        internal double Start;
        internal bool Playing;
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public float length { get { return clip.length; } }

        internal bool IsRunning
        {
            get
            {
                if (!Playing) return false;
                if (speed == 0f) return true;
                return (World.Now - Start) * System.Math.Abs(speed) < length - 1e-6;
            }
        }
    }

    public class Animation : Behaviour
    {
        /// <summary>The default clip (Play() and playAutomatically).</summary>
        public AnimationClip clip;
        public bool playAutomatically = true;
        readonly List<AnimationState> FStates = new List<AnimationState>();

        /// <summary>The state of that clip; a blank one-second clip is made for a new name.</summary>
        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in FStates) if (s.name == name) return s;
                AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip(name);
                AnimationState st = new AnimationState { Owner = this, name = name, clip = c };
                FStates.Add(st);
                return st;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in FStates) if (s.IsRunning) return true;
                return false;
            }
        }

        internal string PlayingName
        {
            get
            {
                foreach (AnimationState s in FStates) if (s.IsRunning) return s.name;
                return null;
            }
        }

        public bool IsPlaying(string name)
        {
            foreach (AnimationState s in FStates) if (s.name == name) return s.IsRunning;
            return false;
        }

        internal override void OnEngineEnable()
        {
            if (playAutomatically && clip != null) Play();
        }

        internal override void OnEngineDisable() { Stop(); }

        /// <summary>Plays the default clip; false when there is none.</summary>
        public bool Play()
        {
            if (clip == null) return false;
            return Play(clip.name);
        }

        /// <summary>Plays the clip from its start, stopping the others.</summary>
        public bool Play(string animation)
        {
            AnimationState st = this[animation];
            foreach (AnimationState s in FStates) s.Playing = false;
            st.Playing = true;
            st.Start = World.Now;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in FStates) s.Playing = false;
        }

        public void Stop(string name)
        {
            foreach (AnimationState s in FStates) if (s.name == name) s.Playing = false;
        }
    }
}
