using System.Collections.Generic;
using UnityEngine;

//メニューのLED表示板(モード毎に1行)
public class MenuLED : MonoBehaviour
{
	public List<UILabel> LEDLabel = new List<UILabel>();

	public void ChangeText(int mode, string str)
	{
		// One label per mode index. Modes out of range are ignored.
		if(mode < 0 || mode >= LEDLabel.Count) { return; }
		LEDLabel[mode].text = str;
	}
}
