/*
 * Keeps a chained list of StationChecker for player 1 and, in battle mode, a cloned list for
 * player 2, and sends each train's position checks to its own list. Add appends a checker and
 * links the previous entry's Next to it. ChkStart or SetStation then starts one checker, and
 * StationChk polls the active ones and shows the station-name cut-in on a hit. A hit deactivates
 * that checker and starts its Next, so stations are detected in list order.
 */
using UnityEngine;
using System.Collections.Generic;

public class StationCheckerMgr : MonoBehaviour
{
    public List<StationChecker> mStationList = new List<StationChecker>();
    public List<StationChecker> mStationList2P = new List<StationChecker>();

    /// <summary>
    /// Holds the latest Chk result and is overwritten for every active checker polled.
    /// </summary>
    private StationData station;

    public void ChkStart()
    {
        if( mStationList.Count > 0 )
        {
            mStationList[0].ChkStart();
        }
        if (cGameMgr.Instance.IsBtlMode() == true)
        {
            if (mStationList2P.Count > 0)
            {
                mStationList2P[0].ChkStart();
            }
        }
    }

    public void SetStation(int st)
    {
        SetStation(st, mStationList);
        if( cGameMgr.Instance.IsBtlMode() == true )
        {
            SetStation(st, mStationList2P);
        }
    }

    /// <summary>
    /// Deactivates every checker, then starts only the one at index st; an st at or past Count
    /// leaves them all off.
    /// </summary>
    private void SetStation(int st, List<StationChecker> p )
    {
        for (int i = 0; i < p.Count; i++)
        {
            p[i].gameObject.SetActive(false);
        }

        if (st < p.Count)
        {
            p[st].ChkStart();
        }
    }

    /// <summary>
    /// Works like SetStation, but only on the player-1 list, and it also shows the cut-in for the
    /// chosen station straight away.
    /// </summary>
    public void ShowStation(int train_index, int st)
    {
        for (int i = 0; i < mStationList.Count; i++)
        {
            mStationList[i].gameObject.SetActive(false);
        }
        if (st < mStationList.Count)
        {
            StationData station = mStationList[st].p;
            if (station != null)
            {
                cGameMgr.Instance.pStName(train_index).CutIn(station);
            }
            mStationList[st].ChkStart();
        }       
    }

    public void Clear()
    {
        Remove(mStationList);
        Remove(mStationList2P);
    }

    /// <summary>
    /// index must be the slot p takes in the list, which is Count before the add, because the
    /// previous entry is found at index - 1; for example, the third Add uses index 2 and links
    /// entry 1 to p.
    /// </summary>
    public void Add( int index, StationChecker p )
    {
        mStationList.Add(p);
        if( mStationList.Count > 1 )
        {
            mStationList[index - 1].Next = p;
        }

        if (cGameMgr.Instance.IsBtlMode() == true)
        {
            // The 2P copy is created from p, passed to InitTransform with p's parent, given p's
            // local position and the same StationData.
            StationChecker p2P = cGameMgr.Instance.MgrInstantiate< StationChecker >(p);

            cGameMgr.Instance.InitTransform(p.transform.parent, p2P.transform);
            p2P.transform.localPosition = p.transform.localPosition;
            p2P.p = p.p;

            mStationList2P.Add(p2P);
            if (mStationList2P.Count > 1)
            {
                mStationList2P[index - 1].Next = p2P;
            }
        }
    }

    public void StationComp()
    {

    }

    /// <summary>
    /// Nulls the entries and empties the list; the checker objects themselves are not destroyed by
    /// this method.
    /// </summary>
    public void Remove(List<StationChecker> p)
    {
        if (p != null)
        {
            for (int i = 0; i < p.Count; i++)
            {
                p[i] = null;
            }
            p.Clear();
        }

    }

	public void StationChk( int train_index, float t, Vector3 pos )
	{
        // Train index 0 uses the player-1 list; any other index uses the 2P list.
        if (train_index == 0)
        {
            StationChk(mStationList, train_index,  t,  pos);

        }
        else
        {
            StationChk(mStationList2P, train_index, t, pos);
        }
	}


    private void StationChk(List<StationChecker> p, int train_index,float t, Vector3 pos)
    {
        for (int i = 0; i < p.Count; i++)
        {
            // Inactive checkers are skipped, and these include any checker that has already
            // reported its station.
            if (p[i].gameObject.activeInHierarchy == true)
            {
                station = p[i].Chk(t, pos);

                // 駅を発見した
                if (station != null)
                {
                    // カットイン演出
                    cGameMgr.Instance.pStName(train_index).CutIn(station);
                }
            }
        }
    }
}
