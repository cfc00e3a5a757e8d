// Stands in for DOTween (DG.Tweening): a small working replacement. Tweens are driven by EngineLoop.OnFrame on game
// time: delay, duration, ease, loops (Restart/Yoyo/Incremental), end value applied, OnComplete once at the end and
// never for a killed tween (unless killed with complete=true). Tweens register per target for Kill/IsTweening.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    /// <summary>
    /// Only some of DOTween's eases, and numbered differently from its Ease enum, which begins with
    /// Unset, so an ease stored as a number does not carry over between the two.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad, InOutQuad, OutQuint, InCirc, InBack, OutBack, OutElastic, OutBounce }
    public enum LoopType { Restart, Yoyo, Incremental }
    /// <summary>
    /// Only DOTween's first two rotate modes; its axis-adding modes are not here.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        internal object target;
        internal float delay, duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal float amplitude = -1f, period;
        internal TweenCallback onComplete;
        internal bool active = true, started, completed, sequenced;
        internal double elapsed; // game time since the tween was made, delay included (double: frame steps add up exactly enough)

        /// <summary>Time from the tween's start to its end, delay included (infinite for endless loops).</summary>
        internal float Length { get { return loops < 0 ? float.PositiveInfinity : delay + Body; } }
        internal virtual float Body { get { return duration * loops; } }

        internal virtual bool TargetGone { get { return target is UnityEngine.Object o && o == null; } }

        internal void Step(float dt)
        {
            if (TargetGone) { KillTween(false); return; }
            Goto(elapsed + dt);
        }

        /// <summary>Moves the tween to the given time since its start (delay included), firing what it passes.</summary>
        internal void Goto(double time)
        {
            if (!active || completed) return;
            elapsed = time;
            if (time < delay) return;
            if (!started) { started = true; Begin(); }
            float local = (float)(time - delay);
            Render(Math.Min(local, loops < 0 ? local : Body));
            if (loops >= 0 && local >= Body && active)
            {
                completed = true;
                if (onComplete != null) onComplete();
                if (!sequenced) active = false;
            }
        }

        internal abstract void Begin();
        internal abstract void Render(float local);

        internal void KillTween(bool complete)
        {
            if (!active) return;
            if (complete && !completed && loops >= 0) Goto(Length);
            active = false;
            KillChildren();
        }

        internal virtual void KillChildren() { }
    }

    /// <summary>A tween of one value from its value at start (after the delay) to an end value.</summary>
    public class Tweener : Tween
    {
        internal Action capture;       // reads the start value
        internal Action<float> apply;  // sets the value at a factor k (0 = start, 1 = end; beyond for overshoot/increments)

        internal override void Begin() { capture(); }

        internal override void Render(float local)
        {
            int loop; float p;
            if (duration <= 0f) { loop = Math.Max(loops, 1) - 1; p = 1f; }
            else
            {
                loop = (int)(local / duration);
                p = local / duration - loop;
                if (loops >= 0 && loop >= loops) { loop = loops - 1; p = 1f; }
            }
            float e = loopType == LoopType.Yoyo && loop % 2 == 1 ? Eases.Evaluate(this, 1f - p) : Eases.Evaluate(this, p);
            apply(loopType == LoopType.Incremental ? loop + e : e);
        }
    }

    /// <summary>Tweens and callbacks placed on one timeline, played in order.</summary>
    public class Sequence : Tween
    {
        class Item { public float at; public Tween tween; public TweenCallback callback; public bool fired; }
        readonly List<Item> items = new List<Item>();

        internal override float Body { get { return duration; } }

        internal override bool TargetGone
        {
            get
            {
                if (base.TargetGone) return true;
                foreach (Item i in items) if (i.tween != null && !i.tween.completed && i.tween.TargetGone) return true;
                return false;
            }
        }

        internal void Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                DOTween.Unregister(tween);
                tween.sequenced = true;
                duration = Math.Max(duration, at + tween.Length);
            }
            else duration = Math.Max(duration, at);
            items.Add(new Item { at = at, tween = tween, callback = callback });
        }

        internal override void Begin() { }

        /// <summary>
        /// The sequence's own ease is never applied: children see the timeline linearly, whereas
        /// DOTween eases a whole Sequence that was given SetEase.
        /// </summary>
        internal override void Render(float local)
        {
            foreach (Item i in items.ToArray())
            {
                if (!active) return;
                if (local < i.at) continue;
                if (i.tween != null) i.tween.Goto(local - i.at);
                else if (!i.fired) { i.fired = true; if (i.callback != null) i.callback(); }
            }
        }

        internal override void KillChildren()
        {
            foreach (Item i in items) if (i.tween != null) i.tween.active = false;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        internal static T Register<T>(T t) where T : Tween
        {
            if (!hooked)
            {
                hooked = true;
                EngineLoop.OnFrame -= Update; EngineLoop.OnFrame += Update;
                EngineLoop.OnReset -= Clear; EngineLoop.OnReset += Clear;
            }
            tweens.Add(t);
            return t;
        }

        internal static void Unregister(Tween t) { tweens.Remove(t); }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
                if (t.active) t.Step(dt);
            tweens.RemoveAll(t => !t.active);
        }

        static void Clear()
        {
            tweens.Clear();
            hooked = false;
        }

        internal static Tweener To(object target, DOGetter<float> get, DOSetter<float> set, float end, float duration)
        {
            float start = 0f;
            return Register(new Tweener
            {
                target = target, duration = duration,
                capture = () => start = get(),
                apply = k => set(start + (end - start) * k)
            });
        }

        internal static Tweener To(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return Register(new Tweener
            {
                target = target, duration = duration,
                capture = () => start = get(),
                apply = k =>
                {
                    Vector3 v = start + (end - start) * k;
                    set(snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v);
                }
            });
        }

        public static Sequence Sequence() { return Register(new Sequence()); }

        /// <summary>Kills the tweens of that target; with complete, they first jump to their end (OnComplete fires).</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (t.active && ReferenceEquals(t.target, targetOrId)) { t.KillTween(complete); n++; }
            tweens.RemoveAll(t => !t.active);
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            Tween[] all = tweens.ToArray();
            foreach (Tween t in all) t.KillTween(complete);
            tweens.RemoveAll(t => !t.active);
            return all.Length;
        }

        public static bool IsTweening(object targetOrId)
        {
            foreach (Tween t in tweens)
                if (t.active && !t.completed && ReferenceEquals(t.target, targetOrId)) return true;
            return false;
        }
    }

    public static class DOVirtual
    {
        /// <summary>Tweens a virtual float, handing every value (the last one being the end value) to onVirtualUpdate.</summary>
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float v = from;
            return DOTween.To(null, () => v, x => { v = x; onVirtualUpdate(x); }, to, duration);
        }
    }

    /// <summary>Ease curves: position p in [0,1] to progress (0 at 0, 1 at 1; Back/Elastic overshoot in between).</summary>
    static class Eases
    {
        internal static float Evaluate(Tween t, float p)
        {
            if (p <= 0f) return 0f;
            if (p >= 1f) return 1f;
            float s = t.amplitude < 0f ? 1.70158f : t.amplitude;
            switch (t.ease)
            {
                case Ease.Linear: return p;
                case Ease.InQuad: return p * p;
                case Ease.OutQuad: return p * (2f - p);
                case Ease.InOutQuad: return p < 0.5f ? 2f * p * p : -1f + (4f - 2f * p) * p;
                case Ease.OutQuint: { float q = 1f - p; return 1f - q * q * q * q * q; }
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - p * p);
                case Ease.InBack: return p * p * ((s + 1f) * p - s);
                case Ease.OutBack: { float q = p - 1f; return q * q * ((s + 1f) * q + s) + 1f; }
                case Ease.OutElastic:
                {
                    // Here the period is a fraction of the tween's duration; DOTween's OutElastic
                    // takes a period given through SetEase in seconds, so the two agree only for
                    // one-second tweens or the default period.
                    float per = t.period > 0f ? t.period : 0.3f;
                    float a = t.amplitude < 1f ? 1f : t.amplitude;
                    float shift = per / (2f * (float)Math.PI) * (float)Math.Asin(1f / a);
                    return a * (float)Math.Pow(2, -10 * p) * (float)Math.Sin((p - shift) * 2f * Math.PI / per) + 1f;
                }
                case Ease.OutBounce:
                    if (p < 1f / 2.75f) return 7.5625f * p * p;
                    if (p < 2f / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
                    if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
                    p -= 2.625f / 2.75f; return 7.5625f * p * p + 0.984375f;
            }
            return p;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}
