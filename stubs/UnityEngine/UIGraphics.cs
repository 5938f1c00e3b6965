// Stands in for the Unity engine's UnityEngine.UI graphics (Graphic, Text, Image, RawImage, Mask, GraphicRaycaster).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	// State only: nothing is drawn.
	public abstract class Graphic : UIBehaviour
	{
		private static Material s_DefaultUI;

		[SerializeField]
		protected Material m_Material;

		[SerializeField]
		private Color m_Color = Color.white;

		[SerializeField]
		private bool m_RaycastTarget = true;

		private RectTransform m_RectTransform;
		private CanvasRenderer m_CanvasRenderer;

		public static Material defaultGraphicMaterial
		{
			get
			{
				if (s_DefaultUI == null)
				{
					s_DefaultUI = new Material(Shader.Find("UI/Default"));
				}
				return s_DefaultUI;
			}
		}

		public virtual Material defaultMaterial
		{
			get { return defaultGraphicMaterial; }
		}

		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultMaterial; }
			set
			{
				if (m_Material == value)
				{
					return;
				}
				m_Material = value;
				SetMaterialDirty();
			}
		}

		public virtual Color color
		{
			get { return m_Color; }
			set
			{
				if (m_Color != value)
				{
					m_Color = value;
					SetVerticesDirty();
				}
			}
		}

		public virtual bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		public RectTransform rectTransform
		{
			get
			{
				if (m_RectTransform == null)
				{
					m_RectTransform = GetComponent<RectTransform>();
				}
				return m_RectTransform;
			}
		}

		public CanvasRenderer canvasRenderer
		{
			get
			{
				if (m_CanvasRenderer == null)
				{
					m_CanvasRenderer = GetComponent<CanvasRenderer>();
					if (m_CanvasRenderer == null)
					{
						m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
					}
				}
				return m_CanvasRenderer;
			}
		}

		public virtual void SetAllDirty()
		{
			SetLayoutDirty();
			SetVerticesDirty();
			SetMaterialDirty();
		}

		/// <summary>
		/// SetLayoutDirty, SetVerticesDirty and SetMaterialDirty do nothing here, whereas Unity's
		/// Graphic queues a layout, vertex or material rebuild and fires the matching dirty
		/// callbacks.
		/// </summary>
		public virtual void SetLayoutDirty()
		{
		}

		public virtual void SetVerticesDirty()
		{
		}

		public virtual void SetMaterialDirty()
		{
		}

		// Whether the screen point falls on this graphic as far as CanvasGroups let raycasts through.
		public virtual bool Raycast(Vector2 sp, Camera eventCamera)
		{
			// sp and eventCamera are ignored here, and only CanvasGroups are checked; Unity also
			// asks every other ICanvasRaycastFilter on the way up, such as a Mask, and stops at a
			// nested Canvas that overrides sorting.
			if (!isActiveAndEnabled)
			{
				return false;
			}
			Transform t = transform;
			while (t != null)
			{
				bool ignoreParents = false;
				foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
				{
					if (!group.enabled)
					{
						continue;
					}
					if (!group.blocksRaycasts)
					{
						return false;
					}
					if (group.ignoreParentGroups)
					{
						ignoreParents = true;
					}
				}
				if (ignoreParents)
				{
					break;
				}
				t = t.parent;
			}
			return true;
		}
	}

	public class Text : Graphic
	{
		[SerializeField]
		protected string m_Text = string.Empty;

		[SerializeField]
		private int m_FontSize = 14;

		public virtual string text
		{
			get { return m_Text; }
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					if (string.IsNullOrEmpty(m_Text))
					{
						return;
					}
					m_Text = "";
					SetVerticesDirty();
				}
				else if (m_Text != value)
				{
					m_Text = value;
					SetVerticesDirty();
					SetLayoutDirty();
				}
			}
		}

		public int fontSize
		{
			get { return m_FontSize; }
			set { m_FontSize = value; }
		}
	}

	public class Image : Graphic
	{
		[SerializeField]
		private Sprite m_Sprite;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set
			{
				if (m_Sprite != value)
				{
					m_Sprite = value;
					SetAllDirty();
				}
			}
		}
	}

	public class RawImage : Graphic
	{
		[SerializeField]
		private Texture m_Texture;

		[SerializeField]
		private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		public Texture texture
		{
			get { return m_Texture; }
			set
			{
				if (m_Texture == value)
				{
					return;
				}
				m_Texture = value;
				SetVerticesDirty();
				SetMaterialDirty();
			}
		}

		public Rect uvRect
		{
			get { return m_UVRect; }
			set
			{
				if (m_UVRect == value)
				{
					return;
				}
				m_UVRect = value;
				SetVerticesDirty();
			}
		}
	}

	public class Mask : UIBehaviour
	{
	}

	// Finds the canvas's raycast-target graphics under a screen point (no drawing order: children
	// after parents, last sibling first as the engine reports the topmost first).
	public class GraphicRaycaster : UIBehaviour
	{
		public Camera eventCamera
		{
			get
			{
				Canvas canvas = GetComponent<Canvas>();
				if (canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay)
				{
					return null;
				}
				return canvas.worldCamera;
			}
		}

		public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			Camera cam = eventCamera;
			Graphic[] graphics = GetComponentsInChildren<Graphic>();
			for (int i = graphics.Length - 1; i >= 0; i--)
			{
				Graphic graphic = graphics[i];
				if (!graphic.raycastTarget || graphic.rectTransform == null)
				{
					continue;
				}
				if (!RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, eventData.position, cam))
				{
					continue;
				}
				if (!graphic.Raycast(eventData.position, cam))
				{
					continue;
				}
				// The result is added with no fields set, so its gameObject, module, distance and
				// depth keep their defaults; Unity fills these in for the graphic that was hit.
				var result = new RaycastResult();
				resultAppendList.Add(result);
			}
		}
	}
}
