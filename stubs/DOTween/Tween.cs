// Stand-in for DOTween: Tween (timing, loops, completion and kill), Tweener (one value moving
// from a start to an end) and Sequence (tweens laid out on a timeline and played as one).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Anything that plays over game time. Times are seconds of Time.deltaTime, so a tween stands
    /// still while Time.timeScale is 0. A tween plays from its creation unless paused; its start
    /// values are read when it first updates after its delay.
    /// </summary>
    public abstract class Tween
    {
        /// <summary>
        /// Within this many seconds of the end of a delay or of the tween counts as the end, so that
        /// a sum of frame steps that falls short by a rounding error does not cost one more frame.
        /// </summary>
        private const float EndTolerance = 0.0001f;

        internal object target;
        internal float duration;
        internal float delay;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool autoKill = true;
        internal bool speedBased;
        internal TweenCallback onComplete;

        /// <summary>The sequence that plays this tween, or null for a tween of its own.</summary>
        internal Sequence owner;
        internal bool active = true;
        internal bool playing = true;
        internal bool started;
        internal bool complete;
        internal float delayElapsed;
        /// <summary>Seconds played after the delay, over all loops.</summary>
        internal float position;

        internal float FullDuration
        {
            get { return duration <= 0f ? 0f : loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        /// <summary>True when the tween works on an engine object that has been destroyed.</summary>
        internal bool TargetGone
        {
            get
            {
                UnityEngine.Object unityObject = target as UnityEngine.Object;
                return !ReferenceEquals(unityObject, null) && unityObject == null;
            }
        }

        /// <summary>Reads the start values.</summary>
        internal abstract void Startup();

        /// <summary>Shows the state at a time within a loop (the loop counted from 0).</summary>
        internal abstract void Render(int loop, float time);

        /// <summary>Shows the state at the very start, as a rewind does.</summary>
        internal abstract void RenderStart();

        /// <summary>One frame of a tween of its own: the delay first, then the playhead.</summary>
        internal void Advance(float deltaTime)
        {
            if (delayElapsed < delay)
            {
                delayElapsed += deltaTime;
                if (delayElapsed < delay - EndTolerance)
                {
                    return;
                }
                deltaTime = Math.Max(0f, delayElapsed - delay);
                delayElapsed = delay;
            }
            Goto(position + deltaTime);
        }

        /// <summary>
        /// Moves the playhead forward to a time after the delay, shows the state there and, on
        /// reaching the end, calls OnComplete and kills the tween if it auto-kills.
        /// </summary>
        internal void Goto(float to)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            float full = FullDuration;
            bool reached = to >= full - EndTolerance;
            to = reached ? full : Math.Max(0f, to);
            int loop;
            float time;
            if (reached)
            {
                loop = Math.Max(0, loops - 1);
                time = duration;
            }
            else
            {
                loop = (int)(to / duration);
                time = to - loop * duration;
            }
            position = to;
            Render(loop, time);
            if (!active || !reached || complete)
            {
                return;
            }
            complete = true;
            playing = false;
            Call(onComplete);
            if (autoKill && owner == null)
            {
                Kill();
            }
        }

        /// <summary>Back to the start values, not complete, and with the delay to wait again if asked.</summary>
        internal void GotoStart(bool includeDelay)
        {
            if (includeDelay)
            {
                delayElapsed = 0f;
            }
            complete = false;
            position = 0f;
            if (started)
            {
                RenderStart();
            }
        }

        internal void Complete()
        {
            if (!active || owner != null || loops < 0)
            {
                return;
            }
            delayElapsed = delay;
            // Past any end: a speed-based tween learns its duration only when it starts.
            Goto(float.MaxValue);
        }

        internal virtual void Kill()
        {
            if (!active)
            {
                return;
            }
            active = false;
            playing = false;
            DOTween.Remove(this);
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// A tween of one value: it reads the start value when it starts, and shows the value at an
    /// eased fraction of the way (exactly the end value at 1, exactly the start value at 0).
    /// </summary>
    public class Tweener : Tween
    {
        internal Action capture;
        internal Action<float> apply;
        /// <summary>How far the value travels, which SetSpeedBased divides by the speed.</summary>
        internal Func<float> distance;

        internal Tweener()
        {
        }

        internal override void Startup()
        {
            capture();
            // Speed-based timing applies only to a tween of its own, as in DOTween: a sequence has
            // laid out its nested tweens with the duration given.
            if (speedBased && owner == null)
            {
                float speed = duration;
                duration = speed > 0f ? distance() / speed : 0f;
            }
        }

        internal override void Render(int loop, float time)
        {
            float fraction = duration > 0f ? time / duration : 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                fraction = 1f - fraction;
            }
            apply(EaseCurves.Evaluate(ease, fraction));
        }

        internal override void RenderStart()
        {
            apply(0f);
        }

        /// <summary>Sets up a new tweener of the target, playing from now.</summary>
        internal static T Create<T>(T tweener, object target, float duration, Action capture, Action<float> apply, Func<float> distance)
            where T : Tweener
        {
            tweener.target = target;
            tweener.duration = duration;
            tweener.capture = capture;
            tweener.apply = apply;
            tweener.distance = distance;
            DOTween.Add(tweener);
            return tweener;
        }

        internal static Tweener Float(object target, Func<float> getter, Action<float> setter, float end, float duration, bool snapping)
        {
            float start = 0f;
            return Create(new Tweener(), target, duration,
                () => start = getter(),
                e => setter(e == 1f ? end : Snap(start + (end - start) * e, snapping)),
                () => Math.Abs(end - start));
        }

        internal static Tweener Vector(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration, bool snapping)
        {
            Vector3 start = Vector3.zero;
            return Create(new Tweener(), target, duration,
                () => start = getter(),
                e => setter(e == 1f ? end : Snap(Vector3.LerpUnclamped(start, end, e), snapping)),
                () => Vector3.Distance(start, end));
        }

        internal static Tweener Colour(object target, Func<Color> getter, Action<Color> setter, Color end, float duration)
        {
            Color start = Color.white;
            return Create(new Tweener(), target, duration,
                () => start = getter(),
                e => setter(e == 1f ? end : start + (end - start) * e),
                () => Math.Max(Math.Max(Math.Abs(end.r - start.r), Math.Abs(end.g - start.g)), Math.Max(Math.Abs(end.b - start.b), Math.Abs(end.a - start.a))));
        }

        internal static float Snap(float value, bool snapping)
        {
            return snapping ? (float)Math.Round(value) : value;
        }

        internal static Vector3 Snap(Vector3 value, bool snapping)
        {
            return snapping ? new Vector3(Snap(value.x, true), Snap(value.y, true), Snap(value.z, true)) : value;
        }
    }

    /// <summary>
    /// Tweens placed on a timeline: Append after everything so far, Join at the start of the last
    /// one added. The sequence owns them: they play only as its playhead passes over them (a
    /// nested tween reads its start values when first reached) and cannot be controlled alone.
    /// A sequence moves linearly and loops by restarting, the nested tweens rewound in reverse.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float at;
            public Tween tween;
        }

        private readonly List<Item> items = new List<Item>();
        private float lastStart;
        private int lastLoop;

        internal Sequence()
        {
        }

        /// <summary>
        /// Places a tween at a time. As in DOTween, this is refused once the sequence has started
        /// or been killed, or when the tween has started or is nested already: the tween then goes
        /// on as a tween of its own.
        /// </summary>
        internal void Place(Tween tween, float at)
        {
            if (!active || started || tween == null || !tween.active || tween.owner != null || tween.started || tween == this)
            {
                return;
            }
            DOTween.Remove(tween);
            tween.owner = this;
            tween.playing = true;
            if (tween.loops < 0)
            {
                tween.loops = 1;
            }
            items.Add(new Item { at = at, tween = tween });
            lastStart = at;
            duration = Math.Max(duration, at + tween.delay + tween.duration * tween.loops);
        }

        internal void Append(Tween tween)
        {
            Place(tween, duration);
        }

        internal void Join(Tween tween)
        {
            Place(tween, lastStart);
        }

        internal override void Startup()
        {
        }

        internal override void Render(int loop, float time)
        {
            if (loop > lastLoop)
            {
                RenderChildren(duration);
                if (!active)
                {
                    return;
                }
                RenderStart();
            }
            lastLoop = loop;
            RenderChildren(time);
        }

        internal override void RenderStart()
        {
            lastLoop = 0;
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i].tween.active)
                {
                    items[i].tween.GotoStart(true);
                }
            }
        }

        /// <summary>
        /// Brings every nested tween the playhead has reached up to the time, in the order they were
        /// added. A nested tween whose target was destroyed is dropped and the sequence goes on
        /// without it; once no nested tween has a live target, the sequence is killed silently
        /// (DOTween's safe mode).
        /// </summary>
        private void RenderChildren(float time)
        {
            foreach (Item item in items.ToArray())
            {
                Tween child = item.tween;
                if (!active)
                {
                    return;
                }
                if (!child.active || child.complete)
                {
                    continue;
                }
                if (child.TargetGone)
                {
                    child.active = false;
                    if (!items.Exists(i => i.tween.active && !i.tween.TargetGone))
                    {
                        Kill();
                    }
                    continue;
                }
                float local = time - item.at;
                if (local < child.delay)
                {
                    continue;
                }
                child.Goto(local - child.delay);
            }
        }

        internal override void Kill()
        {
            base.Kill();
            foreach (Item item in items)
            {
                item.tween.active = false;
                item.tween.playing = false;
            }
        }
    }
}
