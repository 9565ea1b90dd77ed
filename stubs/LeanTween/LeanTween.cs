// Stand-in for the LeanTween tweening library: tweens advanced on StandInEngine.FrameUpdate with Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// LeanTween's own ease type has many more members, but only these three exist here.
/// </summary>
public enum LeanTweenType { linear, easeInSine, easeInBounce }

public static class LeanTween
{
	internal static readonly List<LTDescr> Tweens = new List<LTDescr>();
	static int nextId = 1;

	static LeanTween() { StandInEngine.FrameUpdate += Update; }

	static LTDescr Add(GameObject owner, LTDescr.Kind kind, float from, float to, float time)
	{
		LTDescr d = new LTDescr { owner = owner, hasOwner = owner != null, kind = kind, from = from, to = to, time = time, id = nextId++ };
		Tweens.Add(d);
		return d;
	}

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		LTDescr d = Add(gameObject, LTDescr.Kind.Value, from, to, time);
		d.onUpdate = callOnUpdate;
		return d;
	}

	public static LTDescr moveX(RectTransform rectTrans, float to, float time) { LTDescr d = Add(rectTrans.gameObject, LTDescr.Kind.X, 0, to, time); d.rect = rectTrans; return d; }
	public static LTDescr moveY(RectTransform rectTrans, float to, float time) { LTDescr d = Add(rectTrans.gameObject, LTDescr.Kind.Y, 0, to, time); d.rect = rectTrans; return d; }
	public static LTDescr moveY(GameObject gameObject, float to, float time) { return Add(gameObject, LTDescr.Kind.Y, 0, to, time); }
	public static LTDescr alpha(RectTransform rectTrans, float to, float time) { return Add(rectTrans.gameObject, LTDescr.Kind.Alpha, 0, to, time); }
	public static LTDescr delayedCall(float delayTime, Action callback) { return delayedCall(null, delayTime, callback); }

	public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
	{
		LTDescr d = Add(gameObject, LTDescr.Kind.Call, 0, 0, delayTime);
		d.onComplete = callback;
		return d;
	}

	public static void cancel(int uniqueId) { Tweens.RemoveAll(t => t.id == uniqueId); }
	public static void cancel(GameObject gameObject) { cancel(gameObject, false); }

	public static void cancel(GameObject gameObject, bool callOnComplete)
	{
		foreach (LTDescr t in Tweens.FindAll(t => t.hasOwner && t.owner == gameObject))
		{
			Tweens.Remove(t);
			if (callOnComplete && t.onComplete != null) t.onComplete();
		}
	}

	public static void pause(GameObject gameObject) { SetPaused(gameObject, true); }
	public static void resume(GameObject gameObject) { SetPaused(gameObject, false); }

	static void SetPaused(GameObject gameObject, bool paused)
	{
		if (gameObject == null) return;
		foreach (LTDescr t in Tweens) if (t.hasOwner && t.owner == gameObject) t.paused = paused;
	}

	/// <summary>Drops every tween (the host calls it when the world is reset).</summary>
	public static void reset() { Tweens.Clear(); }

	static void Update()
	{
		foreach (LTDescr t in Tweens.ToArray())
		{
			if (!Tweens.Contains(t)) continue;
			if (t.hasOwner && t.owner == null) { Tweens.Remove(t); continue; }
			if (!t.paused) t.Advance(Time.deltaTime);
		}
	}

	internal static float Ease(LTDescr d, float t)
	{
		if (d.curve != null) return d.curve.Evaluate(t);
		switch (d.ease)
		{
			case LeanTweenType.easeInSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
			case LeanTweenType.easeInBounce: return 1f - BounceOut(1f - t);
			default: return t;
		}
	}

	static float BounceOut(float t)
	{
		if (t < 1 / 2.75f) return 7.5625f * t * t;
		if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
