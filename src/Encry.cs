using System.IO;
using System.Text;

/// <summary>
/// Byte coding of the record and cache files: a tag block, and values coded with a one-byte key.
/// </summary>
public static class Encry
{
	//識別子を len バイトに詰める (余りは 0)
	public static byte[] s_to_byte(string tag, int len)
	{
		byte[] ret = new byte[len];
		byte[] src = Encoding.ASCII.GetBytes(tag);
		for (int i = 0; i < len && i < src.Length; i++)
		{
			ret[i] = src[i];
		}
		return ret;
	}

	//鍵から続くバイト列
	static byte KeyByte(byte key, int i)
	{
		return (byte)(key * (i + 1) + i * 31 + 0x5a);
	}

	public static byte[] _Encry(byte[] data, byte key)
	{
		byte[] ret = new byte[data.Length];
		for (int i = 0; i < data.Length; i++)
		{
			ret[i] = (byte)((data[i] ^ KeyByte(key, i)) + key);
		}
		return ret;
	}

	public static byte[] _ByteDecry(byte[] data, byte key)
	{
		byte[] ret = new byte[data.Length];
		for (int i = 0; i < data.Length; i++)
		{
			ret[i] = (byte)((byte)(data[i] - key) ^ KeyByte(key, i));
		}
		return ret;
	}

	//Int32 長さ + 符号化した UTF-8 パス。パスが実在すれば true
	public static bool ReadEncryPath(BinaryReader br, byte key)
	{
		int len = br.ReadInt32();
		if (len <= 0 || len > 1024)
		{
			return false;
		}
		byte[] data = br.ReadBytes(len);
		if (data.Length != len)
		{
			return false;
		}
		string path = Encoding.UTF8.GetString(_ByteDecry(data, key));
		return File.Exists(path) || Directory.Exists(path);
	}
}
