using System;
using UnityEngine;

/// <summary>
/// Shared enums, shader ids and small helpers. Enum order is data: eOrg indexes the save bits and
/// the select table, eStory the story bits, scripts pass eOrg/eStory/eCPU as numbers.
/// </summary>
public static class Define
{
	//編成 (0..10 are open from the start, 11..34 opened later, the rest never)
	public enum eOrg
	{
		H2000,
		X200,
		H7011,
		H4050,
		E233,
		H8200,
		TQ5050,
		TQ5000,
		TQ300,
		TQ8500,
		TQ9001,
		MIZ1000,
		T50000,
		DRC,
		T200,
		JR2000,
		KQ21XX,
		KQ2199,
		JR223,
		H7001,
		Yuri,
		Mu2000,
		Rapit,
		K8000,
		H8008,
		Arban21000R,
		K800,
		K80,
		AE86,
		Deki,
		H2300,
		H2800,
		H9000,
		Pano,
		KB1300,
		Train206,
		Arban20000,
		D3000,
		D2000,
		Takumi,
		T10,
		DD,
		Kogasen,
		Tsukuba,
		Oreimo,
		MAX,
	}

	//ストーリー
	public enum eStory
	{
		eE233,
		eTQ5000,
		eTQ300,
		Last0,
		eTQ5050,
		eTQ8500,
		eTQ8500Last,
		eStoryMax,
	}

	//sys_msg の type 列
	public enum eSysMsgType
	{
		GetTrain = 0,
		GetStory = 1,
		MenuMsg = 2,
		Quest = 3,
	}

	//comic の event_type 列 (3 slide, 5 free run, 6 battle)
	public enum eEventType
	{
		GoalEvent = 4,
		FreeRunFastEvent = 5,
		BtlFastEvent = 6,
	}

	//カメラ位置 (0..3 cycle in a race, eFree in the museum)
	public enum eCamPos
	{
		eTop,
		eUp,
		eFront,
		eDriver,
		eFree,
		eRight,
	}

	//CPU挙動
	public enum eCPU
	{
		eCPU_TOP,
		eCPU_TOP_AND_SPEED,
		eCPU_BTM_AND_SPEED,
		eCPU_BREAKE_TOP,
		eCPU_BREAKE_BTM,
		eCPU_LENGTH_TOP,
		eCPU_LENGTH_BTM_SPEED,
	}

	//CPUから見た自車の位置
	public enum eTrainBtlPos
	{
		eTP_TOP,
		eTP_Btm,
		eTP_Near,
		eTP_Err,
	}

	//BtlTrain flag masks above the raw bits the code sets
	public enum eTrainBtlFlg : ulong
	{
		eTBF_SANGOKU_BAN = 0x100000000uL,
		eTBF_JYOKYO = 0x200000000uL,
	}

	//music_list の type 列 (a story name gives Story)
	public enum MusicType
	{
		Story,
		Menu,
		AudioCD,
	}

	//最初から使える列車の数
	public static int ShowMax = 11;

	public static Vector2 PIVOT_CENTER = new Vector2(0.5f, 0.5f);
	public static Vector2 PIVOT_BTM = new Vector2(0.5f, 0f);

	//シェーダーID (cGameMgr.Awake)
	public static int Shader_Per;
	public static int Shader_MainTex;
	public static int Shader_Color;
	public static int Shader_AlphaColor;
	public static int Shader_ScreenOffset;
	public static int Shader_Noise;
	public static int Shader_BlockNoise;
	public static int Shader_Gritch;
	public static int Shader_EffTime;
	public static int Shader_EmissionColor;
	public static int Shader_EmissionMap;
	public static int Shader_SpeColor;
	public static int Shader_RenderTex;
	public static int Shader_TexPos;
	public static int Shader_TintColor;
	public static int Shader_MaskTex;
	public static int Shader_Cutoff;
	public static int Shader_Glossiness;
	public static int Shader_BumpMap;
	public static int Shader_BumpAmt;
	public static int Shader_BumpScale;
	public static int Shader_Cull;
	public static int Shader_SrcBlend;
	public static int Shader_DstBlend;
	public static int Shader_ZWrite;
	public static int Shader_DissolveMaskInvert;
	public static int Shader_DissolveMaskBoundsMin;
	public static int Shader_DissolveMaskBoundsMax;
	public static int Shader_DissolveMaskTRS;
	public static int RGBSplitSize;
	public static int Shader_Toon_B_Cutout;
	public static int Shader_Toon_B_SelfLit;
	public static int Shader_Toon_B_Ref;
	public static int Shader_Toon_Cutout;
	public static int Shader_Toon_Cutout_AlphaBase;
	public static int Shader_Toon_Light_Intensity;
	public static int Shader_Toon_SelfLit_Intensity;
	public static int Shader_Toon__SelfShadowHardness;
	public static int Shader_Toon_Ref_Intensity;
	public static int Shader_Toon_Ref_Roughtness;
	public static int Shader_Toon_Ref_Metalic;
	public static int FireRGB_R;
	public static int FireRGB_G;
	public static int FireRGB_B;
	public static int SCROOL_X1;
	public static int SCROOL_X2;
	public static int SCROOL_Y1;
	public static int SCROOL_Y2;

	//名前 -> 編成 (unknown gives MAX)
	public static eOrg SearchOrg(string name)
	{
		eOrg ret;
		if (Enum.TryParse(name.Trim(), true, out ret) && Enum.IsDefined(typeof(eOrg), ret))
		{
			return ret;
		}
		Debug.LogError("SearchOrg " + name);
		return eOrg.MAX;
	}

	//名前 -> ストーリー (unknown gives eStoryMax)
	public static eStory SearchStory(string name)
	{
		eStory ret;
		if (Enum.TryParse(name.Trim(), true, out ret) && Enum.IsDefined(typeof(eStory), ret))
		{
			return ret;
		}
		return eStory.eStoryMax;
	}

	//名前 -> 曲の種類 (a story name gives Story)
	public static MusicType SearchMusicType(string name)
	{
		MusicType ret;
		if (Enum.TryParse(name.Trim(), true, out ret) && Enum.IsDefined(typeof(MusicType), ret))
		{
			return ret;
		}
		if (SearchStory(name) == eStory.eStoryMax)
		{
			Debug.LogError("SearchMusicType " + name);
		}
		return MusicType.Story;
	}

	//int -> 4 bytes (little endian)
	public static byte[] Int2Byte(int v)
	{
		byte[] ret = new byte[4];
		ret[0] = (byte)(v & 0xff);
		ret[1] = (byte)((v >> 8) & 0xff);
		ret[2] = (byte)((v >> 16) & 0xff);
		ret[3] = (byte)((v >> 24) & 0xff);
		return ret;
	}

	//4 bytes -> int
	public static int Byte2Int(byte[] b)
	{
		return b[0] | (b[1] << 8) | (b[2] << 16) | (b[3] << 24);
	}
}
