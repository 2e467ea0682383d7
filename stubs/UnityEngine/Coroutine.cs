// Stands in for the Unity engine: Coroutine and the yield instructions.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, endOfFrame;
        internal int frame;      // resume no sooner than this frame
        internal float until;    // resume no sooner than this game time
        internal Coroutine waitFor;
        internal void Stop() { done = true; Host.coroutines.Remove(this); }
    }
}
