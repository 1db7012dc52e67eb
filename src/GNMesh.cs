/*
 * Component whose only member is a public MeshFilter reference, Fil.
 */
using UnityEngine;

public class GNMesh : MonoBehaviour
{
    public MeshFilter Fil;
}
