// Stands in for the Unity engine's immediate-mode GUI and GUITexture: nothing is drawn; the host presses a button by its text.
namespace UnityEngine
{
	public class GUI
	{
		private static string s_Pressed;

		public static Color color { get; set; } = Color.white;

		public static void DrawTexture(Rect position, Texture image)
		{
		}

		public static bool Button(Rect position, string text)
		{
			if (s_Pressed == null || s_Pressed != text)
			{
				return false;
			}
			s_Pressed = null;
			return true;
		}

		// ---- for the host ----

		// Presses the button with this text: its GUI.Button answers true once, in the next frame's OnGUI.
		public static void Press(string text)
		{
			s_Pressed = text;
		}

		// A press that no button of the frame took is gone, as a click is.
		internal static void EndFrame()
		{
			s_Pressed = null;
		}

		internal static void ResetStatics()
		{
			s_Pressed = null;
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
