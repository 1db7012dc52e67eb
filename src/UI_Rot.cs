/*
 * Loops a cInter from FromPos to ToPos over MoveTime, advanced by the manager's update step, and
 * applies it each frame as the local Z rotation in degrees, with X and Y held at zero.
 */
using UnityEngine;

public class UI_Rot : MonoBehaviour
{
    private cInter Rot = new cInter();
    public float FromPos = 0f;
    public float ToPos = 0f;
    public float MoveTime;
    public cInter.eInter Inter;
    private Vector3 loca_rot = Vector3.zero;

    private void Awake()
    {
        Rot.Set(Inter, FromPos, ToPos, MoveTime);
        Rot.SetLoop(true);
    }
    void Update()
    {
        Rot.UpDate(cGameMgr.Instance.MgrUpdate);
        loca_rot.z = Rot.Get();
        transform.localRotation = Quaternion.Euler(loca_rot);
    }
}
