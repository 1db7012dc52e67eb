/*
 * Loops a cInter from FromPos to ToPos over MoveTime, advanced each frame by the manager's update
 * step, and writes the value to local X when IsX is set, otherwise to local Y; the other axes stay
 * zero.
 */
using UnityEngine;

public class UI_Move : MonoBehaviour
{
    private cInter Pos = new cInter();
    public float FromPos = 0f;
    public float ToPos = 0f;
    public float MoveTime;
    public cInter.eInter Inter;

    public bool IsX = false;
    private Vector3 loca_pos;
    private void Awake()
    {
        Pos.Set(Inter, FromPos, ToPos, MoveTime);
        Pos.SetLoop(true);
    }
    void Update()
    {
        Pos.UpDate(cGameMgr.Instance.MgrUpdate);
        if (IsX) {
            loca_pos.x = Pos.Get();
        }
        else
        {
            loca_pos.y = Pos.Get();

        }
        transform.localPosition = loca_pos;
    }
}
