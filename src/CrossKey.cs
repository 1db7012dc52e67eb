/*
 * Shows and edits the settings of one stick axis on one pad, and draws that stick's live input.
 * The toggles for enable, X invert, Y invert and the optional XD_Tree read their state from
 * cGameMgr in ChangePad and write it back when pressed, always keyed by Show_Pad_Index and
 * Axis_Index. Show must set the axis before the pad is read. Chk is fed the stick input and either
 * fades four direction sprites, when Is9Cross is set, or moves the Top sprite.
 */
using UnityEngine;

public class CrossKey : MonoBehaviour 
{
	public UI2DSprite BG;
	public bool Is9Cross;
	
	public UI2DSprite Top;
	public UI2DSprite Left;
	public UI2DSprite Right;
	public UI2DSprite Btm;

	public UI_TogleBtn ON_OFF;
	public UI_TogleBtn X_Invert;
	public UI_TogleBtn Y_Invert;
	public UI_TogleBtn XD_Tree;
	public GameObject LockTree;

	public UILabel Label;

	public int Axis_Index;

	public UI2DSprite UICircle;

	Vector3 pos = Vector3.zero;

	/// <summary>
	/// This is the pad whose settings are shown and saved; only ChangePad sets it.
	/// </summary>
	int Show_Pad_Index = 0;

	cInter TopAlpha = new cInter();
	cInter LeftAlpha= new cInter();
	cInter RightAlpha= new cInter();
	cInter BtmAlpha = new cInter();

	/// <summary>
	/// Links each toggle's press event to its handler. XD_Tree is optional here and everywhere else
	/// it is used.
	/// </summary>
	void Awake()
	{
		ON_OFF.HoverChkPressEvent = OnChkToggle;
		X_Invert.HoverChkPressEvent = OnXToggle;
		Y_Invert.HoverChkPressEvent = OnYToggle;
		if(XD_Tree != null)
		{
			XD_Tree.HoverChkPressEvent = OnXD;
		}
	}

	/// <summary>
	/// Sets every toggle from the stored settings, passing t and is_play_se on to each one.
	/// LockTree is shown while the axis is switched off.
	/// </summary>
	public void ChangePad(int pad_index, float t, bool is_play_se=false)
	{
		Show_Pad_Index = pad_index;
		
		ON_OFF.Set(SingletonMonoBehaviour<cGameMgr>.Instance.GetAxisChk(Show_Pad_Index, Axis_Index), t, is_play_se);
		X_Invert.Set(SingletonMonoBehaviour<cGameMgr>.Instance.GetAxisX(Show_Pad_Index, Axis_Index), t, is_play_se);
		Y_Invert.Set(SingletonMonoBehaviour<cGameMgr>.Instance.GetAxisY(Show_Pad_Index, Axis_Index), t, is_play_se);
		if(XD_Tree != null)
		{
			XD_Tree.Set(SingletonMonoBehaviour<cGameMgr>.Instance.GetAxisXD(Show_Pad_Index, Axis_Index), t, is_play_se);
		}
		LockTree.SetActive(!ON_OFF.ToggleFlg);
	
	}
	
	/// <summary>
	/// Reads the pad with t 0 and no sound, then clears the four direction fades so that no
	/// direction shows lit.
	/// </summary>
	public void Show(int pad_index, int axis_index)
	{
		Axis_Index = axis_index;
		ChangePad(pad_index, 0.0f);

		TopAlpha.Set(0.0f);
		LeftAlpha.Set(0.0f);
		RightAlpha.Set(0.0f);
		BtmAlpha.Set(0.0f);
	
		UpdateAlpha();
	}
	
