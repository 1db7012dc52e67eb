/*
 * Exposes a BoxCollider through a public field and has no behaviour of its own.
 */
using UnityEngine;

public class TrainLength : MonoBehaviour {

	public BoxCollider col;

}
