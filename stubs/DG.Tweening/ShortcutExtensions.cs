// Stand-in for DOTween's shortcut extensions (DG.Tweening): tweens on transforms, lights, audio, materials and UI.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Like every shortcut here, this reads the start value from the target when the call is
        /// made, where DOTween reads it when the tween starts playing, so a change made to the
        /// target before the first advance is undone by the tween.
        /// </summary>
        public static Tweener DOColor(this Light target, Color endValue, float duration)
        {
            return Tweens.Start(target, target.color, endValue, duration, c => target.color = c, Tweens.Lerp);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return Tweens.Start(target, target.color, endValue, duration, c => target.color = c, Tweens.Lerp);
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return Tweens.Start(target, target.volume, endValue, duration, v => target.volume = v, Tweens.Lerp);
        }

        // Stops the tweens of that target; with complete, they jump to their end and call OnComplete.
        public static int DOKill(this Component target, bool complete = false)
        {
            return Tweens.Kill(target, complete);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweens.Start(target, target.position, endValue, duration, p => target.position = p, Tweens.Lerp);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Tweens.Start(target, target.position.x, endValue, duration,
                x => target.position = new Vector3(x, target.position.y, target.position.z), Tweens.Lerp);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Tweens.Start(target, target.position.y, endValue, duration,
                y => target.position = new Vector3(target.position.x, y, target.position.z), Tweens.Lerp);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration)
        {
            return Tweens.Start(target, target.position.z, endValue, duration,
                z => target.position = new Vector3(target.position.x, target.position.y, z), Tweens.Lerp);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            return Tweens.Start(target, target.localPosition.z, endValue, duration,
                z => target.localPosition = new Vector3(target.localPosition.x, target.localPosition.y, z), Tweens.Lerp);
        }

        // Turns the short way round, as DOTween's default rotate mode does.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localRotation.eulerAngles;
            return Tweens.Start(target, from, Tweens.Nearest(from, endValue), duration,
                e => target.localRotation = Quaternion.Euler(e), Tweens.Lerp);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweens.Start(target, target.localScale, endValue, duration, s => target.localScale = s, Tweens.Lerp);
        }

        // Swings the scale out by punch and back, vibrato times, the backswings scaled by elasticity,
        // dying down to the start scale at the end.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Tweener tween = Tweens.Start(target, target.localScale, punch, duration, s => target.localScale = s,
                (start, p, t) =>
                {
                    float swing = Mathf.Sin(t * 2f * Mathf.PI * Mathf.Max(vibrato, 1)) * (1f - t);
                    return start + p * (swing < 0f ? swing * elasticity : swing);
                });
            return tween.SetEase(Ease.Linear);
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.Start(target, target.anchoredPosition.y, endValue, duration,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, snapping ? Mathf.Round(y) : y), Tweens.Lerp);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return Tweens.Start(target, target.sizeDelta, endValue, duration, s => target.sizeDelta = s, Tweens.Lerp);
        }

        // Image and Text.
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Tweens.Start(target, target.color, endValue, duration, c => target.color = c, Tweens.Lerp);
        }
    }
}
