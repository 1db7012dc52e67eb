/*
 * Animates one star's scale and the alpha of its sprite and overlay with three two-segment
 * cListInter tracks, and plays a particle effect. Create builds the tracks once. StarStart
 * restarts the tracks and stops the particle, and StarUpdate then steps them with the caller's
 * time and refreshes the sprites. Init restarts the tracks and then sets each one to its end, so
 * the star shows its finished look at once.
 */
using UnityEngine;

public class TimeStar : MonoBehaviour
{
    public UI2DSprite BG;
    public UI2DSprite Sp;
    public UI2DSprite Over;

    public ParticleSystem mParticle = null;

    //--------------------

    private bool IsParticle = false;

    //--------------------

    public cListInter Scale = new cListInter();
    public cListInter Alpha = new cListInter();
    public cListInter OverAlpha = new cListInter();

    //--------------------

    private Vector3 v;

    #region 初期化
    public void Create()
    {
        Scale.Create(2);
        Scale.Set(0, cInter.eInter.eAdd, 1.0f, 0.45f, 0.3f);
        Scale.Set(1, cInter.eInter.eSub, 0.45f, 0.5f, 0.2f);
        Scale.SetEnd();

        Alpha.Create(2);
        Alpha.Set(0, cInter.eInter.eAdd, 0.0f, 1.0f, 0.3f);
        Alpha.Set(1, cInter.eInter.eSub, 1.0f, 1.0f, 0.2f);
        Alpha.SetEnd();

        OverAlpha.Create(2);
        OverAlpha.Set(0, cInter.eInter.eAdd, 0.0f, 1.0f, 0.3f);
        OverAlpha.Set(1, cInter.eInter.eSub, 1.0f, 0.5f, 0.2f);
        OverAlpha.SetEnd();
    }
    #endregion

    #region 完了時の表示設定
    public void Init()
    {
        Scale.ReStart();
        Alpha.ReStart();
        OverAlpha.ReStart();
        // Calling SetEnd after ReStart leaves the tracks in the same end state Create left them
        // in, and UpdateSprite then draws that state.
        Scale.SetEnd();
        Alpha.SetEnd();
        OverAlpha.SetEnd();

        UpdateSprite();           
    }
    #endregion

    #region 開始
    public void StarStart()
    {
        IsParticle = false;

        Scale.ReStart();
        Alpha.ReStart();
        OverAlpha.ReStart();

        UpdateSprite();

        // IsParticle was just cleared, so StarUpdate plays the particle again on its first step.
        mParticle.Stop();
    }
    #endregion

    #region sprite 更新
    private void UpdateSprite()
    {
        v.x = Scale.Get();
        // Scale is uniform in X and Y, with Z held at 1.
        v.y = v.x;
        v.z = 1.0f;

        Sp.transform.localScale = v;
        Sp.alpha = Alpha.Get();
        Over.alpha = OverAlpha.Get();

    }
    #endregion

    #region 更新
    public void StarUpdate( float t )
    {
        // Runs while any of the three tracks is unfinished, and all three are stepped together,
        // including any that have already ended.
        if( ( Scale.IsEnd() == false ) ||
            ( Alpha.IsEnd() == false ) ||
            ( OverAlpha.IsEnd() == false ) )
        {
            Scale.UpDate(t);
            Alpha.UpDate(t);
            OverAlpha.UpDate(t);

            UpdateSprite();

            if( ( IsParticle == false ) && ( Alpha.Get() >= 0.0f ) )
            {
                mParticle.Play();
                IsParticle = true;
            }

        }
    }
    #endregion

}
