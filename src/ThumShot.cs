using UnityEngine;

/// <summary>
/// The thumbnail camera: moves in front of a character and renders her icon, her card and preset
/// thumbnails into textures.
/// </summary>
public class ThumShot : MonoBehaviour
{
	private const int IconSize = 90;
	private const int CardWidth = 256;
	private const int CardHeight = 384;
	private const int PresetWidth = 138;
	private const int PresetHeight = 200;

	/// <summary>Frames the whole body, 2.5 units in front of the character.</summary>
	public void MoveTargetCard(Maid f_maid)
	{
		Transform trRoot = f_maid.body0.m_trBones;
		Vector3 vCenter = f_maid.body0.Pelvis.position;
		transform.position = vCenter + trRoot.rotation * new Vector3(0f, 0f, 2.5f);
		transform.LookAt(vCenter);
	}

	/// <summary>Frames the face, 0.5 units in front of the head.</summary>
	public void MoveTargetThum(Maid f_maid)
	{
		Transform trRoot = f_maid.body0.m_trBones;
		Vector3 vHead = f_maid.body0.trsHead.position;
		transform.position = vHead + trRoot.rotation * new Vector3(0f, 0f, 0.5f);
		transform.LookAt(vHead);
	}

	public Texture2D ShotThumIcon(Maid f_maid)
	{
		MoveTargetThum(f_maid);
		return RenderThum(IconSize, IconSize);
	}

	public Texture2D ShotThumCard(Maid f_maid)
	{
		MoveTargetCard(f_maid);
		return RenderThum(CardWidth, CardHeight);
	}

	/// <summary>A card from where the camera is now.</summary>
	public Texture2D ShotThumCardOriginal()
	{
		return RenderThum(CardWidth, CardHeight);
	}

	public Texture2D ShotThumPreset(Maid f_maid)
	{
		MoveTargetThum(f_maid);
		return RenderThum(PresetWidth, PresetHeight);
	}

	private Texture2D RenderThum(int f_nWidth, int f_nHeight)
	{
		Camera cam = GetComponent<Camera>();
		RenderTexture rt = new RenderTexture(f_nWidth, f_nHeight, 24);
		RenderTexture rtBack = RenderTexture.active;
		cam.targetTexture = rt;
		cam.Render();
		RenderTexture.active = rt;
		Texture2D tex = new Texture2D(f_nWidth, f_nHeight, TextureFormat.ARGB32, false);
		tex.ReadPixels(new Rect(0, 0, f_nWidth, f_nHeight), 0, 0);
		tex.Apply();
		RenderTexture.active = rtBack;
		cam.targetTexture = null;
		Destroy(rt);
		return tex;
	}
}
