/*
 * Keeps a light rig on a script camera's pose and spins its Z rotation over time. Init parks the
 * rig hidden at -80 degrees and registers it with the camera. Show activates it and starts the
 * turn to -180 degrees. CamUpdate, called by its owner, advances the turn with unscaled time and
 * copies the pose only once a camera is set.
 */
using UnityEngine;

public class OPCamLight : MonoBehaviour {
    public ScriptCam mScriptCam;

    public Transform Pos = null;

    public Transform Rot = null;

    public VolLight mVolLight;

    public cInter RotZ = new cInter();

    Vector3 rot = Vector3.zero;
    float t;

    public void CamUpdate(Transform _t)
    {
        if (!RotZ.IsStop())
        {
            RotZ.UpDate(Time.unscaledDeltaTime);
            rot.z = RotZ.Get();
            Rot.localRotation = Quaternion.Euler(rot);
        }

        if (null != mScriptCam)
        {
            transform.position = _t.position;
            transform.rotation = _t.rotation;
        }
    }

    public void Init(ScriptCam p)
    {
        mScriptCam = p;
        RotZ.Set(-80);
        rot.z = RotZ.Get();
        Rot.localRotation = Quaternion.Euler(rot);

        gameObject.SetActive(false);
        mScriptCam.mOPCamLight = this;

    }
    public void Show(float t, cInter.eInter inter)
    {
        gameObject.SetActive(true);
        // The turn always starts from -80 wherever the rig is, and runs for t seconds.
        RotZ.Set(cInter.eInter.eSub,-80, -180, t);
    }
}
