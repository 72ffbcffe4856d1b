// Small working replacement for DOTween: tweens move their values over the host's frames with
// their ease and call OnComplete when they end or are completed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only two of DOTween's many eases exist in this stub.
    /// </summary>
    public enum Ease
    {
        InOutCubic,
        InOutSine
    }

    public delegate void TweenCallback();

    public class Tween
    {
        internal object Target;
        internal float Duration;
        internal float Elapsed;
        internal Ease? EaseType;
        internal Action<float> Apply;
        internal TweenCallback Completed;

        public Tween SetEase(Ease ease)
        {
            EaseType = ease;
            return this;
        }

        public Tween OnComplete(TweenCallback action)
        {
            Completed = action;
            return this;
        }

        /// <summary>
        /// Without an ease set, a tween eases out, as DOTween's default does.
        /// </summary>
        internal float Eased(float t)
        {
            switch (EaseType)
            {
                case Ease.InOutCubic:
                    return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(2 - 2 * t, 3) / 2;
                case Ease.InOutSine:
                    return (float)(1 - Math.Cos(Math.PI * t)) / 2;
                default:
                    return 1 - (1 - t) * (1 - t);
            }
        }
    }

    internal static class TweenRunner
    {
        internal static readonly List<Tween> Running = new List<Tween>();

        internal static Tween Start(object target, float duration, Action<float> apply)
        {
            var tween = new Tween { Target = target, Duration = duration, Apply = apply };
            Running.Add(tween);
            return tween;
        }

        /// <summary>
        /// Tweens move only when the host passes a frame's time here, while DOTween drives them
        /// from its own update loop.
        /// </summary>
        internal static void Update(float deltaTime)
        {
            foreach (var tween in Running.ToList())
            {
                if (!Running.Contains(tween))
                {
                    continue;
                }

                if (tween.Target is UnityEngine.Object target && target == null)
                {
                    Running.Remove(tween);
                    continue;
                }

                tween.Elapsed += deltaTime;

                if (tween.Elapsed >= tween.Duration)
                {
                    Complete(tween);
                }
                else
                {
                    tween.Apply(tween.Eased(tween.Elapsed / tween.Duration));
                }
            }
        }

        internal static void Complete(Tween tween)
        {
            Running.Remove(tween);
            tween.Apply(1);
            tween.Completed?.Invoke();
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMoveX(this Transform transform, float endValue, float duration)
        {
            var start = transform.position.x;
            return TweenRunner.Start(transform, duration, t =>
            {
                var p = transform.position;
                transform.position = new Vector3(start + (endValue - start) * t, p.y, p.z);
            });
        }

        public static Tween DOMoveY(this Transform transform, float endValue, float duration)
        {
            var start = transform.position.y;
            return TweenRunner.Start(transform, duration, t =>
            {
                var p = transform.position;
                transform.position = new Vector3(p.x, start + (endValue - start) * t, p.z);
            });
        }

        public static Tween DOLocalRotate(this Transform transform, Vector3 endValue, float duration)
        {
            var start = transform.localRotation.Angles;
            return TweenRunner.Start(transform, duration, t => transform.localRotation = Quaternion.Euler(
                start.x + (endValue.x - start.x) * t, start.y + (endValue.y - start.y) * t, start.z + (endValue.z - start.z) * t));
        }

        /// <summary>
        /// The scale swings about its start, vibrato times over the duration, dying away (faster
        /// with less elasticity), and ends at the start scale.
        /// </summary>
        public static Tween DOPunchScale(this Transform transform, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            var start = transform.localScale;
            return TweenRunner.Start(transform, duration, t =>
            {
                var swing = t >= 1 ? 0 : (float)(Math.Sin(t * Math.PI * vibrato) * Math.Pow(1 - t, 2 - elasticity));
                transform.localScale = new Vector3(start.x + punch.x * swing, start.y + punch.y * swing, start.z + punch.z * swing);
            });
        }

        /// <summary>
        /// Returns nothing here, while DOTween's DOComplete returns how many tweens it completed.
        /// </summary>
        public static void DOComplete(this Transform transform)
        {
            foreach (var tween in TweenRunner.Running.Where(t => ReferenceEquals(t.Target, transform)).ToList())
            {
                if (TweenRunner.Running.Contains(tween))
                {
                    TweenRunner.Complete(tween);
                }
            }
        }

        public static Tween DOOrthoSize(this Camera camera, float endValue, float duration)
        {
            var start = camera.orthographicSize;
            return TweenRunner.Start(camera, duration, t => camera.orthographicSize = start + (endValue - start) * t);
        }

        public static Tween DOFade(this AudioSource source, float endValue, float duration)
        {
            var start = source.volume;
            return TweenRunner.Start(source, duration, t => source.volume = start + (endValue - start) * t);
        }
    }
}
