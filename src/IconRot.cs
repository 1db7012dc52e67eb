using UnityEngine;

//車両選択のアイコン(選択中は回転)
public class IconRot : MonoBehaviour
{
	public Renderer[] Img;
	public Transform ScaleTree;
	public Transform RotTree;
	public float RotSpeed = 180.0f;

	public int Index;
	public int Line;
	public int LineIndex;

	/// <summary>
	/// One flag per player. np must be 0..3.
	/// </summary>
	bool[] SelFlg = new bool[4];
	cInter Scale = new cInter();
	cInter RotY = new cInter();
	bool IsHide = false;

	public void SetUp()
	{
		if(ScaleTree == null) { ScaleTree = transform; }
		if(RotTree == null) { RotTree = ScaleTree; }
		InitFlg();
	}

	public void InitFlg()
	{
		for(int i = 0; i < SelFlg.Length; i++) { SelFlg[i] = false; }
		RotY.Set(cInter.eInter.eSub, 0.0f, 0.2f);
	}

	public void Select(int np, bool flg = true)
	{
		SelFlg[np] = flg;
		// Once no player selects the icon, the spin eases back to 0.
		if(!IsSel()) { RotY.Set(cInter.eInter.eSub, 0.0f, 0.2f); }
	}

	public bool IsChk(int np)
	{
		return SelFlg[np];
	}

	public void DisableCur()
	{
		InitFlg();
	}

	bool IsSel()
	{
		for(int i = 0; i < SelFlg.Length; i++)
		{
			if(SelFlg[i]) { return true; }
		}
		return false;
	}

	public void Show()
	{
		IsHide = false;
		gameObject.SetActive(true);
		// Applied at once, so the first frame isn't drawn at full size.
		Scale.Set(cInter.eInter.eSub, 0.0f, 1.0f, 0.3f);
		SingletonMonoBehaviour<cGameMgr>.Instance.SetScale(ScaleTree, Scale);
	}

	public void Hide()
	{
		IsHide = true;
		Scale.Set(cInter.eInter.eSub, 0.0f, 0.2f);
	}

	public void HideNow()
	{
		IsHide = true;
		Scale.Set(0.0f);
		gameObject.SetActive(false);
	}

	//使えない時
	public void CanselScale()
	{
		Scale.Set(cInter.eInter.eSub, 0.8f, 1.0f, 0.3f);
	}

	//決定時
	public void EnterScale()
	{
		Scale.Set(cInter.eInter.eSub, 1.3f, 1.0f, 0.3f);
	}

	void Update()
	{
		float t = SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate;
		if(!Scale.IsStop())
		{
			Scale.UpDate(t);
			SingletonMonoBehaviour<cGameMgr>.Instance.SetScale(ScaleTree, Scale);
			// A hide deactivates the object only once the shrink has finished.
			if(IsHide && Scale.IsStop()) { gameObject.SetActive(false); }
		}
		if(IsSel())
		{
			// While selected, the angle grows by RotSpeed degrees per second without bound. Only
			// the displayed value wraps at 360.
			RotY.Set(RotY.Get() + RotSpeed * t);
		}
		else if(!RotY.IsStop())
		{
			RotY.UpDate(t);
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.SetLocalRotY(RotTree, RotY.Get() % 360.0f);
	}
}
