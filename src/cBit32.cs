/// <summary>
/// 32 flags in one word, addressed by mask.
/// </summary>
public class cBit32
{
	uint mFlg;

	public void Init()
	{
		mFlg = 0;
	}

	//mask のビットを立てる/下ろす
	public void SetFlg(uint mask, bool b = true)
	{
		if (b)
		{
			mFlg |= mask;
		}
		else
		{
			mFlg &= ~mask;
		}
	}

	//mask のどれかが立っているか
	public bool ChkFlg(uint mask)
	{
		return (mFlg & mask) != 0;
	}

	public uint GetFlg()
	{
		return mFlg;
	}

	public void Set(uint flg)
	{
		mFlg = flg;
	}
}
