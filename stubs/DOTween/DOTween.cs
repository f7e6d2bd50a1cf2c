// Stand-in for DOTween: the DOTween class (sequences, kill by target) and the hidden updater
// object that advances every tween once a frame on the engine stand-in's clock.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>The tweens of their own (not nested in a sequence) that are alive, oldest first.</summary>
        private static readonly List<Tween> tweens = new List<Tween>();
        private static TweenUpdater updater;

        public static Sequence Sequence()
        {
            Sequence sequence = new Sequence();
            Add(sequence);
            return sequence;
        }

        /// <summary>Kills the tweens that work on the target, completing them first if asked; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween tween in Of(targetOrId))
            {
                if (complete)
                {
                    tween.Complete();
                }
                tween.Kill();
                count++;
            }
            return count;
        }

        /// <summary>Completes the tweens that work on the target; returns how many.</summary>
        internal static int Complete(object target)
        {
            int count = 0;
            foreach (Tween tween in Of(target))
            {
                tween.Complete();
                count++;
            }
            return count;
        }

        private static List<Tween> Of(object target)
        {
            return tweens.FindAll(t => t.active && t.target != null && t.target.Equals(target));
        }

        internal static void Add(Tween tween)
        {
            if (updater == null)
            {
                // First use, or the engine was reset and took the updater with it: tweens left from
                // before belong to objects that are gone.
                tweens.Clear();
                GameObject host = new GameObject("[DOTween]");
                host.hideFlags = HideFlags.HideAndDontSave;
                Object.DontDestroyOnLoad(host);
                updater = host.AddComponent<TweenUpdater>();
            }
            tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        /// <summary>One frame: each playing tween moves on; one whose target was destroyed is killed silently.</summary>
        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.active)
                {
                    continue;
                }
                if (tween.TargetGone)
                {
                    tween.Kill();
                }
                else if (tween.playing)
                {
                    tween.Advance(deltaTime);
                }
            }
        }
    }

    /// <summary>The hidden object's script that drives the tweens.</summary>
    internal sealed class TweenUpdater : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
