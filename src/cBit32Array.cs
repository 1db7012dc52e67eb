/// <summary>
/// Flags numbered from 0, kept 32 to a word.
/// </summary>
public class cBit32Array
{
	uint[] mFlg;

	public cBit32Array(int words)
	{
		mFlg = new uint[words];
	}

	public void Init()
	{
		for (int i = 0; i < mFlg.Length; i++)
		{
			mFlg[i] = 0;
		}
	}

	//bit 番目を立てる/下ろす (範囲外は無視)
	public void SetFlg(int bit, bool b)
	{
		// Word is bit/32 and position is bit%32. Bit 37 gives word 1, mask 1<<5.
		int w = bit >> 5;
		// bit >> 5 of a negative number is negative, so negatives need their own check.
		if (bit < 0 || w >= mFlg.Length)
		{
			return;
		}
		uint mask = 1u << (bit & 31);
		if (b)
		{
			mFlg[w] |= mask;
		}
		else
		{
			mFlg[w] &= ~mask;
		}
	}

	public bool ChkFlg(int bit)
	{
		int w = bit >> 5;
		if (bit < 0 || w >= mFlg.Length)
		{
			return false;
		}
		return (mFlg[w] & (1u << (bit & 31))) != 0;
	}

	//全ワードを置き換える (足りないワードは 0)
	public void Set(uint[] p)
	{
		for (int i = 0; i < mFlg.Length; i++)
		{
			mFlg[i] = (p != null && i < p.Length) ? p[i] : 0;
		}
	}

	/// <summary>
	/// No range check here. A bad index throws IndexOutOfRangeException.
	/// </summary>
	public void Set(int index, uint flg)
	{
		mFlg[index] = flg;
	}

	public uint GetFlg(int index)
	{
		return mFlg[index];
	}

	//全ワードの写し
	public uint[] Get()
	{
		// Returns a copy, so changes to it do not reach the flags.
		return (uint[])mFlg.Clone();
	}
}
