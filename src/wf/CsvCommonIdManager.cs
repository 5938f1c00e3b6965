using System.Collections.Generic;

namespace wf
{
	/// <summary>
	/// Reads the lists of enabled ids that decide which rows of a catalogue are in use.
	/// </summary>
	public static class CsvCommonIdManager
	{
		public enum FileSystemType
		{
			/// <summary>GameUty.FileSystem</summary>
			Normal,
		}

		/// <summary>
		/// Adds the ids in the first column of "fileName.csv" to idList; with isTitleRow the first
		/// line is a header and is skipped. A missing file asserts and adds nothing.
		/// </summary>
		public static void ReadEnabledIdList(FileSystemType fileSystemType, bool isTitleRow, string fileName, ref HashSet<int> idList)
		{
			string file = fileName + ".csv";
			AFileSystemBase fileSystem = GameUty.FileSystem;
			if (!fileSystem.IsExistentFile(file))
			{
				NDebug.Assert(file + " が見つかりません。", false);
				return;
			}
			using (AFileBase afile = fileSystem.FileOpen(file))
			{
				using (ixtador.CsvReader csv = new ixtador.CsvReader())
				{
					bool ok = csv.Open(afile);
					NDebug.Assert(ok, file + "\nopen failed.");
					for (int y = isTitleRow ? 1 : 0; y < csv.max_cell_y; y++)
					{
						if (csv.IsCellToExistData(0, y))
						{
							idList.Add(csv.GetCellAsInteger(0, y));
						}
					}
				}
			}
		}
	}
}
