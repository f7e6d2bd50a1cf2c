// Stand-in for DOTween: the shortcuts of its UI and sprite modules, which tween the colour, alpha,
// fill or text of a UI graphic or a SpriteRenderer.
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        /// <summary>Fades the alpha of the graphic's colour (an Image's or a Text's).</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Tweener.Float(target, () => target.color.a, a => target.color = ShortcutExtensions.WithAlpha(target.color, a), endValue, duration, false);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Tweener.Colour(target, () => target.color, c => target.color = c, endValue, duration);
        }

        /// <summary>Tweens the fill amount to an end value kept within [0, 1].</summary>
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return Tweener.Float(target, () => target.fillAmount, f => target.fillAmount = f, Mathf.Clamp01(endValue), duration, false);
        }

        /// <summary>
        /// Types the text in from the left until it is whole (the new text replaces the old one from
        /// the start). With rich text a tag appears at once and only the visible characters are
        /// counted, also as the distance of SetSpeedBased (characters per second).
        /// </summary>
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true)
        {
            string end = endValue ?? "";
            int visible = CountVisible(end, richTextEnabled);
            return Tweener.Create(new Tweener(), target, duration,
                () => { },
                e => target.text = e >= 1f ? end : Reveal(end, (int)Math.Round(visible * Mathf.Clamp01(e)), richTextEnabled),
                () => visible);
        }

        private static int CountVisible(string text, bool rich)
        {
            int count = 0;
            for (int i = 0; i < text.Length; i++)
            {
                int tagEnd = rich ? TagEnd(text, i) : -1;
                if (tagEnd >= 0)
                {
                    i = tagEnd;
                }
                else
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>The text up to its first `count` visible characters, tags included whole.</summary>
        private static string Reveal(string text, int count, bool rich)
        {
            StringBuilder shown = new StringBuilder();
            int visible = 0;
            for (int i = 0; i < text.Length; i++)
            {
                int tagEnd = rich ? TagEnd(text, i) : -1;
                if (tagEnd >= 0)
                {
                    shown.Append(text, i, tagEnd - i + 1);
                    i = tagEnd;
                    continue;
                }
                if (visible == count)
                {
                    break;
                }
                shown.Append(text[i]);
                visible++;
            }
            return shown.ToString();
        }

        /// <summary>Where the rich-text tag starting at i ends, or -1 if none starts there.</summary>
        private static int TagEnd(string text, int i)
        {
            if (text[i] != '<')
            {
                return -1;
            }
            int close = text.IndexOf('>', i + 1);
            return close > i + 1 ? close : -1;
        }
    }

    public static class DOTweenModuleSprite
    {
        /// <summary>Fades the alpha of the sprite's colour.</summary>
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Tweener.Float(target, () => target.color.a, a => target.color = ShortcutExtensions.WithAlpha(target.color, a), endValue, duration, false);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return Tweener.Colour(target, () => target.color, c => target.color = c, endValue, duration);
        }
    }
}
