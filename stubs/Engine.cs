// Stand-in for the Unity player: the frame loop that creates behaviours, sends them Awake, Start,
// Update and OnApplicationQuit, advances Time, Input, coroutines and GoKit tweens. The example
// program and the tests drive it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		static List<Coroutine> sCoroutines = new List<Coroutine>();

		/// <summary>Creates a behaviour as the engine would for a scene object, and sends it Awake.</summary>
		public static T AddComponent<T>() where T : MonoBehaviour, new()
		{
			T behaviour = new T();
			sBehaviours.Add(behaviour);
			Send(behaviour, "Awake");
			return behaviour;
		}

		/// <summary>Runs one frame: Start for new behaviours, Update, coroutines, then tweens.</summary>
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Input.BeginFrame();
			foreach (MonoBehaviour behaviour in sBehaviours.ToArray())
			{
				if (!behaviour.mStarted)
				{
					behaviour.mStarted = true;
					Send(behaviour, "Start");
				}
				Send(behaviour, "Update");
			}
			foreach (Coroutine routine in sCoroutines.ToArray())
			{
				if (!routine.Step())
				{
					sCoroutines.Remove(routine);
				}
			}
			Go.Update(deltaTime);
		}

		/// <summary>Runs frames for the given time at the given rate.</summary>
		public static void Run(float seconds, float framesPerSecond = 60f)
		{
			int frames = (int)Math.Round(seconds * framesPerSecond);
			for (int i = 0; i < frames; i++)
			{
				Frame(1f / framesPerSecond);
			}
		}

		public static void Quit()
		{
			foreach (MonoBehaviour behaviour in sBehaviours.ToArray())
			{
				Send(behaviour, "OnApplicationQuit");
			}
		}

		/// <summary>Drops every behaviour, coroutine, tween and input, and sets the clock to 0.</summary>
		public static void Reset()
		{
			sBehaviours.Clear();
			sCoroutines.Clear();
			Go.KillAll();
			Input.Reset();
			Time.time = 0f;
			Time.deltaTime = 0f;
		}

		internal static void AddCoroutine(Coroutine routine)
		{
			sCoroutines.Add(routine);
		}

		static void Send(MonoBehaviour behaviour, string message)
		{
			MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (method != null)
			{
				method.Invoke(behaviour, null);
			}
		}
	}

	public class MonoBehaviour
	{
		internal bool mStarted;

		/// <summary>Runs the routine to its first yield now, and the rest over later frames.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(routine);
			if (coroutine.Step())
			{
				Engine.AddCoroutine(coroutine);
			}
			return coroutine;
		}
	}

	public class Coroutine
	{
		Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		float mResumeTime;

		internal Coroutine(IEnumerator routine)
		{
			mStack.Push(routine);
		}

		/// <summary>Advances to the next yield; false once the routine has ended.</summary>
		internal bool Step()
		{
			if (Time.time < mResumeTime)
			{
				return true;
			}
			while (mStack.Count > 0)
			{
				IEnumerator top = mStack.Peek();
				if (!top.MoveNext())
				{
					mStack.Pop();
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					mStack.Push(nested);
					continue;
				}
				if (top.Current is WaitForSeconds wait)
				{
					mResumeTime = Time.time + wait.mSeconds;
				}
				return true;
			}
			return false;
		}
	}

	public class WaitForSeconds
	{
		internal float mSeconds;

		public WaitForSeconds(float seconds)
		{
			mSeconds = seconds;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}
}
