using System.Collections.Generic;
using UnityEngine;

//マルーンスター(使う度に段階が上がる)
public class MaroonStar : MonoBehaviour
{
	public List<UI2DSprite> StarList = new List<UI2DSprite>();
	public int MaroonMax = 4;

	public int MaroonLv = 0;

	cInter Scale = new cInter();

	public void Init()
	{
		MaroonLv = 0;
		Scale.Set(1.0f);
		for(int i = 0; i < StarList.Count; i++)
		{
			StarList[i].gameObject.SetActive(false);
		}
	}

	public void UseMaroon()
	{
		// Capped at MaroonMax. Levels beyond StarList show no star.
		if(MaroonLv >= MaroonMax) { return; }
		MaroonLv++;
		int index = MaroonLv - 1;
		if(index < StarList.Count)
		{
			StarList[index].gameObject.SetActive(true);
			Scale.Set(cInter.eInter.eSub, 2.0f, 1.0f, 0.3f);
		}
	}

	void Update()
	{
		// Only the newest star pops. Levels past the star list skip the animation.
		if(Scale.IsStop() || MaroonLv <= 0 || MaroonLv > StarList.Count) { return; }
		Scale.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
		SingletonMonoBehaviour<cGameMgr>.Instance.SetScale(StarList[MaroonLv - 1].transform, Scale);
	}
}
