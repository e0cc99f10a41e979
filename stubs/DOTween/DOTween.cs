// Stand-in for DOTween (DG.Tweening): the tweens the game makes (DOMove, DOLocalMoveY, DOScale,
// DOShakePosition, DOFade, sequences) with their settings (SetEase, SetDelay, OnComplete) and
// DOKill. Every tween plays at once and is advanced each frame by the engine loop in scaled time; a
// tween whose target was destroyed is dropped without its callback.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad
    }

    public abstract class Tween
    {
        internal object m_Target;
        internal float m_DelayLeft;
        internal Ease m_Ease = Ease.OutQuad;
        internal TweenCallback m_OnComplete;
        internal bool m_Killed;

        /// <summary>Plays dt seconds more; true once complete (OnComplete has run). dt keeps what is left over.</summary>
        internal bool Advance(ref float dt)
        {
            float wait = Math.Min(dt, m_DelayLeft);
            m_DelayLeft -= wait;
            dt -= wait;
            if (m_DelayLeft > 0f || !Run(ref dt))
            {
                return false;
            }
            if (m_OnComplete != null)
            {
                m_OnComplete();
            }
            return true;
        }

        internal abstract bool Run(ref float dt);

        internal virtual bool TargetGone()
        {
            return m_Target is UnityEngine.Object o && o == null;
        }
    }

    public sealed class Tweener : Tween
    {
        private readonly float m_Duration;
        private readonly Action m_Startup;
        private readonly Action<float> m_Apply;
        private float m_Elapsed;
        private bool m_Started;

        /// <param name="startup">reads the start value when the tween starts playing</param>
        /// <param name="apply">sets the value at an eased progress from 0 to 1</param>
        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            m_Target = target;
            m_Duration = duration;
            m_Startup = startup;
            m_Apply = apply;
            DOTween.Add(this);
        }

        internal override bool Run(ref float dt)
        {
            if (!m_Started)
            {
                m_Started = true;
                m_Startup();
            }
            m_Elapsed += dt;
            bool done = m_Elapsed >= m_Duration;
            dt = done ? m_Elapsed - m_Duration : 0f;
            float p = done ? 1f : m_Elapsed / m_Duration;
            m_Apply(m_Ease == Ease.Linear ? p : p * (2f - p));
            return done;
        }
    }

    /// <summary>Tweens played one after another.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> m_Items = new List<Tween>();
        private int m_Index;

        internal void Add(Tween t)
        {
            DOTween.s_Active.Remove(t);
            m_Items.Add(t);
        }

        internal override bool Run(ref float dt)
        {
            for (; m_Index < m_Items.Count; m_Index++)
            {
                if (!m_Items[m_Index].Advance(ref dt))
                {
                    return false;
                }
            }
            return true;
        }

        internal override bool TargetGone()
        {
            return m_Items.Exists(t => t.TargetGone());
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_Active = new List<Tween>();
        private static readonly Action s_Tick = Tick;

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Add(s);
            return s;
        }

        internal static void Add(Tween t)
        {
            if (!EngineLoop.s_Tickers.Contains(s_Tick))
            {
                // The loop was reset since the last tween: the tweens left belong to a cleared scene.
                s_Active.Clear();
                EngineLoop.s_Tickers.Add(s_Tick);
            }
            s_Active.Add(t);
        }

        private static void Tick()
        {
            foreach (Tween t in s_Active.ToArray())
            {
                float dt = Time.deltaTime;
                try
                {
                    if (t.m_Killed || t.TargetGone() || t.Advance(ref dt))
                    {
                        s_Active.Remove(t);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    s_Active.Remove(t);
                }
            }
        }

        /// <summary>Kills the playing tweens of a target; complete first sets their end values and runs OnComplete.</summary>
        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in s_Active.ToArray())
            {
                if (!t.m_Killed && ReferenceEquals(t.m_Target, target))
                {
                    t.m_Killed = true;
                    count++;
                    if (complete)
                    {
                        float rest = float.MaxValue;
                        t.Advance(ref rest);
                    }
                }
            }
            return count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t);
            return s;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_Ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_DelayLeft = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(target, duration, () => from = target.position, p => target.position = Vector3.Lerp(from, endValue, p));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.localPosition.y, p =>
            {
                Vector3 local = target.localPosition;
                local.y = Mathf.Lerp(from, endValue, p);
                target.localPosition = local;
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = Vector3.one;
            return new Tweener(target, duration, () => from = target.localScale, p => target.localScale = Vector3.Lerp(from, Vector3.one * endValue, p));
        }

        /// <summary>
        /// Moves the local position to vibrato random offsets of length strength in turn (fading to
        /// nothing when fadeOut) and back to the start at the end. The spread between successive
        /// directions (randomness) is not modelled: each offset takes a fresh random direction.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3 from = Vector3.zero;
            Vector3 offset = Vector3.zero;
            int shake = -1;
            return new Tweener(target, duration, () => from = target.localPosition, p =>
            {
                int n = Mathf.Min((int)(p * vibrato), vibrato);
                if (n != shake)
                {
                    shake = n;
                    offset = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)).normalized * strength;
                }
                Vector3 pos = p >= 1f ? from : from + offset * (fadeOut ? 1f - p : 1f);
                target.localPosition = snapping ? new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z)) : pos;
            });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = 1f;
            return new Tweener(target, duration, () => from = target.alpha, p => target.alpha = Mathf.Lerp(from, endValue, p));
        }

        /// <summary>Kills the tweens playing on this target; complete sets their end values first.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
