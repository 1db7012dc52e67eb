/*
 * Cross-fades a rank display between two states held in Per: at 0, Rank1 is opaque and the rings
 * and both particle systems use their first colors, and at 1, Rank2 and the 2nd colors apply.
 * While the CPU root's train_len is below 100, CallUpdate picks a target at most once every 0.1
 * units of t. The choice comes from the CutInIndex values of pStName(0) and pStName(1), and on a
 * tie from the CPU train's position. It then advances Per and repaints. SetRenderque, which Create
 * also runs, chooses the particle render queue from the parent's UIIndex.
 */
using UnityEngine;

public class RankUI : MonoBehaviour
{
	[Button("SetRenderque","レンダー設定")]public int _set;

	public TrainUI mParent;
	public UI2DSprite Rank1;
	public UI2DSprite Rank2;

	public int que = 3003;

	public UI2DSprite Ring0;
	public UI2DSprite Ring1;

	public ParticleSystem P0;
	public ParticleSystem P1;

	public Color Ring0Color;
	public Color Ring1Color;
	public Color P0_0Color;
	public Color P0_1Color;
	public Color P1_0Color;
	public Color P1_1Color;

	public Color Ring0Color2nd;
	public Color Ring1Color2nd;
	public Color P0_0Color2nd;
	public Color P0_1Color2nd;
	public Color P1_0Color2nd;
	public Color P1_1Color2nd;
	
	cInter Per = new cInter();

	Color col = Color.white;
	float update_frame;

	ParticleSystem.MainModule pm;
	ParticleSystem.MinMaxGradient start_color;
	
	public void SetRenderque()
	{
		// UIIndex 0 gets queue 3038 and any other index gets 3018. Reading .material gives each
		// renderer its own material instance, so only these two particle systems change.
		if(mParent.UIIndex == 0)
		{
			que = 3038;
		}
		else
		{
			que = 3018;
		}
		P0.GetComponent<ParticleSystemRenderer>().material.renderQueue = que;
		P1.GetComponent<ParticleSystemRenderer>().material.renderQueue = que;
	}

	public void Create()
	{
		SetRenderque();
	}

	public void To1st(float t)
	{
		Per.MathChangeEnd(cInter.eInter.eSub,0.0f,t);
		// Repainting at once applies Per's current value without waiting for the next CallUpdate.
		UpdateColor();
	}

	public void To2nd(float t)
	{
		Per.MathChangeEnd(cInter.eInter.eSub,1.0f,t);
		UpdateColor();
	}

	public void CallUpdate(float t)
	{
		// update_frame throttles the check: after each evaluation it is set to 0.1 and must be
		// counted back down by t first.
		if(update_frame > 0.0f)
		{
			update_frame -= t;
		}
		// With mCPURoot null or train_len at 100 or more, no new target is chosen, but a fade
		// already running still advances below.
		if(SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot != null &&
			SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.train_len < 100.0f &&
			update_frame <= 0.0f)
		{
			update_frame = 0.1f;

			// For UIIndex 0, a higher CutInIndex on pStName(0) selects the first state, and the
			// other index mirrors the comparison. On equal indices, eTP_Btm selects the first
			// state for UIIndex 0 and the second otherwise, eTP_TOP does the reverse, and any
			// other position leaves the target unchanged.
			if(mParent.UIIndex == 0)
			{
				if(SingletonMonoBehaviour<cGameMgr>.Instance.pStName(0).CutInIndex > 
					SingletonMonoBehaviour<cGameMgr>.Instance.pStName(1).CutInIndex)
				{
					To1st(0.3f);
				}
				else
				if(SingletonMonoBehaviour<cGameMgr>.Instance.pStName(0).CutInIndex < 
					SingletonMonoBehaviour<cGameMgr>.Instance.pStName(1).CutInIndex)
				{
					To2nd(0.3f);
				}
				else
				if(SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.mTrainPos == Define.eTrainBtlPos.eTP_Btm)
				{
					To1st(0.3f);
				}
				else
				if(SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.mTrainPos == Define.eTrainBtlPos.eTP_TOP)
				{
					To2nd(0.3f);
				}
			}
			else
			{
				if(SingletonMonoBehaviour<cGameMgr>.Instance.pStName(1).CutInIndex > 
					SingletonMonoBehaviour<cGameMgr>.Instance.pStName(0).CutInIndex)
				{
					To1st(0.3f);
				}
				else
				if(SingletonMonoBehaviour<cGameMgr>.Instance.pStName(1).CutInIndex < 
					SingletonMonoBehaviour<cGameMgr>.Instance.pStName(0).CutInIndex)
				{
					To2nd(0.3f);
				}
				else
				if(SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.mTrainPos == Define.eTrainBtlPos.eTP_Btm)
				{
					To2nd(0.3f);
				}
				else
				if(SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.mTrainPos == Define.eTrainBtlPos.eTP_TOP)
				{
					To1st(0.3f);
				}
			}
		}

		// Per is advanced and the colors are rewritten only while it is still moving, so a settled
		// display makes no material writes.
		if(Per.IsStop() == false)
		{
			Per.UpDate(t);
			UpdateColor();
		}
	}
	void UpdateColor()
	{
		col = Color.white;
		// Rank1 alpha is 1 − p and Rank2 alpha is p, so p = 0.25 gives 0.75 and 0.25 and the pair
		// always sums to full opacity.
		col.a = 1.0f - Per.Get();
		Rank1.color = col;
		col.a = Per.Get();
		Rank2.color = col;

		Ring0.color = Color.Lerp(Ring0Color,Ring0Color2nd,Per.Get());
		Ring1.color = Color.Lerp(Ring1Color,Ring1Color2nd,Per.Get());

		pm = P0.main;
		// MainModule and MinMaxGradient are structs, so the gradient is copied out, edited and
		// assigned back through pm.startColor for the change to reach the particle system.
		start_color = pm.startColor;
		start_color.colorMin = Color.Lerp(P0_0Color,P0_0Color2nd,Per.Get());
		start_color.colorMax = Color.Lerp(P0_1Color,P0_1Color2nd,Per.Get());
		pm.startColor = start_color;

		pm = P1.main;
		start_color = pm.startColor;
		start_color.colorMin = Color.Lerp(P1_0Color,P1_0Color2nd,Per.Get());
		start_color.colorMax = Color.Lerp(P1_1Color,P1_1Color2nd,Per.Get());
		pm.startColor = start_color;
	}
}
