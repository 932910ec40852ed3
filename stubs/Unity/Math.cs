// Stand-in for Unity's math value types (UnityEngine): Vector2, Vector3, Quaternion, Mathf, Rect, Bounds.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0f, 0f);
		public static Vector2 up => new Vector2(0f, 1f);
		public static Vector2 down => new Vector2(0f, -1f);
		public static Vector2 left => new Vector2(-1f, 0f);
		public static Vector2 right => new Vector2(1f, 0f);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator *(float d, Vector2 a) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		// Unity's approximate equality: the difference is shorter than 1e-5
		public static bool operator ==(Vector2 a, Vector2 b) { float dx = a.x - b.x, dy = a.y - b.y; return dx * dx + dy * dy < 1e-10f; }
		/// <summary>
		/// Equals and GetHashCode are not overridden here, so they stay ValueType's, while Unity's
		/// Vector2 and Vector3 override both to compare the components exactly.
		/// </summary>
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0f; }
		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 up => new Vector3(0f, 1f, 0f);
		public static Vector3 right => new Vector3(1f, 0f, 0f);
		public float sqrMagnitude => x * x + y * y + z * z;
		public void Normalize()
		{
			float m = (float)Math.Sqrt(sqrMagnitude);
			this = m > 1e-5f ? this / m : zero;
		}
		public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a - b).sqrMagnitude);
		// Spherical between the directions, linear between the lengths
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp(t, 0f, 1f);
			float la = (float)Math.Sqrt(a.sqrMagnitude), lb = (float)Math.Sqrt(b.sqrMagnitude);
			if (la < 1e-5f || lb < 1e-5f)
				return a + (b - a) * t;
			Vector3 da = a / la, db = b / lb;
			double angle = Math.Acos(Math.Clamp(da.x * db.x + da.y * db.y + da.z * db.z, -1.0, 1.0));
			if (angle < 1e-5)
				return a + (b - a) * t;
			double s = Math.Sin(angle);
			Vector3 dir = da * (float)(Math.Sin((1 - t) * angle) / s) + db * (float)(Math.Sin(t * angle) / s);
			return dir * (la + (lb - la) * t);
		}
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
		/// <summary>
		/// As with Vector2, Equals and GetHashCode stay ValueType's here, unlike Unity's Vector3,
		/// which overrides both.
		/// </summary>
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		// Unity's order: z first, then x, then y (q = qy * qx * qz)
		public static Quaternion Euler(float x, float y, float z)
		{
			double hx = x * Mathf.Deg2Rad / 2, hy = y * Mathf.Deg2Rad / 2, hz = z * Mathf.Deg2Rad / 2;
			return new Quaternion(0f, (float)Math.Sin(hy), 0f, (float)Math.Cos(hy))
				* new Quaternion((float)Math.Sin(hx), 0f, 0f, (float)Math.Cos(hx))
				* new Quaternion(0f, 0f, (float)Math.Sin(hz), (float)Math.Cos(hz));
		}

		// Angles in [0, 360), inverse of Euler
		public Vector3 eulerAngles
		{
			get
			{
				double sx = Math.Clamp(2.0 * (w * x - y * z), -1.0, 1.0), ax = Math.Asin(sx), ay, az;
				if (Math.Abs(sx) < 0.999999)
				{
					ay = Math.Atan2(2.0 * (x * z + w * y), 1.0 - 2.0 * (x * x + y * y));
					az = Math.Atan2(2.0 * (x * y + w * z), 1.0 - 2.0 * (x * x + z * z));
				}
				else
				{
					ay = Math.Atan2(-2.0 * (x * z - w * y), 1.0 - 2.0 * (y * y + z * z));
					az = 0;
				}
				return new Vector3(Wrap(ax), Wrap(ay), Wrap(az));
			}
		}

		static float Wrap(double rad)
		{
			float d = (float)(rad * Mathf.Rad2Deg % 360.0);
			if (d < 0f) d += 360f;
			return d >= 360f ? 0f : d;
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			// v + 2w(u x v) + 2u x (u x v), u = (x, y, z)
			float tx = 2f * (q.y * v.z - q.z * v.y), ty = 2f * (q.z * v.x - q.x * v.z), tz = 2f * (q.x * v.y - q.y * v.x);
			return new Vector3(v.x + q.w * tx + q.y * tz - q.z * ty, v.y + q.w * ty + q.z * tx - q.x * tz, v.z + q.w * tz + q.x * ty - q.y * tx);
		}
	}

	public struct Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Rad2Deg = 180f / PI;
		public const float Deg2Rad = PI / 180f;
		public static float Abs(float f) => Math.Abs(f);
		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		// The shortest difference from current to target, in degrees (-180 to 180)
		public static float DeltaAngle(float current, float target)
		{
			float d = (target - current) % 360f;
			if (d < 0f) d += 360f;
			return d > 180f ? d - 360f : d;
		}
		public static int Min(int a, int b) => a < b ? a : b;
		// Unity rounds halves to even, as Math.Round does
		public static float Round(float f) => (float)Math.Round(f);
		public static int RoundToInt(float f) => (int)Math.Round(f);

		// Critically damped spring toward target (shortest way round), stepped by Time.deltaTime
		public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
		{
			target = current + DeltaAngle(current, target);
			// There are no maxSpeed or deltaTime arguments, so only Unity's shortest overload is
			// imitated: its speed limit is infinite and its step is Time.deltaTime, as here.
			float dt = Time.deltaTime;
			smoothTime = Math.Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime, k = omega * dt;
			float exp = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
			float change = current - target, temp = (currentVelocity + omega * change) * dt;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			float output = target + (change + temp) * exp;
			if (target - current > 0f == output > target)
			{
				output = target;
				currentVelocity = 0f;
			}
			return output;
		}
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
	}
}
