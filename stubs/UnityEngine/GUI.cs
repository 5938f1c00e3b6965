// Stands in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent): nothing is drawn and nothing is pressed.
namespace UnityEngine
{
	public enum ScaleMode
	{
		StretchToFill = 0,
		ScaleAndCrop = 1,
		ScaleToFit = 2
	}

	public class GUIContent
	{
		public GUIContent()
		{
			text = "";
			tooltip = "";
		}

		public GUIContent(string text)
			: this(text, null, "")
		{
		}

		public GUIContent(Texture image)
			: this("", image, "")
		{
		}

		public GUIContent(string text, Texture image)
			: this(text, image, "")
		{
		}

		public GUIContent(string text, Texture image, string tooltip)
		{
			this.text = text;
			this.image = image;
			this.tooltip = tooltip;
		}

		public string text { get; set; }
		public Texture image { get; set; }
		public string tooltip { get; set; }

		public static GUIContent none { get { return new GUIContent(""); } }
	}

	public class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; } = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyle()
		{
			normal = new GUIStyleState();
			hover = new GUIStyleState();
			active = new GUIStyleState();
			name = "";
		}

		public GUIStyle(GUIStyle other)
		{
			normal = other.normal;
			hover = other.hover;
			active = other.active;
			name = other.name;
			fontSize = other.fontSize;
			wordWrap = other.wordWrap;
			richText = other.richText;
		}

		public string name { get; set; }
		public GUIStyleState normal { get; set; }
		public GUIStyleState hover { get; set; }
		public GUIStyleState active { get; set; }
		public int fontSize { get; set; }
		public bool wordWrap { get; set; }
		public bool richText { get; set; }

		public static GUIStyle none { get { return new GUIStyle(); } }
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption()
		{
		}
	}

	public class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static bool changed { get; set; }
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void Label(Rect position, string text)
		{
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
		}

		public static void Label(Rect position, Texture image)
		{
		}

		public static void Box(Rect position, string text)
		{
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
		{
		}

		public static bool Button(Rect position, string text)
		{
			return false;
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return false;
		}

		public static bool Button(Rect position, Texture image)
		{
			return false;
		}

		public static bool Button(Rect position, GUIContent content)
		{
			return false;
		}

		public static bool Toggle(Rect position, bool value, string text)
		{
			return value;
		}

		public static string TextField(Rect position, string text)
		{
			return text;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			return value;
		}
	}

	public class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }

		public static void Label(string text, params GUILayoutOption[] options)
		{
		}

		public static void Label(Texture image, params GUILayoutOption[] options)
		{
		}

		public static void Box(string text, params GUILayoutOption[] options)
		{
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return false;
		}

		public static bool Button(Texture image, params GUILayoutOption[] options)
		{
			return false;
		}

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			return value;
		}

		public static string TextField(string text, params GUILayoutOption[] options)
		{
			return text;
		}

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			return value;
		}

		public static void Space(float pixels)
		{
		}

		public static void FlexibleSpace()
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}
	}

	public class GUIElement : Behaviour
	{
	}

	// The legacy screen-space texture component.
	public sealed class GUITexture : GUIElement
	{
		[SerializeField]
		private Texture m_Texture;
		[SerializeField]
		private Color m_Color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		[SerializeField]
		private Rect m_PixelInset;

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public Rect pixelInset { get { return m_PixelInset; } set { m_PixelInset = value; } }
	}
}
