/*
 * Passes menu select and select-end calls on to the assigned TrainBody, and does nothing when Body
 * is null; Index is the key SelectTrainMgr.Search matches on.
 */
using UnityEngine;

public class SelectTrain : MonoBehaviour {

    public int Index;
    public TrainBody Body;

    public void Select()
    {
        if( Body != null )
        {
            Body.MenuSelect();
        }
    }

    public void SelectEnd()
    {
        if (Body != null)
        {
            Body.MenuSelectEnd();
        }

    }
}
