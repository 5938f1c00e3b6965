using UnityEngine;
using Xunit;

public class EngineMathTests
{
	public EngineMathTests()
	{
		EngineHost.Reset();
	}

	private static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-4f)
	{
		Assert.True((expected - actual).magnitude < tolerance, "expected " + expected.ToString("F5") + " but was " + actual.ToString("F5"));
	}

	[Fact]
	public void EulerAppliesZThenXThenYAndEulerAnglesComesBackIn0To360()
	{
		// Z first turns right into up, then X turns up into forward; X first would leave right alone.
		Near(Vector3.forward, Quaternion.Euler(90f, 0f, 90f) * Vector3.right);
		Near(Vector3.right, Quaternion.Euler(0f, 90f, 0f) * Vector3.forward);

		Near(new Vector3(30f, 45f, 60f), Quaternion.Euler(30f, 45f, 60f).eulerAngles, 1e-3f);
		Near(new Vector3(350f, 270f, 10f), Quaternion.Euler(-10f, -90f, 370f).eulerAngles, 1e-3f);

		Quaternion q = Quaternion.Euler(350f, 270f, 10f);
		Assert.True(Quaternion.Angle(q, Quaternion.Euler(q.eulerAngles)) < 1e-2f);
	}

	[Fact]
	public void TrsInverseUndoesThePlacement()
	{
		Matrix4x4 m = Matrix4x4.TRS(new Vector3(1f, 2f, 3f), Quaternion.Euler(10f, 20f, 30f), new Vector3(2f, 3f, 4f));
		Vector3 p = new Vector3(-4f, 5f, 0.5f);

		Near(p, m.inverse.MultiplyPoint3x4(m.MultiplyPoint3x4(p)));
		Near(Quaternion.Euler(10f, 20f, 30f) * Vector3.Scale(new Vector3(2f, 3f, 4f), p) + new Vector3(1f, 2f, 3f), m.MultiplyPoint(p));
		Assert.True((m * m.inverse).isIdentity);
	}

	[Fact]
	public void CameraScreenPointsAndRaysAgree()
	{
		Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
		cam.transform.position = new Vector3(0f, 1f, -10f);
		cam.transform.rotation = Quaternion.Euler(0f, 20f, 0f);
		Vector3 target = cam.transform.position + cam.transform.forward * 10f;

		// Straight ahead is the middle of the 1920x1080 screen, at the point's depth.
		Near(new Vector3(960f, 540f, 10f), cam.WorldToScreenPoint(target), 1e-2f);

		Vector3 p = new Vector3(1.5f, 2f, 3f);
		Vector3 screen = cam.WorldToScreenPoint(p);
		Near(p, cam.ScreenToWorldPoint(screen), 1e-3f);

		Ray ray = cam.ScreenPointToRay(screen);
		Vector3 along = ray.origin + ray.direction * Vector3.Dot(p - ray.origin, ray.direction);
		Near(p, along, 1e-3f);
		Assert.Equal(cam.nearClipPlane, cam.WorldToScreenPoint(ray.origin).z, 3);
	}

	[Fact]
	public void PngEncodeAndLoadImageKeepSizeAndPixels()
	{
		Texture2D src = new Texture2D(3, 2, TextureFormat.RGBA32, false);
		Color32[] pixels = new Color32[]
		{
			new Color32(255, 0, 0, 255), new Color32(0, 255, 0, 128), new Color32(0, 0, 255, 0),
			new Color32(10, 20, 30, 40), new Color32(200, 100, 50, 255), new Color32(1, 2, 3, 4),
		};
		src.SetPixels32(pixels);
		src.Apply();
		byte[] png = src.EncodeToPNG();

		Texture2D dst = new Texture2D(1, 1);
		Assert.True(dst.LoadImage(png));
		Assert.Equal(3, dst.width);
		Assert.Equal(2, dst.height);
		Assert.Equal(pixels, dst.GetPixels32());
		Assert.Equal((Color)new Color32(10, 20, 30, 40), dst.GetPixel(0, 1));

		Assert.False(dst.LoadImage(new byte[] { 1, 2, 3 }));
		Assert.Equal(3, dst.width);
	}

	[Fact]
	public void HsvConversionRoundTrips()
	{
		float h, s, v;
		Color.RGBToHSV(new Color(1f, 0.5f, 0f), out h, out s, out v);
		Assert.Equal(30f / 360f, h, 5);
		Assert.Equal(1f, s, 5);
		Assert.Equal(1f, v, 5);

		Color.RGBToHSV(new Color(0.2f, 0.4f, 0.8f), out h, out s, out v);
		Color back = Color.HSVToRGB(h, s, v);
		Assert.True(back == new Color(0.2f, 0.4f, 0.8f), back.ToString());
		Assert.Equal(Color.white, Color.HSVToRGB(0.3f, 0f, 1f));
	}
}
