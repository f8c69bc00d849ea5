// Stand-in for DOTween (DG.Tweening): sequences of tweens on a RectTransform's x and a CanvasGroup's alpha,
// with the three eases the game uses. A tween reads its start value when it begins to play and keeps it for
// restarts; tweens run on scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutCirc,
        InCirc,
        InExpo
    }

    public class Tween
    {
        internal Ease m_Ease;
        internal float m_Duration;
        internal float m_End;
        internal Func<float> m_Getter;
        internal Action<float> m_Setter;
        internal UnityEngine.Object m_Target;
        internal float m_Start;
        internal bool m_StartRead;
        internal float m_Delay;

        internal void Apply(float elapsed)
        {
            if (elapsed < m_Delay || m_Target == null)
            {
                return;
            }
            if (!m_StartRead)
            {
                m_Start = m_Getter();
                m_StartRead = true;
            }
            float t = Math.Clamp((elapsed - m_Delay) / m_Duration, 0, 1);
            t = m_Ease switch
            {
                Ease.OutCirc => MathF.Sqrt(1 - (t - 1) * (t - 1)),
                Ease.InCirc => 1 - MathF.Sqrt(1 - t * t),
                Ease.InExpo => t == 0 ? 0 : MathF.Pow(2, 10 * (t - 1)),
                _ => t
            };
            m_Setter(m_Start + (m_End - m_Start) * t);
        }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> m_Tweens = new List<Tween>();
        float m_Elapsed;
        /// <summary>
        /// A new sequence stays still until Restart is called, unlike DOTween, which by default
        /// starts a new tween playing on its own.
        /// </summary>
        bool m_Playing;
        public TweenCallback onComplete;

        public Sequence Append(Tween tween)
        {
            tween.m_Delay = m_Duration;
            m_Tweens.Add(tween);
            m_Duration = tween.m_Delay + tween.m_Duration;
            return this;
        }

        /// <summary>
        /// Starts with the tween added last.
        /// </summary>
        public Sequence Join(Tween tween)
        {
            tween.m_Delay = m_Tweens[m_Tweens.Count - 1].m_Delay;
            m_Tweens.Add(tween);
            m_Duration = Math.Max(m_Duration, tween.m_Delay + tween.m_Duration);
            return this;
        }

        /// <summary>
        /// The argument is ignored: every sequence stays in DOTween.s_Sequences after it completes
        /// and can be restarted, as DOTween allows only with autoKill false.
        /// </summary>
        public Sequence SetAutoKill(bool autoKill) => this;

        public void Pause()
        {
            m_Playing = false;
        }

        public void Restart(bool includeDelay = true, float changeDelayTo = -1)
        {
            // includeDelay and changeDelayTo have no effect here, unlike in DOTween.
            m_Elapsed = 0;
            m_Playing = true;
            Step(0);
        }

        internal void Step(float deltaTime)
        {
            if (!m_Playing)
            {
                return;
            }
            m_Elapsed += deltaTime;
            foreach (var tween in m_Tweens)
            {
                tween.Apply(m_Elapsed);
            }
            if (m_Elapsed >= m_Duration)
            {
                m_Playing = false;
                onComplete?.Invoke();
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Sequence> s_Sequences = new List<Sequence>();

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            s_Sequences.Add(sequence);
            return sequence;
        }

        internal static void Step(float deltaTime)
        {
            foreach (var sequence in s_Sequences.ToArray())
            {
                sequence.Step(deltaTime);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return new Tween
            {
                m_Target = target, m_End = endValue, m_Duration = duration,
                m_Getter = () => target.anchoredPosition.x,
                m_Setter = x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y)
            };
        }

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tween { m_Target = target, m_End = endValue, m_Duration = duration, m_Getter = () => target.alpha, m_Setter = alpha => target.alpha = alpha };
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.m_Ease = ease;
            return tween;
        }
    }
}
