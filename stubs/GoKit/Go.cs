// Stand-in for the GoKit tween library: shake tweens on a Transform's position, run by a kept
// behaviour on each step of the update type they ask for.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GoShakeType
{
	Position
}

public enum GoUpdateType
{
	Update,
	FixedUpdate
}

public class GoTweenConfig
{
	internal Vector3 magnitude;
	internal int frameMod = 1;
	internal bool useLocal;
	internal GoUpdateType updateType = GoUpdateType.Update;

	public GoTweenConfig shake(Vector3 shakeMagnitude, GoShakeType shakeType = GoShakeType.Position, int frameMod = 1, bool useLocalProperties = false)
	{
		magnitude = shakeMagnitude;
		this.frameMod = Math.Max(1, frameMod);
		useLocal = useLocalProperties;
		return this;
	}

	public GoTweenConfig setUpdateType(GoUpdateType setUpdateType)
	{
		updateType = setUpdateType;
		return this;
	}
}

public class AbstractGoTween
{
	internal Action<AbstractGoTween> onComplete;

	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete)
	{
		this.onComplete = onComplete;
	}
}

public class GoTween : AbstractGoTween
{
	internal Transform target;
	internal float duration;
	internal float elapsed;
	internal GoTweenConfig config;
	internal Vector3 start;
	internal int steps;
}

public class Go : MonoBehaviour
{
	private static Go instance;
	private List<GoTween> tweens = new List<GoTween>();

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		if (null == instance)
		{
			GameObject obj = new GameObject("GoKit");
			DontDestroyOnLoad(obj);
			instance = obj.AddComponent<Go>();
		}
		GoTween tween = new GoTween();
		// Only a Transform target works here, as any other object fails this cast; GoKit tweens
		// properties of any object.
		tween.target = (Transform)target;
		tween.duration = duration;
		tween.config = config;
		tween.start = config.useLocal ? tween.target.localPosition : tween.target.position;
		instance.tweens.Add(tween);
		return tween;
	}

	public static void killAllTweensWithTarget(object target)
	{
		if (null != instance) instance.tweens.RemoveAll(t => ReferenceEquals(t.target, target));
	}

	void Update() { step(GoUpdateType.Update); }
	void FixedUpdate() { step(GoUpdateType.FixedUpdate); }

	private void step(GoUpdateType type)
	{
		foreach (GoTween t in tweens.ToArray())
		{
			if (t.config.updateType != type) continue;
			if (null == t.target)
			{
				tweens.Remove(t);
				continue;
			}
			t.elapsed += Time.deltaTime;
			Vector3 pos = t.start;
			if (t.elapsed < t.duration)
			{
				if (++t.steps % t.config.frameMod != 0) continue;
				Vector3 m = t.config.magnitude;
				pos = pos + new Vector3(UnityEngine.Random.Range(-m.x, m.x), UnityEngine.Random.Range(-m.y, m.y), UnityEngine.Random.Range(-m.z, m.z));
			}
			else
			{
				tweens.Remove(t);
			}
			if (t.config.useLocal) t.target.localPosition = pos;
			else t.target.position = pos;
			if (t.elapsed >= t.duration && null != t.onComplete) t.onComplete(t);
		}
	}
}
