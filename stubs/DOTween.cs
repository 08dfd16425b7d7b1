// Stand-in for DOTween (DG.Tweening): a small working replacement with the calls the game makes.
// Tweens move their target on the engine's frame clock; a zero or negative duration sets the end
// value at once; OnComplete runs when a tween ends; DOKill stops a target's tweens without it,
// DOTween.Kill those of a target or of an id that SetId gave.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuart }

    public enum RotateMode { Fast }

    public class Tweener
    {
        static readonly List<Tweener> running = new List<Tweener>();
        readonly Transform target;
        readonly float duration;
        readonly Action<float> apply;
        float elapsed;
        /// <summary>
        /// With no SetEase call, a tween here runs linearly, because Linear is this enum's first
        /// value; DOTween's own default ease is OutQuad.
        /// </summary>
        Ease ease;
        Action complete;
        object id;

        static Tweener() => Engine.Ticked += Update;

        internal Tweener(Transform target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
            if (duration <= 0) apply(1);
            running.Add(this);
        }

        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }
        public Tweener OnComplete(Action action) { complete = action; return this; }
        public Tweener SetId(object id) { this.id = id; return this; }

        internal static void Kill(object targetOrId) => running.RemoveAll(t => ReferenceEquals(t.target, targetOrId) || Equals(t.id, targetOrId));

        static void Update(float dt)
        {
            foreach (var t in running.ToArray())
            {
                if (!running.Contains(t)) continue;
                if (!t.target) { running.Remove(t); continue; }
                t.elapsed += dt;
                var k = t.duration <= 0 ? 1 : Math.Min(1, t.elapsed / t.duration);
                t.apply(t.ease == Ease.OutQuart ? 1 - MathF.Pow(1 - k, 4) : k);
                if (k < 1) continue;
                running.Remove(t);
                t.complete?.Invoke();
            }
        }
    }

    public static class DOTween
    {
        public static void Kill(object targetOrId) => Tweener.Kill(targetOrId);
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            var from = target.localScale;
            return new Tweener(target, duration, k => target.localScale = Vector3.Lerp(from, new Vector3(endValue, endValue, endValue), k));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            var from = target.localPosition.x;
            return new Tweener(target, duration, k => target.localPosition.x = from + (endValue - from) * k);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var from = target.rotation;
            var to = Quaternion.Euler(endValue.x, endValue.y, endValue.z);
            return new Tweener(target, duration, k => target.rotation = Quaternion.Lerp(from, to, k));
        }

        public static void DOKill(this Transform target) => Tweener.Kill(target);
    }
}
