/*
 * Shows one notification banner: Set puts text on a background sized to the label and slides it in
 * from the left by that width while ShowTime counts down. When time runs out, End slides it back
 * off, and once that movement stops the parent InfoMsgMgr recycles it.
 */
using UnityEngine;

public class InfoMsg : MonoBehaviour
{
    public InfoMsgMgr Parent;
    public UILabel Label;
    public UI2DSprite BG;
    public UI2DSprite Icon;

    public cInter PosX = new cInter();
    public cInter PosY = new cInter();

    public float ShowTime;

    Vector3 v = Vector3.zero;

    //---------------------------
    //初期化
    //文字列、色、y座標、表示時間
    public void Set(string str, Color col, float y, float t, string icon_name)
    {
        gameObject.SetActive(true);
        Label.text = str;
        // The background is 104 units wider than the label.
        BG.width = Label.width + 104;
        BG.color = col;

        // Slides x from minus the background width to 0 over 0.5.
        PosX.Set(cInter.eInter.eAddSub, -BG.width, 0f, 0.5f);

        PosY.Set(y);
        ShowTime = t;

        UpdatePos();
    }

    public void PosUpdate(float t)
    {
        //カメラを切り替える(FrontCam)
       SingletonMonoBehaviour<cGameMgr>.Instance.FrontCamChk = true;
        
        if (ShowTime > 0f)
        {
            ShowTime -= t;
            if (ShowTime <= 0f)
            {

                End();
            }
        }

        // Position is recomputed only while either axis is still moving.
        if (!PosX.IsStop() || !PosY.IsStop())
        {
            PosX.UpDate(t);
            PosY.UpDate(t);
            UpdatePos();
        }

        //画面外に出たら終了
        if (PosX.IsStop() && ShowTime <= 0f && PosX.Get() < 0f)
        {
            // Finishes once the slide-out has stopped left of 0 after time ran out.
            Parent.EndMsg(this);
        }
    }
    void UpdatePos()
    {
        v.x = PosX.Get();
        v.y = PosY.Get();

        transform.localPosition = v;
    }
    void End()
    {
        PosX.Set(cInter.eInter.eAdd, -BG.width, 0.5f);
    }
}
