// Stands in for the Unity engine's Physics, RaycastHit and LayerMask (ray tests against the colliders in the scenes).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum QueryTriggerInteraction
	{
		UseGlobal = 0,
		Ignore = 1,
		Collide = 2
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;

		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
	}

	public struct LayerMask
	{
		// The engine's built-in layers; the project's own are not known here.
		private static readonly string[] s_LayerNames = new string[32]
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"", "", "", "", "", "", "", "",
			"", "", "", "", "", "", "", "",
			"", "", "", "", "", "", "", ""
		};

		private int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < 32 ? s_LayerNames[layer] : "";
		}

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			return System.Array.IndexOf(s_LayerNames, layerName);
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1)
					mask |= 1 << layer;
			}
			return mask;
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = -1;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		public static bool queriesHitTriggers { get; set; } = true;

		public static bool Raycast(Ray ray)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, float maxDistance)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, float maxDistance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, maxDistance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(ray, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
		}

		// The nearest hit among the enabled colliders in the layers of the mask.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask, queryTriggerInteraction);
			hitInfo = new RaycastHit();
			if (hits.Length == 0)
				return false;
			hitInfo = hits[0];
			for (int i = 1; i < hits.Length; i++)
			{
				if (hits[i].distance < hitInfo.distance)
					hitInfo = hits[i];
			}
			return true;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Ray ray)
		{
			return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
		{
			return RaycastAll(ray, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			return RaycastAll(ray, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			bool hitTriggers = queryTriggerInteraction == QueryTriggerInteraction.Collide || (queryTriggerInteraction == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || (c.isTrigger && !hitTriggers) || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				RaycastHit hit;
				if (c.Raycast(ray, out hit, maxDistance))
					hits.Add(hit);
			}
			return hits.ToArray();
		}
	}
}
