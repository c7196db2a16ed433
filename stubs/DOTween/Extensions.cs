// Stand-in for DOTween (DG.Tweening): the shortcut, settings and control extension methods.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 Round(Vector3 v) => new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z));
        static Tweener V(object target, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d, bool snap) =>
            DOTween.To(g, snap ? v => s(Round(v)) : s, end, d).SetTarget(target);
        static Vector3 Pos(Transform t, bool local) => local ? t.localPosition : t.position;
        static void Pos(Transform t, bool local, Vector3 v) { if (local) t.localPosition = v; else t.position = v; }
        static Tweener Move(Transform t, bool local, Vector3 end, float d, bool snap) => V(t, () => Pos(t, local), v => Pos(t, local, v), end, d, snap);
        static Tweener Axis(Transform t, bool local, int axis, float end, float d, bool snap) =>
            DOTween.To(() => Pos(t, local)[axis], x => { var p = Pos(t, local); p[axis] = snap ? MathF.Round(x) : x; Pos(t, local, p); }, end, d).SetTarget(t);

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) => Move(t, false, endValue, duration, snapping);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) => Axis(t, false, 1, endValue, duration, snapping);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) => Move(t, true, endValue, duration, snapping);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) => Axis(t, true, 0, endValue, duration, snapping);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) => Axis(t, true, 1, endValue, duration, snapping);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => V(t, () => t.localScale, v => t.localScale = v, endValue, duration, false);
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);
        /// <summary>
        /// The mode argument is ignored and every rotation takes the short way on each axis, which
        /// matches DOTween only for Fast, the one mode defined here.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(t, endValue, duration);

        // Euler angles are tweened; Fast takes each axis the short way round.
        static Tweener Rotate(Transform t, Vector3 end, float d)
        {
            static float Short(float a) => ((a % 360) + 540) % 360 - 180;
            return DOTween.To(() => t.rotation.eulerAngles, v => t.rotation = Quaternion.Euler(v), end, d,
                (s, e, k) => Vector3.LerpUnclamped(s, s + new Vector3(Short(e.x - s.x), Short(e.y - s.y), Short(e.z - s.z)), k)).SetTarget(t);
        }

        // Shakes the local position in the XY plane through vibrato*duration random points, fading out towards the start.
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            var p = new Vector3[n + 1];
            float a = UnityEngine.Random.Range(0f, 360f);
            for (int i = 1; i < n; i++, a += 180 + UnityEngine.Random.Range(-randomness, randomness))
                p[i] = new Vector3(MathF.Cos(a * Mathf.Deg2Rad), MathF.Sin(a * Mathf.Deg2Rad)) * strength * (fadeOut ? 1 - (float)i / n : 1);
            return DOTween.To(() => t.localPosition, v => t.localPosition = snapping ? Round(v) : v, Vector3.zero, duration, (s, _, k) =>
            {
                float x = Math.Clamp(k, 0, 1) * n; int i = Math.Min((int)x, n - 1);
                return s + Vector3.LerpUnclamped(p[i], p[i + 1], x - i);
            }).SetTarget(t).SetEase(Ease.Linear);
        }

        static Tweener Fade(object target, DOGetter<Color> g, DOSetter<Color> s, float end, float d) =>
            DOTween.To(() => g().a, a => { var c = g(); c.a = a; s(c); }, end, d).SetTarget(target);
        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) => Fade(r, () => r.color, c => r.color = c, endValue, duration);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }

    public static class TweenSettingsExtensions
    {
        static T Set<T>(T t, Action<T> set) where T : Tween { if (t != null && t.active) set(t); return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => Set(t, x => x.ease = ease);
        public static T SetLoops<T>(this T t, int loops) where T : Tween => Set(t, x => x.loops = loops == 0 ? 1 : loops);
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween => Set(t.SetLoops(loops), x => x.loopType = loopType);
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween => Set(t, x => x.autoKill = autoKillOnCompletion);
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween => Set(t, x => x.unscaled = isIndependentUpdate);
        public static T SetTarget<T>(this T t, object target) where T : Tween => Set(t, x => x.target = target);
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween => Set(t, x => x.onComplete = action);

        /// <summary>
        /// Sequences are built here only from AppendCallback and AppendInterval, so DOTween's
        /// Append, Join, Insert, Prepend and InsertCallback are not available to code compiled
        /// against this stub.
        /// </summary>
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s?.Add(s.duration, null, callback);
        public static Sequence AppendInterval(this Sequence s, float interval) => Set(s, x => x.duration += interval);
    }

    public static class TweenExtensions
    {
        static void Do(Tween t, Action<Tween> action) { if (t != null && t.active) action(t); }
        public static T Play<T>(this T t) where T : Tween { Do(t, x => x.Play(x.backwards)); return t; }
        public static T Pause<T>(this T t) where T : Tween { Do(t, x => x.playing = false); return t; }
        public static void PlayForward(this Tween t) => Do(t, x => x.Play(false));
        public static void PlayBackwards(this Tween t) => Do(t, x => x.Play(true));
        public static void Kill(this Tween t, bool complete = false) => Do(t, x => x.Kill(complete));
        public static void Goto(this Tween t, float to, bool andPlay = false) => Do(t, x => { x.waited = x.delay; x.playing = andPlay; x.Seek(to); });
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.playing;
    }
}
