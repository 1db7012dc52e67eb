/*
 * One selectable list button: Create sets its label, list index and callback, and a press on the
 * button calls that callback with this entry.
 */
using UnityEngine;
using System;

public class SelWndEntity : MonoBehaviour
{
	public UI_OverBtn mBtn;
	public int ListIndex;

	Action<SelWndEntity> CB;

	public void Create(int index,string btn_label,Action<SelWndEntity> cb)
	{
		mBtn.BtnLabel.text=btn_label;
		gameObject.SetActive(true);
		ListIndex=index;
		CB=cb;
		mBtn.HoverChkPressEvent=OnSel;
	}

	void OnSel()
	{
		if(CB!=null){
			CB(this);
		}
	}
}
