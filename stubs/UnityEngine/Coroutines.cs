// Stand-in for the Unity engine: the yield instructions a coroutine can wait on.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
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

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return predicate(); }
        }
    }

    /// <summary>A running coroutine: its routine, its owner and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal int resumeFrame;
        internal float resumeTime = -1f;
        internal bool endOfFrame;
        internal object waitingOn;
        internal int lastStepFrame = -1;

        internal Coroutine()
        {
        }
    }

    /// <summary>
    /// A scene load or another background operation. A scene load waits at 0.9 while scene
    /// activation is held back, as in Unity.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal float progressValue;
        internal bool isDoneValue;
        private bool allowActivation = true;

        /// <summary>
        /// A handler added after Complete has already run is never called here. Unity calls such a
        /// handler at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        public bool isDone
        {
            get { return isDoneValue; }
        }

        public float progress
        {
            get { return progressValue; }
        }

        /// <summary>
        /// Engine never reads priority, so it orders nothing here. In Unity it orders pending
        /// background operations.
        /// </summary>
        public int priority { get; set; }

        public bool allowSceneActivation
        {
            get { return allowActivation; }
            set { allowActivation = value; }
        }

        internal void Complete()
        {
            progressValue = 1f;
            isDoneValue = true;
            if (completed != null)
            {
                completed(this);
            }
        }
    }
}
