// Plays the engine's part for the game: sets the screen and the data folder, starts FApp as the
// engine would, then runs the frames and the player's input from commands on standard input.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	const float cFrameTime = 1f / 60f;

	public static void Main(string[] args)
	{
		int width = 1920;
		int height = 1080;
		string data = "SaveData";
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--width": width = int.Parse(args[i + 1]); break;
				case "--height": height = int.Parse(args[i + 1]); break;
				case "--data": data = args[i + 1]; break;
			}
		}
		Screen.SetResolution(width, height, false);
		Application.persistentDataPath = Path.GetFullPath(data);

		Engine.AddComponent<FApp>();
		Engine.Frame(cFrameTime);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				continue;
			}
			switch (words[0])
			{
				case "screen":
					PrintNode(Futile.Instance.Stage, 0);
					break;
				case "tap":
					Vector2 point = Point(words, 1);
					Input.QueueMouse(point, true);
					Input.QueueMouse(point, false);
					Engine.Run(2 * cFrameTime);
					break;
				case "drag":
					Vector2 from = Point(words, 1);
					Vector2 to = Point(words, 3);
					for (int i = 0; i <= 10; i++)
					{
						Input.QueueMouse(from + (to - from) * (i / 10f), true);
					}
					Input.QueueMouse(to, false);
					Engine.Run(12 * cFrameTime);
					break;
				case "key":
					Input.QueueKey(Enum.Parse<KeyCode>(words[1], true));
					Engine.Frame(cFrameTime);
					break;
				case "wait":
					Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
					break;
				case "quit":
					Engine.Quit();
					return;
				default:
					Console.WriteLine("commands: screen, tap X Y, drag X1 Y1 X2 Y2, key NAME, wait SECONDS, quit");
					break;
			}
		}
		Engine.Quit();
	}

	static Vector2 Point(string[] words, int index)
	{
		return new Vector2(float.Parse(words[index], CultureInfo.InvariantCulture), float.Parse(words[index + 1], CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// One line a drawn node, indented by depth: type, name, text or sprite, and its rect in screen
	/// pixels with (0,0) at the bottom left, as tap takes them.
	/// </summary>
	static void PrintNode(FNode node, int depth)
	{
		if (!node.IsDrawn)
		{
			return;
		}
		Rect rect = node.StageRect;
		string content = string.Empty;
		if (node is FLabel label)
		{
			content = " \"" + label.Text.Replace("\n", "\\n") + "\"";
		}
		else if (node is FSprite sprite)
		{
			content = " [" + sprite.ElementName + "]" + (sprite.Color.Equals(Color.white) ? string.Empty : " " + sprite.Color);
		}
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}{1} {2}{3} @ {4:0} {5:0} {6:0} {7:0}", new string(' ', depth * 2), node.GetType().Name, node.Name, content,
			rect.x + Screen.width / 2f, rect.y + Screen.height / 2f, rect.width, rect.height));
		foreach (FNode child in node.Children)
		{
			PrintNode(child, depth + 1);
		}
	}
}
