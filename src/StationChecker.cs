/*
 * Station trigger. Once BaseChk allows checking, a position inside mBox's bounds returns this
 * checker's StationData, calls ChkStart on the next checker and deactivates this one; otherwise it
 * falls back to the distance check and returns null.
 */
using UnityEngine;

// 駅チェック
public class StationChecker : HitChecker
{
    public StationData p;
    public StationChecker Next = null;

    public StationData Chk(float t, Vector3 pos)
    {
        if (BaseChk(t) == false)
        {
            return null;   // まだ
        }

        // 箱判定(前に進んでも判定に当たらない場合があるので、
        // Z軸を伸ばしておく)
        if( mBox.bounds.Contains(pos) == true )
        {
            if( Next != null )
            {
                Next.ChkStart();
            }

            // Deactivating makes StationCheckerMgr skip this checker from then on, so each station
            // is reported only once.
            gameObject.SetActive(false);
            return p;
        }

        // 距離チェックに切り替える
        GetDistance(pos);

        return null;
    }



}
