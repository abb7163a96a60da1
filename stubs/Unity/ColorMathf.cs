// Stand-in for the Unity engine: colours and the float maths helpers.
using System;

namespace UnityEngine
{
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b) : this(r, g, b, 1)
		{
		}

		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color white { get { return new Color(1, 1, 1, 1); } }

		public static Color HSVToRGB(float H, float S, float V)
		{
			if (S == 0)
			{
				return new Color(V, V, V);
			}
			if (V == 0)
			{
				return black;
			}
			float h = H * 6f;
			int sector = (int)Math.Floor(h);
			float f = h - sector;
			float p = V * (1 - S), q = V * (1 - S * f), t = V * (1 - S * (1 - f));
			switch (((sector % 6) + 6) % 6)
			{
				case 0: return new Color(V, t, p);
				case 1: return new Color(q, V, p);
				case 2: return new Color(p, V, t);
				case 3: return new Color(p, q, V);
				case 4: return new Color(t, p, V);
				default: return new Color(V, p, q);
			}
		}

		public static void RGBToHSV(Color rgb, out float H, out float S, out float V)
		{
			float max = Math.Max(rgb.r, Math.Max(rgb.g, rgb.b));
			float min = Math.Min(rgb.r, Math.Min(rgb.g, rgb.b));
			float delta = max - min;
			V = max;
			S = max > 0 ? delta / max : 0;
			if (delta <= 0)
			{
				H = 0;
				return;
			}
			if (max == rgb.r)
			{
				H = (rgb.g - rgb.b) / delta;
			}
			else if (max == rgb.g)
			{
				H = 2 + (rgb.b - rgb.r) / delta;
			}
			else
			{
				H = 4 + (rgb.r - rgb.g) / delta;
			}
			H /= 6f;
			if (H < 0)
			{
				H += 1;
			}
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180.0);
		public const float Rad2Deg = (float)(180.0 / Math.PI);

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static float Tan(float f) { return (float)Math.Tan(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static float Round(float f) { return (float)Math.Round(f); }

		public static float Clamp01(float value)
		{
			return value < 0 ? 0 : value > 1 ? 1 : value;
		}

		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp01(t);
		}

		/// <summary>Lerp along the shorter way round the circle.</summary>
		public static float LerpAngle(float a, float b, float t)
		{
			float delta = (b - a) - (float)Math.Floor((b - a) / 360f) * 360f;
			if (delta > 180)
			{
				delta -= 360;
			}
			return a + delta * Clamp01(t);
		}

		public static float MoveTowards(float current, float target, float maxDelta)
		{
			if (Math.Abs(target - current) <= maxDelta)
			{
				return target;
			}
			return current + Math.Sign(target - current) * maxDelta;
		}
	}
}
