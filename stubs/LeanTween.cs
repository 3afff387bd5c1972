// Stand-in for LeanTween: LeanTween.color on a UI RectTransform (its Image's colour) with a tag, an ease, ping-pong
// looping and a completion callback, and LeanTween.cancel(tag), run on the engine's simulated clock through
// UnityEngine.Host.OnFrame. As the callers rely on, cancel stops every tween with that tag and fires its completion
// callback (a ping-pong tween never completes on its own); a tween whose target was destroyed is dropped silently.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType { linear, easeInExpo }

public class LTDescr
{
	internal RectTransform target;
	internal Color from, to;
	internal float time, passed;
	internal bool started, pingPong;
	internal string tag;
	internal LeanTweenType ease;
	internal Action<object> onComplete;

	internal bool Dead => target == null;

	public LTDescr setTag(string tag) { this.tag = tag; return this; }
	public LTDescr setOnComplete(Action<object> onComplete) { this.onComplete = onComplete; return this; }
	public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
	public LTDescr setLoopPingPong() { pingPong = true; return this; }

	// Advances by dt; true when the (non-looping) tween has reached its end value.
	internal bool Step(float dt)
	{
		Image image = target.GetComponent<Image>();
		if (!started) { started = true; from = image.color; }
		passed += dt;
		bool end = !pingPong && passed >= time;
		float f = end || time <= 0 ? 1 : passed % (2 * time) / time;
		if (f > 1) f = 2 - f;
		float e = f >= 1 ? 1 : ease == LeanTweenType.easeInExpo && f > 0 ? MathF.Pow(2, 10 * (f - 1)) : f;
		image.color = e == 1 ? to : new Color(from.r + (to.r - from.r) * e, from.g + (to.g - from.g) * e, from.b + (to.b - from.b) * e, from.a + (to.a - from.a) * e);
		return end;
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();

	static LeanTween()
	{
		Host.OnFrame += Update;
		Host.OnReset += tweens.Clear;
		Host.Busy.Add(() => tweens.Exists(d => !d.pingPong)); // a ping-pong tween runs until it is cancelled
	}

	public static LTDescr color(RectTransform rectTrans, Color to, float time)
	{
		var d = new LTDescr { target = rectTrans, to = to, time = time };
		tweens.Add(d);
		return d;
	}

	public static void cancel(string tag)
	{
		foreach (LTDescr d in tweens.ToArray())
		{
			if (d.tag != tag) continue;
			tweens.Remove(d);
			if (!d.Dead) d.onComplete?.Invoke(null);
		}
	}

	static void Update(float deltaTime)
	{
		foreach (LTDescr d in tweens.ToArray())
		{
			if (!tweens.Contains(d)) continue;
			if (d.Dead) { tweens.Remove(d); continue; }
			try
			{
				if (!d.Step(deltaTime)) continue;
				tweens.Remove(d);
				d.onComplete?.Invoke(null);
			}
			catch (Exception e) { tweens.Remove(d); Debug.LogException(e); }
		}
	}
}
