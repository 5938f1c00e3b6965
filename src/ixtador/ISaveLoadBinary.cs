using System.IO;

namespace ixtador
{
	/// <summary>
	/// Save data written and read as binary: a header name and version, then the body.
	/// </summary>
	public interface ISaveLoadBinary
	{
		string FileHeaderName { get; }

		float SaveVersion { get; }

		void Save(BinaryWriter writer);

		void Load(BinaryReader reader);
	}
}
