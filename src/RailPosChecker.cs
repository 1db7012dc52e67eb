/*
 * Places a probe rig relative to a parent and a target, then tests a segment against colliders on
 * its own layer. The four-argument Set moves TargetTransform onto the target, pushes TargetPos pos
 * units along its local z, then hands over to the three-argument Set, which aims Rot at that point
 * and puts Pos len units out on its local z. Chk turns the object and collider on only for its
 * linecast and returns the hit point, or Vector3.zero when nothing is hit.
 */
using UnityEngine;

public class RailPosChecker : MonoBehaviour {
	public Transform Rot,Pos;
	public BoxCollider Col;
	public Transform TargetTransform,TargetPos;
	private Vector3 target_localpos=Vector3.zero;
	private Vector3 local_pos=Vector3.zero;
	private RaycastHit HitPos;
	public Transform StartPos,EndPos;
	void Awake(){
		// The collider stays off until Chk turns it on around its linecast.
		Col.enabled=false;
	}
	public void Set(Transform parent,Transform target,float pos,float len){
		TargetTransform.position=target.position;
		TargetTransform.rotation=target.rotation;
		target_localpos.z=pos;
		TargetPos.localPosition=target_localpos;
		Set(parent,TargetPos,len);
	}
	public void Set(Transform parent,Transform target,float len){
		transform.position=parent.position;
		transform.rotation=parent.rotation;
		Rot.LookAt(target);
		local_pos.z=len;
		Pos.localPosition=local_pos;
	}
	public Vector3 Chk(Vector3 start_pos,Vector3 end_pos){
		StartPos.position=start_pos;
		EndPos.position=end_pos;
		gameObject.SetActive(true);
		Col.enabled=true;
		// The mask holds only this object's own layer, so only colliders on that layer can be hit.
		if(Physics.Linecast(start_pos, end_pos,out HitPos,1<<gameObject.layer))
		{
			gameObject.SetActive(false);
			return HitPos.point;
		}
		Col.enabled=false;
		gameObject.SetActive(false);
		return Vector3.zero;
	}
}
