// Stands in for the Unity engine's Graphics and GL (draw calls do nothing: there is no renderer).
namespace UnityEngine
{
	public class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
		{
		}

		public static void Blit(Texture source, Material mat)
		{
		}

		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer)
		{
		}

		public static void DrawTexture(Rect screenRect, Texture texture)
		{
		}

		public static void DrawTexture(Rect screenRect, Texture texture, Material mat)
		{
		}
	}

	public sealed class GL
	{
		public const int TRIANGLES = 4;
		public const int TRIANGLE_STRIP = 5;
		public const int QUADS = 7;
		public const int LINES = 1;
		public const int LINE_STRIP = 2;

		public static bool sRGBWrite { get; set; }
		public static bool invertCulling { get; set; }

		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
		{
		}

		public static void PushMatrix()
		{
		}

		public static void PopMatrix()
		{
		}

		public static void LoadOrtho()
		{
		}

		public static void LoadIdentity()
		{
		}

		public static void LoadPixelMatrix()
		{
		}

		public static void MultMatrix(Matrix4x4 m)
		{
		}

		public static void Begin(int mode)
		{
		}

		public static void End()
		{
		}

		public static void Color(Color c)
		{
		}

		public static void Vertex3(float x, float y, float z)
		{
		}

		public static void Vertex(Vector3 v)
		{
		}

		public static void TexCoord2(float x, float y)
		{
		}

		public static void Flush()
		{
		}

		public static void IssuePluginEvent(System.IntPtr callback, int eventID)
		{
		}
	}
}
