/*
 * Tool for placing and inspecting a train on the rails. Button fields move mTrack to a chosen rail
 * line and length, flip its direction, measure the straight distance between two markers, and
 * place the coupled wheel from rail_len while recording both wheel transforms. OnDrawGizmos draws
 * the wheels' up and forward vectors, their next rails' up vectors, and lines for both
 * measurements.
 */
using UnityEngine;

// 移動モデルの移動(データ編集＆移動)
public class TrackEditer : MonoBehaviour
{
	public int Rail = 0;
	public int No = 0;
	public float len = 0.0f;

	/// <summary>
	/// The Button attribute pairs this field with the _move method.
	/// </summary>
	[Button("_move", "移動")]
	public int move = 0;
	private void _move()
	{
        RailLine r = cGameMgr.Instance.mRailMgr.GetRailLine(Rail, No);
        // Rail and No select the line through mRailMgr; if none is found, an error is logged and
        // the train stays where it is.
        if( r == null )
        {
            Debug.LogError("RailPos Err!!");
            return;
        }

        RailPos p = new RailPos(r, len);

		mTrack.InitRailPos(p);
	}

    public TrainTrack mTrack = null;

    // 反転
    [Button("_setdir", "反転")]
    public int _dir = 0;
    private void _setdir()
    {
        // Toggles between 1 and -1; a Dir of 0 or less becomes 1.
        if (Dir > 0)
        {
            SetDir(-1);
        }
        else
        {
            SetDir(1);
        }
    }

    public int Dir = 1;
    /// <summary>
    /// Dir is public, but only this method also passes the new value to mTrack.ChangeDir, so
    /// setting the field directly leaves the track unchanged.
    /// </summary>
    public void SetDir(int dir)
    {
        Dir = dir;
        mTrack.ChangeDir(Dir);
    }

    // 移動速度調整
    [Range( -4.0f, 4.0f  )]
    public float AddSpeed = 0;


    // 距離調査用
    public GameObject StartPos = null;
    public GameObject EndPos = null;
    public float Len = 0.0f;
    [Button("_chk_len", "距離測定")]
    public int _len;
    private void _chk_len()
    {
        // This is the straight-line world distance, not the distance along the rail; markers at
        // (0,0,0) and (3,4,0) give 5.
        Len = Vector3.Distance(StartPos.transform.position, EndPos.transform.position);
    }

    public Transform RailStartT = null;
    public Transform RailEndT = null;
    public float rail_len = 0.0f;

    [Button("_chk_rail_len", "線路距離測定")]
    public int _rail_len;
    private void _chk_rail_len()
    {
        // 先頭の位置をセット
        RailPos p = mTrack.FrontWheel.GetRailPos(rail_len);
        // 連結部分セット
        if( mTrack.FrontWheel.PrevWheel != null )
        {
            mTrack.FrontWheel.PrevWheel.SetRailPos(p.r, p.p);
        }

        // 再描画を待たないで位置取得

        // 先頭の法線を測定
        RailStartT = mTrack.FrontWheel.WheelPos;
        // 後尾の法線を測定
        if( mTrack.FrontWheel.PrevWheel != null )
        {
            RailEndT = mTrack.FrontWheel.PrevWheel.WheelPos;
        }
        else
        {
            // Without a coupled wheel, both ends are the front wheel and the magenta line has zero
            // length.
            RailEndT = mTrack.FrontWheel.WheelPos;
        }

    }


    void OnDrawGizmos()
    {
        // Needs mTrack and its FrontWheel to be assigned. Blue shows the front wheel's up and
        // forward vectors from its wheel point plus its transform's up, and green shows the up
        // vector of its next rail.
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(mTrack.FrontWheel.GetWheelPos(), mTrack.FrontWheel.GetWheelPos() + mTrack.FrontWheel.GetUp() * 3.0f);
        Gizmos.DrawLine(mTrack.FrontWheel.GetWheelPos(), mTrack.FrontWheel.GetWheelPos() + mTrack.FrontWheel.transform.forward * 3.0f);
        Gizmos.DrawLine(mTrack.FrontWheel.transform.position, mTrack.FrontWheel.transform.position + mTrack.FrontWheel.transform.up * 5.0f);

        if (mTrack.FrontWheel.NextRail != null)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawLine(mTrack.FrontWheel.NextRail.transform.position, mTrack.FrontWheel.NextRail.transform.position + mTrack.FrontWheel.NextRail.transform.up * 5.0f);
        }
        
        // Red marks the coupled wheel in the same way, and yellow marks its next rail.
        Gizmos.color = Color.red;
        if(mTrack.FrontWheel.PrevWheel != null)
        {
            Gizmos.DrawLine(mTrack.FrontWheel.PrevWheel.GetWheelPos(), mTrack.FrontWheel.PrevWheel.GetWheelPos() + mTrack.FrontWheel.PrevWheel.GetUp() * 3.0f);
            Gizmos.DrawLine(mTrack.FrontWheel.PrevWheel.GetWheelPos(), mTrack.FrontWheel.PrevWheel.GetWheelPos() + mTrack.FrontWheel.PrevWheel.transform.forward * 3.0f);
            Gizmos.DrawLine(mTrack.FrontWheel.PrevWheel.transform.position, mTrack.FrontWheel.PrevWheel.transform.position + mTrack.FrontWheel.PrevWheel.transform.up * 5.0f);
        
            if (mTrack.FrontWheel.PrevWheel.NextRail != null)
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawLine(mTrack.FrontWheel.PrevWheel.NextRail.transform.position, mTrack.FrontWheel.PrevWheel.NextRail.transform.position + mTrack.FrontWheel.PrevWheel.NextRail.transform.up * 5.0f);
            }
        }

        // 距離の長さ
        if( StartPos != null )
        {
            if (EndPos != null)
            {
                Gizmos.color = Color.cyan;
                Gizmos.DrawLine(StartPos.transform.position, EndPos.transform.position);
            }
        }

        // 先頭から後尾のトレインの距離
        if (RailStartT != null)
        {
            if (RailEndT != null)
            {
                // Magenta joins the two wheel transforms recorded by _chk_rail_len.
                Gizmos.color = Color.magenta;

                Gizmos.DrawLine(RailStartT.position, RailEndT.position);
            }
        }
    }

}
