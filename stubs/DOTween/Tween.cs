// Stand-in for DOTween's tween core (DG.Tweening): tweens, tweeners, sequences and the hidden manager.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only six eases exist in this stub, and Eased treats any value it does not handle as linear;
    /// DOTween's Ease offers many more.
    /// </summary>
    public enum Ease { Linear, InOutSine, OutQuad, OutCubic, InOutCubic, InOutCirc }
    public enum LoopType { Restart, Yoyo, Incremental }
    /// <summary>
    /// This stub has only these two rotate modes; DOTween also offers others, such as adding
    /// rotation about world axes.
    /// </summary>
    public enum RotateMode { Fast, LocalAxisAdd }
    public delegate void TweenCallback();

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal Ease ease;
        internal bool relative, started, playing = true, killed;
        internal int loops = 1;
        internal LoopType loopType;
        internal object target;
        internal Sequence parent;
        internal int curLoop;            // loop index last rendered (incremental shifts, sequence seeks)
        float elapsed;                   // position across all loops

        internal Tween(Ease ease) { this.ease = ease; DOTweenComponent.Add(this); }

        internal abstract float LoopDuration { get; }
        internal float FullDuration => loops < 0 ? float.PositiveInfinity : LoopDuration * loops;
        internal float NestedDuration => loops < 0 ? LoopDuration : FullDuration;
        internal virtual void Startup() { }
        internal abstract void Render(int loop, float t);   // t: time inside the loop, yoyo already mirrored
        internal abstract void Shift(int n);                // incremental: move start and end n changes on
        internal virtual bool TargetGone => target is UnityEngine.Object o && o == null;

        public float fullPosition
        {
            get { return elapsed; }
            set { if (!killed) Goto(value); }
        }

        public bool IsPlaying() => playing && !killed;

        /// <summary>
        /// Stops the tween where it is; unlike DOTween's Kill, this stub takes no flag to jump to
        /// the end first.
        /// </summary>
        public void Kill() { killed = true; playing = false; }

        /// <summary>
        /// includeDelay is ignored here, as these tweens have no delay; in DOTween it decides
        /// whether the delay plays again. The same holds for Rewind.
        /// </summary>
        public void Restart(bool includeDelay = true)
        {
            if (killed) return;
            if (started) GotoRaw(0);
            playing = true;
        }

        public void Rewind(bool includeDelay = true)
        {
            if (killed) return;
            if (started) GotoRaw(0);
            playing = false;
        }

        internal void Tick(float dt)
        {
            if (TargetGone) Kill();
            else if (playing) Goto(elapsed + dt);
        }

        void Goto(float p)
        {
            bool end = p >= FullDuration;
            GotoRaw(end ? FullDuration : p);
            if (!end) return;
            // Completion always kills the tween, matching DOTween's default autoKill, but this
            // stub has no setting to keep a finished tween for replay.
            playing = false;
            killed = true;
            onComplete?.Invoke();
        }

        internal void GotoRaw(float p)
        {
            if (!started) { started = true; Startup(); }
            float d = LoopDuration, t;
            int l;
            if (d <= 0) { l = loops < 0 ? 0 : loops - 1; t = 0; }
            else if (p >= FullDuration) { l = loops - 1; t = d; }
            else { l = (int)MathF.Floor(p / d); t = p - l * d; }
            if (loopType == LoopType.Yoyo && (l & 1) == 1) t = d - t;
            elapsed = p;
            Render(l, t);
        }

        internal float Eased(float x)
        {
            x = Math.Clamp(x, 0f, 1f);
            switch (ease)
            {
                case Ease.InOutSine: return -(MathF.Cos(MathF.PI * x) - 1) / 2;
                case Ease.OutQuad: return 1 - (1 - x) * (1 - x);
                case Ease.OutCubic: return 1 - MathF.Pow(1 - x, 3);
                case Ease.InOutCubic: return x < 0.5f ? 4 * x * x * x : 1 - MathF.Pow(-2 * x + 2, 3) / 2;
                case Ease.InOutCirc:
                    return x < 0.5f ? (1 - MathF.Sqrt(1 - 4 * x * x)) / 2 : (MathF.Sqrt(1 - MathF.Pow(-2 * x + 2, 2)) + 1) / 2;
                default: return x;
            }
        }
    }

    // Tweens one value (a float travels in x) from its start, read when the tween starts, to its end.
    public class Tweener : Tween
    {
        internal Func<Vector3> get;
        internal Action<Vector3> set;
        internal Vector3 endValue, from, to;
        internal Action<Tweener> onStart;            // adjusts from/to after they are read
        internal Func<float, Vector3> shake;         // offset from start at a fraction, instead of from→to
        internal bool snap;
        internal float duration;

        internal Tweener(Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration, object target)
            : base(Ease.OutQuad)
        {
            this.get = get; this.set = set; this.endValue = endValue; this.duration = duration; this.target = target;
        }

        internal override float LoopDuration => duration;

        internal override void Startup()
        {
            from = get();
            to = relative ? from + endValue : endValue;
            onStart?.Invoke(this);
        }

        internal override void Shift(int n)
        {
            var d = (to - from) * n;
            from += d;
            to += d;
        }

        internal override void Render(int loop, float t)
        {
            if (loopType == LoopType.Incremental && loop != curLoop) Shift(loop - curLoop);
            curLoop = loop;
            float f = Eased(duration <= 0 ? 1 : t / duration);
            var v = shake != null ? from + shake(f) : from + (to - from) * f;
            if (snap) v = new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z));
            set(v);
        }
    }

    // Tweens placed on a timeline; each one starts (reads its start value) when the timeline first reaches it.
    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        float lastAt, lastT;

        internal Sequence() : base(Ease.Linear) { }

        internal override float LoopDuration
        {
            get { float d = 0; foreach (var i in items) d = Math.Max(d, i.at + i.tween.NestedDuration); return d; }
        }

        internal override bool TargetGone => items.Exists(i => i.tween.TargetGone);

        public Sequence Append(Tween t) => Insert(LoopDuration, t);
        public Sequence Join(Tween t) => Insert(lastAt, t);

        public Sequence Insert(float atPosition, Tween t)
        {
            t.parent = this;
            t.playing = false;
            items.Add((atPosition, t));
            lastAt = atPosition;
            return this;
        }

        internal override void Shift(int n) { foreach (var i in items) i.tween.Shift(n); }

        internal override void Render(int loop, float t)
        {
            float d = LoopDuration;
            if (loop != curLoop)
            {
                bool yoyo = loopType == LoopType.Yoyo;
                Seek(yoyo && (curLoop & 1) == 1 ? 0 : d);
                if (loopType == LoopType.Incremental) Shift(loop - curLoop);
                curLoop = loop;
                Seek(yoyo && (loop & 1) == 1 ? d : 0);
            }
            Seek(d <= 0 ? 0 : Eased(t / d) * d);
        }

        // Renders the tweens whose span the timeline crossed, in the order it crossed them.
        void Seek(float t)
        {
            float lo = Math.Min(lastT, t), hi = Math.Max(lastT, t);
            bool back = t < lastT;
            lastT = t;
            for (int k = 0; k < items.Count; k++)
            {
                var (at, tw) = items[back ? items.Count - 1 - k : k];
                float dur = tw.NestedDuration;
                if (at > hi || at + dur < lo || (!tw.started && t < at)) continue;
                tw.GotoRaw(Math.Clamp(t - at, 0, dur));
            }
        }
    }

    // The hidden manager: advances every running tween each frame on scaled time.
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (instance == null)
            {
                tweens.Clear();   // tweens of a previous run (the host destroyed the manager)
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
        }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (var t in tweens.ToArray())
                if (!t.killed && t.parent == null) t.Tick(dt);
            tweens.RemoveAll(t => t.killed || t.parent != null);
        }
    }
}
