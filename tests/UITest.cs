using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

static class UITest
{
	/// <summary>A fresh engine and save data (TestWorld), a 1920x1080 screen and Futile; returns the stage.</summary>
	public static FNode Stage()
	{
		TestWorld.Start();
		Screen.SetResolution(1920, 1080, false);
		Engine.AddComponent<Futile>();
		return Futile.Instance.Stage;
	}

	/// <summary>Sends the mouse through the given stage points, held until the last, one frame each.</summary>
	public static void Touch(params Vector2[] points)
	{
		for (int i = 0; i < points.Length; i++)
		{
			Input.QueueMouse(points[i] + new Vector2(Screen.width / 2f, Screen.height / 2f), i < points.Length - 1);
			Engine.Frame(1f / 60f);
		}
	}

	public static void Tap(float x, float y)
	{
		Touch(new Vector2(x, y), new Vector2(x, y));
	}

	public static void Tap(FNode node)
	{
		Rect rect = node.StageRect;
		Tap(rect.x + rect.width / 2f, rect.y + rect.height / 2f);
	}

	/// <summary>The sprites and texts drawn under root, in draw order.</summary>
	public static string Shown(FNode root)
	{
		List<FNode> nodes = new List<FNode>();
		Collect(root, nodes);
		return string.Join(" ", nodes.Where(n => n.IsDrawn).Select(n => n is FSprite ? ((FSprite)n).ElementName : n is FLabel ? ((FLabel)n).Text : null).Where(s => s != null));
	}

	/// <summary>Runs the action and returns what the stand-ins printed meanwhile.</summary>
	public static string Printed(Action action)
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	/// <summary>The first node on stage with this name.</summary>
	public static FNode Find(string name)
	{
		List<FNode> nodes = new List<FNode>();
		Collect(Futile.Instance.Stage, nodes);
		return nodes.FirstOrDefault(n => n.Name == name);
	}

	static void Collect(FNode node, List<FNode> nodes)
	{
		foreach (FNode child in node.Children)
		{
			nodes.Add(child);
			Collect(child, nodes);
		}
	}

	public static string Rect(FNode node)
	{
		Rect r = node.StageRect;
		return string.Format("{0} {1} {2} {3}", r.x, r.y, r.width, r.height);
	}
}
