/*
 * Keeps the SelectTrain entries so they can all be hidden at once or one can be looked up by its
 * Index.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectTrainMgr : MonoBehaviour
{
    public List<SelectTrain> TrainList = new List<SelectTrain>();

    public void Hide()
    {
        for (int i = 0; i < TrainList.Count; i++)
        {
            TrainList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Linear scan that returns the first entry with a matching Index, so any later duplicates are
    /// never returned; an index that is not in the list gives null.
    /// </summary>
    public SelectTrain Search(int index)
    {
        for (int i = 0; i < TrainList.Count; i++)
        {
            if (TrainList[i].Index == index)
            {
                return TrainList[i];
            }
        }
        return null;
    }
}
