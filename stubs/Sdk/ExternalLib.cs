// Stand-in for ExternalLib, the game maker's native cipher library. It is a pass-through: bytes
// and strings come out as they went in (the server stand-in and the shipped files are plain). It
// decodes nothing.
using System;

public static class ExternalLib
{
	public static void EncryptUrl(string str, ref string encrypted_result)
	{
		encrypted_result = str;
	}

	public static string EncryptString(string str)
	{
		return str;
	}

	public static string DecryptString(string str)
	{
		return str;
	}

	/// <summary>
	/// Copies src_len bytes of src into dst and ends them with a zero byte where dst has room.
	/// Returns the length, or -1 where dst is too small.
	/// </summary>
	public static int DecryptContent(byte[] src, int src_len, byte[] dst, int dst_len, byte[] temp, int temp_len, bool flag)
	{
		if (src == null || dst == null || src_len < 0 || src_len > src.Length || src_len > dst_len || dst_len > dst.Length)
		{
			return -1;
		}
		Array.Copy(src, dst, src_len);
		if (src_len < dst_len)
		{
			dst[src_len] = 0;
		}
		return src_len;
	}
}
