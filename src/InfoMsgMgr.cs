/*
 * Pools InfoMsg banners. Set reuses the first inactive banner, otherwise queues the request, and
 * logs and drops it once 32 are waiting. When a banner finishes, EndMsg deactivates it and replays
 * the oldest queued request, which finds that banner free again. UpdateMsg advances every active
 * banner, and two debug buttons call cGameMgr's UseTrain and OpenStory with the Org and Story
 * fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class InfoMsgMgr : MonoBehaviour
{
    public List<InfoMsg> InfoList = new List<InfoMsg>();
    public List<_InfoMsg> Que = new List<_InfoMsg>();
    [Button(nameof(AddTrain), "車両追加")]
    public int _text;

    [Button(nameof(OpenStory), "ストーリーオープン")]
    public int _open_story;

    public Define.eOrg Org;
    public Define.eStory Story;

    void AddTrain()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.UseTrain(Org,false);
    }
    void OpenStory()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.OpenStory(Story,false);
    }


    //---------------------------
    //カメラ確認
    public bool IsCam()
    {
        // Reads only the first banner, so InfoList must not be empty.
        return InfoList[0].gameObject.activeInHierarchy;
    }

    //初期化
    //文字列、色、表示時間
    public void Set(string str, Color col, float t, string icon_name)
    {
        InfoMsg p = Search();
        if (p != null)
        {
            // Banners always start at y 0.
            p.Set(str, col, 0f, t, icon_name);
            return;
        }
        if (Que.Count < 32)
        {
            _InfoMsg md = new _InfoMsg(str, col, t, icon_name);
            Que.Add(md);
            return;
        }

        Debug.LogError("InfoMsg Err!!");
    }
    InfoMsg Search()
    {
        for (int i = 0; i < InfoList.Count; ++i)
        {
            if (!InfoList[i].gameObject.activeInHierarchy)
            {
                return InfoList[i];
            }
        }

        return null;
    }
    public void EndMsg(InfoMsg p)
    {
        p.gameObject.SetActive(false);
        if (Que.Count > 0)
        {
            // The banner was just deactivated, so Set finds it free and shows the queued item
            // instead of queueing it again, before the item is removed.
            Set(Que[0].str, Que[0].col, Que[0].t, Que[0].icon_name);
            Que.RemoveAt(0);
        }
    }

    public void UpdateMsg(float t)
    {
        for (int i = 0; i < InfoList.Count; ++i)
        {
            if (InfoList[i].gameObject.activeSelf)
            {
                InfoList[i].PosUpdate(t);
            }
        }
    }
}

//---------------------

[System.Serializable]
public class _InfoMsg
{
    public string str;
    public Color col;
    public float t;
    public string icon_name;

    public _InfoMsg(string _str, Color _col, float _t, string _icon_name)
    {
        str = _str;
        col = _col;
        t = _t;
        icon_name = _icon_name;
    }
}
