// Stand-in for Unity's UnityEngine.Behaviour, MonoBehaviour, Coroutine and the yield instructions (not the
// real engine): enabled, coroutines, Invoke/InvokeRepeating/CancelInvoke. PlayerLoop drives them.
using System.Collections;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour mb) PlayerLoop.EnabledChanged(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // lifecycle state, driven by PlayerLoop
        internal bool awoken;
        internal bool started;
        internal bool enableSent;
        internal System.Action updateCall;

        /// <summary>
        /// Unity's MonoBehaviour has no such member; in this stub it clears the awoken, started and
        /// enable flags and the update delegate of a copy.
        /// </summary>
        internal override void ResetCopy()
        {
            awoken = false;
            started = false;
            enableSent = false;
            updateCall = null;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return PlayerLoop.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines() { PlayerLoop.StopCoroutines(this); }

        public void StopCoroutine(Coroutine routine) { routine.done = true; }

        public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, 0f, false); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            PlayerLoop.AddInvoke(this, methodName, time, repeatRate, true);
        }

        public void CancelInvoke(string methodName) { PlayerLoop.CancelInvoke(this, methodName); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int resumeFrame;
        internal float resumeTime;
        internal Coroutine waitingFor;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
        public WaitForEndOfFrame() { }
    }
}
