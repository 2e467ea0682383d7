// Stands in for the Unity engine: Animation (no clips: a played clip runs 0.5 s of game time) and Animator (parameters only).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationState
    {
        internal Animation owner; internal string name;
        public float time
        {
            get { return owner.clip == name && owner.isPlaying ? Animation.Length - (owner.until - Time.time) : 0; }
            set { if (owner.clip == name) owner.until = Time.time + Animation.Length - value; }
        }
    }

    public class Animation : Behaviour
    {
        internal const float Length = 0.5f;
        internal string clip;
        internal float until = float.NegativeInfinity;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public bool isPlaying { get { return clip != null && Time.time < until; } }
        /// <summary>
        /// Returns true for any name here, where Unity returns false when the clip cannot be
        /// played.
        /// </summary>
        public bool Play(string name) { clip = name; until = Time.time + Length; return true; }
        public void Stop() { until = float.NegativeInfinity; }
        /// <summary>
        /// Does nothing here; Unity's Sample applies the current animation state.
        /// </summary>
        public void Sample() { }
        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { owner = this, name = name };
                return s;
            }
        }
    }

    public class Animator : Behaviour
    {
        internal static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        internal readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

        public static int StringToHash(string name)
        {
            int h = unchecked((int)2166136261);
            foreach (char c in name) h = unchecked((h ^ c) * 16777619);
            names[h] = name;
            return h;
        }
        public void SetBool(string name, bool v) { parameters[StringToHash(name)] = v; }
        public void SetBool(int id, bool v) { parameters[id] = v; }
        public void SetInteger(int id, int v) { parameters[id] = v; }
    }
}
