// Stand-in for DOTween: the settings (SetEase, SetLoops, OnComplete, Append...) and the controls
// (Kill, Complete, Pause, Play, Restart, Rewind, IsPlaying, WaitForCompletion) of a tween. A
// control called on a tween nested in a sequence, on a killed one or on none (null, with a warning)
// does nothing, as in DOTween.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        /// <summary>Loops the tween; -1 loops for ever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            return t.SetLoops(loops, t.loopType);
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (!t.started)
            {
                t.loops = loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>Waits this many seconds before starting (a nested tween waits on the sequence's timeline).</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!t.started && t.owner == null)
            {
                t.delay = delay;
            }
            return t;
        }

        /// <summary>
        /// Reads the duration as a speed in units per second (characters per second for DOText);
        /// the time then follows from the distance when the tween starts.
        /// </summary>
        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            if (!t.started && !(t is Sequence))
            {
                t.speedBased = true;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>Adds the tween after everything already in the sequence.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Append(t);
            return s;
        }

        /// <summary>Adds the tween to play alongside the one added last.</summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Join(t);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (Missing(t) || t.owner != null)
            {
                return;
            }
            if (complete)
            {
                t.Complete();
            }
            t.Kill();
        }

        /// <summary>Jumps to the end, calling OnComplete (a tween that loops for ever is left alone).</summary>
        public static void Complete(this Tween t)
        {
            if (!Missing(t))
            {
                t.Complete();
            }
        }

        public static void Complete(this Tween t, bool withCallbacks)
        {
            Complete(t);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (!Missing(t) && t.active && t.owner == null)
            {
                t.playing = false;
            }
            return t;
        }

        /// <summary>Plays on from where the tween stands; a complete tween stays at its end.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            if (!Missing(t) && t.active && t.owner == null && !t.complete)
            {
                t.playing = true;
            }
            return t;
        }

        public static bool IsPlaying<T>(this T t) where T : Tween
        {
            return !Missing(t) && t.active && t.playing;
        }

        /// <summary>Back to the start values and playing again; the start values read the first time are kept.</summary>
        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (!Missing(t) && t.active && t.owner == null)
            {
                t.GotoStart(includeDelay);
                t.playing = true;
            }
        }

        /// <summary>Back to the start values, paused.</summary>
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (!Missing(t) && t.active && t.owner == null)
            {
                t.GotoStart(includeDelay);
                t.playing = false;
            }
        }

        /// <summary>No tween to control: DOTween warns and goes on.</summary>
        private static bool Missing(Tween t)
        {
            if (t == null)
            {
                Debug.LogWarning("DOTween: a control was called on a null tween");
            }
            return t == null;
        }

        /// <summary>What a coroutine yields to wait until the tween completes or is killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new WaitForTween(t);
        }

        private sealed class WaitForTween : CustomYieldInstruction
        {
            private readonly Tween tween;

            public WaitForTween(Tween tween)
            {
                this.tween = tween;
            }

            public override bool keepWaiting
            {
                get { return !Missing(tween) && tween.active && !tween.complete; }
            }
        }
    }
}
