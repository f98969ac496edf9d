/*
 * Turns a camera smoothly toward a target's center of mass, using its rigidbody when it has one.
 * When pos is set, the camera is placed positionY above pos and positionZ along its own forward
 * axis, so the default -10 puts it ten units behind along the current view.
 */
using UnityEngine;

public class CamSmoothLookAtFromPos : MonoBehaviour {

	public Transform pos;
	public Transform target;
	public float   damping = 6f;
	
	public float positionZ = -10f;
	public float positionY = 2f;
	// Update is called once per frame
	void LateUpdate () {
		if(!target){ return; }
		
		Vector3 lookpoint = target.position;
					
		if(target.rigidbody){
			lookpoint = target.rigidbody.worldCenterOfMass;		
		}
		
		Quaternion rotation = Quaternion.LookRotation (lookpoint - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping); 

		if(pos){
			transform.position = pos.transform.position +
								 Vector3.up*positionY   + 
								 transform.forward*positionZ;
		}
	}
	
	void Start(){
		if(rigidbody){
			rigidbody.freezeRotation = true;	
		}
	}
}
