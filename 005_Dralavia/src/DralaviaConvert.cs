/// <summary>
/// Base64 conversion of binary data to and from text.
/// </summary>
public static class DralaviaConvert
{
	public static byte[] FromBase64String(string _Text)
	{
		return System.Convert.FromBase64String(_Text);
	}

	public static string ToBase64String(byte[] _Data)
	{
		return System.Convert.ToBase64String(_Data);
	}
}
