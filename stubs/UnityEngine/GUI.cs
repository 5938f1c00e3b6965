// Stands in for the Unity engine's immediate-mode GUI and GUITexture: nothing is drawn and nothing is pressed.
namespace UnityEngine
{
	public class GUI
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawTexture(Rect position, Texture image)
		{
		}

		public static bool Button(Rect position, string text)
		{
			return false;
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

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
	}
}
