// Stands in for NGUI's UIRoot: the top object of a UI hierarchy.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}
