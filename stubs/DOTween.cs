// Stand-in for DOTween (DG.Tweening): tweens run with the engine's frame loop, on scaled time.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only six of DOTween's many eases exist in this stub, and any value that Evaluate does not
    /// list gets the OutQuad curve.
    /// </summary>
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        OutCubic,
        OutExpo,
        OutBack
    }

    /// <summary>
    /// DOTween also has LoopType.Incremental; this stub has no such value.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public static class DOTween
    {
        // Root tweens in creation order; tweens appended to a Sequence are driven by it instead.
        private static readonly List<Tween> active = new List<Tween>();

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Float(null, getter, setter, endValue, duration);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return new TweenerCore<int>(null, getter, setter, endValue, duration,
                (a, b, f) => (int)Math.Round(a + (b - a) * (double)f), (a, b) => a + b, (a, b) => Math.Abs(b - a));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Vector(null, getter, setter, endValue, duration);
        }

        /// <summary>
        /// The complete argument is ignored here, so tweens are only stopped where they are; in
        /// DOTween, KillAll(true) first completes each tween, which sets its end value and fires
        /// its OnComplete.
        /// </summary>
        public static int KillAll(bool complete = false)
        {
            int count = 0;
            foreach (Tween tween in active.ToArray())
            {
                if (!tween.killed)
                {
                    tween.Kill();
                    count++;
                }
            }
            return count;
        }

        // Called by Engine.Step once a frame with deltaTime already scaled by Time.timeScale.
        internal static void Tick(float scaledDt)
        {
            if (scaledDt <= 0f || active.Count == 0)
            {
                return;
            }
            foreach (Tween tween in active.ToArray())
            {
                if (!tween.killed && tween.owner == null)
                {
                    tween.Advance(scaledDt);
                }
            }
            active.RemoveAll(t => t.killed || t.owner != null);
        }

        internal static void Register(Tween tween)
        {
            active.Add(tween);
        }

        internal static int KillTarget(object target)
        {
            int count = 0;
            foreach (Tween tween in active.ToArray())
            {
                if (!tween.killed && tween.owner == null && ReferenceEquals(tween.target, target))
                {
                    tween.Kill();
                    count++;
                }
            }
            return count;
        }

        internal static Tweener Float(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float>(target, getter, setter, endValue, duration,
                (a, b, f) => a + (b - a) * f, (a, b) => a + b, (a, b) => Math.Abs(b - a));
        }

        internal static Tweener Vector(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(target, getter, setter, endValue, duration,
                (a, b, f) => a + (b - a) * f, (a, b) => a + b, (a, b) => (b - a).magnitude);
        }

        // Euler-angle tween that turns each axis the short way (DOTween's RotateMode.Fast).
        internal static Tweener Rotation(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            TweenerCore<Vector3> tween = (TweenerCore<Vector3>)Vector(target, getter, setter, endValue, duration);
            tween.fixEnd = (from, to) => new Vector3(from.x + ShortAngle(from.x, to.x), from.y + ShortAngle(from.y, to.y),
                from.z + ShortAngle(from.z, to.z));
            return tween;
        }

        private static float ShortAngle(float from, float to)
        {
            float delta = (to - from) % 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            else if (delta <= -180f)
            {
                delta += 360f;
            }
            return delta;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.OutCubic:
                    t -= 1f;
                    return t * t * t + 1f;
                case Ease.OutExpo:
                    return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.OutBack:
                    const float s = 1.70158f;
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                default:
                    return t * (2f - t);
            }
        }
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative;
        internal bool isSpeedBased;
        internal TweenCallback onStart;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal Sequence owner;
        internal bool started;
        internal bool killed;
        // Time fed to this tween so far, its delay included.
        internal float elapsed;

        internal Tween(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            DOTween.Register(this);
        }

        // Length on a sequence's timeline; infinite loops never end.
        internal float FullLength
        {
            get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; }
        }

        internal void Advance(float dt)
        {
            if (killed)
            {
                return;
            }
            if (target is UnityEngine.Object unityTarget && unityTarget == null)
            {
                Kill();
                return;
            }
            elapsed += dt;
            float runTime = elapsed - delay;
            if (runTime < 0f)
            {
                return;
            }
            try
            {
                if (!started)
                {
                    started = true;
                    Startup();
                    Fire(onStart);
                }
                bool done = loops >= 0 && runTime >= duration * loops;
                if (!killed)
                {
                    Apply(done ? duration * loops : runTime, done);
                }
                if (!killed)
                {
                    Fire(onUpdate);
                }
                if (done && !killed)
                {
                    killed = true;
                    Fire(onComplete);
                }
            }
            catch (Exception e)
            {
                // Like DOTween's safe mode: a getter or setter that throws kills its tween, and the error is logged.
                Debug.LogException(e);
                killed = true;
            }
        }

        // An error in a callback is logged and the tween goes on, as in DOTween's safe mode.
        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Stops the tween where it is (no caller asks to complete it first).
        internal virtual void Kill()
        {
            killed = true;
        }

        // Captures start values when the tween starts, after its delay.
        internal abstract void Startup();

        internal abstract void Apply(float runTime, bool done);
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(object target, float duration) : base(target, duration)
        {
        }

        internal override void Apply(float runTime, bool done)
        {
            float fraction = 1f;
            int loop = done ? Math.Max(loops - 1, 0) : 0;
            if (!done && duration > 0f)
            {
                loop = (int)(runTime / duration);
                fraction = (runTime - loop * duration) / duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                fraction = 1f - fraction;
            }
            Set(DOTween.Evaluate(ease, fraction));
        }

        internal abstract void Set(float easedFraction);
    }

    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly T endValue;
        private readonly Func<T, T, float, T> lerp;
        private readonly Func<T, T, T> add;
        private readonly Func<T, T, float> distance;
        internal Func<T, T, T> fixEnd;
        private T from;
        private T to;

        internal TweenerCore(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, float> distance) : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
            this.add = add;
            this.distance = distance;
        }

        internal override void Startup()
        {
            from = getter();
            to = isRelative ? add(from, endValue) : endValue;
            if (fixEnd != null && !isRelative)
            {
                to = fixEnd(from, to);
            }
            if (isSpeedBased)
            {
                // The duration given was a speed in units per second.
                duration = duration > 0f ? distance(from, to) / duration : 0f;
            }
        }

        internal override void Set(float easedFraction)
        {
            setter(lerp(from, to, easedFraction));
        }
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            internal float at;
            internal Tween tween;
            internal TweenCallback callback;
            internal bool fired;
        }

        private readonly List<Item> items = new List<Item>();
        private float length;

        internal Sequence() : base(null, 0f)
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween tween)
        {
            if (tween != null && !tween.killed)
            {
                tween.owner = this;
                items.Add(new Item { at = length, tween = tween });
                // A Sequence appended here adds only its delay to the length, because its duration
                // stays 0 until its own Startup copies its length in; in DOTween, a nested
                // Sequence takes up its full duration, and later items start after it.
                length += tween.FullLength;
            }
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            length += interval;
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            foreach (Item item in items)
            {
                item.at += interval;
            }
            length += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { at = length, callback = callback });
            return this;
        }

        internal override void Startup()
        {
            duration = length;
        }

        /// <summary>
        /// The Sequence's own ease and loops are not used for its timeline: each callback fires
        /// once, and each child is killed when it is done, so a looped Sequence plays its contents
        /// only once; DOTween replays a Sequence on each loop and eases its timeline.
        /// </summary>
        internal override void Apply(float runTime, bool done)
        {
            foreach (Item item in items)
            {
                if (killed)
                {
                    return;
                }
                if (!done && runTime < item.at)
                {
                    break;
                }
                if (item.callback != null)
                {
                    if (!item.fired)
                    {
                        item.fired = true;
                        Fire(item.callback);
                    }
                }
                else if (!item.tween.killed)
                {
                    float dt = done ? 1e7f : runTime - item.at - item.tween.elapsed;
                    item.tween.Advance(Math.Max(dt, 0f));
                }
            }
        }

        internal override void Kill()
        {
            base.Kill();
            foreach (Item item in items)
            {
                if (item.tween != null)
                {
                    item.tween.killed = true;
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.isRelative = true;
            return t;
        }

        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            t.isSpeedBased = true;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        // Kills the tweens whose target is this component (the transform shortcuts target their Transform).
        public static int DOKill(this Component target, bool complete = false)
        {
            // The complete argument is ignored here, so no end value is set and no OnComplete
            // fires; in DOTween, DOKill(true) completes the tweens before it kills them.
            return DOTween.KillTarget(target);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Vector(target, () => target.position, x => target.position = x, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Float(target, () => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Vector(target, () => target.localPosition, x => target.localPosition = x, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.Float(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Float(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Rotation(target, () => target.eulerAngles, x => target.eulerAngles = x, endValue, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Rotation(target, () => target.localEulerAngles, x => target.localEulerAngles = x, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Vector(target, () => target.localScale, x => target.localScale = x, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOTween.Float(target, () => target.localScale.y, y =>
            {
                Vector3 s = target.localScale;
                s.y = y;
                target.localScale = s;
            }, endValue, duration);
        }

        // Adds its own change to whatever else moves the transform, so several can run at once.
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 applied = Vector3.zero;
            return DOTween.Vector(target, () => applied, x =>
            {
                target.localPosition += x - applied;
                applied = x;
            }, byValue, duration);
        }

        public static Tweener DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 applied = Vector3.zero;
            return DOTween.Vector(target, () => applied, x =>
            {
                target.localRotation = target.localRotation * Quaternion.Euler(x - applied);
                applied = x;
            }, byValue, duration);
        }
    }
}
