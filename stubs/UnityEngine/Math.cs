// Stand-in for the Unity engine: vectors, turns about z, math, time and input.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public override string ToString() => ((Vector3)this).ToString();
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

		public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta) {
			float dx = target.x - current.x, dy = target.y - current.y, d = MathF.Sqrt(dx * dx + dy * dy);
			if (d <= maxDistanceDelta || d == 0) return target;
			return new Vector2(current.x + dx / d * maxDistanceDelta, current.y + dy / d * maxDistanceDelta);
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static bool operator ==(Vector3 a, Vector3 b) => MathF.Abs(a.x - b.x) < 1e-5f && MathF.Abs(a.y - b.y) < 1e-5f && MathF.Abs(a.z - b.z) < 1e-5f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	public struct Quaternion {
		internal float z;
		/// <summary>
		/// Euler keeps only z, unwrapped, and eulerAngles wraps it into 0 to 360, so Euler(0, 0,
		/// -90) reads 270, as in Unity.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z) => new Quaternion { z = z };
		public Vector3 eulerAngles => new Vector3(0, 0, (z % 360 + 360) % 360);
	}

	public static class Mathf {
		public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
		public static float Round(float f) => MathF.Round(f);
		public static bool Approximately(float a, float b) => MathF.Abs(a - b) < MathF.Max(1e-6f * MathF.Max(MathF.Abs(a), MathF.Abs(b)), 1e-5f);

		public static float LerpAngle(float a, float b, float t) {
			float d = ((b - a) % 360 + 360) % 360;
			if (d > 180) d -= 360;
			return a + d * Clamp01(t);
		}
	}

	public static class Time {
		/// <summary>
		/// Fixed at 1/60 s, where Unity measures each frame's real length.
		/// </summary>
		public static float deltaTime => 1f / 60;
		public static float smoothDeltaTime => deltaTime;
	}

	public enum KeyCode { None, Escape }

	// What the host set for this frame.
	public static class Input {
		public static Vector3 mousePosition;
		internal static bool down, up;
		internal static KeyCode key;
		public static bool GetKeyDown(KeyCode k) => key == k;
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
	}
}
