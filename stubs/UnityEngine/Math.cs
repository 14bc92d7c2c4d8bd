// Stand-in for the game engine's math types: Vector2, Vector3, Vector4, Quaternion, Color, Rect,
// Mathf and Random, with the engine's semantics for what the game calls.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero => new Vector2(0, 0);

		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 forward => new Vector3(0, 0, 1);

		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public void Normalize() { float m = magnitude; this = m > 1e-5f ? this / m : zero; }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		// Degrees; applied about z first, then x, then y, as the engine does.
		public static Quaternion Euler(float x, float y, float z)
		{
			Quaternion Axis(float deg, int i)
			{
				float h = deg * Mathf.Deg2Rad / 2, s = (float)Math.Sin(h);
				return new Quaternion(i == 0 ? s : 0, i == 1 ? s : 0, i == 2 ? s : 0, (float)Math.Cos(h));
			}
			return Axis(y, 1) * Axis(x, 0) * Axis(z, 2);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white => new Color(1, 1, 1, 1);
		public static Color black => new Color(0, 0, 0, 1);
		public static Color red => new Color(1, 0, 0, 1);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
		public static Color clear => new Color(0, 0, 0, 0);

		public static Color operator *(Color c, float d) => new Color(c.r * d, c.g * d, c.b * d, c.a * d);
		public static bool operator ==(Color x, Color y)
		{
			float dr = x.r - y.r, dg = x.g - y.g, db = x.b - y.b, da = x.a - y.a;
			return dr * dr + dg * dg + db * db + da * da < 1e-10f;
		}
		public static bool operator !=(Color x, Color y) => !(x == y);

		public override bool Equals(object o) => o is Color c && r == c.r && g == c.g && b == c.b && a == c.a;
		public override int GetHashCode() => HashCode.Combine(r, g, b, a);
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public void Set(float x, float y, float width, float height) { this = new Rect(x, y, width, height); }
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)Math.PI / 180f;
		public const float Rad2Deg = 180f / (float)Math.PI;

		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Abs(float f) => Math.Abs(f);
		public static float Ceil(float f) => (float)Math.Ceiling(f);
		public static float Floor(float f) => (float)Math.Floor(f);
		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
		public static float Clamp01(float v) => v < 0 ? 0 : v > 1 ? 1 : v;
		public static int Min(int a, int b) => Math.Min(a, b);
	}

	public static class Random
	{
		static System.Random rng = new System.Random();

		// Between 0 and 1, both included.
		public static float value => (float)(rng.Next(0x1000001) / (double)0x1000000);

		// The maximum is excluded; the two ends may come in either order.
		public static int Range(int min, int max)
		{
			if (min > max) {
				(min, max) = (max, min);
			}
			return min == max ? min : rng.Next(min, max);
		}

		// Both ends included.
		public static float Range(float min, float max) => min + (max - min) * value;
	}
}
