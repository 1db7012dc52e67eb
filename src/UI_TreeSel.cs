/*
 * Drives a left/right option selector. Create spawns one column button per entry under the grid,
 * and Init sets the selection, the change callback and the message offsets. The Left and Right
 * buttons then move SelIndex one step: the outgoing text goes to LabelB, the new text to LabelA,
 * and the Per cInter slides LabelTree so the new label eases into the centre. Texts come from
 * system message group 2, at LangIndex plus the index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UI_TreeSel : MonoBehaviour
{
    public List<UI_OverBtn> ClumBtnList = new List<UI_OverBtn>();
    public List<Sprite> SpriteList = new List<Sprite>();
    public UILabel TitleLabel = null;
    public UI_OverBtn Left = null;
    public UI_OverBtn Right = null;
    public UIPanel Panel = null;
    public UIGrid ClumGrid = null;
    public UI_OverBtn ClumBtn = null;
    public Transform LabelTree = null;
    public UILabel LabelA = null;
    public UILabel LabelB = null;
    public UI2DSprite SpriteA = null;
    public UI2DSprite SpriteB = null;
    private cInter Per = new cInter();
    public int SelIndex = 0;
    public int OldSelIndex = 0;

    private System.Action OnChangeCB = null;
    public List<SelectEntity> SelList = null;
    public int LabelW = 240;
    private Vector3 v = Vector3.zero;
    private bool is_init = false;

    private int TitleIndex = 0;
    private int LangIndex = 0;

    /// <summary>
    /// Returns null for an index outside SpriteList, which is why callers test the sprite before
    /// calling MakePixelPerfect.
    /// </summary>
    public Sprite GetSprite(int sp_index)
    {
        if (sp_index < 0 || sp_index >= SpriteList.Count) return null;
        return SpriteList[sp_index];
    }

    void Awake()
    {
        Left.HoverChkPressEvent = OnLeft;
        Right.HoverChkPressEvent = OnRight;
    }


    // Update is called once per frame
    void Update()
    {
        if (Per.IsStop() == false)
        {
            Per.UpDate(cGameMgr.Instance.DeltaTime);
            UpdateLabelTree();
        }
    }
    //移動
    void UpdateLabelTree()
    {
        v.x = Per.Get();
        LabelTree.localPosition = v;
    }
    void OnLeft()
    {
        // Presses during a slide are ignored, so a step cannot start before the previous one
        // lands.
        if (Per.IsStop() == false) return;

        if (SelIndex > 0)
        {
            OldSelIndex = SelIndex;
            LabelB.text = cGameMgr.Instance.SearchSysMsgString(2, LangIndex + OldSelIndex);
            if (SpriteB != null)
            {
                SpriteB.sprite2D = GetSprite(OldSelIndex);
                if (SpriteB.sprite2D != null) SpriteB.MakePixelPerfect();
            }
            SelIndex--;

            InitLabel();
        }
    }
    //＞ボタンを押した
    void OnRight()
    {
        if (Per.IsStop() == false) return;

        // The upper bound comes from ClumBtnList, so the number of entries passed to Create sets
        // the range; with three entries SelIndex stays within 0 to 2.
        if (SelIndex < (ClumBtnList.Count - 1))
        {
            OldSelIndex = SelIndex;
            LabelB.text = cGameMgr.Instance.SearchSysMsgString(2, LangIndex + OldSelIndex);
            if (SpriteB != null)
            {
                SpriteB.sprite2D = GetSprite(OldSelIndex);
                if (SpriteB.sprite2D != null) SpriteB.MakePixelPerfect();
            }
            SelIndex++;

            InitLabel();
        }
    }

    void InitLabel()
    {
        // Places LabelA one label width away on the side it arrives from, and slides the tree the
        // opposite way. Example: moving right from 0 to 1 with LabelW 240 gives xx = -240, so
        // LabelA starts at +240 and the tree moves from 0 to -240, leaving LabelA centred while
        // LabelB exits left.
        float xx = (OldSelIndex - SelIndex) * LabelW;
        LabelA.text = cGameMgr.Instance.SearchSysMsgString(2, LangIndex + SelIndex);
        if (SpriteA != null)
        {
            SpriteA.sprite2D = GetSprite(SelIndex);
        }

        LabelB.transform.localPosition = Vector3.zero;
        LabelA.transform.localPosition = new Vector3(-xx, 0f, 0f);
        LabelB.gameObject.SetActive(true);

        Per.Set(cInter.eInter.eSub, 0f, xx, 0.1f);

        UpdateClum();
        cGameMgr.Instance.PlayUISelect();
        // The callback is called without a null check, so Init must run before any left or right
        // press.
        OnChangeCB();
    }

    public void UpdateClum()
    {
        for (int i = 0; i < ClumBtnList.Count; i++)
        {
            if (i == SelIndex) ClumBtnList[i].ScaleEnd();
            else ClumBtnList[i].ScaleStart();
        }
    }

    /// <summary>
    /// Appends to ClumBtnList without clearing it, adding one clone of the ClumBtn template per
    /// entry.
    /// </summary>
    public void Create(List<SelectEntity> p)
    {
        SelList = p;

        for (int i = 0; i < SelList.Count; i++)
        {
            UI_OverBtn obj = cGameMgr.Instance.MgrInstantiate<UI_OverBtn>(ClumBtn);
            obj.gameObject.SetActive(true);
            cGameMgr.Instance.InitTransform(ClumGrid.transform, obj.transform);
            ClumBtnList.Add(obj);
        }
    }

    public void Init(System.Action change_cb, int sel_index, int old_index,int lang_index,int title_index)
    {
        is_init = true;
        OnChangeCB = change_cb;
        LangIndex = lang_index;
        TitleIndex = title_index;

        SelIndex = sel_index;
        OldSelIndex = old_index;
        if (SpriteA != null)
        {
            SpriteA.sprite2D = GetSprite(SelIndex);
        }
        // Resets Per to 0 and hides LabelB, so Init shows only the current label, with no slide.
        Per.Set(0);
        LabelB.gameObject.SetActive(false);

        UpdateClum();

        ChangeLangage();
    }

    public void ChangeLangage()
    {
        // Does nothing until Init has stored the message offsets; LabelB is not refreshed here.
        if (is_init == false) return;

        TitleLabel.text = cGameMgr.Instance.SearchSysMsgString(2, TitleIndex);
        LabelA.text = cGameMgr.Instance.SearchSysMsgString(2, LangIndex + SelIndex);
    }
}
