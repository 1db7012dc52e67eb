/*
 * Collects the materials of every listed mesh renderer into FireUV, either on Awake when the array
 * is empty or starts with null, or from the inspector button, and sets one main-texture offset on
 * all of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class WheelSmoke : MonoBehaviour
{
    public MeshRenderer[] mMesh;
    public Material[] FireUV;
    [Button("GetMaterial", "マテリアル取得")]
    public System.Int32 get_mat;
    private void GetMaterial()
    {
        FireUV.Initialize();
        List<Material> work = new List<Material>();
        for (int i = 0; i < mMesh.Length; i++)
        {
            // Renderer.materials yields this renderer's own material instances, so offsets set
            // later change only these meshes.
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

    public void UpdateUV(Vector2 offset)
    {
        for (int i = 0; i < FireUV.Length; i++) FireUV[i].SetTextureOffset(Define.Shader_MainTex, offset); 
    }
}
