using System;
using System.Reflection;

/// <summary>
/// Something a node does over time (FNode.AddAction); actions advance each frame.
/// </summary>
public abstract class FEntityAction
{
	/// <summary>Advances by time; true once finished, leaving in time what it did not use.</summary>
	internal abstract bool Advance(FNode node, ref float time);
}

/// <summary>Runs its actions together; finished when all are.</summary>
public class FEntityActionSpawn : FEntityAction
{
	FEntityAction[] mActions;
	bool[] mFinished;

	public FEntityActionSpawn(params FEntityAction[] actions)
	{
		mActions = actions;
		mFinished = new bool[actions.Length];
	}

	internal override bool Advance(FNode node, ref float time)
	{
		bool finished = true;
		float left = time;
		for (int i = 0; i < mActions.Length; i++)
		{
			if (mFinished[i])
			{
				continue;
			}
			float actionTime = time;
			mFinished[i] = mActions[i].Advance(node, ref actionTime);
			if (mFinished[i])
			{
				left = Math.Min(left, actionTime);
			}
			else
			{
				finished = false;
			}
		}
		time = finished ? left : 0f;
		return finished;
	}
}

/// <summary>Runs its actions one after another.</summary>
public class FEntityActionSequence : FEntityAction
{
	FEntityAction[] mActions;
	int mCurrent;

	public FEntityActionSequence(params FEntityAction[] actions)
	{
		mActions = actions;
	}

	internal override bool Advance(FNode node, ref float time)
	{
		while (mCurrent < mActions.Length)
		{
			if (!mActions[mCurrent].Advance(node, ref time))
			{
				return false;
			}
			mCurrent++;
		}
		return true;
	}
}

public class FEntityActionDelay : FEntityAction
{
	float mLeft;

	public FEntityActionDelay(float seconds)
	{
		mLeft = seconds;
	}

	internal override bool Advance(FNode node, ref float time)
	{
		float used = Math.Min(time, mLeft);
		mLeft -= used;
		time -= used;
		return mLeft <= 0f;
	}
}

/// <summary>Calls the method once.</summary>
public class FEntityActionCallMethod : FEntityAction
{
	Action mMethod;

	public FEntityActionCallMethod(Action method)
	{
		mMethod = method;
	}

	internal override bool Advance(FNode node, ref float time)
	{
		mMethod();
		return true;
	}
}

/// <summary>Eases a float property of the node, found by name, over the duration.</summary>
public abstract class FEntityActionTween : FEntityAction
{
	float mDuration;
	float mElapsed;
	string mProperty;
	GoEaseType mEaseType;
	PropertyInfo mInfo;

	protected FEntityActionTween(float duration, string property, GoEaseType easeType)
	{
		mDuration = duration;
		mProperty = property;
		mEaseType = easeType;
	}

	internal override bool Advance(FNode node, ref float time)
	{
		if (mInfo == null)
		{
			mInfo = node.GetType().GetProperty(mProperty);
		}
		mElapsed += time;
		float progress = mDuration > 0f ? Math.Min(mElapsed / mDuration, 1f) : 1f;
		mInfo.SetValue(node, ValueAt((float)mInfo.GetValue(node), Go.Ease(mEaseType, progress)));
		time = Math.Max(0f, mElapsed - mDuration);
		return progress >= 1f;
	}

	/// <summary>The property's new value from its current one, at eased progress 0 to 1.</summary>
	protected abstract float ValueAt(float current, float eased);
}

/// <summary>Moves the property by delta, on top of any other change made to it meanwhile.</summary>
public class FEntityActionTweenPropertyByFloat : FEntityActionTween
{
	float mDelta;
	float mApplied;

	public FEntityActionTweenPropertyByFloat(float duration, string property, float delta, GoEaseType easeType)
	: base(duration, property, easeType)
	{
		mDelta = delta;
	}

	protected override float ValueAt(float current, float eased)
	{
		float applied = mDelta * eased;
		float value = current + applied - mApplied;
		mApplied = applied;
		return value;
	}
}

/// <summary>Takes the property from one value to another.</summary>
public class FEntityActionTweenPropertyToFloat : FEntityActionTween
{
	float mFrom;
	float mTo;

	public FEntityActionTweenPropertyToFloat(float duration, string property, float from, float to, GoEaseType easeType)
	: base(duration, property, easeType)
	{
		mFrom = from;
		mTo = to;
	}

	protected override float ValueAt(float current, float eased)
	{
		return mFrom + (mTo - mFrom) * eased;
	}
}
