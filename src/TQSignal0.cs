/*
 * Blinks a signal. Each time accumulated MgrUpdate passes FlashTime, it toggles every LightTree
 * object and sets each light mesh's emission to its LightColor, brightened or dimmed to match.
 */
using UnityEngine;

public class TQSignal0 : MonoBehaviour {

    public GameObject[] LightTree = null;

    public MeshRenderer[] LightMesh = null;
    public int[] MatIndex = null;
    public Color[] LightColor = null;

    public float FlashTime = 0.5f;
    /// <summary>
    /// Time since the last flip; subtracting FlashTime keeps the remainder, so even a large step
    /// causes at most one flip per frame and the rest carries over.
    /// </summary>
    public float TimeLine = 0.0f;

    public bool flg = false;

    //--------------------

    void Update()
    {
        TimeLine += cGameMgr.Instance.MgrUpdate;
        if( TimeLine >= FlashTime )
        {
            UpdateFlash();
            TimeLine -= FlashTime;
        }
    }

    private void UpdateFlash()
    {
        for( int i = 0; i < LightTree.Length; i++ )
        {
            // 実在を確認
            if (LightTree[i] == null)
            {
                Debug.LogError(name + " LightTree Null!! " + i);
                continue;
            }
            // ツリーを切り替え
            LightTree[i].SetActive(!flg);

        }
        flg = !flg;

        for (int i = 0; i < LightMesh.Length; i++)
        {
            if (LightTree[i] == null)
            {
                continue;
            }
            // 発光色変更
            if (flg == true)
            {
                LightMesh[i].materials[MatIndex[i]].SetColor(
                    Define.Shader_EmissionColor,
                    LightColor[i] * 1.3f
                    );
            }
            else
            {
                LightMesh[i].materials[MatIndex[i]].SetColor(
                    Define.Shader_EmissionColor,
                    LightColor[i] * 0.1f
                    );
            }
        }
    }
}
