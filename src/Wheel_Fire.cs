/*
 * Gathers mesh materials on Awake or from the button. After Init, it scrolls their main-texture Y
 * offset each frame by the negative of a cInter running 0 to 1 over one time unit, stepped by the
 * manager's update times rate. When the cInter stops, the object is destroyed if IsDestory is set
 * and deactivated otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class Wheel_Fire : MonoBehaviour
{
    public float rate = 1f;
    public MeshRenderer[] mMesh;
    public Material[] FireUV;
    private Vector2 UV_Offset;
    private cInter m_Fire_UV = new cInter();
    public bool IsDestory = false;
    [Button("GetMaterial", "マテリアル取得")]
    public System.Int32 get_mat;
    private void GetMaterial()
    {
        FireUV.Initialize();
        List<Material> work = new List<Material>();
        for (int i = 0; i < mMesh.Length; i++)
        {
            work.AddRange(mMesh[i].GetComponent<Renderer>().materials);
        }
        FireUV = work.ToArray();
    }
    private void Awake()
    {
        if (FireUV == null || FireUV.Length == 0 || FireUV[0] == null)
        {
            GetMaterial();
        }
    }
    public void Init()
    {
        m_Fire_UV.Set(cInter.eInter.eSub, 0f,1f,1f);
    }

    private void Update()
    {
        UpdateUV(cGameMgr.Instance.MgrUpdate * rate);
    }

    public void UpdateUV(float t)
    {
        m_Fire_UV.UpDate(t);
        if (m_Fire_UV.IsStop())
        {
            if (IsDestory) Destroy(gameObject);
            else gameObject.SetActive(false);
        }
        else
        {
            // Example: a value of 0.25 gives an offset of (0, -0.25), since X is never set.
            UV_Offset.y = -m_Fire_UV.Get();
            for (int i = 0; i < FireUV.Length; i++) FireUV[i].SetTextureOffset(Define.Shader_MainTex, UV_Offset);
        }
    }
}
