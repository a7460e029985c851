// Stand-in for DOTween's API surface (DG.Tweening): DOTween statics, fluent settings and the DO shortcuts.
using System;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        // Tweens only the alpha; the colour's other channels are read afresh each frame.
        public static Tweener ToAlpha(Func<Color> getter, Action<Color> setter, float endValue, float duration) =>
            new Tweener(() => new Vector3(getter().a, 0, 0), v => { var c = getter(); c.a = v.x; setter(c); },
                new Vector3(endValue, 0, 0), duration, null);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }

        // 0 plays once like 1; -1 loops forever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            // Unlike DOTween, which ignores SetLoops once a tween has started, this stub changes
            // the count at any time, so a running tween's full duration changes with it.
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween { if (!t.killed) t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener Axis(Transform tr, bool local, int axis, float endValue, float duration, bool snapping)
        {
            var tw = new Tweener(
                () => new Vector3((local ? tr.localPosition : tr.position)[axis], 0, 0),
                v =>
                {
                    var p = local ? tr.localPosition : tr.position;
                    p[axis] = v.x;
                    if (local) tr.localPosition = p; else tr.position = p;
                },
                new Vector3(endValue, 0, 0), duration, tr);
            tw.snap = snapping;
            return tw;
        }

        public static Tweener DOMove(this Transform tr, Vector3 endValue, float duration, bool snapping = false) =>
            new Tweener(() => tr.position, v => tr.position = v, endValue, duration, tr) { snap = snapping };
        public static Tweener DOLocalMove(this Transform tr, Vector3 endValue, float duration, bool snapping = false) =>
            new Tweener(() => tr.localPosition, v => tr.localPosition = v, endValue, duration, tr) { snap = snapping };
        public static Tweener DOMoveX(this Transform tr, float endValue, float duration, bool snapping = false) =>
            Axis(tr, false, 0, endValue, duration, snapping);
        public static Tweener DOMoveY(this Transform tr, float endValue, float duration, bool snapping = false) =>
            Axis(tr, false, 1, endValue, duration, snapping);
        public static Tweener DOMoveZ(this Transform tr, float endValue, float duration, bool snapping = false) =>
            Axis(tr, false, 2, endValue, duration, snapping);
        public static Tweener DOLocalMoveX(this Transform tr, float endValue, float duration, bool snapping = false) =>
            Axis(tr, true, 0, endValue, duration, snapping);
        public static Tweener DOLocalMoveY(this Transform tr, float endValue, float duration, bool snapping = false) =>
            Axis(tr, true, 1, endValue, duration, snapping);
        public static Tweener DOLocalMoveZ(this Transform tr, float endValue, float duration, bool snapping = false) =>
            Axis(tr, true, 2, endValue, duration, snapping);

        public static Tweener DORotate(this Transform tr, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(tr, false, endValue, duration, mode);
        public static Tweener DOLocalRotate(this Transform tr, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(tr, true, endValue, duration, mode);

        // Euler angles are tweened. Fast: the shortest way per axis (relative: exactly by the given angles);
        // LocalAxisAdd: the given angles are turned about the object's own axes from its start rotation.
        static Tweener Rotate(Transform tr, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            Quaternion start = Quaternion.identity;
            Action<Quaternion> put = q => { if (local) tr.localRotation = q; else tr.rotation = q; };
            if (mode == RotateMode.LocalAxisAdd)
                return new Tweener(() => Vector3.zero, v => put(start * Quaternion.Euler(v)), endValue, duration, tr)
                {
                    onStart = t => { start = local ? tr.localRotation : tr.rotation; t.to = t.endValue; }
                };
            return new Tweener(() => local ? tr.localEulerAngles : tr.eulerAngles, v => put(Quaternion.Euler(v)), endValue, duration, tr)
            {
                onStart = t =>
                {
                    if (t.relative) return;
                    var d = t.endValue - t.from;
                    t.to = t.from + new Vector3(Wrap(d.x), Wrap(d.y), Wrap(d.z));
                }
            };
        }

        static float Wrap(float a) => ((a % 360 + 540) % 360) - 180;

        public static Tweener DOScale(this Transform tr, Vector3 endValue, float duration) =>
            new Tweener(() => tr.localScale, v => tr.localScale = v, endValue, duration, tr);
        public static Tweener DOScale(this Transform tr, float endValue, float duration) =>
            tr.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOShakePosition(this Transform tr, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            new Tweener(() => tr.localPosition, v => tr.localPosition = v, Vector3.zero, duration, tr)
            {
                ease = Ease.Linear, snap = snapping, onStart = t => t.to = t.from,
                shake = Shake(duration, strength, vibrato, randomness, fadeOut)
            };

        public static Tweener DOShakeScale(this Transform tr, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool fadeOut = true) =>
            new Tweener(() => tr.localScale, v => tr.localScale = v, Vector3.zero, duration, tr)
            {
                ease = Ease.Linear, onStart = t => t.to = t.from,
                shake = Shake(duration, strength, vibrato, randomness, fadeOut)
            };

        // Deterministic shake: vibrato swings a second, each along a direction turned by 90 + randomness degrees
        // from the last, fading to nothing when fadeOut; the offset is zero at the end.
        static Func<float, Vector3> Shake(float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            int k = Math.Max(1, (int)MathF.Round(vibrato * duration));
            return f =>
            {
                float a = (MathF.Floor(f * k) * (90 + randomness) + 45) * MathF.PI / 180;
                var dir = new Vector3(MathF.Cos(a), MathF.Sin(a), MathF.Sin(a / 2)).normalized;
                return dir * (strength * (fadeOut ? 1 - f : 1) * MathF.Sin(2 * MathF.PI * k * f));
            };
        }

        public static Tweener DOOrthoSize(this Camera cam, float endValue, float duration) =>
            new Tweener(() => new Vector3(cam.orthographicSize, 0, 0), v => cam.orthographicSize = v.x,
                new Vector3(endValue, 0, 0), duration, cam);

        public static Tweener DOFade(this TMP_Text text, float endValue, float duration) =>
            new Tweener(() => new Vector3(text.alpha, 0, 0), v => text.alpha = v.x,
                new Vector3(endValue, 0, 0), duration, text);
    }
}
