// Stand-in for LeanTween's tween handle (LTDescr): chained setters and the per-frame step.
using System;
using UnityEngine;
using UnityEngine.UI;

public class LTDescr
{
	internal enum Kind { Value, X, Y, Alpha, Call }
	internal Kind kind;
	internal GameObject owner;
	internal bool hasOwner, paused, started, backward;
	internal RectTransform rect;
	internal float from, to, time, passed, delay;
	internal int id, loops; // loops: 0 none, -1 endless, n passes left
	internal bool loop, pingPong;
	internal Action<float> onUpdate;
	internal Action onComplete;
	internal LeanTweenType ease;
	internal AnimationCurve curve;

	public int uniqueId { get { return id; } }

	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	public LTDescr setEase(AnimationCurve easeCurve) { curve = easeCurve; return this; }
	public LTDescr setEase(LeanTweenType easeType) { ease = easeType; curve = null; return this; }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
	public LTDescr setRepeat(int repeat) { loops = repeat; loop = true; return this; }
	public LTDescr setLoopClamp() { loop = true; pingPong = false; if (loops == 0) loops = -1; return this; }
	public LTDescr setLoopPingPong() { loop = true; pingPong = true; if (loops == 0) loops = -1; return this; }

	internal void Advance(float dt)
	{
		if (delay > 0) { delay -= dt; if (delay > 0) return; dt = -delay; delay = 0; }
		if (!started) { started = true; if (kind != Kind.Value && kind != Kind.Call) from = Current(); }
		passed += dt;
		bool end = passed >= time;
		float t = time > 0 && !end ? passed / time : 1f;
		if (kind != Kind.Call) Apply(from + (to - from) * LeanTween.Ease(this, backward ? 1f - t : t));
		if (!end) return;
		if (loop && loops != 1)
		{
			if (loops > 0) loops--;
			passed = time > 0 ? passed - time : 0;
			if (pingPong) backward = !backward;
		}
		else LeanTween.Tweens.Remove(this);
		// onComplete runs after every pass, looped passes included, whereas LeanTween calls it
		// once at the very end unless setOnCompleteOnRepeat is set.
		if (onComplete != null) onComplete();
	}

	float Current()
	{
		if (kind == Kind.Alpha) { Graphic g = owner.GetComponent<Graphic>(); return g != null ? g.color.a : 1f; }
		if (rect != null) return kind == Kind.X ? rect.anchoredPosition.x : rect.anchoredPosition.y;
		return kind == Kind.X ? owner.transform.position.x : owner.transform.position.y;
	}

	void Apply(float v)
	{
		switch (kind)
		{
			case Kind.Value: if (onUpdate != null) onUpdate(v); break;
			case Kind.Alpha:
				Graphic g = owner.GetComponent<Graphic>();
				if (g != null) { Color c = g.color; c.a = v; g.color = c; }
				break;
			default:
				if (rect != null)
				{
					Vector2 p = rect.anchoredPosition;
					if (kind == Kind.X) p.x = v; else p.y = v;
					rect.anchoredPosition = p;
				}
				else
				{
					Vector3 p = owner.transform.position;
					if (kind == Kind.X) p.x = v; else p.y = v;
					owner.transform.position = p;
				}
				break;
		}
	}
}
