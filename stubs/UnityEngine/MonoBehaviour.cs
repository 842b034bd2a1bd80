// Stand-in for Unity's MonoBehaviour, Coroutine, YieldInstruction, WaitForSeconds and AsyncOperation
// (UnityEngine): coroutines run to their first yield at once and resume in the frame loop; Invoke,
// InvokeRepeating, CancelInvoke, IsInvoking.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Coroutines keep a stack of enumerators: Step advances the top one, pushes any yielded
    /// IEnumerator, pops finished ones and stops at any other yield, noting the frame and, for
    /// WaitForSeconds, a resume time on World's clock. Ready holds it at least until a later frame
    /// and until that wait ends; an exception ends it and goes to World.Report. The Invoke methods
    /// only add entries to World.Invokes, and cancelling just marks them.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    /// <summary>Done once its work (a level load) has happened at the end of a frame.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool Done;
        public bool isDone { get { return Done; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal string MethodName;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Waiting;
        internal int YieldFrame;
        internal double ResumeTime;
        internal bool Done;

        /// <summary>Runs to the next yield; a yielded IEnumerator runs nested until it ends.</summary>
        internal void Step()
        {
            while (!Done)
            {
                IEnumerator top = Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Done = true; World.Report(e); return; }
                if (!moved)
                {
                    Stack.Pop();
                    if (Stack.Count == 0) Done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { Stack.Push((IEnumerator)y); continue; }
                Waiting = y;
                YieldFrame = Time.frameCount;
                if (y is WaitForSeconds) ResumeTime = World.Now + ((WaitForSeconds)y).Seconds;
                return;
            }
        }

        internal bool Ready()
        {
            if (Time.frameCount <= YieldFrame) return false;
            if (Waiting is WaitForSeconds) return World.Now >= ResumeTime - 1e-6;
            if (Waiting is AsyncOperation) return ((AsyncOperation)Waiting).isDone;
            if (Waiting is Coroutine) return ((Coroutine)Waiting).Done;
            return true;
        }
    }

    internal sealed class InvokeEntry
    {
        public MonoBehaviour Owner;
        public string Method;
        public double Due;
        public float Rate;
        public bool Cancelled;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return World.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object r = World.Call(this, methodName, value);
            IEnumerator e = r as IEnumerator;
            if (e == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return World.StartCoroutine(this, e, methodName);
        }

        public void StopAllCoroutines() { World.StopCoroutines(this); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }

        /// <summary>Calls the method after time seconds, then every repeatRate seconds (0: once).</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            World.Invokes.Add(new InvokeEntry { Owner = this, Method = methodName, Due = World.Now + time, Rate = repeatRate });
        }

        public void CancelInvoke()
        {
            foreach (InvokeEntry e in World.Invokes) if (ReferenceEquals(e.Owner, this)) e.Cancelled = true;
        }

        public void CancelInvoke(string methodName)
        {
            foreach (InvokeEntry e in World.Invokes)
                if (ReferenceEquals(e.Owner, this) && e.Method == methodName) e.Cancelled = true;
        }

        public bool IsInvoking() { return World.Invokes.Exists(e => ReferenceEquals(e.Owner, this) && !e.Cancelled); }

        public bool IsInvoking(string methodName)
        {
            return World.Invokes.Exists(e => ReferenceEquals(e.Owner, this) && e.Method == methodName && !e.Cancelled);
        }
    }
}
