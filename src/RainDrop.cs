/*
 * Animates one rain drop: Show scales it, starts its lifetime and scatters its child sprites, and
 * UpdateRainDrop counts the lifetime down and fades alpha and distortion by the fraction left.
 * Every DropInterValTime seconds of the parent manager, a new fall speed and a sideways speed
 * proportional to it are drawn. The drop deactivates itself when its lifetime runs out and reports
 * any trigger contact to the parent manager.
 */
using UnityEngine;

public class RainDrop : MonoBehaviour
{
	public WindowRainMgr ParentMgr;

	public SpriteRenderer[] Child;

	float BaseActiveTime = 3.0f;
	float BaseDistParam = 160.0f;
	float ActivePer = 1.0f;

	public float ActiveTime;

	public float InterValTime;

	float SpeedX;
	float SpeedY;

	Color Col = new Color(0.25f,0.25f,0.25f,1.0f);

	public void Show(float active_time,float speed_y,float sc)
	{
		transform.localScale = new Vector3(sc,sc,sc);

		SpeedY = speed_y;
		BaseActiveTime = active_time;
		ActiveTime = active_time;
		ActivePer = 1.0f;

		gameObject.SetActive(true);
		
		for(int i=0;i<Child.Length;i++)
		{
			Child[i].material.SetColor("_Color",Col);
			Child[i].material.SetFloat("_BumpAmt",BaseDistParam);
			// Children get a random offset within ±3 in x and y and move 0.1 further along
			// negative z per index, so no two share a depth.
			Child[i].transform.localPosition = new Vector3(Random.Range(-3.0f,3.0f),Random.Range(-3.0f,3.0f),(float)i*-0.1f);
			Child[i].transform.localScale = new Vector3(Random.Range(0.8f,1.2f),Random.Range(0.8f,1.2f),1.0f);
		}
	}

	//=============================================
	// 更新
	//=============================================
	private void UpdateRainDrop(float update_time)
	{
		if(ActiveTime > 0.0f)
		{
			ActiveTime -= SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime;
			if(ActiveTime <= 0.0f)
			{
				gameObject.SetActive(false);
				return;
			}
		}
		// Example: Show(3, …) followed by 1.5 s of game time leaves ActiveTime 1.5 and ActivePer
		// 0.5, so alpha is halved and _BumpAmt drops from 160 to 80.
		ActivePer = ActiveTime / BaseActiveTime;


		InterValTime += SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime;
		if(InterValTime >= ParentMgr.DropInterValTime)
		{
			InterValUpdate();
		}

		UpdateTrans();
	}

	//=============================================
	// インターバル更新
	//=============================================
	void InterValUpdate()
	{
		// Subtracting the interval instead of zeroing it keeps the overshoot, so speed changes
		// stay on the interval grid when a frame crosses the boundary.
		InterValTime -= ParentMgr.DropInterValTime;

		//スピード決定
		SpeedY = Random.Range(ParentMgr.SpeedMinY,ParentMgr.SpeedMaxY);
		// The X range acts as a ratio of the fall speed: SpeedY 2 with a drawn factor of 0.1 gives
		// SpeedX 0.2.
		SpeedX = Random.Range(ParentMgr.SpeedMinX,ParentMgr.SpeedMaxX) * SpeedY;
	}

	//=============================================
	// トランス更新
	//=============================================
	void UpdateTrans()
	{
		Col.a = ActivePer;
		for(int i=0;i<Child.Length;i++)
		{
			Child[i].material.SetColor("_Color",Col);
			Child[i].material.SetFloat("_BumpAmt",BaseDistParam*ActivePer);
			// Movement uses Time.deltaTime, while the lifetime and interval count cGameMgr's
			// DeltaTime.
			Child[i].transform.localPosition -= transform.up * SpeedY * Time.deltaTime;
		}

		transform.localPosition += transform.right * SpeedX * Time.deltaTime;
		transform.localPosition -= transform.up * SpeedY * Time.deltaTime;
	}

	void OnTriggerEnter(Collider other)
	{
		ParentMgr.Hit(gameObject);
	}
}
