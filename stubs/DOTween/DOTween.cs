// Stand-in for DOTween (DG.Tweening): the tween manager, tweens, sequences and eases. Tweens move values over
// the engine's simulated time; the engine's LateFrame event updates them once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    /// <summary>
    /// Only Restart and Yoyo are defined here, while DOTween's LoopType also has Incremental, so
    /// code that asks for incremental loops won't compile against this stub.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// Only Fast is defined here; DOTween's RotateMode also has FastBeyond360, WorldAxisAdd and
    /// LocalAxisAdd.
    /// </summary>
    public enum RotateMode { Fast }
    /// <summary>
    /// Six eases are defined here, against DOTween's full set (OutSine, InOutQuad, the cubic,
    /// elastic and bounce families and more), and EaseCurve evaluates any value its switch does not
    /// name as OutQuad.
    /// </summary>
    public enum Ease { Linear, InSine, InOutSine, InQuad, OutQuad, OutQuint }

    static class EaseCurve
    {
        public static float Eval(Ease e, float t) => e switch
        {
            Ease.Linear => t,
            Ease.InSine => InSine(t),
            Ease.InOutSine => t < .5f ? InSine(2 * t) / 2 : 1 - InSine(2 - 2 * t) / 2,
            Ease.InQuad => MathF.Pow(t, 2),
            Ease.OutQuint => 1 - MathF.Pow(1 - t, 5),
            _ => 1 - MathF.Pow(1 - t, 2) // OutQuad
        };
        static float InSine(float t) => 1 - MathF.Cos(t * MathF.PI / 2);
    }

    public static class DOTween
    {
        public static float timeScale = 1f;
        internal static readonly List<Tween> tweens = new List<Tween>();

        static DOTween() { Engine.LateFrame += Update; Engine.Resetting += () => KillAll(); }

        static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.Kill(false); continue; }
                try { t.Tick((t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime) * timeScale); }
                catch (Exception e) { UnityEngine.Debug.LogWarning("DOTween: an error in a tween or its callback; the tween is killed: " + e); t.Kill(false); }
            }
        }

        internal static T Add<T>(T t) where T : Tween { tweens.Add(t); return t; }
        internal static Tweener To<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp) =>
            Add(new TweenerCore<T>(getter, setter, endValue, duration, lerp));
        /// <summary>
        /// Only float, Vector3 and Color values can be tweened through To in this stub, whereas
        /// DOTween's To also has overloads for int, Vector2, Quaternion, Rect, string and other
        /// types.
        /// </summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) => To(getter, setter, endValue, duration, Mathf.LerpUnclamped);
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) => To(getter, setter, endValue, duration, Vector3.LerpUnclamped);
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) => To(getter, setter, endValue, duration, Color.LerpUnclamped);
        public static Sequence Sequence() => Add(new Sequence());

        static int KillWhere(Predicate<Tween> match, bool complete)
        {
            int n = 0;
            foreach (var t in tweens.ToArray()) if (t.active && match(t)) { t.Kill(complete); n++; }
            return n;
        }
        public static int KillAll(bool complete = false) => KillWhere(t => true, complete);
        public static int Kill(object target, bool complete = false) => KillWhere(t => target != null && Equals(t.target, target), complete);
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float v = from;
            return DOTween.To(() => v, x => onVirtualUpdate(v = x), to, duration);
        }
    }

    // position: time into the whole tween (all loops, delay excluded); Apply gets the time into the current loop.
    public abstract class Tween
    {
        public float timeScale = 1f;
        internal object target;
        internal bool active = true, playing = true, backwards, autoKill = true, unscaled, started, completed;
        internal float duration, delay, waited, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Sequence parent;
        internal float Full => loops < 0 ? float.PositiveInfinity : duration * loops;

        protected virtual void Startup() { }
        protected abstract void Apply(float time, int loop);

        internal void Tick(float dt)
        {
            if (!playing) return;
            dt *= timeScale;
            if (!backwards && waited < delay) { waited += dt; if (waited < delay) return; dt = waited - delay; waited = delay; }
            Seek(position + (backwards ? -dt : dt));
        }

        internal void Seek(float to)
        {
            if (!active) return;
            if (!started) { started = true; Startup(); }
            position = Math.Clamp(to, 0, Full);
            int loop = duration > 0 ? (int)(position / duration) : 0;
            if (loops > 0 && loop >= loops) loop = loops - 1;
            float time = position - loop * duration;
            Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - time : time, loop);
            if (!active) return;
            if (position >= Full)
            {
                playing = false;
                if (completed) return;
                completed = true;
                onComplete?.Invoke();
                if (autoKill && parent == null) Kill(false);
            }
            else { completed = false; if (backwards && position <= 0) playing = false; }
        }

        internal void Play(bool back)
        {
            backwards = back;
            if (active && (back ? position > 0 : position < Full)) playing = true;
        }

        internal void Kill(bool complete)
        {
            if (!active) return;
            if (complete && loops >= 0) { Seek(Full); if (!active) return; }
            active = playing = false;
            DOTween.tweens.Remove(this);
            if (this is Sequence s) foreach (var i in s.items) i.tween?.Kill(false);
        }
    }

    public abstract class Tweener : Tween
    {
        public abstract Tweener ChangeStartValue(object newStartValue, float newDuration = -1);
    }

    sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly T end;
        T start;
        bool hasStart;

        public TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        { this.getter = getter; this.setter = setter; this.end = end; this.duration = duration; this.lerp = lerp; }

        protected override void Startup() { if (!hasStart) start = getter(); hasStart = true; }
        protected override void Apply(float time, int loop) =>
            setter(lerp(start, end, EaseCurve.Eval(ease, duration > 0 ? time / duration : 1)));
        public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1)
        {
            if (!(newStartValue is T))
            {
                UnityEngine.Debug.LogWarning($"DOTween: ChangeStartValue: incorrect newStartValue type (is {newStartValue?.GetType().ToString() ?? "null"}, should be {typeof(T)}); the tween is left as it was");
                return this;
            }
            start = (T)newStartValue; hasStart = true; position = 0; completed = false;
            if (newDuration >= 0) duration = newDuration;
            return this;
        }
    }

    // Nested tweens are driven by the sequence; callbacks fire when the sequence's time passes them going forward.
    public sealed class Sequence : Tween
    {
        internal readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        internal float last = -1;
        int lastLoop;

        internal Sequence() { ease = Ease.Linear; }

        internal Sequence Add(float at, Tween t, TweenCallback cb)
        {
            if (!active || t != null && (!t.active || t.parent != null)) return this;
            if (t != null) { DOTween.tweens.Remove(t); t.parent = this; at += t.delay; t.delay = 0; }
            items.Add((at, t, cb));
            // A nested tween set to loop forever makes the sequence's duration infinite here,
            // whereas DOTween runs such a nested tween's loops once.
            duration = Math.Max(duration, at + (t?.Full ?? 0));
            return this;
        }

        protected override void Apply(float time, int loop)
        {
            float from = loop != lastLoop && loopType != LoopType.Yoyo ? -1 : last;
            lastLoop = loop; last = time;
            if (from == time) return;
            for (int i = 0; i < items.Count && active; i++)
            {
                var (at, t, cb) = items[i];
                if (cb != null) { if (from < at && at <= time) cb(); }
                else if (Math.Max(from, time) >= at && Math.Min(from, time) <= at + t.Full) t.Seek(Math.Clamp(time - at, 0, t.Full));
            }
        }
    }
}
