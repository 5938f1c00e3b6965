// Stands in for the Unity engine's Color (RGBA floats, HSV conversion as the engine does it).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Color : IEquatable<Color>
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

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			a = 1f;
		}

		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }
		public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static void RGBToHSV(Color rgbColor, out float H, out float S, out float V)
		{
			if (rgbColor.b > rgbColor.g && rgbColor.b > rgbColor.r)
				RGBToHSVHelper(4f, rgbColor.b, rgbColor.r, rgbColor.g, out H, out S, out V);
			else if (rgbColor.g > rgbColor.r)
				RGBToHSVHelper(2f, rgbColor.g, rgbColor.b, rgbColor.r, out H, out S, out V);
			else
				RGBToHSVHelper(0f, rgbColor.r, rgbColor.g, rgbColor.b, out H, out S, out V);
		}

		private static void RGBToHSVHelper(float offset, float dominantcolor, float colorone, float colortwo, out float H, out float S, out float V)
		{
			V = dominantcolor;
			if (V != 0f)
			{
				float small = colorone > colortwo ? colortwo : colorone;
				float diff = V - small;
				if (diff != 0f)
				{
					S = diff / V;
					H = offset + (colorone - colortwo) / diff;
				}
				else
				{
					S = 0f;
					H = offset + (colorone - colortwo);
				}
				H /= 6f;
				if (H < 0f)
					H += 1f;
			}
			else
			{
				S = 0f;
				H = 0f;
			}
		}

		public static Color HSVToRGB(float H, float S, float V)
		{
			return HSVToRGB(H, S, V, true);
		}

		public static Color HSVToRGB(float H, float S, float V, bool hdr)
		{
			Color retval = white;
			if (S == 0f)
			{
				retval.r = V;
				retval.g = V;
				retval.b = V;
			}
			else if (V == 0f)
			{
				retval.r = 0f;
				retval.g = 0f;
				retval.b = 0f;
			}
			else
			{
				retval.r = 0f;
				retval.g = 0f;
				retval.b = 0f;
				float h = H * 6f;
				int sector = (int)Math.Floor(h);
				float t = h - sector;
				float low = V * (1f - S);
				float falling = V * (1f - S * t);
				float rising = V * (1f - S * (1f - t));
				switch (sector)
				{
				case -1:
					retval.r = V; retval.g = low; retval.b = falling;
					break;
				case 0:
					retval.r = V; retval.g = rising; retval.b = low;
					break;
				case 1:
					retval.r = falling; retval.g = V; retval.b = low;
					break;
				case 2:
					retval.r = low; retval.g = V; retval.b = rising;
					break;
				case 3:
					retval.r = low; retval.g = falling; retval.b = V;
					break;
				case 4:
					retval.r = rising; retval.g = low; retval.b = V;
					break;
				case 5:
					retval.r = V; retval.g = low; retval.b = falling;
					break;
				case 6:
					retval.r = V; retval.g = rising; retval.b = low;
					break;
				}
				if (!hdr)
				{
					retval.r = Mathf.Clamp01(retval.r);
					retval.g = Mathf.Clamp01(retval.g);
					retval.b = Mathf.Clamp01(retval.b);
				}
			}
			return retval;
		}

		public static bool operator ==(Color lhs, Color rhs) { return (Vector4)lhs == (Vector4)rhs; }
		public static bool operator !=(Color lhs, Color rhs) { return !(lhs == rhs); }

		public static implicit operator Vector4(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }

		public override bool Equals(object other)
		{
			if (!(other is Color))
				return false;
			return Equals((Color)other);
		}

		public bool Equals(Color other) { return r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a); }

		public override int GetHashCode() { return ((Vector4)this).GetHashCode(); }

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}
}
