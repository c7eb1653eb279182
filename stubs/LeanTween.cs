// LeanTween (tweening library): a replacement that does the work, written from its callers.
// Tweens advance once per frame by Time.deltaTime on the engine's tween step.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType {
	linear,
	easeOutQuad,
	easeInOutCubic,
	easeOutBack,
	easeInOutBack,
	easeOutBounce
}

public class LTDescr {
	internal GameObject go;
	internal float time, elapsed;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Action onComplete;
	internal int legs = 1, legsDone;	// legs in all (-1 for ever), legs done
	internal bool pingPong, backwards, paused, removed;
	internal Action<float> apply;	// applies a fraction of the way from the start (0) to the end (1)
	internal Action restart;	// called before a leg that starts again from the start value

	public LTDescr setEase(LeanTweenType _type) {
		ease = _type;
		return this;
	}

	public LTDescr setOnComplete(Action _action) {
		onComplete = _action;
		return this;
	}

	public LTDescr setRepeat(int _n) {
		legs = _n;
		return this;
	}

	public LTDescr setLoopPingPong() {
		pingPong = true;
		return this;
	}

	// one frame's step; true when the tween is over
	internal bool Advance(float _dt) {
		elapsed += _dt;
		if (elapsed < time) {
			float f = LeanTween.Ease(ease, elapsed / time);
			apply(backwards ? 1f - f : f);
			return false;
		}
		apply(backwards ? 0f : 1f);
		legsDone++;
		if (legs < 0 || legsDone < legs) {
			elapsed = 0f;
			if (pingPong) {
				backwards = !backwards;
			} else if (restart != null) {
				restart();
			}
			return false;
		}
		return true;
	}
}

public static class LeanTween {
	static List<LTDescr> tweens = new List<LTDescr>();

	static LeanTween() {
		Engine.Tweening += Step;
		Engine.Resetting += () => tweens.Clear();
	}

	// over a copy: an onComplete may start or cancel tweens
	static void Step() {
		float dt = Time.deltaTime;
		foreach (LTDescr d in tweens.ToArray()) {
			if (d.removed) continue;
			if (d.go == null) {
				Remove(d);
			} else if (!d.paused && d.Advance(dt)) {
				Remove(d);
				d.onComplete?.Invoke();
			}
		}
	}

	static void Remove(LTDescr _d) {
		_d.removed = true;
		tweens.Remove(_d);
	}

	static LTDescr Add(GameObject _go, float _time, Action<float> _apply) {
		LTDescr d = new LTDescr { go = _go, time = _time, apply = _apply };
		tweens.Add(d);
		return d;
	}

	// exact at both ends
	static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t) {
		return _a * (1f - _t) + _b * _t;
	}

	public static LTDescr move(GameObject _go, Vector3 _to, float _time) {
		Transform tr = _go.transform;
		Vector3 from = tr.position;
		return Add(_go, _time, t => tr.position = Lerp(from, _to, t));
	}

	public static LTDescr moveLocal(GameObject _go, Vector3 _to, float _time) {
		Transform tr = _go.transform;
		Vector3 from = tr.localPosition;
		return Add(_go, _time, t => tr.localPosition = Lerp(from, _to, t));
	}

	public static LTDescr moveLocalY(GameObject _go, float _to, float _time) {
		Transform tr = _go.transform;
		float from = tr.localPosition.y;
		return Add(_go, _time, t => {
			Vector3 p = tr.localPosition;
			tr.localPosition = new Vector3(p.x, from * (1f - t) + _to * t, p.z);
		});
	}

	// turns by the part of the angle not yet turned, so other changes to the rotation stay
	public static LTDescr rotateAroundLocal(GameObject _go, Vector3 _axis, float _degrees, float _time) {
		Transform tr = _go.transform;
		float turned = 0f;
		LTDescr d = Add(_go, _time, t => {
			tr.localRotation = tr.localRotation * Quaternion.AngleAxis(_degrees * t - turned, _axis);
			turned = _degrees * t;
		});
		d.restart = () => turned = 0f;
		return d;
	}

	public static LTDescr scale(GameObject _go, Vector3 _to, float _time) {
		Transform tr = _go.transform;
		Vector3 from = tr.localScale;
		return Add(_go, _time, t => tr.localScale = Lerp(from, _to, t));
	}

	public static LTDescr value(GameObject _go, Action<float> _callback, float _from, float _to, float _time) {
		return Add(_go, _time, t => _callback(_from * (1f - t) + _to * t));
	}

	public static bool isTweening(GameObject _go) {
		return tweens.Exists(d => ReferenceEquals(d.go, _go));
	}

	public static void cancel(GameObject _go) {
		foreach (LTDescr d in tweens.FindAll(d => ReferenceEquals(d.go, _go))) {
			Remove(d);
		}
	}

	public static void pause(GameObject _go) {
		foreach (LTDescr d in tweens.FindAll(d => ReferenceEquals(d.go, _go))) {
			d.paused = true;
		}
	}

	public static void resume(GameObject _go) {
		foreach (LTDescr d in tweens.FindAll(d => ReferenceEquals(d.go, _go))) {
			d.paused = false;
		}
	}

	// Penner's easing curves, t from 0 to 1
	internal static float Ease(LeanTweenType _type, float t) {
		const float s = 1.70158f, s2 = s * 1.525f;
		float u = t - 1f;
		switch (_type) {
			case LeanTweenType.easeOutQuad:
				return 1f - u * u;
			case LeanTweenType.easeInOutCubic:
				return t < 0.5f ? 4f * t * t * t : 1f + 4f * u * u * u;
			case LeanTweenType.easeOutBack:
				return 1f + u * u * ((s + 1f) * u + s);
			case LeanTweenType.easeInOutBack:
				return t < 0.5f ? 2f * t * t * ((s2 + 1f) * 2f * t - s2) : 1f + 2f * u * u * ((s2 + 1f) * 2f * u + s2);
			case LeanTweenType.easeOutBounce:
				if (t < 1f / 2.75f) return 7.5625f * t * t;
				if (t < 2f / 2.75f) return Bounce(t - 1.5f / 2.75f, 0.75f);
				if (t < 2.5f / 2.75f) return Bounce(t - 2.25f / 2.75f, 0.9375f);
				return Bounce(t - 2.625f / 2.75f, 0.984375f);
			default:
				return t;
		}
	}

	static float Bounce(float _t, float _top) {
		return 7.5625f * _t * _t + _top;
	}
}
