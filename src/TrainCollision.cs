/*
 * Forwards Unity's collision enter, stay and exit callbacks to the owning TrainBody. It does so
 * only for contacts with another object that also carries a TrainCollision, and only when
 * ParentBody is set. The body receives this part, the raw collision and the other part.
 */
using UnityEngine;

public class TrainCollision : MonoBehaviour {

	public TrainBody ParentBody;
	public TrainBody.eTrainCollider ColliderType;
    public Collider mCollider;

    TrainCollision p;
    void OnCollisionEnter(Collision other)
    {
		p = other.gameObject.GetComponent<TrainCollision>();

		if (p != null && ParentBody != null)
		{
			ParentBody.BodyHit(this, other, p);
		}
    }
	void OnCollisionStay(Collision other)
	{
		p = other.gameObject.GetComponent<TrainCollision>();

		if (p != null && ParentBody != null) {
			ParentBody.BodyStay(this, other, p);
		}
	}

	void OnCollisionExit(Collision other)
	{
		p = other.gameObject.GetComponent<TrainCollision>();

		if (p != null && ParentBody != null)
		{
			ParentBody.BodyExit(this, other, p);
		}
	}

}
