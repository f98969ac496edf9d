/*
 * Each frame snaps this transform onto a target position and turns it to face a rotation target,
 * fully for an axle or only about its local X angle for a beam.
 */
using UnityEngine;

public class TruckAxle : MonoBehaviour 
{
	public bool isBeam;
	public bool isAxle = true;

	public Transform positionTarget;
	public bool usePositionTarget = true;
	public Transform rotationTarget;
	
	Vector3 upRotation= Vector3.up;

	void Update () 
		{
		if(usePositionTarget)
			transform.position = positionTarget.transform.position;
        if(isAxle)
			{
			transform.LookAt(rotationTarget.transform,upRotation);
			}
		
		if(isBeam)
			{
			Vector3 oldrot = transform.localEulerAngles;
			transform.LookAt(rotationTarget.transform,upRotation);
			// Only the X angle from LookAt is kept, so a beam pitches but keeps its earlier Y and
			// Z angles.
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x,oldrot.y, oldrot.z);
			}
		}
}
