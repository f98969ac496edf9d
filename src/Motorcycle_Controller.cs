/*
 * Unity component that sits on a car or bike next to its CarMain or BikeControl and turns
 * wheel-contact flags, body velocity and tagged trigger volumes into driving state. The wheel
 * flags are public fields that this code only reads; from them and the rigidbody it derives
 * grounded state, speed fractions and pitch and roll angles. Start caches components and, for the
 * non-AI car outside the garage, registers it as the static playerCar and moves it to the spawn
 * point. Update runs the boost timer, off-ground time and minimap marker. FixedUpdate publishes
 * climb multipliers, runs air correction and, when canFly is set, the flight model, while trigger
 * callbacks change counters and velocity.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Motorcycle_Controller : MonoBehaviour
{

	/// <summary>
	/// Shared by every instance, so whichever controller ran FixedUpdate last sets them; each value
	/// lies between climbEffect and 1.
	/// </summary>
	public static float pitchVal = 1;
	public static float rollVal = 1;

	/// <summary>
	/// Both are looked up in Start, so nativeRestore and disableAI do nothing before Start has run.
	/// </summary>
	private BikeControl bc;
	private CarMain cc;

	/// <summary>
	/// Resets whichever drive components are present; a vehicle that has both gets both reset.
	/// </summary>
	public void nativeRestore()
	{
		if (cc)
		{
			cc.resetVehicle(false);
		}
		if (bc)
		{
			bc.Reload();
		}
	}
	
	public Competitor competitor;
	
	public bool isConvertible;
	
	public bool isAI;
	
	public bool isBike;

	public bool isInTeam = false;
	public bool isPlayerTeam = false;

	/// <summary>
	/// Reads the global selected-vehicle index, not this instance, so every controller returns the
	/// same answer; for example selectedVehicle 3 gives false everywhere.
	/// </summary>
	public bool isGoodTeam
	{
			get
			{
					return GameManager.selectedVehicle % 2 == 0;
			}
	}

	public TeamArrow teamArrow;
	public TeamArrow otherTeamArrow;
	
	[HideInInspector]
	public List<MonitorJoint> breakableParts = new List<MonitorJoint>();
	
	/// <summary>
	/// Duplicate registrations are ignored, so each joint is restored at most once per
	/// restoreBreakables call.
	/// </summary>
	public void registerBreakable(MonitorJoint inJoint)
		{
		if (!breakableParts.Contains(inJoint))
			breakableParts.Add(inJoint);
		}
		
	public void restoreBreakables()
		{
		for (int i = breakableParts.Count-1; i >= 0; i--)
			breakableParts[i].restoreIfBroken();
		}
	
	public void disableAI()
		{
		if (cc != null)
			cc.enabled = false;
		if (bc != null)
			bc.enabled = false;
		}
	
	/// <summary>
	/// The setter copies the value into test_bearer, but the getter reads only _isBearer, so
	/// writing test_bearer directly does not change isBearer.
	/// </summary>
	public bool isBearer
	{
			get
			{
					return _isBearer;
			}
			set
			{
					test_bearer = value;
					_isBearer = value;
			}
	}
	
	public bool canFly = false;
	
	public static Motorcycle_Controller _playerCar;
	public static Motorcycle_Controller playerCar
		{
		get
			{
			return _playerCar;
			}
		set
			{
			_playerCar = value;
			}
		}
	
	public bool test_bearer = false;
	private bool _isBearer = false;
	
	public bool wheelFLdown;
	public bool wheelFRdown;
	public bool wheelRLdown;
	public bool wheelRRdown;
	public float tGravityValue = 6000f;
	private bool _must_return_camera_after_tunnel = false;
	private bool _must_return_camera_after_gravity = false;

	public Rigidbody body;		
	
	/// <summary>
	/// Grows in Update while no wheel flag is set and returns to zero on any contact; FixedUpdate
	/// starts air correction once it passes 0.1 seconds.
	/// </summary>
	public float timeOffGround = 0;
	public Transform _thisTransform;
	[HideInInspector]
        public bool m_finishedRace;
	
	private CarMain _myMain;

	/// <summary>
	/// Components must be cached before setInitialArrowConditions runs, and the player car is
	/// placed on its spawn point before the start position is recorded.
	/// </summary>
	void Start()
		{
		body = rigidbody;
		
		_boostTime = 0;
		_thisTransform = transform;
		_myMain=GetComponent<CarMain>();
		if(isAI == false && !GameManager.playerInGarage)
			{
			playerCar = this;
			CollectyCoin.cacheDirty = true;
			getSeats(_thisTransform);	
			}
	
		bc = GetComponent<BikeControl>();
		cc = GetComponent<CarMain>();

		setInitialArrowConditions();

		if(isAI == false && !GameManager.playerInGarage)
			{
			// The scene must contain an object with the chosen name, or the next line fails
			// because Find returns null.
			GameObject playerStart = GameObject.Find(Screen_Manager.currentlyStunt?"start_stunt":"start_drift");
			this.transform.rotation = playerStart.transform.rotation;
            this.transform.position = playerStart.transform.position;
			}	
		// Recorded after the teleport, so for the player car this is the spawn point rather than
		// its placement in the scene.
		_startPosition = _thisTransform.position;
		_startPosition = _thisTransform.position;
		}
	
	private Vector3 _startPosition=Vector3.zero;
	
	public Vector3 startPosition
		{
			get 
			{
                Debug.Log("returning position " + gameObject);
				return _startPosition;
			}
		}
	
	[HideInInspector]
	public List<Transform> seats = new List<Transform>();
	
	/// <summary>
	/// Depth-first search over all descendants; a name containing "seat" in any case, such as
	/// "DriverSeat_L", matches, and the children of a matched seat are still searched.
	/// </summary>
	private void getSeats(Transform inTransform)
		{
		foreach(Transform t in inTransform)
			{
			if(t.name.ToLowerInvariant().IndexOf("seat")>-1)
				{
				seats.Add(t);
				}
			getSeats(t);
			}
		}
	
	/// <summary>
	/// -1 means no marker; Update tracks the marker only while the id is set.
	/// </summary>
	public int myMarkerId = -1;
	
	/// <summary>
	/// In chase mode the isFriendly argument is ignored and only the first AI car gets the friendly
	/// sprite; the marker shows the same sprite on and off screen.
	/// </summary>
	public void addMarker(bool isFriendly = true)
	{
        MinimapManager.MarkerType whichMarker = MinimapManager.MarkerType.ng_tex_4star_fourstar;

		MinimapManager.MarkerSprites whichTexture;
		if (MissionManager.currentMission != null && MissionManager.currentMission.chaseMode)
		whichTexture = this == MissionManager.currentMission.getFirstAICar() ? MinimapManager.MarkerSprites.AI_friendly : MinimapManager.MarkerSprites.AI_enemy;
		else
		whichTexture = isFriendly ? MinimapManager.MarkerSprites.AI_friendly : MinimapManager.MarkerSprites.AI_enemy;
		
		myMarkerId = MinimapManager.Instance.CreateMarker(whichMarker, transform.position);
		MinimapManager.Instance.SetMarkerAlwaysVisible(whichMarker, myMarkerId, true);
		MinimapManager.Instance.SetMarkerRotateAway(whichMarker, myMarkerId, false);
		MinimapManager.Instance.SetMarkerRotateAwayOffScreen(whichMarker, myMarkerId, false);
		MinimapManager.Instance.SetMarkerSprite(whichMarker, myMarkerId, whichTexture);
		MinimapManager.Instance.SetMarkerOffScreenSprite(whichMarker, myMarkerId, whichTexture);
	}
	
	/// <summary>
	/// In chase mode both arrows must be assigned: the first AI car shows teamArrow, the second
	/// shows otherTeamArrow, a car that is both shows both, and the player car hides both.
	/// Otherwise an AI car shows the arrow of its team and a non-AI car hides both.
	/// </summary>
	public void setInitialArrowConditions()
		{			
		isBearer = false;
		// chase mode - two cars always use team arrows, decide which is 'player' and which is the other first AI car,
                if(MissionManager.currentMission != null && MissionManager.currentMission.chaseMode)
                    {
			if (teamArrow != null && otherTeamArrow != null)
			{
				if (isAI)
				{
					if (MissionManager.currentMission.getFirstAICar() == this)
					{
						teamArrow.gameObject.SetActive(true);
					}else
					{
						teamArrow.gameObject.SetActive(false);
					}
				
					if(MissionManager.currentMission.getSecondAICar() == this)
					{
						otherTeamArrow.gameObject.SetActive(true);
					}else
					{
						otherTeamArrow.gameObject.SetActive(false);
					}
					} else
					{
					otherTeamArrow.gameObject.SetActive(false);
					teamArrow.gameObject.SetActive(false);
					}
					
				}
                    } else
                    {
                        // non chase mode	
				if (otherTeamArrow != null)
				{
					if (!isPlayerTeam && isAI)
					{
						otherTeamArrow.gameObject.SetActive(true);
					} else
					{
						otherTeamArrow.gameObject.SetActive(false);
					}
				}	
				
				if(teamArrow != null)
				{
					teamArrow.gameObject.SetActive(false);
					if (isPlayerTeam && isAI)
					{
						teamArrow.gameObject.SetActive(true);
					} else {
						teamArrow.gameObject.SetActive(false);
					}
				}
                    }
		}
	
	/// <summary>
	/// Passing instant runs the camera's target check now instead of leaving it to the flag set
	/// just before.
	/// </summary>
	public void sendToCamera(bool instant = false)
		{
		if(GetComponent<BikeControl>() != null)
			GetComponent<BikeControl>().sendToCamera();
		if(GetComponent<CarMain>() != null)
			GetComponent<CarMain>().sendToCamera();
		CamSmoothFollow.setNewTargetFlag();
		
		// only called for instant teleports (2nd AI chase catchups)
		if(instant == true && CamSmoothFollow.self != null)
			CamSmoothFollow.self.checkForNewTarget();
			
		
		}
	/// <summary>
	/// For two seconds FixedUpdate drops climbEffect to zero, so pitchVal and rollVal can fall all
	/// the way to 0 at steep angles.
	/// </summary>
	public void hitMine()
		{
		noControlTime = 2.0f;
		}
		
	float noControlTime = 0;
		
	// ---------------------------- AIR CORRECTION ------------------------------
	public float airCorrectTimer = -1;
	public float xmAirCorrectZThresh = 2;
	public float xmAirCorrectZForce = 20f;
	public float xmairCorrectCoeff = 1000;
	public float xmairCorrectXThresh = 6;
	public float xmAirCorrectXForce = 0.04f;
	public float flyTriggerForceHorz = 10f;
	public float flyTriggerForceVert = 10f;
	// --------------------------------------------------------------------------
	
	void Update()
	{
		// Only AI vehicles that carry a CarMain run this check.
		if(isAI == true && _myMain != null)
		_myMain.checkYVal();
		
		_boostTime -= Time.deltaTime;
		// The timer is floored at zero through the property, so it never stays negative after
		// Update.
		if (_boostTime <= 0) boostTime = 0;

		if (isGrounded == false) timeOffGround += Time.deltaTime;
		else timeOffGround = 0f;
		
		// Put this here, because we need it to happen for both players, and the each player can have different update sizes.
		if(myMarkerId != -1 && MinimapManager.Instance != null)
		{
			bool update_map = true;
			if(Moo_Eval.doingEval == true)
			update_map = false;
				
			// A destroyed car hides its marker by scaling it to zero and forgets the id, so later
			// frames skip it; the marker itself stays.
			if(myMarkerId > -1 && carHealth < 0)
				{
				Debug.Log("removing my marker");
				MinimapManager.Instance.SetMarkerScale(MinimapManager.MarkerType.ng_tex_4star_fourstar, myMarkerId, Vector3.zero);
				myMarkerId = -1;
				}
			
			// Moo_Eval.doingEval pauses position updates but not the removal above.
			if(update_map && myMarkerId > -1 && MinimapManager.Instance.MarkerIsValid(MinimapManager.MarkerType.ng_tex_4star_fourstar, myMarkerId))
				{
				MinimapManager.Instance.SetMarkerLocation(MinimapManager.MarkerType.ng_tex_4star_fourstar, myMarkerId, _thisTransform.position);
				// Only markers of cars other than the player car turn with their yaw.
				if(this != playerCar)
					MinimapManager.Instance.SetMarkerRotation(MinimapManager.MarkerType.ng_tex_4star_fourstar, myMarkerId, _thisTransform.localEulerAngles.y);
				}
			}
	}

	public float input_horz = 0f;
	public float input_vert = 0f;
	public float input_handbrake = 0f;

	public float currentPitchPercent;
	public float pitchTargetAngle;
	public float currentPitchAngle;
	public float rollTargetAngle;
	public float currentRollAngle;
	public float engineTargetValue;
	public float engineTargetPercent;
	public float antigravTarg;
	public float currentForwardSpeed;


	/// <summary>
	/// The lift fraction ramps from 0 to 1 as twoSpeedClamped crosses this band; with 0.14 and
	/// 0.18, a value of 0.16 gives 0.5.
	/// </summary>
	public float liftThreshStart = 0.14f;
	public float liftThreshEnd = 0.18f;
	public float pitchMaxAngle = 14f;
	public float rollMaxAngle = 12f;
	public float antigravMultiplier = 6.4f;
	public float maxForwardReferenceSpeed = 6f;
	public float forwardFlyForce = 1000f;
	public float linearDampingValue = 0.04f;
	public float rotationalDampingValue = 0.07f;
	public float externalPitchSpeed = 0.28f;
	public float externalYawSpeed = -0.044f;
	public float externalRollSpeed = 0.18f;

	/// <summary>
	/// Runs from FixedUpdate when canFly is set. Input is gathered from the axes, then touch flags
	/// and tilt override it. A lift fraction derived from speed scales the engine push, damping,
	/// steering toward target angles and an upward anti-gravity acceleration.
	/// </summary>
	public void processFlight()
	{
		input_horz = 0f;
		input_vert = 0f;
		input_handbrake = 0f;

		// Both axes are inverted so left and back are positive, matching the touch flags below,
		// where left and backward give 1.
		input_horz = Mathf.Clamp(Input.GetAxisRaw("Horizontal"),-1f,1f) * -1;
		input_vert = Mathf.Clamp(Input.GetAxis("Vertical"),-1f,1f) * -1;
		input_handbrake = Mathf.Clamp(Input.GetAxis("Jump"),0f,1f);
		
		if(cc) 
		{
			// mimic keyboard control from touch GUI (the stuff not using xml_input yet)
			if(cc.isLeftDown) input_horz = 1f;
			if(cc.isRightDown) input_horz = -1f;
			if(cc.isBackwardDown) input_vert = 1f;
			if(cc.isForwardDown) input_vert = -1f;
			if(cc.isHandbrakedown) input_handbrake = 1f;
		}
		
		
		// BikeControl flags are read after CarMain flags, so they win when both are present.
		if(bc)
		{
			if(bc.isLeftDown) input_horz = 1f;
			if(bc.isRightDown) input_horz = -1f;
			if(bc.isBackwardDown) input_vert = 1f;
			if(bc.isForwardDown) input_vert = -1f;
			if(bc.isHandbrakedown) input_handbrake= 1f;
		}
		
		// With both limits at zero any tilt replaces the key and touch input with the negated
		// tilt, for example xPos 0.3 gives input_horz -0.3.
		if (CarMain.accelerometerControls && TiltQuat.self != null)
		{
			float xmin = 0;
			float xmax = 0;
	
			if (TiltQuat.self.xPos < -xmax)
			{
				input_horz = 0f + (Mathf.Abs(TiltQuat.self.xPos));
			}
	
			if (TiltQuat.self.xPos > xmin)
			{
				input_horz = 0 - (Mathf.Abs(TiltQuat.self.xPos));
			}
		}
		
		bool isInAir = !isAllGrounded;
		float liftThreshDist = liftThreshEnd - liftThreshStart;
		currentPitchPercent = Mathf.Clamp01((twoSpeedClamped - liftThreshStart) / liftThreshDist);
		float speedPercentUsed = currentPitchPercent;
		float boostMultiplier = 1f;
		float yawPercent = speedPercentUsed * 1.5f * boostMultiplier;
		float rollPercent = speedPercentUsed * 0.5f * boostMultiplier;
		float pitchPercent = speedPercentUsed * 0.5f * boostMultiplier;
		float yawSpeedUsed = externalYawSpeed * yawPercent;
		float rollSpeedUsed = externalRollSpeed * rollPercent;
		float pitchSpeedUsed = externalPitchSpeed * pitchPercent;
		// Lift fraction minus 0.8 times the handbrake minus 0.4 times the pitch fraction, floored
		// at 0; lift 1, no handbrake and 7 degrees of pitch with pitchMaxAngle 14 give 1 - 0.2 =
		// 0.8.
		engineTargetValue = currentPitchPercent;
		
		engineTargetValue -= input_handbrake*0.8f;
		engineTargetValue -= Mathf.Abs(getPitchDegrees() / pitchMaxAngle) * 0.4f;
		
		if(engineTargetValue < 0) engineTargetValue = 0;
		
			// Each branch moves engineTargetPercent by a share of the gap set by its divisor; a
			// gap of 0.5 over 400 moves it 0.00125 per step.
			if(engineTargetValue < 0f && engineTargetPercent > 0f)
				{
				engineTargetPercent += (engineTargetValue-engineTargetPercent)/120f;
				}
			else if(engineTargetValue != 0)
				{
				if(isInAir)
					{
					if(engineTargetPercent > 0.2f)
						{
						// in air, engine percent high, ease slowly
						engineTargetPercent += (engineTargetValue-engineTargetPercent)/400f;
						}
					else
						{
						// in air, engine percent low, ease faster
						engineTargetPercent += (engineTargetValue-engineTargetPercent)/200f;
						}
					}
				else
					{
					// not in air
					engineTargetPercent += (engineTargetValue-engineTargetPercent)/400f;
					}
				}
			else
				{
                    if(engineTargetPercent > 0.55f)
                    {
                        // snap back to zero if moving the wrong way
                        if(engineTargetValue < engineTargetPercent)
                            {
                            engineTargetPercent += (engineTargetValue-engineTargetPercent)/200f;
                            }
                        else
                            {
                            engineTargetPercent += (engineTargetValue-engineTargetPercent)/400f;
                            }
                    } else if(engineTargetPercent > 0.1f)
                        {
                        engineTargetPercent += (engineTargetValue-engineTargetPercent)/144f;
                        
                        } else
                        {
                        engineTargetPercent += (engineTargetValue-engineTargetPercent)/10f;
                        }
				}
		float vert_ctrl = 1;
		if(input_vert > 0)
			{
            vert_ctrl = 0.1f;
			}
		
		// With any wheel down, forward input passes the value through and backward input reverses
		// it at a tenth; a value of 0.8 gives 0.8 forward and -0.08 back. Fully airborne it equals
		// engineTargetValue.
		if (!isAllUnGrounded)
			engineTargetPercent = engineTargetValue * -input_vert * vert_ctrl;
		else
			engineTargetPercent = engineTargetValue;
		
			
		// Apply engine force
		Vector3 engineAppliedForce = body.transform.forward * Time.fixedDeltaTime * forwardFlyForce * engineTargetPercent * body.mass;
		body.AddForce(engineAppliedForce);
		// Apply linear damping, comes in based on pitch level
		float linearDampAmount = linearDampingValue * currentPitchPercent;
		// At full lift with 0.04 the body loses 4 percent of its speed every physics step.
		body.velocity *= (1f - Mathf.Clamp01(linearDampAmount));
		// Apply angular damping, comes in based on pitch level
		float rotDampAmount = rotationalDampingValue * currentPitchPercent;
		body.angularVelocity *= (1f - Mathf.Clamp01(rotDampAmount));
		// Deal with pitch
		currentPitchAngle = getPitchDegrees();
		// Spin is added in proportion to the remaining angle gap; a target of 14 with 7 current
		// adds half of pitchSpeedUsed about the right axis.
		pitchTargetAngle = pitchMaxAngle * input_vert * currentPitchPercent;
		float pitchAngleDiff = (pitchTargetAngle - currentPitchAngle);
		float pitchSpeedPercent = pitchAngleDiff / pitchMaxAngle;
		body.angularVelocity += Quaternion.identity * (body.transform.right * pitchSpeedUsed * pitchSpeedPercent);
		// Deal with roll
		currentRollAngle = getRollDegrees();
		// Same scheme as pitch, about the forward axis, using horizontal input.
		rollTargetAngle = rollMaxAngle * input_horz * currentPitchPercent;
		float rollAngleDiff = (rollTargetAngle - currentRollAngle);
		float rollSpeedPercent = rollAngleDiff / rollMaxAngle;
		body.angularVelocity += Quaternion.identity * (body.transform.forward * rollSpeedUsed * rollSpeedPercent);
		// Deal with yaw, at low speed values
		if(Mathf.Abs(input_horz) > 0.1f && isAllUnGrounded)
			{
			body.angularVelocity += Quaternion.identity * (body.transform.right * (-pitchSpeedUsed*0.1f) * input_horz);
			body.angularVelocity += Quaternion.identity * (body.transform.up * yawSpeedUsed * input_horz);
			}
		
		// Apply antigrav
		float antigravStrength = currentPitchPercent * 9.8f * speedPercentClamped * antigravMultiplier;
		if(antigravStrength > 9.8f) antigravStrength = 9.8f;
		body.AddForce(Vector3.up * antigravStrength,ForceMode.Acceleration);
	}

	/// <summary>
	/// Velocity in the vehicle's own axes: z is along its nose, y along its roof.
	/// </summary>
	public float getForwardSpeed()
	{
		return _thisTransform.InverseTransformDirection(rigidbody.velocity).z;
	}

	public float getVerticalSpeed()
	{
		return _thisTransform.InverseTransformDirection(rigidbody.velocity).y;
	}

	/// <summary>
	/// True only with a wheel down, the roof facing up and backward speed beyond 4 units per
	/// second.
	/// </summary>
	public bool isReversing
	{
		get
		{
			if(isGrounded)
			{
				if(_thisTransform.up.y > 0 && getForwardSpeed() < -4)
				{
					return true;
				}
			}
			return false;
		}
	}
	
	public float speedPercentClampedAbs
		{
		get
			{
			return Mathf.Abs(speedPercentClamped);
			}
		}
			
	/// <summary>
	/// Forward speed over 100, so 50 gives 0.5; values at or beyond plus or minus 100 clamp to plus
	/// or minus 1.
	/// </summary>
	public float speedPercentClamped
		{
		get
			{
			return Mathf.Clamp(getForwardSpeed() / 100f, -1f, 1f);
			}
		}
		
	/// <summary>
	/// Signed despite the name; a vertical speed of -30 gives -0.3.
	/// </summary>
	public float verticalSpeedPercentClampedAbs
		{
		get
			{
			return Mathf.Clamp(getVerticalSpeed()/100f,-1f,1f);
			}
		}
		
	/// <summary>
	/// Fully airborne it sums raw speeds, so any combined speed of 1 or more saturates; with a
	/// wheel down it uses the fractions, so forward 20 and vertical -5 give 0.15.
	/// </summary>
	public float twoSpeedClamped
		{
		get
			{
			if(isAllUnGrounded)
				{
				return Mathf.Clamp01(Mathf.Abs(getForwardSpeed() + getVerticalSpeed()));
				}
			else
				{
				return Mathf.Clamp01(Mathf.Abs(speedPercentClamped + verticalSpeedPercentClampedAbs));
				}
			}
		}

	/// <summary>
	/// Maps the 0 to 360 Euler angle into -180 to 180, for example 350 becomes -10.
	/// </summary>
	public float getRollDegrees()
	{
		float val = rigidbody.transform.localEulerAngles.z;
		while(val < 0) val += 360;
		while(val >= 360) val -= 360;
		if(val > 180) val -= 360;
		return val;
	}
	public float getPitchDegrees()
	{
		float val = rigidbody.transform.localEulerAngles.x;
		while(val < 0) val += 360;
		while(val >= 360) val -= 360;
		if(val > 180) val -= 360;
		return val;
	}

	/// <summary>
	/// Returns 0 when there is no player car or the player is not in game.
	/// </summary>
	public static float getRemainingBoostTime()
	{
			if (playerCar != null && GameManager.playerInGame)
					return playerCar.boostTime;
			else
					return 0;
	}

	public float _boostTime = 0f;
	public float boostTime
	{
		get
		{
			return _boostTime;
		}
		
		set
		{
			_boostTime = value;
		}
	}

	private float _OOBCounter = -1f;
	
	/// <summary>
	/// Runs once; records each WheelCollider under the children, with its original stiffness at the
	/// same index of the two lists.
	/// </summary>
	public void getSuspensions()
		{
		if(!gotSuspensions)
			{
			gotSuspensions = true;
			foreach(Transform t in transform)
				{
				subAdd(t);
				}
			}
		}
		
	private bool gotSuspensions = false;
	
	List<WheelCollider> mywheels = new List<WheelCollider>();
	List<float> originalFrontCurves = new List<float>();
	List<float> originalSideCurves = new List<float>();
	
	private void subAdd(Transform t)
		{
		WheelCollider wheel = t.GetComponent<WheelCollider>();
		if(wheel != null)
			{
			mywheels.Add(wheel);
			
			WheelFrictionCurve fric = wheel.forwardFriction;
			originalFrontCurves.Add(fric.stiffness);
			
			WheelFrictionCurve side = wheel.sidewaysFriction;
			originalSideCurves.Add(side.stiffness);
			}
		
		foreach(Transform tt in t)
			{
			subAdd(tt);
			}
		}
		
	/// <summary>
	/// Scales the recorded stiffness, not the current one, so repeated calls do not compound;
	/// original 1.2 with multiplier 0.5 gives 0.6. Loop stops at the first missing wheel.
	/// </summary>
	private void setSuspensions(float pitchMultiplier, float rollMultiplier)
		{
		if(!gotSuspensions)
			getSuspensions();
		
		for(int i = 0; i < mywheels.Count; i++)
			{
			if(mywheels[i] == null) return;
			
			float fricval = originalFrontCurves[i];
			float targfric = fricval * pitchMultiplier;
			
			// WheelFrictionCurve is a struct, so it is copied, changed and assigned back.
			WheelFrictionCurve fric = mywheels[i].forwardFriction;
			fric.stiffness = targfric;
			mywheels[i].forwardFriction = fric;
			
			
			float sidefricval = originalSideCurves[i];
			float sidetargfric = sidefricval * rollMultiplier;
			
			WheelFrictionCurve side = mywheels[i].sidewaysFriction;
			side.stiffness = sidetargfric;
			mywheels[i].sidewaysFriction = side;
			}
		}
	/// <summary>
	/// Counters so overlapping volumes of the same kind stay active until the last one is left;
	/// exits clamp them at zero.
	/// </summary>
	private int _tunnelCount = 0;
	private int _mudCount = 0;
	private int _hoopCount = 0;
	private int _gravityCount = 0;

	public float m_climbFactor = 0.01f;
	public float m_climbFactorCutoffAngle = 64.0f;
	private int _numOOBTriggers=0;
	public float carHealth=1;
	
	public float _garageCameraDistance = 4f;
	public float _garageCameraHeight = 1f;
	public float _garageCameraTargHeight = 1f;
	public float _garageSliderSpeed = 0.5f;
	public float _garageSliderAccel = 0.5f;
	public float _garageSliderTraction = 0.5f;
	
	public float regularChaseDistance = -1f;
	public float regularChaseHeight = -1f;
	public float regularLookHeight = -1f;
	

	/// <summary>
	/// Runs only while a GameManager exists and the player is in game.
	/// </summary>
	private void FixedUpdate()
		{
		if(GameManager.Instance != null && GameManager.playerInGame == true)
			{
			if(!isBike)
				{
				if(timeOffGround > 0.1f)
					{
					if(MissionManager.currentMission != null || transform.name == "pie")
						{
						if(!canFly)
                        {
                             // Each airborne step nudges the timer up by 0.01 before the countdown
                             // below subtracts Time.fixedDeltaTime.
                             airCorrectTimer += 0.01f;
                        }
						}
					}
				}
			
			
			
			if(airCorrectTimer > -1)
				{
				airCorrectTimer -= Time.fixedDeltaTime;
                // Landing ends correction after this step, though this step's roll correction
                // still runs.
                if(airCorrectTimer <= -1 || isGrounded)
                    {
                    airCorrectTimer = -1;
                    }
				float roll = getRollDegrees();
				if(Mathf.Abs(roll) > xmAirCorrectZThresh)
					{
					float myv = xmAirCorrectZForce * -1f * (roll/xmairCorrectCoeff);
					// Replaces all angular velocity with a spin opposing the roll; roll 30 with
					// force 20 and coefficient 1000 gives -0.6.
					rigidbody.angularVelocity = Quaternion.identity * (rigidbody.transform.forward * myv);
					
					
					}
				}
			
			float climbEffect = m_climbFactor;
			
			if(noControlTime > 0)
				{
				noControlTime -= Time.fixedDeltaTime;
				climbEffect = 0f;
				}
			
			float climbVar = 1f - climbEffect;
			
			// Pitch 32 with cutoff 64 gives 0.5, then with climb factor 0.01 the result is 0.01 +
			// 0.5 * 0.99 = 0.505.
			float pitchClimb = 1f - Mathf.Clamp(Mathf.Abs(getPitchDegrees() / m_climbFactorCutoffAngle), 0, 1);
			pitchClimb = climbEffect + (pitchClimb * climbVar);
		
			float rollClimb = 1f - Mathf.Clamp(Mathf.Abs(getRollDegrees()  / m_climbFactorCutoffAngle), 0, 1);
			rollClimb = climbEffect + (rollClimb * climbVar);
			pitchVal = pitchClimb;
			rollVal = rollClimb;
			
			
			
			
			if(canFly)
				processFlight();
		}
	}

		
	/// <summary>
	/// A bike counts only the two front flags here and in isAllGrounded, while isGrounded always
	/// checks all four.
	/// </summary>
	public bool isAllUnGrounded
		{
		get
			{
			if(isBike == false)
				return !wheelFLdown && !wheelFRdown && !wheelRLdown && !wheelRRdown;
			else
				return !wheelFLdown && !wheelFRdown;
			}
		}
		
	public bool isAllGrounded
		{
			get
			{
			if(isBike == false)
				return wheelFLdown && wheelFRdown && wheelRLdown && wheelRRdown;
			else
				return wheelFLdown && wheelFRdown;
			}
		}

		public bool isGrounded
		{
				get
				{
					return wheelFLdown || wheelFRdown || wheelRLdown || wheelRRdown;
				}
		}


		private bool _in_tunnel
		{
			get
			{
				return _tunnelCount > 0;
			}
		}
		
		public bool _in_mud
			{
				get
				{
					return _mudCount > 0;
				}
			}
			
		public bool _in_hoop
			{
				get
				{
					return _hoopCount > 0;
				}
			}
					
		public bool _in_gravity
			{
				get
				{
					return _gravityCount > 0;
				}
			}

		private void OnTriggerEnter(Collider obj)
		{
			ProcessTriggers(obj);
		}
		
		/// <summary>
		/// A new array on each call, ordered FL, FR, RL, RR.
		/// </summary>
		public bool[] checkWheelsGrounded()
			{
			return new bool[] { wheelFLdown, wheelFRdown, wheelRLdown, wheelRRdown };
			}
		
		/// <summary>
		/// Walks up through the ancestors until a rigidbody is found; null if none has one.
		/// </summary>
		public static Rigidbody getBodyFromParent(Transform t)
			{
			if(t.rigidbody != null)
				return t.rigidbody;
			else if(t.parent != null)
				return getBodyFromParent(t.parent);
			else
				return null;
			}
			
		public static Motorcycle_Controller getMCFromParent(GameObject go)
			{
			return getMCFromParent(go.transform);
			}
			
		/// <summary>
		/// Checks this transform first, then each parent in turn; null at the root.
		/// </summary>
		public static Motorcycle_Controller getMCFromParent(Transform t)
			{
			if(t.GetComponent<Motorcycle_Controller>() != null)
				return t.GetComponent<Motorcycle_Controller>();
			else if(t.parent != null)
				return getMCFromParent(t.parent);
			else
				return null;
			}

		/// <summary>
		/// Each tag is tested on its own, and several trigger tags read a number from the object's
		/// name, which must parse as a float.
		/// </summary>
		private void ProcessTriggers(Collider obj, bool stay=false)
		{
			if (obj.tag == "AirCorrectTrigger")
			{
				airCorrectTimer = 4f;
			}
			
			// the trigger object's name holds the force, so triggers can push at different strengths
            if(obj.tag == "FlyTriggerForward")
            {
                float myForce = float.Parse(obj.name);
                body.AddForce(obj.transform.forward * myForce);
            }
		
			if(obj.tag == "MinVeloTrigger")
			{
				// Keeps the speed but points it along the trigger, trims spin by 1 percent and
				// starts a one-second air correction.
				airCorrectTimer = 1f;
				rigidbody.velocity = rigidbody.velocity.magnitude * obj.transform.forward;
				rigidbody.angularVelocity = rigidbody.angularVelocity * 0.99f;
			}

			if (obj.tag == "NegateVeloTrigger" && !stay)
			{
				// Reverses motion; if slower than the minimum, the speed is raised to it and the
				// vertical part dropped, so speed 3 with minimum 10 ends up 10 or less on the
				// ground plane.
				rigidbody.velocity = -rigidbody.velocity;
				float obstacleMinVelo =  float.Parse(obj.name);
				float speed = rigidbody.velocity.magnitude;
				
				if(speed < obstacleMinVelo)
				{
					Vector3 newVelo =	rigidbody.velocity.normalized * obstacleMinVelo;
					rigidbody.velocity = new Vector3(newVelo.x, 0f, newVelo.z);
				}
			}
			
			// Cannon trigger! This will set the velocity to wherever the cannon is pointing.
			if (obj.tag == "CannonTrigger"  && !stay)
			{
				float cannonVelo = float.Parse(obj.name);
				// The cannon speed is scaled down whenever a CarMain instance exists.
				if(CarMain.Instance != null) cannonVelo *= 0.7488f;
				rigidbody.velocity = obj.transform.forward * cannonVelo;
				rigidbody.angularVelocity = Vector3.zero;
			}

			if (obj.tag == "RedirectTrigger"  && !stay)
			{
				float speed = rigidbody.velocity.magnitude;
				// Keeps the current speed and points it along the trigger.
				rigidbody.velocity = obj.transform.forward * speed;
			}
			
			if (!stay && obj.tag == "GravityTrigger")
			{
				_gravityCount++;
				// Only the non-AI car using camera 0 before finishing the race remembers to
				// restore the camera.
				if (!isAI && CameraSwitch.Instance != null && CameraSwitch.Instance.getCamID() == 0 && !m_finishedRace)
				{
					_must_return_camera_after_gravity = true;
				}
			}

			if(!stay && obj.tag == "LoopTrigger")
				{
				_hoopCount++;
				}
			
			if(!stay && obj.tag == "MUD")
				_mudCount++;
			
			// Water resets each drive component present; for the player car the camera flag is
			// cleared again in OnTriggerExit.
			if(obj != null && obj.CompareTag("Water"))
				{
				if(this == playerCar)
					CamSmoothFollow.stuckInWater = true;
				
				if(GetComponent<CarMain>())
					GetComponent<CarMain>().resetVehicle(true);
				if(GetComponent<BikeControl>())
					GetComponent<BikeControl>().resetVehicle(true);
				}
		}
		
		private void OnTriggerExit(Collider obj)
		{
			if(this == playerCar && obj != null && obj.CompareTag("Water"))
				CamSmoothFollow.stuckInWater = false;
		
			if (obj.gameObject.tag == "OOBTrigger")
			{
				_numOOBTriggers--;
			}
			if (obj.tag == "TunnelTrigger")
			{
				_tunnelCount--;
				if (_tunnelCount <= 0)
				{
					_tunnelCount = 0;
				}
				// The camera flag is cleared only once this car has left every tunnel volume.
				if (!_in_tunnel && !isAI && _must_return_camera_after_tunnel && !m_finishedRace)
				{
					_must_return_camera_after_tunnel = false;
				}
			}
			if (obj.tag == "LoopTrigger")
			{
				_hoopCount--;
				if (_hoopCount <= 0)
				{
					_hoopCount = 0;
				}
			}
			if (obj.tag == "MUD")
			{
				_mudCount--;
				if (_mudCount <= 0)
				{
					_mudCount = 0;
				}
			}
			if (obj.tag == "GravityTrigger")
			{
				_gravityCount--;
				if (_gravityCount <= 0)
				{
					_gravityCount = 0;
				}
				if (!_in_gravity && !isAI && _must_return_camera_after_gravity && !m_finishedRace)
				{
					_must_return_camera_after_gravity = false;
				}
			}
		}
	}
