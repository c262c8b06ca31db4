using System.Text;

/// <summary>
/// Strings as UTF-8 bytes, as the codec writes them.
/// </summary>
public static class GSFTextUtils
{
	public static byte[] ToUtf8Bytes(string s)
	{
		return Encoding.UTF8.GetBytes(s);
	}

	public static string FromUtf8Bytes(byte[] bytes)
	{
		return Encoding.UTF8.GetString(bytes);
	}
}
