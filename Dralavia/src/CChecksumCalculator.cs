/// <summary>
/// CRC-32 (IEEE) checksums of byte arrays.
/// </summary>
public class CChecksumCalculator
{
	private static readonly CChecksumCalculator s_Instance = new CChecksumCalculator();

	public static CChecksumCalculator Instance
	{
		get { return s_Instance; }
	}

	public uint ComputeChecksum(byte[] _Data)
	{
		return System.IO.Hashing.Crc32.HashToUInt32(_Data);
	}
}
