/*
 * Reads the bone transforms of a SkinnedMeshRenderer into BoneList, and can assign that renderer's
 * bones to a second renderer.
 */
using UnityEngine;

public class SkiningMeshInfo : MonoBehaviour {

    public SkinnedMeshRenderer parent;
    public SkinnedMeshRenderer to;

    public Transform[] BoneList = null;

    void _GetBone()
    {
        // With no parent assigned, the renderer on this GameObject is used instead; if there is
        // none, BoneList keeps whatever value it had.
        if (parent == null)
        {
            parent = GetComponent<SkinnedMeshRenderer>();
        }
        if (parent == null)
        {
            return;
        }
        BoneList = parent.bones;
    }

    void _CopyBone()
    {
        if (to == null)
        {
            return;
        }
        to.bones = parent.bones;
    }
}
