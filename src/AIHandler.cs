/*
 * Drives an AI car or bike each physics step by turning a navmesh path and nearby trigger
 * colliders into steering, throttle, brake and handbrake values, then writing them to whichever
 * vehicle control component is assigned. FixedUpdate samples whether the vehicle is on the navmesh
 * and picks a new destination whenever updateReason holds anything but dontupdate. recalcPath and
 * getPathPoints then turn StoredDestination into two look-ahead points, point1 and point2, which
 * the steering blends. ProcessTriggers reads the colls list kept by OnTriggerEnter/Exit to add
 * avoidance steering and braking, while timers for stalling, reversing and off-mesh time start a
 * reverse, a repath or RecoverVehicle. UpdateVehicleValues is called at the end of each step to
 * scale and clamp the Wanted values into control inputs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AIHandler : MonoBehaviour {
	
	/// <summary>
	/// Why a new destination is wanted. FixedUpdate acts on any value but dontupdate once on the
	/// navmesh, and only nearCorner advances currentWaypoint. recover, reverseFinished and
	/// dontWantToTurn force the random-waypoint branch in getRandomPath.
	/// </summary>
	public enum reasonType{
		init,
		nearCorner,
		recover,
		completed,
		targetMoved,
		dontupdate,
		dontWantToTurn,
		reverseFinished,
		onMesh,
		offMesh,
		onlyRepath,
		offMeshRepath,
		offMeshNoPath,
		timedRepath,
		water
	}
	
	public bool aggressiveDriving;
	public bool playerTeam;
	private Motorcycle_Controller _myController;
	/// <summary>
	/// Stays false until _myController is found, which Start does only for aggressive drivers.
	/// </summary>
	public bool IsVehicleDestroyed {
		get {
			if (_myController == null) {
				return false;
			}
			return _myController.carHealth <= 0; 
		}
	}
	
	[HideInInspector]
	public MissionTarget overrideTarget;
	public bool parked;
	public NavMeshAgent NavAgent;
	public AIGPSHandler NavGPS;
	public CarControl CarControlScript;
	public CarDamage CarDamageScript;
	public BikeControl bikeScript;
	
	[HideInInspector]
	public NavMeshPath StoredPath;
	
	public bool isReversing;
	public float noMoveTime;
	public float cornerBehindTime;
	public float offMeshTime;
	
	Vector3 InitialPosition;
	Vector3 InitialRotation;
	Vector3 _startPos;
	
	bool gotStartPos;
	
	public reasonType _updateReason;
	
	/// <summary>
	/// Assigning a reason here requests a new path on the next on-mesh FixedUpdate; the setter
	/// itself only adds logging.
	/// </summary>
	public reasonType updateReason{
		get{
			return _updateReason;
		}
		set{
			_updateReason = value;
			if(debugMode){
				Debug.Log("Update Reason: " + _updateReason);
			}
		}
	}
	
	Transform _transform;
	
	public bool onMesh;
	public bool lastOnMehsh;
	public bool lastOnMesh;
	public Vector3 PreviousDestination = Vector3.zero;
	public Vector3 StoredDestination = Vector3.zero;	
	public Vector3 AfterDestination = Vector3.zero;
	
	bool lastPositionSet;
	
	public int initialWaypoint;
	public int currentWaypoint;
	public int currentGroup;
	/// <summary>
	/// -1 means not reversing. A reverse starts at 2.6 and counts down to -1, so it lasts 3.6
	/// seconds.
	/// </summary>
	public float _reverseTime = -1;
	/// <summary>
	/// Seconds since the last reverse ended, held at -1 while reversing. Corner checks, repaths and
	/// the artificial turn wait until it passes 1.
	/// </summary>
	public float _timeSinceReverse = -1;
	public Vector3 lastNoMovePosition = Vector3.zero;
	
	float lastRestoredTime = -1;
	
	/// <summary>
	/// When true, path picking and repathing return early on every AIHandler, but steering toward
	/// the old points goes on.
	/// </summary>
	public static bool disableEverything = false;
	
	public float WantedAngle;
	public float WantedSpeed;
	public float WantedHandbrake;
	public float WantedBrake;
	
	public float dotAngleBetweenWaypoints;
	public float dotAngleToPoint1;
	
	/// <summary>
	/// True only when the agent has no pending path request and its path status is complete;
	/// getPathPoints and the corner timer depend on it.
	/// </summary>
	bool validState{
		get{
			return !NavAgent.pathPending && NavAgent.pathStatus == NavMeshPathStatus.PathComplete;
		}
	}
	
	public float artificialTurnForce = 200;
	public float artificialTurnThresh = 1600;
	/// <summary>
	/// Angles here are fractions of a full turn, so 0.2 is about 72 degrees.
	/// </summary>
	public float minAcceptablePathAngle = 0.28f;
	
	Vector3 lastPosition = Vector3.zero;
	
	float steeringMultiplier = 14;
	
	NavMeshHit sampledHitPosition;
	
	/// <summary>
	/// Counts FixedUpdate calls. The near-destination check runs every 7th, the timed repath every
	/// 10th, and the bike handbrake pulses use it.
	/// </summary>
	int ffc = 0;
	bool cornerOne = false;
	bool cornerTwo = false;
	bool nearPoint1 = false;
	bool slowPoint1 = false;
	bool nearDestination = false;
	
	Vector3 point1 = Vector3.zero;
	Vector3 point2 = Vector3.zero;
	/// <summary>
	/// Squared distances: 25 is 5 units, 400 is 20 units.
	/// </summary>
	float targetThresh = 25;
	float sqrDistanceToPoint1 = 25;
	float sqrDistanceToDest = 25;
	
	/// <summary>
	/// Frees every rigidbody constraint once.
	/// </summary>
	void Awake(){
		if(!unrestrainedCar){
			unrestrainedCar = true;
			rigidbody.constraints = RigidbodyConstraints.None;
		}
	}
	
	bool unrestrainedCar = false;
	
	/// <summary>
	/// Makes up to 10 attempts: each picks a destination, computes a path and its points, and the
	/// first whose point1 lies within 0.2 turns of the heading is kept. If every attempt is
	/// declined, the last one stays. After a declined nearCorner try the reason becomes
	/// dontWantToTurn, which forces a random traffic waypoint on the later tries.
	/// </summary>
	public void tryNewPath(reasonType inReason){
		
		if(AIHandler.disableEverything)  return;
		
		if(debugMode){
			Debug.LogError("TryNewPath: " + inReason);
		}
		
		
		for(int i = 0; i < 10; i++){
			getRandomPath(inReason);
			recalcPath();
			getPathPoints();
			float ang = relativeAngleToPoint(point1);
			
			minAcceptablePathAngle = 0.2f;
			
			if(Mathf.Abs(ang) > minAcceptablePathAngle){
				if(debugMode){
					Debug.LogError("DECLINING waypoint on try..." + i + " ( " + this + " ) " + cornerOne + " " + cornerTwo + " a=" + ang);
				}
				if(debugMode){
					Debug.LogError("Ang = " + ang);
				}
				if(debugMode){
					debugCube(point1, "NO GO " + i);
				}
				if(debugMode){
					debugCube(StoredDestination, "NO GOEND " + i);
				}
				if(inReason == reasonType.nearCorner){
					if(debugMode){			
						Debug.Log("Upgrading to noturn on try 1 " + i);
					}
					inReason = reasonType.dontWantToTurn;
				}
			} else {
				if(debugMode){
					Debug.LogError("Accepted waypoint on try..." + i + " ( " + this + " ) " + cornerOne + " " + cornerTwo + " a=" + ang);
				}
				if(debugMode){
					Debug.LogError("Ang = " + ang);
				}
				if(debugMode){
					if(i > 2)debugCube(point1, "ACCEPT");
				}
				break;
			}			
		}		
	}
	
	/// <summary>
	/// Spawns a named trigger cube as a visual marker.
	/// </summary>
	void debugCube(Vector3 inPos, string inVal){
		GameObject obj = GameObject.CreatePrimitive(PrimitiveType.Cube);
		obj.transform.position = inPos;
		obj.name = inVal;
		obj.GetComponent<BoxCollider>().isTrigger = true;
	}
	
	bool isFirstChaseVehicle{
		get{
			if(MissionManager.currentMission != null && _myController == MissionManager.currentMission.getFirstAICar()) return true;
			return false;
		}
	}
	
	
	/// <summary>
	/// Per-axis difference wrapped into -180..180; from 350 to 10 degrees gives -340, then +360 =
	/// 20.
	/// </summary>
	Vector3 EulerAnglesBetween(Quaternion From,Quaternion To)
	{
		Vector3 delta = To.eulerAngles - From.eulerAngles;
		
		delta.x += (delta.x > 180)?-360:(delta.x < -180)?360:0;
		delta.y += (delta.y > 180)?-360:(delta.y < -180)?360:0;
		delta.z += (delta.z > 180)?-360:(delta.z < -180)?360:0;
		
		return delta;
	}
	
	/// <summary>
	/// Defaults to the chase waypoint at currentWaypoint. Past waypoint 1, a roll above 0.8 (about
	/// one try in five), or a forced reason, swaps in a random traffic waypoint near the vehicle.
	/// PreviousDestination changes only when the target does.
	/// </summary>
	void getRandomPath(reasonType inReason){
		
		if(AIHandler.disableEverything) return;
		
		Vector3 way = MissionManager.currentMission.getChaseWaypoint(currentWaypoint).position;
		
		float randomTry = UnityEngine.Random.value;
		
		if(inReason == reasonType.recover || inReason == reasonType.reverseFinished || inReason == reasonType.dontWantToTurn){
			randomTry = 1;
		}
		
		if(currentWaypoint > 1 && randomTry > 0.8f){
			way = SimpleTrafficSpawner.GetRandomWaypoint(_transform.position, 10);
			if(debugMode && inReason == reasonType.dontWantToTurn){
				debugCube(way, "NOTURN THING");
			}
		}
		
		if(way != StoredDestination) PreviousDestination = StoredDestination;
		StoredDestination = way;
		AfterDestination = way;
	}
	
    public bool doBeacon;
	
	void FixedUpdate(){
		
		ffc ++;
		
		// With no player car nothing runs, not even the control output.
		if(Motorcycle_Controller.playerCar == null){
			return;
		}
		
		// Parked vehicles hold full brake and handbrake every step and skip the rest.
		if(parked){
			WantedAngle = 0;
			WantedBrake = 1;
			WantedHandbrake = 1;
			WantedSpeed = 0;
			UpdateVehicleValues();
			return;
		}
		
		// The first active step records the start position and enables autoRepath.
		if(!gotStartPos){
			gotStartPos = true;
			_startPos = transform.position;
			NavAgent.autoRepath = true;
		}
		
		// Aggressive drivers rebuild inputs from zero each step. Others halve the last step's
		// values, so a brake of 0.8 fades to 0.4 unless set again.
		if(aggressiveDriving){
			WantedAngle = 0;
			WantedSpeed = 0;
			WantedHandbrake = 0;
			WantedBrake = 0;
		} else {
			WantedAngle *= 0.5f;
			WantedSpeed *= 0.5f;
			WantedHandbrake *= 0.5f;
			WantedBrake *= 0.5f;
		}
		
		// Squared distance moved since the last step, divided by the fixed timestep; it scales the
		// braking below.
		float velSpeed = (lastPosition - _transform.position).sqrMagnitude/Time.fixedDeltaTime;
		// Forward velocity in local space; below -0.1 the steering is flipped at the end of the
		// step.
		Vector3 locVel = _transform.InverseTransformVector(rigidbody.velocity);
		float speed = locVel.z;
		
		isReversing = _reverseTime > -1;
		
		bool timeReverseOverCorner = (_timeSinceReverse > 1 || _timeSinceReverse == -1);
		
		cornerOne = false;
		cornerTwo = false;
		
		point1 = StoredDestination;
		point2 = AfterDestination;
		
		uint bitMask = uint.MaxValue;
		
		// On the mesh means navmesh within 1 unit, in any area.
		onMesh = NavMesh.SamplePosition(_transform.position, out sampledHitPosition, 1.0f, (int)bitMask);
		
		getPathPoints();
		
		// Every 7th step, close to the destination, with no recent reverse: this marks a reached
		// point, so the next block picks a new destination and advances the waypoint.
		if(nearDestination && ffc%7 == 0 && onMesh && !isReversing && timeReverseOverCorner){
			updateReason = reasonType.nearCorner;
		}
		
		bool isConsideredGrounded = ((_myController != null && _myController.isGrounded) || onMesh);
		
		// The reason is copied and reset to dontupdate before acting, so each request is served
		// once. A chase mission uses tryNewPath, an override target is driven to directly, and
		// other vehicles follow the traffic waypoints currentWaypoint and currentWaypoint + 1.
		if(updateReason != reasonType.dontupdate && onMesh ){
			
			var tempReason = updateReason;
		
			updateReason = reasonType.dontupdate;
			if(aggressiveDriving && MissionManager.currentMission != null && MissionManager.currentMission.chaseMode){
				tryNewPath(tempReason);
			} else if(aggressiveDriving && overrideTarget != null){
				StoredDestination = overrideTarget.transform.position;
				AfterDestination = StoredDestination;
				recalcPath();
				getPathPoints();
			} else {
				StoredDestination = SimpleTrafficSpawner.posForWaypoint(currentGroup, currentWaypoint);
				AfterDestination = SimpleTrafficSpawner.posForWaypoint(currentGroup, currentWaypoint + 1);
				NavAgent.ResetPath();
				getPathPoints();
			}
			if(tempReason == reasonType.nearCorner) currentWaypoint ++;
		} else if(onMesh  && !isReversing && timeReverseOverCorner && aggressiveDriving && ffc%10 == 0 ){
			forceRepath(reasonType.timedRepath);
		}
		
		// If point1 stays over 0.4 turns (144 degrees) off the heading for 0.8 seconds of
		// accumulated time, a dontWantToTurn repath is requested; otherwise the timer halves.
		if(validState && aggressiveDriving){
			
			if(!isReversing && timeReverseOverCorner && Mathf.Abs(relativeAngleToPoint(point1)) >  0.4f){
				cornerBehindTime += Time.fixedDeltaTime;
				if(cornerBehindTime > 0.8f){
					updateReason = reasonType.dontWantToTurn;
					cornerBehindTime = 0;
				}
			} else {
				cornerBehindTime *= 0.5f;	
			}
			
			if(_myController.isGrounded){
			
				// Grounded but off the mesh: after 1 second it repaths every step, and past 8
				// seconds the timer resets to 0 and the cycle starts over.
				if(!isReversing && timeReverseOverCorner && !onMesh){
					
					float lastTime = offMeshTime;
				
					offMeshTime += Time.fixedDeltaTime;
					if(offMeshTime > 1){
						if(offMeshTime > 8 ){
							offMeshTime = 0;
							if(debugMode){
								Debug.Log("OFFMESH LONG " + offMeshTime);
							}
						} else {
							if(debugMode && lastTime <= 1){
								Debug.Log("OFFMESH SHORT");
							}
							forceRepath(reasonType.offMeshNoPath);
							
						}
					}
				} else {
					offMeshTime *= 0.5f;
				}
				
				// Leaving or rejoining the mesh triggers an immediate repath.
				if(onMesh != lastOnMesh){
					forceRepath(onMesh ? reasonType.onMesh : reasonType.offMesh);
				}
				
			}
			
		}
		
		// Both named objects must exist in the scene, since Find would return null and throw here.
		if(doBeacon){
			GameObject.Find("X_BEACON_4").transform.position = point1;
			GameObject.Find("X_BEACON_5").transform.position = point2;
		}
		
		// When the countdown reaches -1 the reverse ends, aggressive drivers request
		// reverseFinished, and bikes drop to gear 0.
		if(_reverseTime > -1){
			
			if(debugMode){
				Debug.Log("RT " + _reverseTime);
			}
			
			_reverseTime -= Time.fixedDeltaTime;
			if(_reverseTime <= -1){
				_reverseTime = -1;
				if(aggressiveDriving){
					updateReason = reasonType.reverseFinished;
				}
				if(bikeScript){
					bikeScript.currentGear = 0;
				}
			}
		}
		
		if(_reverseTime == -1){
			_timeSinceReverse += Time.fixedDeltaTime;
		} else {
			_timeSinceReverse = -1;
		}
		
		// Brake strength for avoidance is velSpeed itself; aggressive drivers steer twice as hard.
		float speedAvoidSteer = 0.44f;
		float speedAvoidSteerRight = 0.08f;
		float speedAvoidBrake = velSpeed;
		
		if(aggressiveDriving){
			speedAvoidSteer *= 2;
			speedAvoidSteerRight *= 2;
		}
		
		ProcessTriggers();
		
		bool obstacleBehindCombo = (obstacleBehind || obstacleBehindLeft || obstacleBehindRight);
		bool obstacleCombo = (obastacleLeft || obstacleRight || obstacleInFront);
		
		// Head-on means the collider's yaw differs from ours by more than 45 degrees either way.
		bool fixHeadon = (Mathf.Abs(headOnAngleSet) > 45);
		
		// An obstacle only in front brakes, and also steers positive if head-on. A single side
		// obstacle brakes and, if head-on, steers positive for left and negative for right.
		// Obstacles behind to one side add a small nudge.
		if(!isReversing){
            if(obstacleInFront && !obastacleLeft && !obstacleRight){
				WantedBrake = speedAvoidBrake;
				if(fixHeadon){
					WantedAngle = speedAvoidSteer;
				}
			}
			else if(obastacleLeft || obstacleRight){
				 if(obastacleLeft && !obstacleRight){
					if(fixHeadon){
						WantedAngle = speedAvoidSteer;
						WantedBrake = speedAvoidBrake;
					} else {
						WantedBrake = speedAvoidBrake;	
					}
				} else if(obstacleRight && !obastacleLeft){
					if(fixHeadon){
						WantedAngle = -speedAvoidSteer;
						WantedBrake = speedAvoidBrake;
					} else {
						WantedBrake = speedAvoidBrake;	
					}
				}
			}
			else if(obstacleBehindLeft){
				WantedAngle += speedAvoidSteerRight;
			} else if(obstacleBehindRight){
				WantedAngle += -speedAvoidSteerRight;
			}
			
		} else {
			// While reversing avoidance is skipped and brakes are cleared; the 0.84 speed stays
			// only if the vehicle is destroyed, since NavAgent.speed replaces it otherwise.
			isReversing = true;
			WantedBrake = 0;
			WantedHandbrake = 0;
			WantedSpeed = 0.84f;
		}
		
		if(aggressiveDriving){
			
			// 1 - dot on flattened directions gives 0 when aligned, 1 at a right angle, 2 when
			// opposite.
			Vector3 forward = (point2-point1).normalized;
			
			forward.y = 0;
			
			Vector3 checkForward = transform.forward;
			checkForward.y = 0;
			
			Vector3 dirToPoint1 = (point1-_transform.position).normalized;
			dirToPoint1.y = 0;
			
			dotAngleBetweenWaypoints = (1-Vector3.Dot(forward, checkForward));
			dotAngleToPoint1 = (1-Vector3.Dot(checkForward, dirToPoint1));

		} 
			
		// Braking grows with velSpeed and falls with the distance to point1, floored at 1. For
		// example, velSpeed 10, point1 20 units away, two corners and a waypoint angle of 0.5 give
		// 0.5 × (1/20) × 10 = 0.25, capped at 0.94.
		if(aggressiveDriving) {
				
			float brakePower = 0;
			float handbrakePower = 0;
			
			float distanceToPoints = Mathf.Sqrt(sqrDistanceToPoint1);
			
			if(distanceToPoints <1)distanceToPoints = 1; 
			
			float distance = distanceToPoints;
			if(distance < 1){
				distance = 1;
			}
			distance = 1/distance;
			
			float sSpeed = velSpeed;
			if(sSpeed<1)sSpeed = 1;
			sSpeed = 1/sSpeed;
			
			if(cornerOne && cornerTwo && slowPoint1){
				brakePower += dotAngleBetweenWaypoints * distance * velSpeed;
			}
			if(cornerOne && !cornerTwo && slowPoint1){
				brakePower += distance * velSpeed;
			}
			
			if(brakePower > 0 ){
				WantedBrake += Mathf.Clamp(brakePower, 0, 0.94f);
			}
			
			// Bikes get a base handbrake of 0.26 × the waypoint angle. When steering beyond 0.284,
			// full handbrake pulses every handSpinMod steps, e.g. an angle of 0.35 gives 3, so
			// every third step; below 0.1 the base value stays.
			if(bikeScript != null){	
				int handSpinMod = 0;
				handbrakePower = dotAngleBetweenWaypoints * 0.26f;
				if(Mathf.Abs(WantedAngle) > 0.284f ){
					
					handSpinMod = (int)(dotAngleBetweenWaypoints * 10);
					if(handSpinMod > 0){
						if((ffc%handSpinMod == 0)){
							handbrakePower = 1;
						} else {
							handbrakePower = 0;
						}
					}
				}
			}
			
			if(handbrakePower > 0 ) {
				WantedHandbrake = handbrakePower;
			}
			
		} else {
			// Non-aggressive vehicles brake lightly, at most 0.14, whenever steering exceeds 0.2.
			bool wantBrake = false;
			
			if(bikeScript != null){
				if(Mathf.Abs(WantedAngle) > 0.2f ){
					wantBrake = true;
				}	
			}
			
			if(!aggressiveDriving && Mathf.Abs(WantedAngle) > 0.2f ){
				wantBrake = true;
			}
			
			if(wantBrake){
				WantedBrake = Mathf.Clamp(Mathf.Abs(velSpeed*0.4f), 0, 0.14f);
			}
		}
		
		if(true){
			
			// Outside 50 units (2500 squared) the steering aims at point1 only. Inside it the
			// blend is 80/20 toward point2, and within the near threshold it is 40/60.
			float ang1 = relativeAngleToPoint(point1);
			float ang2 = relativeAngleToPoint(point2);
			
			float useAngle = ang1;
			
			float ang1Shift = 1;
			float ang2Shift = 0;
			
			if(slowPoint1 && !nearPoint1){
				ang1Shift = 0.8f;
				ang2Shift = 0.2f;
			}
			if(slowPoint1 && nearPoint1){
				ang1Shift = 0.4f;
				ang2Shift = 0.6f;	
			}
			
			useAngle = ang1Shift * ang1 + ang2Shift * ang2;
			
			// Steering set above to avoid an obstacle in front or to one side (at a head-on angle)
			// is kept.
			if(isReversing || !fixHeadon || !obstacleCombo || (obastacleLeft && obstacleRight)) WantedAngle = useAngle;
			
			// Aggressive drivers also yaw the transform directly: with ang1 0.1, a 0.02 second
			// step, force 200, shift 1 and full speed, that is 0.02 × 0.1 × 200 × 6 = 2.4 degrees
			// per step.
			if(aggressiveDriving && !isReversing && timeReverseOverCorner){
				
				float speedPercent = _myController.speedPercentClampedAbs;
				_transform.localEulerAngles += Vector3.up * Time.fixedDeltaTime * ang1 * artificialTurnForce * 6*ang1Shift * speedPercent;
			}
			
		}
		
		// Just after a reverse, any positive brake is cleared.
		if(!timeReverseOverCorner){
			if(WantedBrake>0)WantedBrake = 0;
		}
		
		// Stall detection runs only for intact vehicles, and the target speed comes from the
		// agent.
		if(!IsVehicleDestroyed){
			WantedSpeed = 1.0f * NavAgent.speed;
			
			float posDiff = (lastNoMovePosition - transform.position).sqrMagnitude;
			
			// Moving less than about 0.045 units (the root of 0.002) in a step counts as standing
			// still.
			if(posDiff < 0.002f){
				noMoveTime += Time.fixedDeltaTime;
				
				// After 4 seconds still, a second stall within 8 seconds of the last recovery
				// resets to the start. Otherwise, if point1 is over 0.14 turns (about 50 degrees)
				// off, the vehicle is turned to face backward. If not, it turns 180 degrees and
				// then looks at point1.
				if(noMoveTime > 4){
					
					if(lastRestoredTime > -1 && Time.time < lastRestoredTime + 8){
						lastRestoredTime = -1;
						RecoverVehicle(true, false, Vector3.zero);
					} else if(Mathf.Abs(relativeAngleToPoint(point1)) > 0.14f){
						lastRestoredTime = Time.time;
						if(debugMode){
							Debug.Log("EDITOR: recover + no position (hill/flipme)");
						}
						RecoverVehicle(false, true, transform.forward * -1);
					} else {
						lastRestoredTime = Time.time;				
						if(debugMode){
							Debug.Log("EDITOR: recover + no position (turnme)");
						}
						RecoverVehicle(false, false, transform.forward);
						transform.LookAt(point1);
					}
				}
				
				
				// After 1.44 seconds still, and over 4 seconds since the last reverse, a 2.6
				// second reverse countdown starts.
				if(noMoveTime > 1.44f && !isReversing && _timeSinceReverse > 4){
					_reverseTime =  2.6f;
				}				
				
			} else {
				noMoveTime = 0;
			}
			
			lastNoMovePosition = transform.position;
			
		}
		
		if(isReversing){
			WantedSpeed *= -1;
		}
		
		if(speed < -0.1f){
			WantedAngle *= -1;
		} 

		
		lastPosition = _transform.position;
		lastPositionSet = true;
		
		// Kept for detecting mesh transitions on the next step.
		lastOnMesh = onMesh;
	
		UpdateVehicleValues();

	}
	
	/// <summary>
	/// Cars get steering scaled by 14 when aggressive, then clamped inputs. Bikes square the
	/// clamped angle × 28 and keep its sign, then multiply by 20: an angle of 0.005 gives 0.14² ×
	/// 20 ≈ 0.39.
	/// </summary>
	void UpdateVehicleValues(){
		if(CarControlScript != null){
			
			if(aggressiveDriving) {
				WantedAngle *= steeringMultiplier;
			}
			
			CarControlScript.gearInput = 1;
			CarControlScript.motorInput = Mathf.Clamp(WantedSpeed, -1, 1);
			CarControlScript.steerInput = Mathf.Clamp(WantedAngle, -1, 1);
			CarControlScript.brakeInput = Mathf.Clamp01(WantedBrake);
			CarControlScript.handbrakeInput = Mathf.Clamp01(WantedHandbrake);
		} else {
	
			float wantedSteerPower = Mathf.Pow(Mathf.Clamp(WantedAngle*28, -1, 1), 2) * Mathf.Sign(WantedAngle);
			
			if(isReversing){
				bikeScript.currentGear = 0;
				WantedBrake = 0;
				WantedHandbrake = 0;
			} else {
				if(bikeScript.currentGear == 0 ) bikeScript.currentGear = 1;
			}
			
			bikeScript.AI_STEER = Mathf.Clamp(wantedSteerPower* 20, -1, 1);
			bikeScript.AI_ACCEL = Mathf.Clamp(WantedSpeed * 0.4f, -1, 1);
			bikeScript.AI_BRAKE = Mathf.Clamp01(WantedBrake);
			bikeScript.AI_HANDBRAKE = Mathf.Clamp01(WantedHandbrake);
			
		}
	}
	
	
	
	/// <summary>
	/// Wraps into -180..180; for example 350 becomes -10.
	/// </summary>
	float fixAngle(float inAngle){
		
		while(inAngle > 360) inAngle -= 360;
		while(inAngle < 0) inAngle += 360;
		
		if(inAngle > 180){
			inAngle -= 360;
		}
	
		
		return inAngle;
	}
	
	/// <summary>
	/// The world bearing to the point minus our yaw, wrapped and divided by 360. A point 90 degrees
	/// to the right gives 0.25.
	/// </summary>
	float relativeAngleToPoint(Vector3 inPoint){
		Vector3 relPos = inPoint - _transform.position;
		float a = Mathf.Atan2(relPos.x, relPos.z) * Mathf.Rad2Deg;
		
		a -= _transform.eulerAngles.y;
		
		return fixAngle(a)/360f;
	}
	
	/// <summary>
	/// Turns on logging and beacons, and starts the GPS helper's debug routine.
	/// </summary>
	public void doDebug(){
		
		NavGPS.doSub();
		
		debugMode = true;
		
		doBeacon = true;
	}
	
	public bool debugMode;
	
	public bool obstacleInFront;
	public bool obastacleLeft;
	public bool obstacleRight;
	
	public bool obstacleBehind;
	public bool obstacleBehindLeft;
	public bool obstacleBehindRight;
	
	public bool headOnAngle;
	public float headOnAngleSet;
	
	public List<Collider> colls = new List<Collider>() ;
	
	/// <summary>
	/// Clears all flags, then sorts each collider by local position. Colliders ahead (z above -0.2)
	/// mark front unless a side is already set, and mark a side when |x| exceeds 0.64. Colliders
	/// behind count only if tagged CarTriggers. The head-on angle comes from the first collider
	/// that sets it, so list order matters.
	/// </summary>
	public void ProcessTriggers(){
		
		obstacleInFront = false;
		obastacleLeft = false;
		obstacleRight = false;
		obstacleBehind = false;
		obstacleBehindLeft = false;
		obstacleBehindRight = false;
		
		headOnAngle = false;
		headOnAngleSet = 0;
		
		foreach(Collider coll in colls){
			if(coll == null) continue;
			
			Vector3 locPos = transform.InverseTransformPoint(coll.transform.position);
			
			if(locPos.z > -0.2f){
				if(!obastacleLeft && !obstacleRight){
					obstacleInFront = true;
					if(headOnAngleSet == 0) headOnAngleSet = roughAngleToCollider(coll);
				}
				if(locPos.x < -0.64f){
					obastacleLeft = true;
					if(headOnAngleSet == 0) headOnAngleSet = roughAngleToCollider(coll);
				}
				if(locPos.x > 0.64f){
					obstacleRight = true;
					if(headOnAngleSet == 0) headOnAngleSet = roughAngleToCollider(coll);
				}
				
			} else if(coll.CompareTag("CarTriggers")){
				
				if(locPos.x < -0.64f){
					obstacleBehindLeft = true;
				}
				if(locPos.x > 0.64f){
					obstacleBehindRight = true;
				}
				if(!obstacleBehindLeft  && !obstacleBehindRight){
					obstacleBehind = true;
				}

			}
			
		}
	}
	
	/// <summary>
	/// Resets the stall and reverse timers and can teleport or re-aim the vehicle. With a reset,
	/// aggressive drivers go to StoredDestination one unit up, facing point1. The obstacle list is
	/// emptied and a recover path is requested.
	/// </summary>
	public void RecoverVehicle(bool doResetPosition = false, bool doPoint = false, Vector3 forwardOverride = default(Vector3)){
		
		noMoveTime = 0;
		_reverseTime = -1;
			
		_timeSinceReverse = 0;
			
		if(doResetPosition){
			transform.position = InitialPosition;
			currentWaypoint = initialWaypoint;
			if(aggressiveDriving){
				transform.position = StoredDestination + Vector3.up;
				transform.LookAt(point1);
				doPoint = true;
				forwardOverride = transform.forward;
			}
		}
		if(doPoint){
			transform.forward = forwardOverride;
		} else {
			transform.localEulerAngles += new Vector3(0, 180, 0);
		}
		
		colls = new List<Collider>();
		
		updateReason = reasonType.recover;
	}
	
	/// <summary>
	/// Yaw difference between the collider's object and this vehicle, wrapped.
	/// </summary>
	float roughAngleToCollider(Collider inCollider){
		return fixAngle(inCollider.transform.eulerAngles.y - _transform.eulerAngles.y);
	}
	
	/// <summary>
	/// Each collider is added once; water requests a new path.
	/// </summary>
	public void OnTriggerEnter(Collider coll){
		if(coll.CompareTag("Water")){
			updateReason = reasonType.water;	
		}
		if(coll.CompareTag("AIVehicle") || coll.CompareTag("CarTriggers")){
			if(!colls.Contains(coll)) colls.Add(coll);
		}
	}
	
	public void OnTriggerExit(Collider coll){
		if(coll.CompareTag("AIVehicle") || coll.CompareTag("CarTriggers")){
			colls.Remove( coll );
		}
	}

	
	/// <summary>
	/// Caches the transform, zeroes velocity and records the initial pose; only aggressive drivers
	/// look up the Motorcycle_Controller.
	/// </summary>
	void Start(){
		
		_transform = transform;
		
		isReversing = false;
		StoredDestination = Vector3.zero;
		AfterDestination = Vector3.zero;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
			
		InitialPosition = transform.position;
		InitialRotation = transform.localEulerAngles;
		

			if(aggressiveDriving){
				_myController = GetComponent<Motorcycle_Controller>();
			}
			
		StoredPath = new NavMeshPath();
		NavAgent.radius = 6;

	}
	
	/// <summary>
	/// Recomputes the path to the current StoredDestination and refreshes the look-ahead points.
	/// </summary>
	public void forceRepath(reasonType inReason){
		
		if(AIHandler.disableEverything) return;
		
		recalcPath();
		
		getPathPoints();
	}
	
	/// <summary>
	/// Warps the agent to the rigidbody's position first, so the path starts where the vehicle
	/// really is. The result goes into StoredPath, not the agent's own path.
	/// </summary>
	void recalcPath(){
		if(AIHandler.disableEverything) return;
		
		recalcCount ++;
		NavAgent.Warp(_transform.position);
		NavAgent.CalculatePath(StoredDestination, StoredPath);
		
		if(NavGPS != null) NavGPS.DrawLines = true;
		if(NavGPS != null && debugMode) NavGPS.SetDestination(StoredDestination);
	}
	
	int recalcCount;
	
	/// <summary>
	/// Same GPS line update as the end of recalcPath, without computing a path.
	/// </summary>
	void doLines(){
		if(NavGPS != null) NavGPS.DrawLines = true;
		if(NavGPS != null && debugMode) NavGPS.SetDestination(StoredDestination);
	}
	
	/// <summary>
	/// Corner 0 is the path start, so corners 1 and 2 are the next turns. Three or more corners
	/// give both points, two give corner 1 and the destination, and fewer fall back to the
	/// destination pair.
	/// </summary>
	void getPathPoints(){
		
		if(AIHandler.disableEverything) return;
		
		cornerOne = false;
		cornerTwo = false;

		if(aggressiveDriving && validState && StoredPath != null && StoredPath.corners.Length > 0 && onMesh){
			for(int i = 0; i < StoredPath.corners.Length; i++){
				if(i == 1) cornerOne = true;
				if(i == 2) cornerTwo = true;
			}
			
			if(cornerOne && cornerTwo && StoredPath.corners.Length >= 3){
				point1 = StoredPath.corners[1];
				point2 = StoredPath.corners[2];
			} else if(cornerOne && !cornerTwo){
				point1 = StoredPath.corners[1];
				point2 = StoredDestination;
			} else {
				point1 = StoredDestination;
				point2 = AfterDestination;
			}
			
		}
		
		NavMeshHit hit;
		
		// After 1 second off the mesh, both points snap to the nearest navmesh within 2.8 units.
		if(offMeshTime > 1 && aggressiveDriving && _myController.isGrounded && NavMesh.SamplePosition(transform.position, out hit, 2.8f, -1)){
			point1 = hit.position;
			point2 = hit.position;
			cornerOne = true;
			cornerTwo = true;
		}
		
		targetThresh = aggressiveDriving ? 400 : 25;
		float slowThresh = 2500;
		
		sqrDistanceToPoint1 = (point1 - _transform.position).sqrMagnitude;
		nearPoint1 = (sqrDistanceToPoint1 < targetThresh);
		slowPoint1 = (sqrDistanceToPoint1 < slowThresh);
		
		sqrDistanceToDest = (StoredDestination - _transform.position).sqrMagnitude;
		nearDestination = (sqrDistanceToDest < targetThresh);
		
		
		float ang1 = relativeAngleToPoint(point1);
		float ang2 = relativeAngleToPoint(point2);
		
		// Both points shift sideways by -28 × ang2, capped at 2 units; ang2 = 0.05 moves them 1.4
		// units to the left.
		float offset = ang2;
			
		if(offset != 0 && onMesh){
			offset *= -28;
			if(Mathf.Abs(offset) > 2){
				offset = 2 * Mathf.Sign(offset);
			}
			point1 += transform.right * offset;
			point2 += transform.right * offset;
		}
		
		// Between 1 and 2.4 seconds off the mesh, point1 becomes a spot up to 6 units aside and as
		// far ahead, built from the already shifted offset.
		if(offset != 0 && offMeshTime > 1 && offMeshTime < 2.4 && !nearDestination && _myController != null && _myController.isGrounded){
			offset *= 28;
			if(Mathf.Abs(offset) > 6){
				offset = 6 * Mathf.Sign(offset);
			}
			point1 = transform.position + transform.right * offset +transform.forward * Mathf.Abs(offset);
		}
	}
}
