using System;
using System.Collections.Generic;
using ixtador;
using UnityEngine;

/// <summary>
/// One entry of the edit scene's item picker, read from edit_menu_item_list.csv.
/// Columns: menu file, item name, MPN, icon file, parent menu file, colour-set MPN,
/// colour-set file pattern ('*' matches any text), multi-colour part.
/// </summary>
public class EditMenuItemData
{
	private static Dictionary<MPN, List<EditMenuItemData>> m_itemMenuDic;
	private static Dictionary<string, EditMenuItemData> m_itemFileNameDic;

	/// <summary>Items of each part, in file order; children follow with ParentMenu set.</summary>
	public static Dictionary<MPN, List<EditMenuItemData>> ItemMenuDic { get { return m_itemMenuDic; } }

	/// <summary>Items by lower-case menu file name.</summary>
	public static Dictionary<string, EditMenuItemData> ItemFileNameDic { get { return m_itemFileNameDic; } }

	public string MenuFileName { get; private set; }
	public int MenuRID { get; private set; }
	public string ItemName { get; private set; }
	public MPN Mpn { get; private set; }
	public string IconFileName { get; private set; }
	public MPN MpnColorSet { get; private set; }
	public string ColorSetFilesName { get; private set; }
	public MaidParts.PARTS_COLOR MultiColorID { get; private set; }
	public EditMenuItemData ParentMenu { get; private set; }
	public List<EditMenuItemData> ChildlenMenuList { get; private set; }

	/// <summary>A "_del" menu takes the part off, as Maid.SetProp counts it.</summary>
	public bool IsDelete { get { return MenuFileName.ToLower().Contains("_del"); } }

	private string m_parentFileName;

	private EditMenuItemData()
	{
		ChildlenMenuList = new List<EditMenuItemData>();
	}

	/// <summary>Reads the table once; later calls keep what was read.</summary>
	public static void Load()
	{
		if (m_itemMenuDic != null)
		{
			return;
		}

		var itemMenuDic = new Dictionary<MPN, List<EditMenuItemData>>();
		var itemFileNameDic = new Dictionary<string, EditMenuItemData>();
		var list = new List<EditMenuItemData>();

		using (AFileBase afile = GameUty.FileSystem.FileOpen("edit_menu_item_list.csv"))
		{
			using (CsvReader csv = new CsvReader())
			{
				bool bRet = csv.Open(afile);
				NDebug.Assert(bRet, "edit_menu_item_list.csv\nopen failed.");

				for (int i = 1; i < csv.max_cell_y; ++i)
				{
					if (!csv.IsCellToExistData(0, i))
					{
						continue;
					}

					int n = 0;
					EditMenuItemData data = new EditMenuItemData();
					data.MenuFileName = csv.GetCellAsString(n++, i);
					data.MenuRID = data.MenuFileName.ToLower().GetHashCode();
					data.ItemName = csv.GetCellAsString(n++, i);
					data.Mpn = (MPN)Enum.Parse(typeof(MPN), csv.GetCellAsString(n++, i));
					data.IconFileName = csv.GetCellAsString(n++, i);
					data.m_parentFileName = csv.GetCellAsString(n++, i).ToLower();
					string colorSetMpn = csv.GetCellAsString(n++, i);
					data.MpnColorSet = string.IsNullOrEmpty(colorSetMpn) ? MPN.null_mpn : (MPN)Enum.Parse(typeof(MPN), colorSetMpn);
					data.ColorSetFilesName = csv.GetCellAsString(n++, i);
					string multiColor = csv.GetCellAsString(n++, i);
					data.MultiColorID = string.IsNullOrEmpty(multiColor) ? MaidParts.PARTS_COLOR.NONE : (MaidParts.PARTS_COLOR)Enum.Parse(typeof(MaidParts.PARTS_COLOR), multiColor);

					list.Add(data);
					itemFileNameDic[data.MenuFileName.ToLower()] = data;
					if (!itemMenuDic.ContainsKey(data.Mpn))
					{
						itemMenuDic.Add(data.Mpn, new List<EditMenuItemData>());
					}
					itemMenuDic[data.Mpn].Add(data);
				}
			}
		}

		// Children: rows naming a parent, and the colour-set part's rows matching the pattern.
		foreach (EditMenuItemData data in list)
		{
			if (!string.IsNullOrEmpty(data.ColorSetFilesName) && itemMenuDic.ContainsKey(data.MpnColorSet))
			{
				string pattern = "^" + System.Text.RegularExpressions.Regex.Escape(data.ColorSetFilesName.ToLower()).Replace("\\*", ".*") + "$";
				foreach (EditMenuItemData child in itemMenuDic[data.MpnColorSet])
				{
					if (child != data && System.Text.RegularExpressions.Regex.IsMatch(child.MenuFileName.ToLower(), pattern))
					{
						data.ChildlenMenuList.Add(child);
						if (child.ParentMenu == null)
						{
							child.ParentMenu = data;
						}
					}
				}
			}
			else if (!string.IsNullOrEmpty(data.m_parentFileName) && itemFileNameDic.ContainsKey(data.m_parentFileName))
			{
				data.ParentMenu = itemFileNameDic[data.m_parentFileName];
				data.ParentMenu.ChildlenMenuList.Add(data);
			}
		}

		m_itemFileNameDic = itemFileNameDic;
		m_itemMenuDic = itemMenuDic;
	}
}
