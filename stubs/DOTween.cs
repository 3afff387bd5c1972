// Stand-in for DOTween (namespace DG.Tweening): the tweens, sequences and shortcut extensions the scripts call
// (transform moves/scales/rotations/punches, UI colour, fill and fade, DOTween.To), run on the engine's simulated
// clock through UnityEngine.Host.OnFrame. A tween takes its start values on its first frame, reaches its exact end
// value when its time is up and then fires OnComplete; a tween whose target was destroyed is dropped silently.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
	using DG.Tweening.Core;

	public delegate void TweenCallback();
	public enum Ease { Linear, InQuad, OutQuad, InCubic, OutCubic, InQuint, OutQuint, OutBack, InBounce, OutBounce }
	public enum LoopType { Restart, Yoyo }
	public enum LogBehaviour { Default, Verbose, ErrorsOnly }
	public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

	public abstract class Tween
	{
		internal float duration, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool relative, started, completed;
		internal TweenCallback onComplete;
		internal Object target;

		protected Tween() { DOTween.tweens.Add(this); }

		internal abstract void Begin();
		internal abstract void Apply(float e);

		internal bool Dead => (object)target != null && target == null;

		public float Duration(bool includeLoops = true) => !includeLoops ? duration : loops < 0 ? float.PositiveInfinity : duration * loops;

		// Puts the tween at time t (0 = its start); true when t is at or past its end (its last loop's end value is set).
		internal bool Seek(float t)
		{
			if (!started) { started = true; Begin(); }
			bool end = t >= Duration() || duration <= 0;
			int loop = end ? Math.Max(loops, 1) - 1 : (int)(t / duration);
			float f = end ? 1 : (t - loop * duration) / duration;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1 - f;
			Apply(f >= 1 ? 1 : f <= 0 ? 0 : Eval(ease, f));
			return end;
		}

		static float Eval(Ease e, float f)
		{
			float g = 1 - f;
			switch (e)
			{
				case Ease.Linear: return f;
				case Ease.InQuad: return f * f;
				case Ease.InCubic: return f * f * f;
				case Ease.OutCubic: return 1 - g * g * g;
				case Ease.InQuint: return f * f * f * f * f;
				case Ease.OutQuint: return 1 - g * g * g * g * g;
				case Ease.OutBack: return 1 - 2.70158f * g * g * g + 1.70158f * g * g;
				case Ease.OutBounce: return Bounce(f);
				case Ease.InBounce: return 1 - Bounce(g);
				default: return 1 - g * g;
			}
		}

		static float Bounce(float f)
		{
			if (f < 1 / 2.75f) return 7.5625f * f * f;
			if (f < 2 / 2.75f) { f -= 1.5f / 2.75f; return 7.5625f * f * f + .75f; }
			if (f < 2.5f / 2.75f) { f -= 2.25f / 2.75f; return 7.5625f * f * f + .9375f; }
			f -= 2.625f / 2.75f;
			return 7.5625f * f * f + .984375f;
		}
	}

	// One value tween: begin reads the start value (and the end when relative), apply sets the value at eased fraction e.
	public class Tweener : Tween
	{
		internal Action begin;
		internal Action<float> apply;
		internal override void Begin() => begin();
		internal override void Apply(float e) => apply(e);

		internal static Tweener Make<T>(Object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
		{
			var tw = new Tweener { target = target, duration = duration };
			T a = default(T), b = default(T);
			tw.begin = () => { a = get(); b = tw.relative && add != null ? add(a, end) : end; };
			tw.apply = e => set(e == 1 ? b : e == 0 ? a : lerp(a, b, e));
			return tw;
		}

		internal static Tweener F(Object o, Func<float> get, Action<float> set, float end, float d) =>
			Make(o, get, set, end, d, (a, b, e) => a + (b - a) * e, (a, b) => a + b);

		internal static Tweener V(Object o, Func<Vector3> get, Action<Vector3> set, Vector3 end, float d) =>
			Make(o, get, set, end, d, (a, b, e) => a + (b - a) * e, (a, b) => a + b);

		internal static Tweener C(Object o, Func<Color> get, Action<Color> set, Color end, float d) =>
			Make(o, get, set, end, d, (a, b, e) => new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e), null);

		// Shakes around the start value (vibrato half-waves, fading out) and ends exactly on it.
		internal static Tweener Punch(Object o, Func<Vector3> get, Action<Vector3> set, Vector3 punch, float d, int vibrato)
		{
			var tw = new Tweener { target = o, duration = d };
			Vector3 a = default(Vector3);
			tw.begin = () => a = get();
			tw.apply = e => set(e == 1 ? a : a + punch * ((1 - e) * MathF.Sin(e * vibrato * MathF.PI)));
			return tw;
		}
	}

	// Children are placed on the sequence's timeline (Append after everything so far, Join beside the last one,
	// Insert at a time); a sequence plays linearly and takes its children out of the shared runner.
	public sealed class Sequence : Tween
	{
		readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
		float lastAt;

		internal Sequence() { ease = Ease.Linear; }

		public Sequence Append(Tween t) { lastAt = duration; return Add(lastAt, t); }
		public Sequence Join(Tween t) => Add(lastAt, t);
		public Sequence Insert(float atPosition, Tween t) => Add(atPosition, t);

		public Sequence PrependInterval(float interval)
		{
			for (int i = 0; i < items.Count; i++) items[i] = new KeyValuePair<float, Tween>(items[i].Key + interval, items[i].Value);
			duration += interval;
			lastAt += interval;
			return this;
		}

		Sequence Add(float at, Tween t)
		{
			DOTween.tweens.Remove(t);
			items.Add(new KeyValuePair<float, Tween>(at, t));
			duration = Math.Max(duration, at + t.Duration());
			return this;
		}

		internal override void Begin() { }

		internal override void Apply(float e)
		{
			float time = e * duration;
			foreach (var it in items)
			{
				Tween t = it.Value;
				float ct = time - it.Key;
				if (t.Dead || (ct < 0 && !t.started)) continue;
				if (t.Seek(Math.Max(ct, 0)) && !t.completed) { t.completed = true; t.onComplete?.Invoke(); }
			}
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tween> tweens = new List<Tween>();

		static DOTween()
		{
			Host.OnFrame += Update;
			Host.OnReset += tweens.Clear;
			Host.Busy.Add(() => tweens.Exists(t => t.loops >= 0 && t.duration < 3f)); // endless loops and long countdowns wait for the player
		}

		/// <summary>
		/// Every option is ignored here; DOTween's Init sets up its engine and applies the
		/// recycling, safe mode and log settings given.
		/// </summary>
		public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { }

		public static Sequence Sequence() => new Sequence();

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
			Tweener.V(null, () => getter(), v => setter(v), endValue, duration);

		static void Update(float deltaTime)
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (!tweens.Contains(t)) continue;
				if (t.Dead) { tweens.Remove(t); continue; }
				try
				{
					t.elapsed += deltaTime;
					if (!t.Seek(t.elapsed)) continue;
					tweens.Remove(t);
					t.completed = true;
					t.onComplete?.Invoke();
				}
				catch (Exception e) { tweens.Remove(t); Debug.LogException(e); }
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
		public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}

	public static class ShortcutExtensions
	{
		/// <summary>
		/// snapping is ignored in this and the other move shortcuts, unlike DOTween, where true
		/// rounds the tweened values to whole numbers.
		/// </summary>
		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
			Tweener.V(t, () => t.position, v => t.position = v, endValue, duration);
		public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
			Tweener.F(t, () => t.position.x, x => { Vector3 p = t.position; p.x = x; t.position = p; }, endValue, duration);
		public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
			Tweener.F(t, () => t.position.y, y => { Vector3 p = t.position; p.y = y; t.position = p; }, endValue, duration);

		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
			Tweener.V(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
		public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
			Tweener.F(t, () => t.localPosition.x, x => { Vector3 p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, duration);
		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
			Tweener.F(t, () => t.localPosition.y, y => { Vector3 p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration);

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
			Tweener.V(t, () => t.localScale, v => t.localScale = v, endValue, duration);
		public static Tweener DOScaleX(this Transform t, float endValue, float duration) =>
			Tweener.F(t, () => t.localScale.x, x => { Vector3 s = t.localScale; s.x = x; t.localScale = s; }, endValue, duration);
		public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
			Tweener.F(t, () => t.localScale.y, y => { Vector3 s = t.localScale; s.y = y; t.localScale = s; }, endValue, duration);

		// Euler angles go straight from start to end (so FastBeyond360 makes whole turns); LocalAxisAdd adds endValue to the start.
		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			Tweener tw = Tweener.V(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration);
			if (mode == RotateMode.LocalAxisAdd) tw.relative = true;
			return tw;
		}

		/// <summary>
		/// elasticity is ignored here; in DOTween it sets how far, from 0 to 1, the punch swings
		/// back past the start value.
		/// </summary>
		public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
			Tweener.Punch(t, () => t.localScale, v => t.localScale = v, punch, duration, vibrato);
		public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
			Tweener.Punch(t, () => t.localEulerAngles, v => t.localEulerAngles = v, punch, duration, vibrato);
	}

	public static class DOTweenModuleUI
	{
		public static Tweener DOColor(this Image target, Color endValue, float duration) =>
			Tweener.C(target, () => target.color, c => target.color = c, endValue, duration);
		public static Tweener DOColor(this Text target, Color endValue, float duration) =>
			Tweener.C(target, () => target.color, c => target.color = c, endValue, duration);
		public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
			Tweener.F(target, () => target.fillAmount, f => target.fillAmount = f, endValue, duration);
		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
			Tweener.F(target, () => target.alpha, a => target.alpha = a, endValue, duration);
	}
}
