// A plain replacement of DOTween written for this project (not DOTween's code): the shortcut, settings
// and control extension methods the game calls.
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening {
    /// <summary>Transform tweens; each has the Transform as its target and reads its start when it first plays.</summary>
    public static class ShortcutExtensions {
        static TweenerCore<Vector3> V(Transform t, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d, AxisConstraint axis = AxisConstraint.None) {
            DOSetter<Vector3> set = axis == AxisConstraint.None ? s : v => {
                Vector3 c = g();
                if (axis == AxisConstraint.X) c.x = v.x;
                else if (axis == AxisConstraint.Y) c.y = v.y;
                else c.z = v.z;
                s(c);
            };
            return DOTween.Make(t, g, set, end, d, DOTween.LerpV, DOTween.EndV);
        }

        static Vector3 All(float f) {
            return new Vector3(f, f, f);
        }

        public static TweenerCore<Vector3> DOMove(this Transform target, Vector3 endValue, float duration) {
            return V(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static TweenerCore<Vector3> DOMoveX(this Transform target, float endValue, float duration) {
            return V(target, () => target.position, v => target.position = v, All(endValue), duration, AxisConstraint.X);
        }

        public static TweenerCore<Vector3> DOMoveY(this Transform target, float endValue, float duration) {
            return V(target, () => target.position, v => target.position = v, All(endValue), duration, AxisConstraint.Y);
        }

        public static TweenerCore<Vector3> DOLocalMoveX(this Transform target, float endValue, float duration) {
            return V(target, () => target.localPosition, v => target.localPosition = v, All(endValue), duration, AxisConstraint.X);
        }

        public static TweenerCore<Vector3> DOScale(this Transform target, Vector3 endValue, float duration) {
            return V(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static TweenerCore<Vector3> DOScaleY(this Transform target, float endValue, float duration) {
            return V(target, () => target.localScale, v => target.localScale = v, All(endValue), duration, AxisConstraint.Y);
        }

        /// <summary>Rotates in Euler angles: relative spins by the given degrees, otherwise the shortest way (Fast).</summary>
        public static TweenerCore<Vector3> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) {
            return DOTween.Make(target, () => target.rotation.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration, DOTween.LerpV,
                (s, e, rel) => rel ? s + e : s + new Vector3(Turn(e.x - s.x), Turn(e.y - s.y), Turn(e.z - s.z)));
        }

        static float Turn(float deg) {
            deg %= 360f;
            return deg > 180f ? deg - 360f : deg < -180f ? deg + 360f : deg;
        }

        /// <summary>Adds its own change to localPosition each update, so it blends with other moves; total move = byValue.</summary>
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration) {
            Vector3 last = default(Vector3);
            return V(target, () => last = default(Vector3), v => {
                target.localPosition += v - last;
                last = v;
            }, byValue, duration);
        }
    }

    public static class TweenSettingsExtensions {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween {
            t.ease = ease;
            return t;
        }

        /// <summary>-1 loops forever; 0 counts as 1.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween {
            t.loops = loops == 0 ? 1 : loops < -1 ? -1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween {
            t.relative = true;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween {
            t.delay = delay;
            return t;
        }

        /// <summary>true: advance on unscaled time (ignore Time.timeScale).</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween {
            t.id = id;
            return t;
        }

        /// <summary>Fires once, on the update the tween completes; never on a kill.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween {
            t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t) {
            return s.Add(s.duration, t);
        }

        public static Sequence Join(this Sequence s, Tween t) {
            return s.Add(s.items.Count > 0 ? s.items[s.items.Count - 1].seqStart : 0, t);
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t) {
            return s.Add(atPosition, t);
        }
    }

    public static class TweenExtensions {
        /// <summary>Stops the tween without completing it; harmless on null or dead tweens.</summary>
        public static void Kill(this Tween t) {
            if (t != null) t.killed = true;
        }

        public static float Duration(this Tween t, bool includeLoops = true) {
            return !includeLoops ? t.duration : t.loops < 0 ? float.PositiveInfinity : t.duration * t.loops;
        }
    }
}
