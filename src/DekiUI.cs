/*
 * Passes setup, bar values, activation and per-frame updates to two GN_UI gauges, the first
 * initialised with is_gn true and the second with false. Using the second also activates the
 * first, and ending the first deactivates both.
 */
using UnityEngine;

public class DekiUI : MonoBehaviour
{
	public GN_UI GN;

	public GN_UI Transam;

	public void Init()
	{
		GN.Init(is_gn: true);
		Transam.Init(is_gn: false);
	}

	public void SetBar(float gn, float transam)
	{
		GN.SetBar(gn);
		Transam.SetBar(transam);
	}

	public void UseGN()
	{
		GN.Active();
	}

	public void UseTransam()
	{
		GN.Active();
		Transam.Active();
	}

	public void GNEnd()
	{
		GN.DeActive();
		Transam.DeActive();
	}

	public void TransamEnd()
	{
		Transam.DeActive();
	}

	public void UpdateUI(float t)
	{
		GN.UpdateUI(t);
		Transam.UpdateUI(t);
	}

	public void Setup(bool is_gn)
	{
		if (is_gn)
		{
			GN.Setup();
		}
		else
		{
			Transam.Setup();
		}
	}
}
