// Stands in for the Unity engine's Transform (a real hierarchy with local and world position, rotation, scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		/// <summary>
		/// Unity's Space also has World = 0, but this enum declares only Self; Rotate below treats
		/// any value other than Self as world space.
		/// </summary>
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		protected Transform()
		{
		}

		// ---- local ----

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		// ---- world ----

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			// Multiplies the local scales axis by axis up the parent chain and ignores every
			// rotation, whereas Unity derives lossyScale from the world matrix, so the two can
			// differ for a child rotated under a parent with non-uniform scale.
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
				return m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get { return localToWorldMatrix.inverse; }
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			for (Transform t = this; t != null; t = t.m_Parent)
			{
				position = t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, position) + t.m_LocalPosition;
			}
			return position;
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			if (m_Parent != null)
			{
				position = m_Parent.InverseTransformPoint(position);
			}
			position = Quaternion.Inverse(m_LocalRotation) * (position - m_LocalPosition);
			return DivideScale(position, m_LocalScale);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		private static Vector3 DivideScale(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
		}

		// ---- moves ----

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self)
			{
				localRotation = m_LocalRotation * q;
			}
			else
			{
				rotation = q * rotation;
			}
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 0f)
			{
				rotation = Quaternion.LookRotation(dir, worldUp);
			}
		}

		// ---- hierarchy ----

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public int childCount
		{
			get { return m_Children.Count; }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		// Moving under an inactive parent (or out of one) sends OnDisable/OnEnable as in the engine.
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			bool wasLive = m_GameObject.IsLive;
			if (!SetParentNoNotify(parent, worldPositionStays))
			{
				return;
			}
			bool live = m_GameObject.IsLive;
			if (!wasLive && live)
			{
				m_GameObject.ActivateTree();
			}
			else if (wasLive && !live)
			{
				m_GameObject.DeactivateTree();
			}
		}

		internal bool SetParentNoNotify(Transform parent, bool worldPositionStays)
		{
			if (parent == m_Parent)
			{
				return false;
			}
			if (parent != null && parent.IsChildOf(this))
			{
				Debug.LogError("Cannot set the parent of '" + name + "' to one of its own children.");
				return false;
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (m_Parent != null)
			{
				EngineHost.RemoveRef(m_Parent.m_Children, this);
			}
			m_Parent = parent;
			if (parent != null)
			{
				parent.m_Children.Add(this);
				m_GameObject.MoveToScene(parent.m_GameObject.m_SceneHandle);
			}
			if (worldPositionStays)
			{
				m_LocalPosition = parent == null ? pos : parent.InverseTransformPoint(pos);
				m_LocalRotation = parent == null ? rot : Quaternion.Inverse(parent.rotation) * rot;
				m_LocalScale = parent == null ? scale : DivideScale(scale, parent.lossyScale);
			}
			return true;
		}

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_Children.Count)
			{
				throw new UnityException("Transform child out of bounds");
			}
			return m_Children[index];
		}

		// A child's name, or a path of names separated by '/'; inactive children are found too.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.m_Children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				t = next;
			}
			return t;
		}

		/// <summary>
		/// This is private here, while Unity's SetSiblingIndex is public; outside code reaches it
		/// only through SetAsFirstSibling and SetAsLastSibling.
		/// </summary>
		private void SetSiblingIndex(int index)
		{
			if (m_Parent == null)
			{
				return;
			}
			List<Transform> list = m_Parent.m_Children;
			EngineHost.RemoveRef(list, this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			if (m_Parent != null)
			{
				SetSiblingIndex(m_Parent.m_Children.Count - 1);
			}
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_Parent)
			{
				if (t == parent)
				{
					return true;
				}
			}
			return false;
		}

		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < m_Children.Count; i++)
			{
				yield return m_Children[i];
			}
		}

		// ---- engine side ----

		internal virtual void CopyStateTo(Transform dst)
		{
			dst.m_LocalPosition = m_LocalPosition;
			dst.m_LocalRotation = m_LocalRotation;
			dst.m_LocalScale = m_LocalScale;
		}

		// AddComponent<RectTransform> on a plain object: the RectTransform takes the Transform's place.
		internal RectTransform ToRectTransform()
		{
			RectTransform rt = this as RectTransform;
			if (rt != null)
			{
				return rt;
			}
			rt = new RectTransform();
			CopyStateTo(rt);
			rt.m_GameObject = m_GameObject;
			rt.m_Parent = m_Parent;
			if (m_Parent != null)
			{
				m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = rt;
			}
			foreach (Transform child in m_Children)
			{
				child.m_Parent = rt;
				rt.m_Children.Add(child);
			}
			m_GameObject.m_Components[m_GameObject.m_Components.IndexOf(this)] = rt;
			m_GameObject.m_Transform = rt;
			m_Children.Clear();
			m_Parent = null;
			m_Destroyed = true;
			return rt;
		}
	}
}
