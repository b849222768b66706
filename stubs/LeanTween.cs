// Small working replacement for the LeanTween tween library: moves and scales an object over time with an easing,
// frame by frame on the engine stand-in, then calls the completion.
using System;
using System.Collections;
using UnityEngine;

public enum LeanTweenType { linear, easeInOutSine, easeInBack }

public static class LeanTween
{
	public static Tween moveLocalX(GameObject target, float x, float time)
	{
		Transform transform = target.transform;
		Vector3 to = transform.localPosition;
		to.x = x;
		return new Tween(target, transform.localPosition, to, time, value => transform.localPosition = value);
	}

	public static Tween scale(GameObject target, Vector3 to, float time)
	{
		Transform transform = target.transform;
		return new Tween(target, transform.localScale, to, time, value => transform.localScale = value);
	}
}

public class Tween
{
	LeanTweenType ease;
	Action onComplete;

	internal Tween(GameObject target, Vector3 from, Vector3 to, float time, Action<Vector3> apply)
	{
		Engine.Run(Play(from, to, time, apply), () => target);
	}

	IEnumerator Play(Vector3 from, Vector3 to, float time, Action<Vector3> apply)
	{
		float elapsed = 0f;
		while (elapsed < time)
		{
			yield return null;
			elapsed += Time.deltaTime;
			float k = Ease(Math.Min(elapsed / time, 1f));
			apply(new Vector3(from.x + (to.x - from.x) * k, from.y + (to.y - from.y) * k, from.z + (to.z - from.z) * k));
		}
		if (onComplete != null)
		{
			onComplete();
		}
	}

	float Ease(float t)
	{
		switch (ease)
		{
		case LeanTweenType.easeInOutSine:
			return (float)(1 - Math.Cos(Math.PI * t)) / 2f;
		case LeanTweenType.easeInBack:
			return t * t * (2.70158f * t - 1.70158f);
		default:
			return t;
		}
	}

	public Tween setEase(LeanTweenType type)
	{
		ease = type;
		return this;
	}

	public Tween setOnComplete(Action action)
	{
		onComplete = action;
		return this;
	}

	// There is no time scale here, so game time and real time are the same.
	public Tween setUseEstimatedTime(bool useEstimatedTime)
	{
		return this;
	}
}
