// Stands in for the Unity engine's Collider, BoxCollider, SphereCollider, CapsuleCollider and Rigidbody (shapes for ray tests; no simulation).
namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	public class Collider : Component
	{
		[SerializeField]
		private bool m_Enabled = true;
		[SerializeField]
		private bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		// The shape's entry point along the ray, if it lies within maxDistance.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float distance;
			Vector3 normal;
			if (!IntersectRay(ray, out distance, out normal) || distance > maxDistance)
				return false;
			hitInfo.m_Collider = this;
			hitInfo.point = ray.GetPoint(distance);
			hitInfo.normal = normal;
			hitInfo.distance = distance;
			return true;
		}

		internal virtual bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			return false;
		}

		// Slab test of a world ray against a box in this transform's space.
		internal bool IntersectLocalBox(Ray ray, Vector3 center, Vector3 size, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 o = toLocal.MultiplyPoint3x4(ray.origin);
			Vector3 d = toLocal.MultiplyVector(ray.direction);
			Vector3 min = center - size * 0.5f;
			Vector3 max = center + size * 0.5f;
			float tMin = float.NegativeInfinity;
			float tMax = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1E-12f)
				{
					if (o[i] < min[i] || o[i] > max[i])
						return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i];
				float t2 = (max[i] - o[i]) / d[i];
				float s = -1f;
				if (t1 > t2)
				{
					float tmp = t1;
					t1 = t2;
					t2 = tmp;
					s = 1f;
				}
				if (t1 > tMin)
				{
					tMin = t1;
					axis = i;
					sign = s;
				}
				tMax = Mathf.Min(tMax, t2);
				if (tMin > tMax)
					return false;
			}
			// A ray starting inside the shape does not hit it, as in the engine.
			if (tMin < 0f || axis < 0)
				return false;
			Vector3 localHit = o + d * tMin;
			Vector3 localNormal = Vector3.zero;
			localNormal[axis] = sign;
			Vector3 worldHit = transform.localToWorldMatrix.MultiplyPoint3x4(localHit);
			distance = Vector3.Distance(ray.origin, worldHit);
			normal = transform.localToWorldMatrix.inverse.transpose.MultiplyVector(localNormal).normalized;
			return true;
		}

		internal float MaxScale
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
			}
		}

		internal static bool IntersectSphere(Ray ray, Vector3 center, float radius, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Vector3 oc = ray.origin - center;
			float b = Vector3.Dot(oc, ray.direction);
			float c = oc.sqrMagnitude - radius * radius;
			if (c < 0f)
				return false;
			float disc = b * b - c;
			if (disc < 0f)
				return false;
			float t = -b - Mathf.Sqrt(disc);
			if (t < 0f)
				return false;
			distance = t;
			normal = (ray.GetPoint(t) - center).normalized;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField]
		private Vector3 m_Center;
		[SerializeField]
		private Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		public override Bounds bounds
		{
			get
			{
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 e = m_Size * 0.5f;
				Bounds b = new Bounds(m.MultiplyPoint3x4(m_Center - e), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z);
					b.Encapsulate(m.MultiplyPoint3x4(m_Center + corner));
				}
				return b;
			}
		}

		internal override bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
		{
			return IntersectLocalBox(ray, m_Center, m_Size, out distance, out normal);
		}
	}

	public class SphereCollider : Collider
	{
		[SerializeField]
		private Vector3 m_Center;
		[SerializeField]
		private float m_Radius = 0.5f;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		public override Bounds bounds
		{
			get
			{
				float r = m_Radius * MaxScale;
				return new Bounds(transform.TransformPoint(m_Center), new Vector3(r, r, r) * 2f);
			}
		}

		internal override bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
		{
			return IntersectSphere(ray, transform.TransformPoint(m_Center), m_Radius * MaxScale, out distance, out normal);
		}
	}

	// Ray tests treat the capsule as its bounding box along its axis.
	public class CapsuleCollider : Collider
	{
		[SerializeField]
		private Vector3 m_Center;
		[SerializeField]
		private float m_Radius = 0.5f;
		[SerializeField]
		private float m_Height = 2f;
		[SerializeField]
		private int m_Direction = 1;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		public int direction { get { return m_Direction; } set { m_Direction = value; } }

		internal override bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
		{
			Vector3 size = new Vector3(m_Radius * 2f, m_Radius * 2f, m_Radius * 2f);
			size[m_Direction] = Mathf.Max(m_Height, m_Radius * 2f);
			return IntersectLocalBox(ray, m_Center, size, out distance, out normal);
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		public bool convex { get; set; }

		internal override bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
		{
			if (sharedMesh == null)
				return base.IntersectRay(ray, out distance, out normal);
			Bounds b = sharedMesh.bounds;
			return IntersectLocalBox(ray, b.center, b.size, out distance, out normal);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool detectCollisions { get; set; } = true;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}

		public void MoveRotation(Quaternion rot)
		{
			transform.rotation = rot;
		}

		// No simulation runs: a force changes the velocity at once, as one step of the given mode would.
		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic)
				return;
			switch (mode)
			{
			case ForceMode.Force:
				velocity += force / mass * Time.fixedDeltaTime;
				break;
			case ForceMode.Acceleration:
				velocity += force * Time.fixedDeltaTime;
				break;
			case ForceMode.Impulse:
				velocity += force / mass;
				break;
			case ForceMode.VelocityChange:
				velocity += force;
				break;
			}
		}

		public void Sleep()
		{
		}

		public void WakeUp()
		{
		}
	}
}
