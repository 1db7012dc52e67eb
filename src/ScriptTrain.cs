/*
 * Wraps a TrainOrg; on construction it sets the Event CPU flag on the org's mBtlTrain and creates
 * a new cInter for speed.
 */
using UnityEngine;

[System.Serializable]
public class ScriptTrain
{
    public TrainOrg org = null;
    public cInter speed = null;

	public ScriptTrain( TrainOrg _org )
    {
        org = _org;

        // ゲーム開始から手動運転
        org.mBtlTrain.SetCPUFlg(TrainData.eCPUBit.Event, true);

        speed = new cInter();
    }
}
