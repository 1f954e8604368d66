// Stand-in for DOTween (DG.Tweening): a small tween runner driven by the player's frames, with the shortcuts,
// eases and controls that the game calls, and DOTweenAnimation as a looping text fade.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad,
        InBack,
        OutBack,
        InOutSine,
        OutBounce
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum PathMode
    {
        Ignore,
        Full3D
    }

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback on_complete;
        internal Action begin;
        internal Action<float> apply;
        internal bool paused, started, done;
    }

    public class Tweener : Tween
    {
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        /// <summary>The start value is taken when the delay ends.</summary>
        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        /// <summary>Runs when the tween ends, never when it is killed.</summary>
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.on_complete = action;
            return tween;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T tween, object target, float duration) where T : Tween
        {
            tween.target = target;
            tween.duration = duration;
            tweens.Add(tween);
            return tween;
        }

        internal static void Clear()
        {
            tweens.Clear();
        }

        internal static void Update(float delta_time)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                Component component = tween.target as Component;
                if (component != null && component.gameObject.destroyed) tween.done = true;
                if (tween.done || tween.paused) continue;
                tween.elapsed += delta_time;
                if (tween.elapsed < tween.delay) continue;
                if (!tween.started)
                {
                    tween.started = true;
                    if (tween.begin != null) tween.begin();
                }
                float progress = tween.duration <= 0 ? 1 : Math.Min(1, (tween.elapsed - tween.delay) / tween.duration);
                if (tween.apply != null) tween.apply(Evaluate(tween.ease, progress));
                if (progress >= 1)
                {
                    tween.done = true;
                    if (tween.on_complete != null) tween.on_complete();
                }
            }
            tweens.RemoveAll(t => t.done);
        }

        internal static int ForTarget(object target, Action<Tween> action)
        {
            Tween[] found = tweens.Where(t => t.target == target && !t.done).ToArray();
            foreach (Tween tween in found)
            {
                action(tween);
            }
            return found.Length;
        }

        private static float Evaluate(Ease ease, float p)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.OutQuad: return -p * (p - 2);
                case Ease.InBack: return p * p * ((s + 1) * p - s);
                case Ease.OutBack: p -= 1; return p * p * ((s + 1) * p + s) + 1;
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * p) - 1);
                case Ease.OutBounce:
                    if (p < 1 / 2.75f) return 7.5625f * p * p;
                    if (p < 2 / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
                    if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
                    p -= 2.625f / 2.75f; return 7.5625f * p * p + 0.984375f;
                default: return p;
            }
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            // ignoreTimeScale is ignored: with no time scale here, the delay runs in the host's
            // frame time, as DOTween's unscaled time would.
            return DOTween.Add(new Tweener(), null, 0).SetDelay(delay).OnComplete(callback);
        }
    }

    public static class ShortcutExtensions
    {
        private static T To<T>(T tween, object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Func<Vector3, Vector3> end) where T : Tween
        {
            Vector3 start = Vector3.zero;
            tween.begin = () => start = getter();
            tween.apply = e => setter(Vector3.Lerp(start, end(start), e));
            return DOTween.Add(tween, target, duration);
        }

        private static Tweener Fade(object target, float duration, Func<float> getter, Action<float> setter, float end)
        {
            return To(new Tweener(), target, duration, () => new Vector3(getter(), 0), v => setter(v.x), s => new Vector3(end, 0));
        }

        /// <summary>
        /// snapping is ignored, unlike DOTween, where true rounds the tweened values to whole
        /// numbers; the other moves below ignore it the same way.
        /// </summary>
        public static Tweener DOMove(this Transform transform, Vector3 end, float duration, bool snapping = false)
        {
            return To(new Tweener(), transform, duration, () => transform.position, v => transform.position = v, s => end);
        }

        public static Tweener DOMoveX(this Transform transform, float end, float duration, bool snapping = false)
        {
            return To(new Tweener(), transform, duration, () => transform.position, v => transform.position = v, s => new Vector3(end, s.y, s.z));
        }

        public static Tweener DOLocalMove(this Transform transform, Vector3 end, float duration, bool snapping = false)
        {
            return To(new Tweener(), transform, duration, () => transform.localPosition, v => transform.localPosition = v, s => end);
        }

        public static Tweener DOLocalMoveY(this Transform transform, float end, float duration, bool snapping = false)
        {
            return To(new Tweener(), transform, duration, () => transform.localPosition, v => transform.localPosition = v, s => new Vector3(s.x, end, s.z));
        }

        public static Tweener DOScale(this Transform transform, Vector3 end, float duration)
        {
            return To(new Tweener(), transform, duration, () => transform.localScale, v => transform.localScale = v, s => end);
        }

        public static Tweener DOFade(this SpriteRenderer render, float end, float duration)
        {
            return Fade(render, duration, () => render.color.a, a => { Color c = render.color; c.a = a; render.color = c; }, end);
        }

        public static Tweener DOFade(this Text text, float end, float duration)
        {
            return Fade(text, duration, () => text.color.a, a => { Color c = text.color; c.a = a; text.color = c; }, end);
        }

        public static Tweener DOFade(this CanvasGroup group, float end, float duration)
        {
            return Fade(group, duration, () => group.alpha, a => group.alpha = a, end);
        }

        /// <summary>Moves from the current position through the points at constant speed.</summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform transform, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
        {
            // pathType is ignored: CatmullRom also gives straight segments here, where DOTween
            // curves through the points.
            TweenerCore<Vector3, Path, PathOptions> tween = new TweenerCore<Vector3, Path, PathOptions>();
            List<Vector3> points = new List<Vector3>();
            float length = 0;
            tween.begin = () =>
            {
                points = new[] { transform.position }.Concat(path).ToList();
                for (int i = 0; i < points.Count - 1; i++) length += Vector3.Distance(points[i], points[i + 1]);
            };
            tween.apply = e =>
            {
                float left = length * e;
                for (int i = 0; i < points.Count - 1; i++)
                {
                    float segment = Vector3.Distance(points[i], points[i + 1]);
                    if (left <= segment && segment > 0)
                    {
                        transform.position = Vector3.Lerp(points[i], points[i + 1], left / segment);
                        return;
                    }
                    left -= segment;
                }
                transform.position = points[points.Count - 1];
            };
            return DOTween.Add(tween, transform, duration);
        }

        /// <summary>
        /// complete is ignored: the tweens stop where they are and OnComplete never runs, whereas
        /// DOTween with true first jumps them to their end and fires OnComplete.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.ForTarget(target, t => t.done = true);
        }

        public static int DOPause(this Component target)
        {
            return DOTween.ForTarget(target, t => t.paused = true);
        }

        public static int DOPlay(this Component target)
        {
            return DOTween.ForTarget(target, t => t.paused = false);
        }
    }

    /// <summary>
    /// A looping fade of its object's text, in over a second and out over the next, as the editor would set it up:
    /// DOPlay starts it, DOPause stops it where it is.
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        private bool playing;
        private float phase;

        public void DOPlay()
        {
            playing = true;
        }

        public void DOPause()
        {
            playing = false;
        }

        private void Update()
        {
            if (!playing) return;
            phase += Time.deltaTime;
            Text text = GetComponent<Text>();
            Color color = text.color;
            color.a = 1 - Mathf.Abs(phase % 2 - 1);
            text.color = color;
        }
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener
    {
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct PathOptions
    {
    }
}
