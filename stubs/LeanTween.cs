// Working replacement for the tween library: tweens advance with the engine's frames, through a
// behaviour that it puts into the scene itself, so a new scene starts with none.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This stub has only two ease types, unlike LeanTween, which offers many.
/// </summary>
public enum LeanTweenType { linear, easeInOutBack }

public class LTDescr
{
	internal GameObject target;
	internal float time, passed;
	internal Action<float> apply;
	internal LeanTweenType ease;
	internal Action onComplete;

	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = easeType;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}
}

public static class LeanTween
{
	static LeanTweenRunner runner;

	public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
	{
		Vector3 from = rectTrans.anchoredPosition;
		return Add(rectTrans.gameObject, time, p => rectTrans.anchoredPosition = from + (to - from) * p);
	}

	public static LTDescr moveY(RectTransform rectTrans, float to, float time)
	{
		float from = rectTrans.anchoredPosition.y;
		return Add(rectTrans.gameObject, time, p => rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, from + (to - from) * p));
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		Vector3 from = gameObject.transform.localScale;
		return Add(gameObject, time, p => gameObject.transform.localScale = from + (to - from) * p);
	}

	public static LTDescr scaleY(GameObject gameObject, float to, float time)
	{
		Vector3 from = gameObject.transform.localScale;
		return Add(gameObject, time, p => gameObject.transform.localScale = new Vector3(from.x, from.y + (to - from.y) * p, from.z));
	}

	public static LTDescr delayedCall(float delayTime, Action callback) => Add(null, delayTime, p => { }).setOnComplete(callback);

	public static void cancel(GameObject gameObject) => Runner.tweens.RemoveAll(tween => tween.target == gameObject);

	static LeanTweenRunner Runner
	{
		get
		{
			if (runner == null || !runner.gameObject.activeInHierarchy)
				runner = new GameObject("~LeanTween").AddComponent<LeanTweenRunner>();
			return runner;
		}
	}

	static LTDescr Add(GameObject target, float time, Action<float> apply)
	{
		var tween = new LTDescr { target = target, time = time, apply = apply };
		Runner.tweens.Add(tween);
		return tween;
	}

	internal static float Ease(LeanTweenType ease, float t)
	{
		if (ease != LeanTweenType.easeInOutBack)
			return t;
		const float s = 1.70158f * 1.525f;
		t *= 2f;
		if (t < 1f)
			return 0.5f * (t * t * ((s + 1f) * t - s));
		t -= 2f;
		return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
	}
}

class LeanTweenRunner : MonoBehaviour
{
	internal readonly List<LTDescr> tweens = new List<LTDescr>();

	void Update()
	{
		foreach (var tween in tweens.ToArray())
		{
			if (!tweens.Contains(tween))
				continue;
			tween.passed += Time.deltaTime;
			float p = tween.time > 0f ? Math.Min(1f, tween.passed / tween.time) : 1f;
			tween.apply(LeanTween.Ease(tween.ease, p));
			if (p >= 1f)
			{
				tweens.Remove(tween);
				tween.onComplete?.Invoke();
			}
		}
	}
}
