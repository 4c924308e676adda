// Stand-in for the Unity engine: coroutine handles and the yield instructions the frame loop understands.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal object wait;     // what the routine yielded last
        internal double until;    // scaled time a WaitForSeconds ends
        internal int frame;       // frame of the last yield
        internal long step;       // fixed step of the last yield
        internal bool done;
    }
}
