/*
 * Drives a chase camera behind the player's vehicle. FixedUpdate moves the camera's rigidbody
 * toward an offset from the vehicle (doChase) and turns it to face the target (doTracking).
 * LateUpdate handles timed hand-offs, a fixed-camera mode and a field of view that widens with
 * speed. Most state is static, so other code steers the camera through switchFor, doIntro, shake,
 * veins and nextCenterOfMass without holding a reference. A target queued in nextCenterOfMass is
 * adopted in LateUpdate and raises newTargetFlag, so the next FixedUpdate snaps the camera behind
 * it and then clears the flag.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]

public class CamSmoothFollow : MonoBehaviour {
	/// <summary>
	/// When false, FixedUpdate skips doTracking, and while a countdown runs LateUpdate drifts the
	/// camera sideways.
	/// </summary>
	public static bool trackingSwitch     = true;
	/// <summary>
	/// When false, FixedUpdate skips doChase; it is turned back on when switchCounter counts down
	/// to -1 or a new target is adopted.
	/// </summary>
	public static bool chaseSwitch        = true;
	public float     rotationDamping;
	public static bool doFixedCam         = false;
	public static bool portalUpdate       = false;
	public static bool allowOrbit         = true;
	/// <summary>
	/// -1 means no countdown. Any larger value drops by the frame time each LateUpdate until it
	/// reaches -1, and then both switches turn back on; for example, switchFor(2.88f) pauses the
	/// chase for about 3.88 seconds.
	/// </summary>
	public static float switchCounter     = -1f;
	/// <summary>
	/// A queued target: checkForNewTarget takes it, clears it and turns chasing and tracking back
	/// on.
	/// </summary>
	public static Transform _nextCenterOfMass = null;
	public static Transform nextCenterOfMass {
		get{ return _nextCenterOfMass;	}
		set{ _nextCenterOfMass = value;	}
	}
	/// <summary>
	/// Starts a countdown only while chasing is on, so a second call during a running pause does
	/// not extend it.
	/// </summary>
	public static void switchFor(float inSwitchVal){
		if(chaseSwitch){
			chaseSwitch   = false;
			switchCounter = inSwitchVal;
		}
	}
	
	/// <summary>
	/// Puts the camera at posObject's pose and stops both chasing and tracking until the countdown
	/// ends; lookObject is not read, and _thisTransform must already be set by Awake.
	/// </summary>
	public static void doIntro(GameObject posObject, GameObject lookObject){
		switchFor(2.88f);
		chaseSwitch   = false;
		trackingSwitch = false;
		_thisTransform.position = posObject.transform.position;
		_thisTransform.rotation = posObject.transform.rotation;
	}
	
	/// <summary>
	/// Read and then cleared at the end of each FixedUpdate; while it is set, the camera is placed
	/// behind the target.
	/// </summary>
	static bool  newTargetFlag = false;
	public static void setNewTargetFlag(){
		newTargetFlag = true;
	}
	/// <summary>
	/// Assigning through the target property also raises newTargetFlag; setting switchCounter to 0
	/// leaves a one-second countdown that ends with both switches still on.
	/// </summary>
	public void checkForNewTarget () {
		if(_nextCenterOfMass != null){
			target = _nextCenterOfMass;
			_nextCenterOfMass = null;
			chaseSwitch      = true;
			trackingSwitch    = true;
			switchCounter     = 0f;
		}
	}
			
	public   Transform  _target;
	public   Transform  target{
		get{ return _target;}
		set{
			_target = value;
			newTargetFlag = true;
		}
	}
	public   Transform  fixedCamPosTarget;
	public static CamSmoothFollow self;
	public static Vector3 startPos, startAngle;
	static float  targX, targY, targZ;
	static float  followX, followY, followZ;
	
	
	public UISprite veinSprite;
	public GameObject veinObj;
	
	/// <summary>
	/// Recomputes distance and both heights from the player vehicle's settings; FixedUpdate calls
	/// it when a new target arrives.
	/// </summary>
	public void updateDistances(){
		distance    = getChaseDistance();
		m_camChaseHeight = getChaseHeight();
		m_camLookheight  = getLookHeight();
	}
	
	/// <summary>
	/// A vehicle value of -1 means unset and keeps the current distance. For example,
	/// regularChaseDistance 5 gives 6, and because that result is written over distance, repeated
	/// calls give the same value and do not compound.
	/// </summary>
	public float getChaseDistance(){
		if(Motorcycle_Controller.playerCar != null && Motorcycle_Controller.playerCar.regularChaseDistance != -1f){
			return Motorcycle_Controller.playerCar.regularChaseDistance * 1.2f;
		}		
		return distance;
	}
	/// <summary>
	/// Falls back to the base height captured in Start; m_camAdditionalHeight is added in both
	/// cases.
	/// </summary>
	public float getChaseHeight(){
		if(Motorcycle_Controller.playerCar != null && Motorcycle_Controller.playerCar.regularChaseHeight != -1f){
			return Motorcycle_Controller.playerCar.regularChaseHeight + m_camAdditionalHeight;			
		}		
		return m_camBaseChaseHeight + m_camAdditionalHeight;
	}
	
	public float getLookHeight(){
		if(Motorcycle_Controller.playerCar != null && Motorcycle_Controller.playerCar.regularLookHeight != -1f){
			return Motorcycle_Controller.playerCar.regularLookHeight + m_camAdditionalHeight;
		}		
		return m_camBaseLookHeight  + m_camAdditionalHeight;
	}
	
	
	/// <summary>
	/// Yaw in degrees that doChase applies around the vehicle's up axis; checkOrbit eases it toward
	/// orbitOffsetTarg.
	/// </summary>
	public static float orbitOffset = 0f;
	public static bool autoResetCam   = false;
	public float m_camAdditionalHeight = 0f;
	/// <summary>
	/// Physics steps left before a dragged orbit goes back to 0; -1 means the countdown is off.
	/// </summary>
	public static int orbitAutoResetCountdown = -1;
	
	private float lerpYaw   = 0f;
	private float lerpPitch = 0f;
	/// <summary>
	/// Overlay strength: veins raises it, and doTracking eases it toward veinTarg and clamps it
	/// into the sprite's alpha.
	/// </summary>
	private float veinVal = 0f;
	private float veinTarg = 0f;
	
	/// <summary>
	/// The accumulator is the time fed to the shake sine wave, the end time is the Time.time at
	/// which shaking stops, and the reset flag stays true until that end has been seen.
	/// </summary>
	static float _shakeAccumulator   = 0f;
	static float _shakeEndTime       = 0f;
	static bool  _shakeMustReset     = false;
	static float _shakeMultiplier    = 1f;
	
	/// <summary>
	/// Only the first instance claims self here, though Start reassigns it; the transform and
	/// rigidbody fields are static, so the last instance to wake owns them.
	/// </summary>
	void Awake(){
		if(self == null)
		{
			self     = this;
		}
		_thisTransform  =  transform;
		_thisRigidBody  =  rigidbody;
	}
	
	public static void cleanup(){
		if(self != null){
			self = null;
		}
	}
	
	
	public bool isTracking(){
		return (target != null) && GameManager.playerInGame && trackingSwitch;
	}
	
	public bool isFollowing(){
		return (target != null && GameManager.playerInGame && chaseSwitch);
	}
	
	public static Transform  _thisTransform;
	public static Rigidbody  _thisRigidBody;
	/// <summary>
	/// Share of the gap to the wanted angle that is closed each step; 1 snaps straight to it.
	/// </summary>
	public float m_TrackingLerpFactor = 1f;
	/// <summary>
	/// Rate per second at which doChase blends the new chase offset in from the previous one.
	/// </summary>
	public float m_vectorLerp         = 2.8f;
	/// <summary>
	/// Extra follow speed scaled by vehicle speed; at full speed the default 40 makes the camera
	/// close the gap 41 times faster than at rest.
	/// </summary>
	public float m_cheeseFactor       = 40f;
	public float distance             = 10f;
	[HideInInspector]
	public float height = 5.0f;
	public float m_camChaseHeight      = 1.4444f;
	public float m_camLookheight       = 1.4444f;
	// The heights as set on the camera; updateDistances adds the extra height to these each time.
	float m_camBaseChaseHeight, m_camBaseLookHeight;
				 
	public float m_defaultFOV         = 54.4f;
	public float m_FOVSpeed           = 0.28f; 
	/// <summary>
	/// Degrees of field of view added at full speed, once speed is at or above m_FOVThreshhold.
	/// </summary>
	public float m_CarspeedFOVMul     = 80f;
	public float m_FOVThreshhold      = 0.18f;

	/// <summary>
	/// Physics steps after a drag during which letting go of the button does not reset the orbit
	/// right away.
	/// </summary>
	int    drag_lifted_countdown = -1;
	Vector3 lastRelativeVector    = Vector3.zero;

	
	/// <summary>
	/// Captures the base heights before any updateDistances call adds the extra height;
	/// _thisRigidBody from Awake must already exist.
	/// </summary>
	void Start () {  
		startPos          = _thisRigidBody.position;
		startAngle        = _thisRigidBody.rotation.eulerAngles;
		self              = this;
		stuckInWater      = false;
		m_camBaseChaseHeight = m_camChaseHeight;
		m_camBaseLookHeight  = m_camLookheight;
	}
	
	/// <summary>
	/// With preventOverwrite set, a shake that is still running is left alone; otherwise the new
	/// one restarts the wave and replaces the end time and strength.
	/// </summary>
	public static void shake(float inShakeTime = 0.24f, float inShakeMultiplier = 1f, bool preventOverwrite = false){
		bool doShake = true;
		if(preventOverwrite && Time.time < _shakeEndTime){
			doShake = false;
		}
		if(doShake){
			_shakeEndTime     = Time.time + inShakeTime;
			_shakeAccumulator = 0f;
			_shakeMultiplier  = inShakeMultiplier;
			_shakeMustReset = true;
		}
	}
	
	/// <summary>
	/// While this is false, veins does nothing.
	/// </summary>
	static bool useVeins = false;
	public static void veins(float inVal){
		if(self != null && useVeins){
			self.veinObj.gameObject.SetActive(true);
			self.veinVal += inVal;
		}
	}
	
	void LateUpdate(){
	
		// While tracking is paused during a countdown, the camera drifts left at 0.4 units per
		// second.
		if(!trackingSwitch && switchCounter > -1f){
			transform.position += _thisTransform.right * .4f *  -Time.deltaTime;
		}else{
		
		}
		checkForNewTarget ();
		
		// During a mission intro the counter keeps falling, but the switches come back only once
		// the intro has ended.
		if(switchCounter > -1f || StateManager.doingMissionIntro){
			switchCounter -= Time.deltaTime;
			if(switchCounter <= -1f && !StateManager.doingMissionIntro){
				switchCounter = -1f;
				chaseSwitch = true;
				// The HUD is shown again only if tracking was off and no menu, intro or evaluation
				// is active.
				if(!trackingSwitch && !MooManager.activeMenus && !Moo_MissionStart.doingIntro && !Moo_Eval.doingEval){
					Screen_Manager.Instance.ShowHud(false, true);
				}
				trackingSwitch = true;
			}
		}
		
		// The fixed pose is written before the FOV code below, which replaces the default FOV
		// whenever a player vehicle exists.
		if(doFixedCam && fixedCamPosTarget != null){
			_thisTransform.position = fixedCamPosTarget.transform.position;
			_thisTransform.rotation = fixedCamPosTarget.transform.rotation;
			camera.fieldOfView = m_defaultFOV;
		}

		if(Motorcycle_Controller.playerCar != null){
			float extraFOV = 0f;		
			// For example, speedPercentClamped 0.5 with the defaults aims at 54.4 + 40 = 94.4
			// degrees; below 0.18 nothing extra is added.
			if(GameManager.playerInGame && Motorcycle_Controller.playerCar.speedPercentClamped >= m_FOVThreshhold){
				extraFOV = Mathf.Abs(Motorcycle_Controller.playerCar.speedPercentClamped)*m_CarspeedFOVMul;
			}
			float origFOV = camera.fieldOfView;
			float newFOV  = m_defaultFOV+extraFOV;
			// Each frame moves toward the target by m_FOVSpeed times the step time of the gap, and
			// the result is then kept between 50 and 144 degrees.
			origFOV += (newFOV - camera.fieldOfView)*Time.fixedDeltaTime * m_FOVSpeed;
			camera.fieldOfView = Mathf.Clamp(origFOV, 50, 144);
		}else{
			camera.fieldOfView = m_defaultFOV;
		}

	}
	
	/// <summary>
	/// Returns distance unchanged. Its real work is setting the orbit target to 180 while the
	/// vehicle reverses, then setting it back to 0 once, on the first call after reversing stops.
	/// </summary>
	private float overrideChaseDistance(){

		if(GameManager.playerInGame){
			if(Motorcycle_Controller.playerCar.isReversing){
				orbitOffsetTarg = 180;
				
				returnCameraAfterReversing = true;
			}else
			if(returnCameraAfterReversing){
				returnCameraAfterReversing = false;
				orbitOffsetTarg = 0;
			}
		}
		return distance;
	}
	
	/// <summary>
	/// Order matters: the chase moves the position first, tracking then aims from that position,
	/// and the new-target snap runs last so it overrides both.
	/// </summary>
	void FixedUpdate(){
		if(Motorcycle_Controller.playerCar == null){ return; }
		if(target == null){ return; }
		
		if(isFollowing()){
			// No chase while the vehicle is in a hoop; tracking still runs.
			if(!Motorcycle_Controller.playerCar._in_hoop){
				doChase();
			}
		}
		
		if(isTracking()){
			if(allowOrbit){
				checkOrbit();
			}
			doTracking();
		}
		
		if(newTargetFlag){
			updateDistances();
			// For example, distance 6 puts the camera 14.4 units behind the target, then
			// m_camChaseHeight above it.
			transform.position = target.transform.position - target.transform.forward * distance * 2.4f;
			transform.position += Vector3.up*m_camChaseHeight;
			transform.LookAt(target);
		}
		newTargetFlag = false;
		
		if(portalUpdate){
			portalUpdate = false;
		}
		// When a shake has ended, the vein overlay is hidden as well.
		if(_shakeMustReset && Time.time >= _shakeEndTime){
			_shakeMustReset = false;
			veinObj.gameObject.SetActive(false);
		}
	}

	float orbitOffsetTarg = 0f;
	
	public static Rigidbody rigidBodyOverride = null;
	
	/// <summary>
	/// Horizontal drags inside the screen area checked below turn the orbit target by half a degree
	/// per pixel, against the drag; a drag of 20 pixels to the right gives -10 degrees, and moves
	/// of 4 pixels or less per step are ignored. A release right after a press with no counted drag
	/// resets the target at once; after a drag, the auto-reset returns it to 0 after about 26 steps
	/// with the button up.
	/// </summary>
	public void checkOrbit(){
		mouseDown = Input.GetMouseButton(0);	
		if(Input.mousePosition.y < Screen.height * .5f || Input.mousePosition.y > Screen.height * 65){
			mouseDown = false;
		}
		if(!mouseDown && drag_lifted_countdown > -1){
			drag_lifted_countdown--;
		}
		if(!mouseDown && lastMouseDown && drag_lifted_countdown == -1){
			orbitOffsetTarg = 0f;
		}
		if(orbitOffsetTarg != 0f && orbitAutoResetCountdown > -1 && !mouseDown){
			orbitAutoResetCountdown--;
			if(orbitAutoResetCountdown == -1){
				orbitOffsetTarg = 0f;
			}
		}
		if(mouseDown && lastMouseDown){
			float diff = Input.mousePosition.x -lastX;
			if(Mathf.Abs(diff) > 4f){
				orbitOffsetTarg += diff * -.5f;
				orbitAutoResetCountdown = 25;
				drag_lifted_countdown  = 4;
			}
		}
		if(mouseDown){
			lastX = Input.mousePosition.x;
		}
	
		// Each step closes 8 times the step time of the gap, which is 16 percent at a 0.02 s step.
		orbitOffset += (orbitOffsetTarg - orbitOffset)*Time.fixedDeltaTime * 8f;
		
		 lastMouseDown = mouseDown;
	}	
	
	public static bool stuckInWater = false;
	
	/// <summary>
	/// Aims the camera from its own rigidbody position at a point m_camLookheight above the
	/// target's rigidbody. Roll carries the shake and the 180-degree flip used when the vehicle is
	/// upside down under _in_gravity.
	/// </summary>
	public void doTracking(bool instant = false){
		Vector3 camPosition = transform.rigidbody.position;
		Vector3 followVector  = target.rigidbody.position + Vector3.up * m_camLookheight;
		Vector3 relativeVector = camPosition - followVector;
		
		float rotator = Mathf.Atan2(relativeVector.z, relativeVector.x) * Mathf.Rad2Deg * -1 - 90;
		float pitchator = Mathf.Atan2(relativeVector.y, relativeVector.magnitude)*180.0f/Mathf.PI;
		
		if(Motorcycle_Controller.playerCar != null && Motorcycle_Controller.playerCar._in_gravity &&
		   Motorcycle_Controller.playerCar._thisTransform.up.y < -.1f){
		 	upsidedowntarg = 180;
		}else{
			upsidedowntarg = 0;
		}
		
		// Keeps the yaw within 180 degrees of the previous value so easing turns the short way;
		// for example, a previous 170 and a new -175 becomes 185.
		if(rotator - lerpYaw > 180f){
			rotator -= 360f;
		} 
		if(rotator - lerpYaw < -180f){
			rotator += 360f;
		}
		lerpYaw   += (rotator   - lerpYaw)  *m_TrackingLerpFactor;
		lerpPitch += (pitchator - lerpPitch)*m_TrackingLerpFactor;
		// The upside-down roll eases at a tenth of the tracking factor, so the flip turns over
		// gradually.
		upsidedownval += (upsidedowntarg - upsidedownval)*m_TrackingLerpFactor *.1f;
		lerpYaw = rotator;
		if(veinSprite != null && veinObj != null){
			veinVal += (veinTarg - veinVal)*.2f;
			veinSprite.alpha = Mathf.Clamp(veinVal, 0f, .1442f);
			if(veinVal < .01f){
				veinObj.gameObject.SetActive(false);
			}
		}
		
		float shake = 0f;
		if(Time.time < _shakeEndTime){
			_shakeAccumulator += Time.deltaTime;
			// Roll swings at 20 radians per second of shake time, scaled by the shake multiplier.
			shake = Mathf.Sin(_shakeAccumulator*20) * _shakeMultiplier;
		}else if(_shakeMustReset){
			_shakeMustReset = false;
		}
		shake += upsidedownval;
		
		// A portal update uses the raw angles with no easing.
		if(portalUpdate){
			_thisRigidBody.MoveRotation(Quaternion.Euler(new Vector3(pitchator, rotator, shake)));
		}else{
			_thisRigidBody.MoveRotation(Quaternion.Euler(new Vector3(lerpPitch, lerpYaw, shake)));
		}
		if(instant){
			transform.LookAt(target);
		}
	}
	
	/// <summary>
	/// Wraps into the range above -180 and up to 180; for example, 370 becomes 10 and 200 becomes
	/// -160.
	/// </summary>
	public static float fixAngle(float inAngle){
		while(inAngle > 360f){
			inAngle -= 360f;
		}
		while(inAngle < 0f){
			inAngle += 360f;
		}
		if(inAngle > 180f){
			inAngle -= 360f;
		}
		return inAngle;
	}
	
	bool   mouseDown       = false;
	bool   lastMouseDown   = false;
	float  lastX           = 0f;
	
	float  upsidedowntarg  = 0f;
	float  upsidedownval   = 0f;
	
	bool   returnCameraAfterReversing = false;
	
	/// <summary>
	/// Works out an offset from the vehicle, or from rigidBodyOverride, and eases the camera's
	/// rigidbody toward it. By default the direction is opposite the velocity; when speed is below
	/// 0.1 the vehicle's backward direction is used instead.
	/// </summary>
	public void doChase(bool instant = false){
		if(Motorcycle_Controller.playerCar != null && Motorcycle_Controller.playerCar.body != null){

			float outDistance = overrideChaseDistance();
		
			Rigidbody zRigid = Motorcycle_Controller.playerCar.body;
			if(rigidBodyOverride != null){
				zRigid = rigidBodyOverride;
			}
			
			Vector3 outVect     = zRigid.velocity * -1f;
			if(outVect.magnitude < .1f){
				outVect = zRigid.transform.forward * -1f;
			}
			
			bool upsideDown   = false;
			bool groundedMode = false;
			bool groundedModeVertical = false;
			float forwardX = zRigid.transform.forward.x;
			float forwardY = zRigid.transform.forward.y;
			// True when grounded with more than half of the forward vector vertical and the
			// vertical part larger than the x part, meaning the vehicle is climbing or dropping
			// steeply.
			bool forwardsMode = Motorcycle_Controller.playerCar.isGrounded && 
								Mathf.Abs(forwardY) > .5f &&
								Mathf.Abs(forwardY+forwardY) > Mathf.Abs(forwardX)+Mathf.Abs(forwardY);
								
			bool forwardsModeUpsideDown 
						      = Motorcycle_Controller.playerCar._in_gravity && Motorcycle_Controller.playerCar._thisTransform.up.y < -.1f;

			// Branch priority: upside down under gravity, then steep on the ground, then
			// reversing, then a plain chase flattened to horizontal; the first two also reset the
			// orbit.
			if(forwardsModeUpsideDown && !returnCameraAfterReversing){
				upsideDown       = true; 
				outVect          = zRigid.transform.up * 2f + zRigid.transform.forward * -1f;
				orbitOffsetTarg  = 0f;
				returnCameraAfterReversing = false;
			}else
			if(forwardsMode && !returnCameraAfterReversing){
				// Above 0.94 vertical the camera sits along the vehicle's own up and back
				// diagonal; otherwise it sits mostly behind with a slight lift.
				if(Mathf.Abs(forwardY) > .94f){
					groundedModeVertical = true;         
					outVect              = zRigid.transform.up + zRigid.transform.forward * -1f;
				}else{
					groundedMode = true;
					outVect = zRigid.transform.up * .2f + zRigid.transform.forward * -.8f;
				}
				outVect.Normalize();
				
				orbitOffsetTarg  = 0f;
				returnCameraAfterReversing = false;
			}else
			if(returnCameraAfterReversing){
				outVect.Scale(new Vector3(1,1,1));
				outVect.Normalize();
				
			}else{
				outVect.Scale(new Vector3(1,0,1));
				outVect.Normalize();
			}
			
			outVect = Quaternion.AngleAxis(orbitOffset, zRigid.transform.up) * outVect;
			
			// Each mode scales by its own multiple of the chase distance; the upside-down case
			// takes the chase height away instead of adding it.
			if(upsideDown){
				outVect  *= outDistance * 1f;
				outVect -=  Vector3.up * m_camChaseHeight * 1f;
			}else if(groundedMode){
				outVect  *= outDistance*2f;
			}else if(groundedModeVertical){
				outVect  *= outDistance *3f;
			}else if(returnCameraAfterReversing){
				outVect  *= -outDistance*1.4f;
				outVect  +=  Vector3.up * m_camChaseHeight;
			}else{
				outVect  *= outDistance;
				outVect  +=  Vector3.up * m_camChaseHeight;
			}
			// Blends from last step's offset so mode changes glide; at the default 2.8 and a 0.02
			// s step, 5.6 percent of the change is applied per step.
			outVect = Vector3.Lerp(
							lastRelativeVector,
							outVect,
							m_vectorLerp*Time.fixedDeltaTime
							);
			lastRelativeVector = outVect;
			Vector3 trackVect = zRigid.position + outVect;
			
			float cheeseFactor = 1f;
			if(Motorcycle_Controller.playerCar != null){
				cheeseFactor += m_cheeseFactor * Mathf.Abs(Motorcycle_Controller.playerCar.speedPercentClampedAbs);
			}


			if(instant || portalUpdate){
				_thisRigidBody.MovePosition(zRigid.position + outVect);
			}else{
				// Moves cheeseFactor times the step time of the gap; for example, speed 0.5 gives
				// cheeseFactor 21, which closes 42 percent at a 0.02 s step.
				Vector3 newPos = ( trackVect - _thisRigidBody.position ) * cheeseFactor * Time.fixedDeltaTime;
				newPos += _thisRigidBody.position;
				// While stuck in water, the camera may rise but not sink.
				if(stuckInWater){
					if(newPos.y<_thisRigidBody.position.y){
						newPos.y = _thisRigidBody.position.y;
					}
				}
				_thisRigidBody.MovePosition(newPos);
			}
		}
	}

}
