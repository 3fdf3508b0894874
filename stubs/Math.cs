// Stand-in for the Unity engine's math types (Vector2, Color, Rect, Mathf): only the members called.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }

		public static Vector2 operator *(Vector2 v, float d) { return new Vector2(v.x * d, v.y * d); }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }

		public override string ToString()
		{
			// This prints at most one decimal and drops trailing zeros, so (1, 2.5), while Unity
			// prints a fixed number of decimals.
			return string.Format(CultureInfo.InvariantCulture, "({0:0.#}, {1:0.#})", x, y);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red { get { return new Color(1f, 0f, 0f); } }
		public static Color yellow { get { return new Color(1f, 0.92f, 0.016f); } }
		public static Color green { get { return new Color(0f, 1f, 0f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f); } }
		public static Color gray { get { return grey; } }
		public static Color white { get { return new Color(1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f); } }

		public override string ToString()
		{
			// Trailing zeros are dropped here, while Unity prints each channel with fixed
			// decimals.
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", r, g, b, a);
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Vector2 size { get { return new Vector2(width, height); } }
	}

	public static class Mathf
	{
		public static float Clamp01(float value)
		{
			return Math.Clamp(value, 0f, 1f);
		}

		/// <summary>Where value lies between a and b, as 0 to 1, clamped.</summary>
		public static float InverseLerp(float a, float b, float value)
		{
			if (a == b)
			{
				return 0f;
			}
			return Clamp01((value - a) / (b - a));
		}
	}
}
