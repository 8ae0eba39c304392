// Stand-in for Unity's MonoBehaviour, coroutines and yield instructions, written for this project.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal float _until;
        internal int _frame;
        internal bool _done;
        internal static readonly List<Coroutine> Running = new List<Coroutine>();

        // Runs the routine until its next yield; false once it has ended.
        internal void Step()
        {
            while (!_done)
            {
                var top = _stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); _done = true; return; }
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) Finish();
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { _stack.Push(nested); continue; }
                _wait = y;
                _frame = Time.frameCount;
                if (y is WaitForSeconds w) _until = Time.time + w._seconds;
                return;
            }
        }

        // A routine that waited on this one goes on in the same frame, as in Unity.
        void Finish()
        {
            _done = true;
            foreach (var co in Running.ToArray()) if (!co._done && co._wait == this) co.Step();
        }

        internal bool Ready(bool endOfFrame)
        {
            if (_wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || _frame >= Time.frameCount) return false;
            if (_wait is WaitForSeconds) return Time.time >= _until;
            if (_wait is Coroutine c) return c._done;
            // WaitForFixedUpdate, null and any other yielded value all resume on the next frame's
            // regular pass here, while Unity resumes a WaitForFixedUpdate only after the next
            // physics step, which can come zero or several times in a frame.
            return true;
        }

        internal static void Resume(bool endOfFrame)
        {
            foreach (var co in Running.ToArray())
            {
                if (co._done) continue;
                if (!co._owner.Alive || !co._owner.gameObject.activeInHierarchy) { co._done = true; continue; }
                if (co.Ready(endOfFrame)) co.Step();
            }
            Running.RemoveAll(c => c._done);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awake, _live, _started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!Alive || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { _owner = this };
            co._stack.Push(routine);
            Coroutine.Running.Add(co);
            co.Step();
            return co;
        }
        public void StopAllCoroutines() { foreach (var c in Coroutine.Running) if (c._owner == this) c._done = true; }
    }
}
