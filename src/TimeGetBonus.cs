/*
 * Time-bonus popup. Show activates it with a label, gives PosX a slide setting and sets a
 * two-second display time. UpdateGetBonus takes a time step and uses it to advance the stars,
 * count down the display time and move PosX and PosY. When the slide-in stops, it starts the stars
 * one after another. When the time runs out, Hide starts a slide back out, and the object is
 * deactivated when that slide stops. Create must run first to set up the stars and hide the popup.
 */
using UnityEngine;
using System.Collections;

public class TimeGetBonus : MonoBehaviour
{
    #region enum
    public enum eTimeGet
    {
        Roll,
        Stanp,
        Touch,
    }
    #endregion

    //--------------------

    public TimeStar[] Stars;
    public UILabel mLabel;

    //--------------------

    public Transform Pos = null;

    //--------------------

    private Vector3 v;
    /// <summary>
    /// PosX and PosY feed UpdatePos, which writes them through the reused vector v into Pos's local
    /// position.
    /// </summary>
    cInter PosX = new cInter();
    cInter PosY = new cInter();

    //--------------------

    private float ShowTime = 0.0f;

    //--------------------

    #region create
    public void Create()
    {
        for( int i = 0; i < Stars.Length; i++ )
        {
            Stars[i].Create();
        }

        gameObject.SetActive(false);
    }
    #endregion

    #region show
    public void Show( string str )
    {
        gameObject.SetActive(true);

        // ２秒間
        ShowTime = 2.0f;

        // 固定位置にセット
        PosY.Set();
        PosX.Set(cInter.eInter.eSub, 540.0f, 0.0f, 0.5f);
        UpdatePos();

        mLabel.text = str;

        for (int i = 0; i < Stars.Length; i++)
        {
            Stars[i].Init();
        }
    }
    #endregion

    #region Add
    public void AddY(float add_y, float t)
    {
        // The offset is added to PosY.GetLast() before the new setting, so successive calls build
        // on the previous value instead of replacing it.
        add_y += PosY.GetLast();
        PosY.Set(cInter.eInter.eSub, add_y, t);
        UpdatePos();
    }
    #endregion

    #region hide
    private void Hide()
    {
        PosX.Set(cInter.eInter.eAdd, 540.0f, 0.5f);
    }
    #endregion

    #region UpdatePos
    private void UpdatePos()
    {
        v.x = PosX.Get();
        v.y = PosY.Get();
        Pos.localPosition = v;
    }
    #endregion

    #region 更新
    public void UpdateGetBonus( float t )
    {
        // 星更新
        for( int i = 0; i < Stars.Length; i++ )
        {
            Stars[i].StarUpdate(t); 
        }

        // 表示時間が経つと、非表示
        if( ShowTime > 0.0f )
        {
            // Hide runs only on the frame ShowTime crosses zero, not on every frame after that.
            ShowTime -= t;
            if( ShowTime <= 0.0f )
            {
                Hide();
            }
        }

        // スライド系
        if( PosY.IsStop() == false )
        {
            PosY.UpDate(t);
            UpdatePos();
        }
        if (PosX.IsStop() == false)
        {
            PosX.UpDate(t);
            UpdatePos();

            // 表示位置に到達後星表示
            if (PosX.IsStop() == true)
            {
                // 表示時間経っていたら終了
                if( ShowTime <= 0.0f )
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    // 星を表示
                    ShowStar();
                }
            }
        }
    }
    #endregion

    #region show star

    private void ShowStar()
    {
        StartCoroutine(_ShowStar());
    }

    private IEnumerator _ShowStar()
    {
        for (int i = 0; i < Stars.Length; i++)
        {
            Stars[i].StarStart();

            // Stars start 0.3 s apart in real time, so Time.timeScale does not affect the spacing;
            // with 3 stars, the last starts 0.6 s after the first.
            float t = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - t < 0.3f)
            {
                yield return null;
            }
        }
    }

    #endregion

}
