// Stand-in for the GoKit tween library: tweens of a target's float properties by name, eased, run
// by the engine's frame loop until they end or are killed.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum GoEaseType
{
	Linear,
	CircOut
}

public class GoTweenConfig
{
	internal List<Tuple<string, float, bool>> mProperties = new List<Tuple<string, float, bool>>();
	internal GoEaseType mEaseType = GoEaseType.Linear;
	internal Action<GoTween> mOnComplete;

	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		mProperties.Add(Tuple.Create(propertyName, endValue, isRelative));
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		mEaseType = easeType;
		return this;
	}

	public GoTweenConfig onComplete(Action<GoTween> onComplete)
	{
		mOnComplete = onComplete;
		return this;
	}
}

public class GoTween
{
	internal object mTarget;
	float mDuration;
	float mElapsed;
	GoTweenConfig mConfig;
	PropertyInfo[] mInfos;
	float[] mStarts;

	internal GoTween(object target, float duration, GoTweenConfig config)
	{
		mTarget = target;
		mDuration = duration;
		mConfig = config;
		mInfos = new PropertyInfo[config.mProperties.Count];
		mStarts = new float[config.mProperties.Count];
		for (int i = 0; i < mInfos.Length; i++)
		{
			mInfos[i] = target.GetType().GetProperty(config.mProperties[i].Item1);
			mStarts[i] = (float)mInfos[i].GetValue(target);
		}
	}

	public object target { get { return mTarget; } }

	/// <summary>Moves the tween on; true once it has reached its end.</summary>
	internal bool Update(float deltaTime)
	{
		mElapsed += deltaTime;
		float t = mDuration > 0f ? Math.Min(mElapsed / mDuration, 1f) : 1f;
		float eased = Go.Ease(mConfig.mEaseType, t);
		for (int i = 0; i < mInfos.Length; i++)
		{
			Tuple<string, float, bool> prop = mConfig.mProperties[i];
			float end = prop.Item3 ? mStarts[i] + prop.Item2 : prop.Item2;
			mInfos[i].SetValue(mTarget, mStarts[i] + (end - mStarts[i]) * eased);
		}
		return t >= 1f;
	}

	internal void Complete()
	{
		if (mConfig.mOnComplete != null)
		{
			mConfig.mOnComplete(this);
		}
	}
}

public static class Go
{
	static List<GoTween> sTweens = new List<GoTween>();

	/// <summary>Starts a tween of the target's properties towards the config's values.</summary>
	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		GoTween tween = new GoTween(target, duration, config);
		sTweens.Add(tween);
		return tween;
	}

	/// <summary>Stops every tween of the target where it is, without completing it.</summary>
	public static void killAllAbstractTweensWithTarget(object target)
	{
		sTweens.RemoveAll(tween => tween.mTarget == target);
	}

	/// <summary>The eased progress, 0 to 1, at t from 0 to 1.</summary>
	public static float Ease(GoEaseType easeType, float t)
	{
		switch (easeType)
		{
			case GoEaseType.CircOut:
				return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
			default:
				return t;
		}
	}

	internal static void Update(float deltaTime)
	{
		foreach (GoTween tween in sTweens.ToArray())
		{
			if (sTweens.Contains(tween) && tween.Update(deltaTime))
			{
				sTweens.Remove(tween);
				tween.Complete();
			}
		}
	}

	internal static void KillAll()
	{
		sTweens.Clear();
	}
}
