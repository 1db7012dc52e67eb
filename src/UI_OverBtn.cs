using System;
using UnityEngine;

//マウスで押すボタン(NGUIのOnHover/OnPressを受ける)
public class UI_OverBtn : MonoBehaviour
{
	public UILabel BtnLabel;
	public Transform ScaleTree;
	public int BtnNo = 0;
	public float OverScale = 1.1f;

	public Action HoverChkPressEvent;
	public Action<int, bool> PressEvent;

	protected bool IsHover = false;
	protected bool IsPress = false;
	cInter Scale = new cInter();

	protected virtual void Awake()
	{
		// With no ScaleTree set, the button scales itself.
		if(ScaleTree == null) { ScaleTree = transform; }
		Scale.Set(1.0f);
	}

	void OnHover(bool is_over)
	{
		IsHover = is_over;
		if(is_over) { ScaleStart(); } else { ScaleEnd(); }
	}

	void OnPress(bool is_down)
	{
		// PressEvent fires on both press and release, whether or not the pointer is still over the
		// button.
		if(PressEvent != null) { PressEvent(BtnNo, is_down); }

		if(is_down)
		{
			IsPress = true;
			return;
		}
		//離した時にまだ上に居れば押下
		if(IsPress && IsHover)
		{
			IsPress = false;
			OnBtnPress();
			return;
		}
		IsPress = false;
	}

	protected virtual void OnBtnPress()
	{
		if(HoverChkPressEvent != null) { HoverChkPressEvent(); }
	}

	public void ScaleStart()
	{
		Scale.Set(cInter.eInter.eSub, OverScale, 0.1f);
	}

	public void ScaleEnd()
	{
		Scale.Set(cInter.eInter.eSub, 1.0f, 0.1f);
	}

	protected virtual void Update()
	{
		if(!Scale.IsStop())
		{
			// Unscaled time keeps the scale moving while timeScale is 0.
			Scale.UpDate(Time.unscaledDeltaTime);
			SingletonMonoBehaviour<cGameMgr>.Instance.SetScale(ScaleTree, Scale);
		}
	}
}
