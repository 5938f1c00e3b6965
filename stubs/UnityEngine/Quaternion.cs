// Stands in for the Unity engine's Quaternion (left-handed; Euler angles applied Z, then X, then Y).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Quaternion : IEquatable<Quaternion>
	{
		public const float kEpsilon = 1E-06f;

		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public Vector3 eulerAngles
		{
			get { return ToEulerDegrees(this); }
			set { this = Euler(value); }
		}

		public static Quaternion Normalize(Quaternion q)
		{
			float mag = (float)Math.Sqrt(Dot(q, q));
			if (mag < Mathf.Epsilon)
				return identity;
			return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
		}

		public static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		private static bool IsEqualUsingDot(float dot)
		{
			return dot > 1f - kEpsilon;
		}

		// Rotation by z degrees about Z, then x about X, then y about Y.
		public static Quaternion Euler(float x, float y, float z)
		{
			double hx = x * Math.PI / 360.0;
			double hy = y * Math.PI / 360.0;
			double hz = z * Math.PI / 360.0;
			double sx = Math.Sin(hx), cx = Math.Cos(hx);
			double sy = Math.Sin(hy), cy = Math.Cos(hy);
			double sz = Math.Sin(hz), cz = Math.Cos(hz);
			// qy * qx * qz
			return new Quaternion(
				(float)(cy * sx * cz + sy * cx * sz),
				(float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz),
				(float)(cy * cx * cz + sy * sx * sz));
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		// Radian form (obsolete in the engine).
		public static Quaternion EulerRotation(float x, float y, float z)
		{
			return Euler(x * Mathf.Rad2Deg, y * Mathf.Rad2Deg, z * Mathf.Rad2Deg);
		}

		private static float MakePositive(double degrees)
		{
			double d = degrees % 360.0;
			if (d < 0.0)
				d += 360.0;
			float f = (float)d;
			if (f >= 360f)
				f -= 360f;
			return f;
		}

		private static Vector3 ToEulerDegrees(Quaternion q)
		{
			double x = q.x, y = q.y, z = q.z, w = q.w;
			double n = x * x + y * y + z * z + w * w;
			if (n > 0.0)
			{
				double inv = 1.0 / Math.Sqrt(n);
				x *= inv;
				y *= inv;
				z *= inv;
				w *= inv;
			}
			// Elements of the rotation matrix R = Ry * Rx * Rz.
			double m12 = 2.0 * (y * z - w * x);
			double sinX = -m12;
			if (sinX > 1.0)
				sinX = 1.0;
			else if (sinX < -1.0)
				sinX = -1.0;
			double ex, ey, ez;
			if (Math.Abs(sinX) < 0.9999999)
			{
				double m02 = 2.0 * (x * z + w * y);
				double m22 = 1.0 - 2.0 * (x * x + y * y);
				double m10 = 2.0 * (x * y + w * z);
				double m11 = 1.0 - 2.0 * (x * x + z * z);
				ex = Math.Asin(sinX);
				ey = Math.Atan2(m02, m22);
				ez = Math.Atan2(m10, m11);
			}
			else
			{
				// Gimbal lock: Z folds into Y.
				double m00 = 1.0 - 2.0 * (y * y + z * z);
				double m20 = 2.0 * (x * z - w * y);
				ex = sinX > 0.0 ? Math.PI / 2.0 : -Math.PI / 2.0;
				ey = Math.Atan2(-m20, m00);
				ez = 0.0;
			}
			double r2d = 180.0 / Math.PI;
			return new Vector3(MakePositive(ex * r2d), MakePositive(ey * r2d), MakePositive(ez * r2d));
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			double half = angle * Math.PI / 360.0;
			float s = (float)Math.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		// The rotation whose Z axis points along forward and whose Y axis lies towards upwards.
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 zAxis = forward.normalized;
			// A zero forward gives identity here without any message, whereas Unity also logs that
			// the look rotation viewing vector is zero.
			if (zAxis == Vector3.zero)
				return identity;
			Vector3 xAxis = Vector3.Cross(upwards, zAxis);
			if (xAxis.sqrMagnitude < 1E-12f)
				return FromToRotation(Vector3.forward, zAxis);
			xAxis = xAxis.normalized;
			Vector3 yAxis = Vector3.Cross(zAxis, xAxis);
			return FromAxes(xAxis, yAxis, zAxis);
		}

		// Quaternion of the rotation matrix whose columns are the three axes.
		internal static Quaternion FromAxes(Vector3 xAxis, Vector3 yAxis, Vector3 zAxis)
		{
			double m00 = xAxis.x, m01 = yAxis.x, m02 = zAxis.x;
			double m10 = xAxis.y, m11 = yAxis.y, m12 = zAxis.y;
			double m20 = xAxis.z, m21 = yAxis.z, m22 = zAxis.z;
			double trace = m00 + m11 + m22;
			double qx, qy, qz, qw;
			if (trace > 0.0)
			{
				double s = Math.Sqrt(trace + 1.0) * 2.0;
				qw = 0.25 * s;
				qx = (m21 - m12) / s;
				qy = (m02 - m20) / s;
				qz = (m10 - m01) / s;
			}
			else if (m00 > m11 && m00 > m22)
			{
				double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
				qw = (m21 - m12) / s;
				qx = 0.25 * s;
				qy = (m01 + m10) / s;
				qz = (m02 + m20) / s;
			}
			else if (m11 > m22)
			{
				double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
				qw = (m02 - m20) / s;
				qx = (m01 + m10) / s;
				qy = 0.25 * s;
				qz = (m12 + m21) / s;
			}
			else
			{
				double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
				qw = (m10 - m01) / s;
				qx = (m02 + m20) / s;
				qy = (m12 + m21) / s;
				qz = 0.25 * s;
			}
			return Normalize(new Quaternion((float)qx, (float)qy, (float)qz, (float)qw));
		}

		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 from = fromDirection.normalized;
			Vector3 to = toDirection.normalized;
			if (from == Vector3.zero || to == Vector3.zero)
				return identity;
			float dot = Mathf.Clamp(Vector3.Dot(from, to), -1f, 1f);
			if (dot > 1f - kEpsilon)
				return identity;
			Vector3 axis;
			if (dot < -1f + kEpsilon)
			{
				// Half turn about any axis at right angles to from.
				axis = Vector3.Cross(Vector3.right, from);
				if (axis.sqrMagnitude < 1E-06f)
					axis = Vector3.Cross(Vector3.up, from);
				return AngleAxis(180f, axis);
			}
			axis = Vector3.Cross(from, to);
			return AngleAxis((float)Math.Acos(dot) * Mathf.Rad2Deg, axis);
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			float n = Dot(rotation, rotation);
			if (n < Mathf.Epsilon)
				return rotation;
			return new Quaternion(-rotation.x / n, -rotation.y / n, -rotation.z / n, rotation.w / n);
		}

		public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			if (Dot(a, b) < 0f)
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			Quaternion r = new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
			return Normalize(r);
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			return SlerpUnclamped(a, b, Mathf.Clamp01(t));
		}

		public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			double dot = Dot(a, b);
			if (dot < 0.0)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			if (dot > 0.9995)
				return LerpUnclamped(a, b, t);
			double theta = Math.Acos(Math.Min(dot, 1.0));
			double sinTheta = Math.Sin(theta);
			double wa = Math.Sin((1.0 - t) * theta) / sinTheta;
			double wb = Math.Sin(t * theta) / sinTheta;
			return Normalize(new Quaternion(
				(float)(a.x * wa + b.x * wb),
				(float)(a.y * wa + b.y * wb),
				(float)(a.z * wa + b.z * wb),
				(float)(a.w * wa + b.w * wb)));
		}

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float x2 = rotation.x * 2f;
			float y2 = rotation.y * 2f;
			float z2 = rotation.z * 2f;
			float xx = rotation.x * x2;
			float yy = rotation.y * y2;
			float zz = rotation.z * z2;
			float xy = rotation.x * y2;
			float xz = rotation.x * z2;
			float yz = rotation.y * z2;
			float wx = rotation.w * x2;
			float wy = rotation.w * y2;
			float wz = rotation.w * z2;
			Vector3 res;
			res.x = (1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z;
			res.y = (xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z;
			res.z = (xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z;
			return res;
		}

		public static bool operator ==(Quaternion lhs, Quaternion rhs) { return IsEqualUsingDot(Dot(lhs, rhs)); }
		public static bool operator !=(Quaternion lhs, Quaternion rhs) { return !(lhs == rhs); }

		public override bool Equals(object other)
		{
			if (!(other is Quaternion))
				return false;
			return Equals((Quaternion)other);
		}

		public bool Equals(Quaternion other) { return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w); }

		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}
}
