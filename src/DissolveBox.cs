/*
 * Exposes a single box collider for other components to assign and read.
 */
using UnityEngine;

public class DissolveBox : MonoBehaviour
{
	public BoxCollider mBox;
}
