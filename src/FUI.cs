using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI's shared settings.
/// </summary>
public static class FUI
{
	public static class Colors
	{
		public static readonly Color LegendRed = new Color(0.78f, 0.06f, 0.09f);
	}
}

/// <summary>
/// The UI colours by name.
/// </summary>
public static class FColorNames
{
	static Dictionary<string, Color> sColors = new Dictionary<string, Color>
	{
		{ "LegendRed", FUI.Colors.LegendRed },
		{ "DarkGray", new Color(0.25f, 0.25f, 0.25f) }
	};

	public static Color Get(string name)
	{
		return sColors[name];
	}
}