	/// <summary>
	/// The enable label includes the axis number. Only axis indexes 0 to 2 set the heading; any
	/// other index leaves it unchanged.
	/// </summary>
	public void ChangeLanguage(int axis_index)
	{
		Axis_Index = axis_index;
		ON_OFF.OnStr = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 47)+Axis_Index.ToString() + " " + SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 9);
		ON_OFF.OffStr = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 47)+Axis_Index.ToString() + " " + SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 10);
		ON_OFF.ChangeLanguage();
		X_Invert.OnStr = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 48) + SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 9);
		X_Invert.OffStr = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 48) + SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 10);
		X_Invert.ChangeLanguage();
		Y_Invert.OnStr = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 49) + SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 9);
		Y_Invert.OffStr = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 49) + SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 10);
		Y_Invert.ChangeLanguage();
		if(XD_Tree != null)
		{
			XD_Tree.OnStr = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 88) + SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 90);
			XD_Tree.OffStr = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 88) + SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 89);
			XD_Tree.ChangeLanguage();
		}
		switch(axis_index)
		{
		case 0:
		{
			Label.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 45);
		}
			break;
		case 1:
		{
			Label.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 73);
		}
			break;
		case 2:
		{
			Label.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 74);
		}
			break;
		}
	}

	/// <summary>
	/// Flips the toggle with a 0.3 transition and a sound, saves the new value, and shows or hides
	/// LockTree to match. The other toggle handlers follow the same flip-then-save order.
	/// </summary>
	void OnChkToggle()
	{

		if(ON_OFF.ToggleFlg)
		{
			ON_OFF.Set(false, 0.3f, true);
		}
		else
		{
			ON_OFF.Set(true, 0.3f, true);
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.SetAxisChk(Show_Pad_Index, Axis_Index, ON_OFF.ToggleFlg);

		LockTree.SetActive(!ON_OFF.ToggleFlg);
	}
	
	void OnXToggle()
	{

		if(X_Invert.ToggleFlg)
		{
			X_Invert.Set(false, 0.3f, true);
		}
		else
		{
			X_Invert.Set(true, 0.3f, true);
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.SetAxisX(Show_Pad_Index, Axis_Index, X_Invert.ToggleFlg);
	}
	
	void OnYToggle()
	{

		if(Y_Invert.ToggleFlg)
		{
			Y_Invert.Set(false, 0.3f, true);
		}
		else
		{
			Y_Invert.Set(true, 0.3f, true);
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.SetAxisY(Show_Pad_Index, Axis_Index, Y_Invert.ToggleFlg);
	}
	
	void OnXD()
	{
	 	if(XD_Tree.ToggleFlg)
		{
	 	 	XD_Tree.Set(false, 0.3f, true);
	 	}
		else
		{
	 	 	XD_Tree.Set(true, 0.3f, true);
		}
	 	SingletonMonoBehaviour<cGameMgr>.Instance.SetAxisXD(Show_Pad_Index, Axis_Index, XD_Tree.ToggleFlg);
	}

	public void Chk(Vector2 key_input)
	{
		// Negative y lights Top and positive y lights Btm. Each fade is given a target of 1 or 0
		// with a 0.1 argument and is then stepped by DeltaTime.
		if(Is9Cross)
		{
			if(key_input.y < 0.0f)
				TopAlpha.MathChangeEnd(cInter.eInter.eSub, 1, 0.1f);
			else
				TopAlpha.MathChangeEnd(cInter.eInter.eSub, 0, 0.1f);
			
			if(key_input.y > 0.0f)
				BtmAlpha.MathChangeEnd(cInter.eInter.eSub, 1, 0.1f);
			else
				BtmAlpha.MathChangeEnd(cInter.eInter.eSub, 0, 0.1f);
			
			if(key_input.x > 0.0f)
				RightAlpha.MathChangeEnd(cInter.eInter.eSub, 1, 0.1f);
			else
				RightAlpha.MathChangeEnd(cInter.eInter.eSub, 0, 0.1f);
			
			if(key_input.x < 0.0f)
				 LeftAlpha.MathChangeEnd(cInter.eInter.eSub, 1, 0.1f);
			else
				LeftAlpha.MathChangeEnd(cInter.eInter.eSub, 0, 0.1f);
		
			TopAlpha.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime);
			 LeftAlpha.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime);
			 RightAlpha.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime);
			 BtmAlpha.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime);

			UpdateAlpha();
		}
		else
		{
			// The sprite is offset by ten units per unit of input, with y flipped; an input of
			// (0.5, -1) gives (5, 10). The circle shows only while the stick is away from the
			// centre.
			pos = Top.transform.localPosition;
			pos.x = key_input.x*10.0f;
			pos.y = key_input.y*-10.0f;
			Top.transform.localPosition = pos;

			if(UICircle != null)
			{
				if(pos.x == 0 && pos.y == 0)
				{
					UICircle.alpha = 0;
				}
				else
				{
					UICircle.alpha = 1;
				}
			}
		}
	}

	float alpha_max;

	/// <summary>
	/// Copies the four fade values to their sprites, then gives UICircle the largest of them; Top
	/// 0.3 and Left 0.8 give the circle 0.8. Nothing happens unless Is9Cross is set.
	/// </summary>
	void UpdateAlpha()
	{
		if(Is9Cross)
		{
			Top.alpha = TopAlpha.Get();
			alpha_max = Top.alpha;
			Left.alpha = LeftAlpha.Get();
			if(Left.alpha > alpha_max)
			{
				alpha_max = Left.alpha;
			}
			Right.alpha = RightAlpha.Get();
			if(Right.alpha > alpha_max)
			{
				alpha_max = Right.alpha;
			}
			Btm.alpha = BtmAlpha.Get();
			if(Btm.alpha > alpha_max)
			{
				alpha_max = Btm.alpha;
			}
			
			if(UICircle != null)
			{
				UICircle.alpha = alpha_max;
			}
		}
	}
}
