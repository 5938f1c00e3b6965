/// <summary>
/// CRC-32 checksum (IEEE 802.3 polynomial, as used by zip and PNG).
/// </summary>
public class CRC32
{
	private uint[] m_aryTable = new uint[256];

	public CRC32()
	{
		for (uint i = 0; i < 256; i++)
		{
			uint c = i;
			for (int k = 0; k < 8; k++)
			{
				c = ((c & 1) != 0) ? (0xEDB88320u ^ (c >> 1)) : (c >> 1);
			}
			m_aryTable[i] = c;
		}
	}

	public uint ComputeChecksum(byte[] bytes)
	{
		uint crc = 0xFFFFFFFFu;
		for (int i = 0; i < bytes.Length; i++)
		{
			crc = m_aryTable[(crc ^ bytes[i]) & 0xFF] ^ (crc >> 8);
		}
		return ~crc;
	}
}
