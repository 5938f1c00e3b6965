using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Builds engine objects from the game's data files.
///
/// Motion files (.anm) are written with BinaryWriter:
///   string "CM3D2_ANIM", int version (1000 or 1001), int track count, then per track:
///   string bone path relative to the animated root (e.g. "Bip01/Bip01 Spine"), int key count and
///   per key: float time, float position x, y, z, float rotation x, y, z, w (local space).
///   Version 1001 and later end with two bytes: whether the left and right breast bones (names
///   starting "Mune_L" and "Mune_R") are keyed by the motion.
/// </summary>
public static class ImportCM
{
	/// <summary>
	/// Loads an image file (PNG or JPG data) from the game data or the mod folder; null when there
	/// is no such file.
	/// </summary>
	public static Texture2D CreateTexture(string f_strFileName)
	{
		using (AFileBase file = GameUty.FileOpen(f_strFileName))
		{
			if (file == null || !file.IsValid())
			{
				return null;
			}
			Texture2D tex = new Texture2D(2, 2);
			tex.LoadImage(file.ReadAll());
			tex.name = Path.GetFileNameWithoutExtension(f_strFileName);
			return tex;
		}
	}

	/// <summary>
	/// Loads a motion file as a clip for the Animation component, with the position and rotation
	/// curves as asked; f_bMune keeps the breast bones' tracks. Null when there is no such file or
	/// it is not a motion file.
	/// </summary>
	public static AnimationClip LoadAniClip(string f_strFileName, bool f_bPosition, bool f_bRotation, bool f_bMune)
	{
		byte[] data;
		using (AFileBase file = GameUty.FileOpen(f_strFileName))
		{
			if (file == null || !file.IsValid())
			{
				return null;
			}
			data = file.ReadAll();
		}
		AnimationClip clip = LoadAniClip(data, f_bPosition, f_bRotation, f_bMune);
		if (clip != null)
		{
			clip.name = Path.GetFileNameWithoutExtension(f_strFileName);
		}
		return clip;
	}

	/// <summary>
	/// The same from the bytes of a motion file.
	/// </summary>
	public static AnimationClip LoadAniClip(byte[] f_byData, bool f_bPosition, bool f_bRotation, bool f_bMune)
	{
		using (BinaryReader reader = new BinaryReader(new MemoryStream(f_byData)))
		{
			if (reader.ReadString() != "CM3D2_ANIM")
			{
				return null;
			}
			reader.ReadInt32();
			AnimationClip clip = new AnimationClip();
			clip.legacy = true;
			int trackCount = reader.ReadInt32();
			for (int t = 0; t < trackCount; t++)
			{
				string path = reader.ReadString();
				int keyCount = reader.ReadInt32();
				string[] props = { "localPosition.x", "localPosition.y", "localPosition.z", "localRotation.x", "localRotation.y", "localRotation.z", "localRotation.w" };
				List<Keyframe>[] keys = new List<Keyframe>[props.Length];
				for (int p = 0; p < props.Length; p++)
				{
					keys[p] = new List<Keyframe>();
				}
				for (int k = 0; k < keyCount; k++)
				{
					float time = reader.ReadSingle();
					for (int p = 0; p < props.Length; p++)
					{
						keys[p].Add(new Keyframe(time, reader.ReadSingle()));
					}
				}
				string bone = path.Substring(path.LastIndexOf('/') + 1);
				if (!f_bMune && bone.StartsWith("Mune_"))
				{
					continue;
				}
				for (int p = 0; p < props.Length; p++)
				{
					if ((p < 3) ? f_bPosition : f_bRotation)
					{
						clip.SetCurve(path, typeof(Transform), props[p], new AnimationCurve(keys[p].ToArray()));
					}
				}
			}
			return clip;
		}
	}
}
