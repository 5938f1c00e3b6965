using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Runs menu files: a menu puts a part on the character (its item in a slot, with textures,
/// colours, attach points and so on) or sets the character's props.
///
/// A menu file is UTF-8 text, one command a line, its fields separated by tabs; empty lines and
/// lines starting with "//" are skipped. Slots are TBody.SlotID names, parts MPN names; a vector
/// or colour is one field of numbers separated by spaces.
///   category     mpn                              the part the following items belong to
///   setprop      mpn  value|file.menu             sets a slider value or a part's menu
///   additem      model  slot  [materials]         loads a placeholder item into a slot
///   delitem      slot                             empties a slot
///   attachpoint  slot  name  bone  x y z  x y z    an attach point of the slot's item: bone,
///                                                  local position, local rotation (Euler)
///   attach       slot  targetslot  name           the slot's item follows that attach point
///   mask         slot  maskedslot                 the slot's item hides another slot
///   hairlength   slot  name                       an adjustable hair length of the slot's item
///   blendset     slot  setname  key=value ...      an expression of the slot's morph
///   color        slot  matno  property  r g b a
///   tex          slot  matno  property  file.png
///   multex       slot  matno  property  layer  file.png   a layer composited over the texture,
///                                                  with the sub item's alpha
///   infinitycolor slot  PARTS_COLOR               the slot takes that part colour's table
///   param        slot  key  value                 a user parameter of the slot
///   resource     name  file.menu                  an item this menu can be swapped to
/// </summary>
public class Menu
{
	/// <summary>Menu RID to its resources: name to menu file.</summary>
	public static Dictionary<int, SortedDictionary<string, string>> m_dicResourceRef = new Dictionary<int, SortedDictionary<string, string>>();

	/// <summary>Runs a menu on a maid; false when the file cannot be opened.</summary>
	public static bool ProcScript(Maid f_maid, string f_strMenuFileName, bool f_bTemp, SubProp f_SubProp = null)
	{
		string text = TBody.ReadText(f_strMenuFileName);
		if (text == null)
		{
			return false;
		}
		int rid = f_strMenuFileName.ToLower().GetHashCode();
		TBody body = f_maid.body0;
		MPN mpn = MPN.null_mpn;
		foreach (string line in text.Split('\n'))
		{
			string l = line.Trim('\r', ' ');
			if (l.Length == 0 || l.StartsWith("//"))
			{
				continue;
			}
			string[] cols = l.Split('\t');
			string cmd = cols[0];
			if (cmd == "category")
			{
				mpn = (MPN)Enum.Parse(typeof(MPN), cols[1]);
			}
			else if (cmd == "setprop")
			{
				int val;
				if (int.TryParse(cols[2], out val))
				{
					f_maid.SetProp(cols[1], val, f_bTemp);
				}
				else
				{
					f_maid.SetProp(cols[1], cols[2], 0, f_bTemp);
				}
			}
			else if (cmd == "additem")
			{
				body.AddItem(mpn, cols[2], cols[1], cols.Length > 3 ? int.Parse(cols[3]) : 1);
			}
			else if (cmd == "delitem")
			{
				body.DelItem(cols[1]);
			}
			else if (cmd == "resource")
			{
				SortedDictionary<string, string> dic;
				if (!m_dicResourceRef.TryGetValue(rid, out dic))
				{
					m_dicResourceRef[rid] = dic = new SortedDictionary<string, string>();
				}
				dic[cols[1]] = cols[2];
			}
			else
			{
				TBodySkin skin = body.GetSlot(cols[1]);
				if (skin == null || skin.obj == null)
				{
					Debug.LogWarning(f_strMenuFileName + ": スロット " + cols[1] + " にアイテムがありません。" + l);
					continue;
				}
				ProcSlotCommand(f_maid, skin, cols, f_SubProp);
			}
		}
		return true;
	}

	private static void ProcSlotCommand(Maid f_maid, TBodySkin f_skin, string[] f_cols, SubProp f_SubProp)
	{
		TBody body = f_maid.body0;
		switch (f_cols[0])
		{
			case "attachpoint":
				f_skin.morph.AddAttachPoint(f_cols[2], body.GetBone(f_cols[3]), TBody.ParseVector3(f_cols[4]), Quaternion.Euler(TBody.ParseVector3(f_cols[5])));
				break;
			case "attach":
				{
					f_skin.m_strAttachSlot = f_cols[2];
					f_skin.m_strAttachName = f_cols[3];
					// An offset saved for the file worn comes back with it.
					TBodySkin target = body.GetSlot(f_cols[2]);
					if (target == null)
					{
						break;
					}
					VtxAttachPos vap = f_maid.GetAttachPointPos(f_skin.m_ParentMPN, target.SlotId, 0, f_cols[3]);
					if (vap != null && target.morph != null)
					{
						target.morph.SetAttachPointOffsetLocal(f_cols[3], vap);
					}
					body.UpdateAttachedItems();
				}
				break;
			case "mask":
				f_skin.m_listMaskSlot.Add(f_cols[2]);
				break;
			case "hairlength":
				f_skin.AddHairLength(f_cols[2]);
				break;
			case "blendset":
				for (int i = 3; i < f_cols.Length; i++)
				{
					string[] kv = f_cols[i].Split('=');
					f_skin.morph.SetBlendSetValue(f_cols[2], kv[0], TBody.ParseFloat(kv[1]));
				}
				break;
			case "color":
				{
					string[] c = f_cols[4].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					f_skin.SetColor(int.Parse(f_cols[2]), f_cols[3], new Color(TBody.ParseFloat(c[0]), TBody.ParseFloat(c[1]), TBody.ParseFloat(c[2]), TBody.ParseFloat(c[3])));
				}
				break;
			case "tex":
				f_skin.SetBaseTexture(int.Parse(f_cols[2]), f_cols[3], ImportCM.CreateTexture(f_cols[4]));
				break;
			case "multex":
				body.MulTexSet(f_cols[1], int.Parse(f_cols[2]), f_cols[3], int.Parse(f_cols[4]), ImportCM.CreateTexture(f_cols[5]), f_SubProp != null ? f_SubProp.fTexMulAlpha : 1f);
				break;
			case "infinitycolor":
				{
					MaidParts.PARTS_COLOR col = (MaidParts.PARTS_COLOR)Enum.Parse(typeof(MaidParts.PARTS_COLOR), f_cols[2]);
					f_skin.m_listInfinityColor.Add(col);
					body.UpdateInfinityColor(col);
				}
				break;
			case "param":
				f_skin.m_dicUserParam[f_cols[2]] = f_cols[3];
				break;
			default:
				Debug.LogWarning("メニューの命令 " + f_cols[0] + " はありません。");
				break;
		}
	}

	/// <summary>
	/// Writes the menu into the mod folder under its own name, as a base for a mod.
	/// </summary>
	public static void ExportModScript(Maid f_maid, string f_strMenuFileName, bool f_bTemp)
	{
		string text = TBody.ReadText(f_strMenuFileName);
		if (text == null)
		{
			Debug.LogWarning("メニューファイル " + f_strMenuFileName + " が開けませんでした。");
			return;
		}
		string path = AFileSystemBase.base_path + Misc.MOD_PATH;
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		File.WriteAllText(Path.Combine(path, Path.GetFileName(f_strMenuFileName)), text);
	}
}
