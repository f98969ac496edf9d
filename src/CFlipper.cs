/*
 * Launches the player's vehicle when a non-wheel collider enters the trigger, then animates a
 * push-out and re-arms after one second. OnTriggerEnter acts only in the ready state: it switches
 * to regenerating, can snap the vehicle onto the flipper's forward line, and sets the vehicle
 * body's velocity toward targetObject, or along forward, scaled by forcedExitSpeed. Tick then
 * eases extensionDistance toward its maximum and moves the object along its forward axis from
 * _startPos. Once resetTime passes, Tick returns the flipper to ready, and ResetObject restores
 * the ready state and start position.
 */
using UnityEngine;

public class CFlipper : CObject
{
	public const float TARG_SCALE = 1.5f;

	public enum CollectableState
	{
		state_ready,
		state_regenerating,
		state_null,
	}

	private CollectableState state;
	public GameObject targetObject; //bounces car towards target, if it can
	
	private float resetTime;
	
	public float launchAngle = 0.0f;
	public float forcedExitSpeed = 0.0f;

	private float extensionDistance;
	const float maxExtensionDistance = 2.0f;
	private float lastExtensionDistance;

	public bool isHinged = true;
	public AudioSource myClip;
	public bool fixVehiclePosition;
	private Vector3 vector_from_angle;
	
	private bool reapply_heading_on_next_frame;
	
	override public void Start(){
		base.Start();
	}

	void OnTriggerEnter(Collider obj) {
		
		// Colliders whose name contains "wheel" are ignored, and the ready check limits the
		// flipper to one launch per second.
		if (state == CollectableState.state_ready && obj.name.IndexOf("wheel")==-1) { 
			state = CollectableState.state_regenerating;
			resetTime = Time.time + 1.0f;
			
			if (fixVehiclePosition){
				// Keeps the vehicle's current distance but puts it on the flipper's forward axis;
				// a vehicle 3 units away ends up at position + forward * 3.
				float heading_distance = (this.transform.position - Motorcycle_Controller.playerCar.transform.position).magnitude;
				Motorcycle_Controller.playerCar.transform.position = this.transform.position + (this.transform.forward * heading_distance);
			}
			
			vector_from_angle = new Vector3(Mathf.Cos(Mathf.Deg2Rad*launchAngle),Mathf.Sin(Mathf.Deg2Rad*launchAngle),0.0f);
			
			if (targetObject != null)
				vector_from_angle = (targetObject.transform.position - Motorcycle_Controller.playerCar.body.transform.position).normalized;
				else
					vector_from_angle = transform.forward;
					
			
			Motorcycle_Controller.playerCar.body.velocity = vector_from_angle*forcedExitSpeed;
			// Clearing spin leaves the launch direction to the set velocity alone.
			Motorcycle_Controller.playerCar.body.angularVelocity = Vector3.zero;
			if (myClip!=null)
				myClip.Play();
            
		} 
	
	}

	public override void Tick(){
		base.Tick();
		
		if (state == CollectableState.state_regenerating){
			
			if (reapply_heading_on_next_frame)
			{
				reapply_heading_on_next_frame = false;
				
				Motorcycle_Controller.playerCar.body.velocity = vector_from_angle*forcedExitSpeed;
				Motorcycle_Controller.playerCar.body.angularVelocity = Vector3.zero;
			}
			
			// Closes a quarter of the remaining gap each tick: 0, 0.5, 0.875, 1.156 and so on,
			// nearing 2 without reaching it.
			extensionDistance += (maxExtensionDistance-extensionDistance)/4.0f;
			
			
			// Returning to ready also drops the extension to 0, so the next tick's position write
			// snaps the flipper back to _startPos.
			if (Time.time > resetTime) {
				state = CollectableState.state_ready;
				extensionDistance = 0;
				
			} 
		} 
		
		
		// Writes the position only when the extension changed, so a flipper at rest is not moved
		// every tick.
		if (extensionDistance != lastExtensionDistance) { 
			transform.position = _startPos + transform.forward * extensionDistance;
		} 
		
		lastExtensionDistance = extensionDistance;
	}

	override public void ResetObject(){
		base.ResetObject();
		
		state = CollectableState.state_ready;
		transform.position = _startPos;
		extensionDistance = 0;
	} 
	
}
