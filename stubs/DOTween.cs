// Stand-in for DOTween (DG.Tweening), which no registry serves: only the tweens and the delayed call
// that the game uses. Tweens run on Time.deltaTime from a MonoBehaviour that the first tween
// creates; one whose target is gone is dropped without its OnComplete, as DOTween's safe mode does.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { OutQuad, InCubic }

    public class Tween
    {
        internal Transform m_target;
        internal float m_duration, m_elapsed;
        internal Ease m_ease;
        internal Action m_start;
        internal Action<float> m_update;
        internal TweenCallback m_onComplete;

        /// <summary>False once the tween has completed or its target is gone.</summary>
        internal bool __Step(float deltaTime)
        {
            if (m_update != null && m_target == null) return false;
            m_start?.Invoke();
            m_start = null;
            m_elapsed += deltaTime;
            float t = Math.Min(m_elapsed / m_duration, 1f);
            m_update?.Invoke(m_ease == Ease.InCubic ? t * t * t : t * (2 - t));
            if (t < 1) return true;
            m_onComplete?.Invoke();
            return false;
        }
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_onComplete = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.m_ease = ease; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return DOTweenComponent.__Add(new Tweener { m_target = target, m_duration = duration, m_start = () => from = target.position, m_update = t => target.position = from + (endValue - from) * t });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return DOTweenComponent.__Add(new Tweener { m_target = target, m_duration = duration, m_start = () => from = target.localScale, m_update = t => target.localScale = from + (endValue - from) * t });
        }

        /// <summary>Shakes the scale each frame, less and less with fadeOut, and ends at the scale it began with.</summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            Vector3 from = default;
            return DOTweenComponent.__Add(new Tweener
            {
                m_target = target, m_duration = duration, m_start = () => from = target.localScale,
                m_update = t => target.localScale = t < 1 ? from + Vector3.one * (UnityEngine.Random.Range(-strength, strength) * (fadeOut ? 1 - t : 1)) : from,
            });
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback) => DOTweenComponent.__Add(new Tween { m_duration = delay, m_onComplete = callback });
    }

    public class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent s_instance;
        private readonly List<Tween> m_tweens = new List<Tween>();

        internal static T __Add<T>(T tween) where T : Tween
        {
            if (s_instance == null) s_instance = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            s_instance.m_tweens.Add(tween);
            return tween;
        }

        private void Update()
        {
            foreach (Tween tween in m_tweens.ToArray())
            {
                if (!tween.__Step(Time.deltaTime)) m_tweens.Remove(tween);
            }
        }
    }
}
