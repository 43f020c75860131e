// Stand-in for the Unity engine's MonoBehaviour and coroutines: StartCoroutine, StopCoroutine and
// the yield instructions that the game's scripts use. See README.md.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, deferred;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var method = Runtime.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            var routine = (IEnumerator)method.Invoke(this, value == null ? null : new[] { value });
            return StartCoroutine(routine, methodName);
        }

        private Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = this, routine = routine, methodName = methodName };
            Runtime.Coroutines.Add(coroutine);
            Runtime.Resume(coroutine, false);
            return coroutine;
        }

        public void StopCoroutine(string methodName)
        {
            Runtime.StopCoroutines(c => c.owner == this && c.methodName == methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Runtime.StopCoroutines(c => c.owner == this && c.routine == routine);
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            Runtime.StopCoroutines(c => c == coroutine);
        }

        public void StopAllCoroutines()
        {
            Runtime.StopCoroutines(c => c.owner == this);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal object waitingFor;
        internal double resumeAt;
        internal int yieldFrame;
        internal bool yieldedAtEndOfFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// A plain class holding its predicate, whereas Unity's WaitUntil is a CustomYieldInstruction,
    /// an IEnumerator whose keepWaiting checks the predicate.
    /// </summary>
    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }
}
