// A plain replacement of DOTween written for this project (not DOTween's code): a small tween engine
// with the members the game calls, behaving as DOTween documents them.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening {
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum Ease { Linear, OutQuad }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast }
    public enum LogBehaviour { Default, ErrorsOnly }

    /// <summary>A tween's timeline: delay, then <c>loops</c> plays of <c>duration</c> seconds.</summary>
    public abstract class Tween {
        internal object target, id;
        internal float duration, delay, elapsed, seqStart;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, unscaled, paused, killed, started, fired;
        internal Sequence parent;
        internal TweenCallback onComplete;

        internal float Full => delay + duration * loops;

        /// <summary>The target is a destroyed engine object (safe mode then kills the tween).</summary>
        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        internal abstract void Startup();
        internal abstract void Apply(float p);

        /// <summary>Moves to <paramref name="time"/> (delay included); true when past the last loop.</summary>
        internal bool Goto(float time) {
            elapsed = time;
            float t = time - delay;
            if (t < 0 && !started) return false;
            if (!started) {
                started = true;
                Startup();
            }
            bool done = loops >= 0 && t >= duration * loops;
            int n = done ? loops - 1 : duration > 0 ? (int)(t / duration) : 0;
            float p = done || duration <= 0 ? 1 : Math.Max(0, t - n * duration) / duration;
            if (loopType == LoopType.Yoyo && n % 2 == 1) p = 1 - p;
            Apply(ease == Ease.Linear ? p : p * (2 - p));
            return done;
        }
    }

    public abstract class Tweener : Tween {
    }

    /// <summary>Tweens placed on a timeline (Append, Join, Insert) and played as one.</summary>
    public sealed class Sequence : Tween {
        internal readonly List<Tween> items = new List<Tween>();

        internal Sequence() {
            ease = Ease.Linear;
        }

        internal Sequence Add(float at, Tween t) {
            if (t == null || t.killed || t.parent != null) return this;
            DOTween.tweens.Remove(t);
            t.parent = this;
            t.seqStart = at;
            if (t.loops < 0) t.loops = 1;
            items.Add(t);
            duration = Math.Max(duration, at + t.Full);
            return this;
        }

        internal override void Startup() {
        }

        internal override void Apply(float p) {
            float at = p * duration;
            for (int i = 0; i < items.Count; i++) {
                Tween c = items[i];
                if (c.killed || (!c.started && at < c.seqStart)) continue;
                bool done = c.Goto(Math.Max(0, Math.Min(at - c.seqStart, c.Full)));
                if (done && !c.fired) DOTween.Call(c.onComplete);
                c.fired = done;
            }
        }
    }

    public static class DOTween {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static Driver driver;

        /// <summary>The hidden object whose Update advances every tween.</summary>
        sealed class Driver : MonoBehaviour {
            void Update() {
                foreach (Tween t in tweens.ToArray()) {
                    if (t.killed || t.paused) continue;
                    if (t.TargetGone) {
                        t.killed = true;
                        continue;
                    }
                    try {
                        if (t.Goto(t.elapsed + (t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime))) {
                            t.killed = true;
                            Call(t.onComplete);
                        }
                    } catch (Exception e) {
                        t.killed = true;
                        Debug.LogError("DOTween: tween killed after an error: " + e);
                    }
                }
                tweens.RemoveAll(t => t.killed);
            }
        }

        internal static T Add<T>(T t) where T : Tween {
            if (driver == null) {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<Driver>();
            }
            tweens.Add(t);
            return t;
        }

        /// <summary>Runs a callback; an exception is logged, as in DOTween's safe mode.</summary>
        internal static void Call(TweenCallback c) {
            try {
                if (c != null) c();
            } catch (Exception e) {
                Debug.LogError("DOTween: error inside a tween callback: " + e);
            }
        }

        internal static TweenerCore<T> Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
                Func<T, T, float, T> lerp, Func<T, T, bool, T> resolve) {
            return Add(new TweenerCore<T> { target = target, getter = getter, setter = setter, endValue = endValue, duration = duration, lerp = lerp, resolve = resolve });
        }

        internal static readonly Func<Vector3, Vector3, float, Vector3> LerpV = (a, b, p) => a + (b - a) * p;
        internal static readonly Func<Vector3, Vector3, bool, Vector3> EndV = (s, e, rel) => rel ? s + e : e;

        /// <summary>Tweening starts by itself; nothing needs configuring.</summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) {
        }

        public static TweenerCore<Vector3> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) {
            return Make(null, getter, setter, endValue, duration, LerpV, EndV);
        }

        public static Sequence Sequence() {
            return Add(new Sequence());
        }

        /// <summary>Kills every tween without completing it: no pending callback fires.</summary>
        public static void KillAll() {
            foreach (Tween t in tweens) t.killed = true;
        }

        /// <summary>Kills the tweens whose target or id is <paramref name="targetOrId"/>.</summary>
        public static void Kill(object targetOrId) {
            if (targetOrId == null) return;
            foreach (Tween t in tweens) {
                if (ReferenceEquals(t.target, targetOrId) || Equals(t.id, targetOrId)) t.killed = true;
            }
        }

        public static void PauseAll() {
            foreach (Tween t in tweens) t.paused = true;
        }

        public static void PlayAll() {
            foreach (Tween t in tweens) t.paused = false;
        }
    }

    public static class DOVirtual {
        /// <summary>Calls <paramref name="callback"/> once after <paramref name="delay"/> seconds (real time by default).</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) {
            Sequence s = DOTween.Sequence();
            s.duration = delay;
            s.unscaled = ignoreTimeScale;
            s.onComplete = callback;
            return s;
        }

        /// <summary>Tweens a float from <paramref name="from"/> to <paramref name="to"/>, passing each value to the callback.</summary>
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) {
            return DOTween.Make<float>(null, () => from, v => DOTween.Call(() => onVirtualUpdate(v)), to, duration,
                (a, b, p) => a + (b - a) * p, (s, e, rel) => rel ? s + e : e);
        }
    }
}

namespace DG.Tweening.Core {
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>A tween of one value read by a getter and written by a setter; the start is read when it first plays.</summary>
    public sealed class TweenerCore<T> : Tweener {
        internal DOGetter<T> getter;
        internal DOSetter<T> setter;
        internal T startValue, endValue, to;
        internal Func<T, T, float, T> lerp;
        internal Func<T, T, bool, T> resolve;

        internal override void Startup() {
            startValue = getter();
            to = resolve(startValue, endValue, relative);
        }

        internal override void Apply(float p) {
            if (TargetGone) return;
            setter(p >= 1 ? to : p <= 0 ? startValue : lerp(startValue, to, p));
        }
    }
}

namespace DG.Tweening.Plugins.Options {
    /// <summary>The one axis a Vector3 tween writes (DOMoveX, DOLocalMoveX, DOScaleY ...); None writes all three.</summary>
    public enum AxisConstraint { None, X, Y, Z }
}
