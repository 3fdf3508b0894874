using System;
using System.Collections;
using UnityEngine;

public static class FGameUtil
{
	/// <summary>
	/// The behaviour that runs coroutines for code that is not a behaviour itself.
	/// </summary>
	class Runner : MonoBehaviour
	{
	}

	static Runner sRunner = new Runner();

	public static Coroutine StartCoroutine(IEnumerator routine)
	{
		return sRunner.StartCoroutine(routine);
	}

	/// <summary>
	/// Runs the action in the next frame.
	/// </summary>
	public static void ExecuteNextFrame(Action action)
	{
		StartCoroutine(WaitThenRun(action));
	}

	static IEnumerator WaitThenRun(Action action)
	{
		yield return null;
		action();
	}
}
