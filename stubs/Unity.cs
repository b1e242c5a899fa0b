// Stand-in for UnityEngine, the engine Rain World runs on: vectors, colours, maths, the input the example sets, and the log.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new(0f, 0f);
		public static Vector2 one => new(1f, 1f);
		public float magnitude => (float)Math.Sqrt(x * x + y * y);
		public Vector2 normalized => magnitude > 1E-05f ? this / magnitude : zero;
		public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
		public static Vector2 operator -(Vector2 a) => new(-a.x, -a.y);
		public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
		public static Vector2 operator *(float d, Vector2 a) => a * d;
		public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Mathf.Clamp01(t);
		public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
		public override string ToString() => $"({x:F1}, {y:F1})";
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new(1f, 1f, 1f);
		public static Color red => new(1f, 0f, 0f);
	}

	public static class Mathf {
		public const float Deg2Rad = (float)Math.PI / 180f;
		public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float Max(float a, float b) => Math.Max(a, b);
		public static float Min(float a, float b) => Math.Min(a, b);
		public static float Abs(float f) => Math.Abs(f);
		public static float Sin(float f) => (float)Math.Sin(f);
	}

	public static class Random {
		static readonly System.Random random = new();
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public enum KeyCode { None, C, Mouse0, Joystick1Button13 }

	public static class Input {
		public static Vector3 mousePosition;
		public static HashSet<KeyCode> keys = new();
		/// <summary>
		/// Only the keys set is checked, and callers fill it themselves; Unity's GetKey reads the
		/// live state of the keyboard, mouse and gamepads.
		/// </summary>
		public static bool GetKey(KeyCode key) => keys.Contains(key);
	}

	public static class Debug {
		/// <summary>
		/// Writes to standard output, whereas Unity sends the message to its console and the player
		/// log.
		/// </summary>
		public static void Log(object message) => Console.WriteLine(message);
	}

	public class MonoBehaviour { }
}
