/*
 * Runs one mission against the MissionManager it registers with in Start. init loads the saved
 * stars, takes snapshots of them and places a minimap marker. setupChase replaces the two AI cars,
 * and begin resets score and clock. While this is the current mission and its state is not idle,
 * Update unparks the AI cars. It then checks them for pickups and deliveries, or in chase mode for
 * both being wrecked, and ends the run when time is up. OnTriggerEnter does the same pickup and
 * delivery checks for the player's car. end turns the result into stars that only ever gain.
 */
using UnityEngine;

/// <summary>
/// One mission in the city: its start person, pickups, end object and chase waypoints, the two AI
/// cars of the other team, the score and clock of a run, and the four stars kept in PlayerPrefs.
/// </summary>
public class MissionHandler : MonoBehaviour
{
	/// <summary>
	/// idle means no run; get_contraband means the next pickup is open; got_contraband means a
	/// bearer is carrying it to endObject.
	/// </summary>
	public enum MissionState {state_idle, state_get_contraband, state_got_contraband};

	public static string otherTeamName = "THEM";

	public int missionNumber;
	public string missionTitle = "Mission";
	public string missionText = "";

	public bool chaseMode = false;
	public bool playBell = false;

	public CStartPlayer person;
	public GameObject endObject;
	public MissionTarget[] pickup_locations;
	public Transform[] chaseWaypoints;

	// A car this close to the current pickup takes it; the bearer this close to the end object
	// delivers it.
	public float reach = 10f;
	// The two AI cars spawn this far either side of the person.
	public float spawnSpacing = 6f;

	/// <summary>
	/// isRunning needs this to be other than idle, so Update and the trigger checks do nothing
	/// while idle.
	/// </summary>
	public MissionState currentState = MissionState.state_idle;
	/// <summary>
	/// Set by tryTake. Cleared by tryDeliver, begin and deSpawn, each of which also clears the
	/// car's isBearer flag.
	/// </summary>
	public Motorcycle_Controller bearer;
	public int playerScore = 0;
	public int enemyScore = 0;

	public bool hasCachedEndPoints = false;
	public Vector3 cachedEndPos;
	public Vector3 cachedEndEulers;

	public bool star1;
	public bool star2;
	public bool star3;
	public bool star4;

	/// <summary>
	/// Counts the set stars: star1 and star3 set gives 2.
	/// </summary>
	public int numStars
	{
		get
		{
			int n = 0;
			if (star1) n++;
			if (star2) n++;
			if (star3) n++;
			if (star4) n++;
			return n;
		}
	}

	private Motorcycle_Controller firstAICar;
	private Motorcycle_Controller secondAICar;

	/// <summary>
	/// Time.time when the clock last started; getTimeLeft counts levelTime down from it.
	/// </summary>
	private float startTime = 0;
	/// <summary>
	/// Holds the full levelTime after begin and the time left once end runs.
	/// </summary>
	private float finishTimeLeft = 0;

	private bool[] starsBefore = new bool[4];
	private bool[] starsAfter = new bool[4];
	private bool[] starsEarned = new bool[4];

	/// <summary>
	/// Stays -1 until addMarker succeeds; each addMarker call creates a fresh marker and overwrites
	/// this id.
	/// </summary>
	private int myMarkerId = -1;

	void Start()
	{
		MissionManager.RegisterMission(this);
	}

	public void init()
	{
		// Stars are loaded before the snapshots, so before and after both show the saved stars and
		// nothing counts as earned.
		loadStars();
		starsBefore = currentStars();
		starsAfter = currentStars();
		starsEarned = new bool[4];
		addMarker();
	}

	public void addMarker()
	{
		if (MinimapManager.Instance == null) return;

		// The marker sits at the start person if there is one, otherwise at this object.
		Vector3 pos = person != null ? person.transform.position : transform.position;
		myMarkerId = MinimapManager.Instance.CreateMarker(MinimapManager.MarkerType.ng_tex_4star_fourstar, pos);
		MinimapManager.Instance.SetMarkerSprite(MinimapManager.MarkerType.ng_tex_4star_fourstar, myMarkerId, getMarkerSprite());
	}

	public MinimapManager.MarkerSprites getMarkerSprite()
	{
		return MinimapManager.MarkerSprites.ng_tex_4star_fourstar;
	}

	#region stars
	string starKey(int inStar)
	{
		// Mission 3, star 2 gives "mission_3_star2".
		return "mission_" + missionNumber + "_star" + inStar;
	}

	void loadStars()
	{
		// Any stored value above 0 counts as earned; a missing key reads as 0.
		star1 = PlayerPrefs.GetInt(starKey(1), 0) > 0;
		star2 = PlayerPrefs.GetInt(starKey(2), 0) > 0;
		star3 = PlayerPrefs.GetInt(starKey(3), 0) > 0;
		star4 = PlayerPrefs.GetInt(starKey(4), 0) > 0;
	}

	void saveStars()
	{
		PlayerPrefs.SetInt(starKey(1), star1 ? 1 : 0);
		PlayerPrefs.SetInt(starKey(2), star2 ? 1 : 0);
		PlayerPrefs.SetInt(starKey(3), star3 ? 1 : 0);
		PlayerPrefs.SetInt(starKey(4), star4 ? 1 : 0);
		PlayerPrefs.Save();
	}

	bool[] currentStars()
	{
		// Returns a new array each call, so the snapshots kept in starsBefore and starsAfter don't
		// follow later star changes.
		return new bool[] {star1, star2, star3, star4};
	}

	/// <summary>
	/// Row 0 the stars before the last run, row 1 after it, row 2 the stars that run earned.
	/// </summary>
	public bool[][] getStarStates()
	{
		return new bool[][] {starsBefore, starsAfter, starsEarned};
	}
	#endregion stars

	#region AI cars
	public Transform getChaseWaypoint(int inIndex)
	{
		if (chaseWaypoints == null || chaseWaypoints.Length == 0) return null;

		int count = chaseWaypoints.Length;
		// Wraps the index both ways: with 4 waypoints, 5 gives 1 and -1 gives ((-1 % 4) + 4) % 4 =
		// 3.
		return chaseWaypoints[((inIndex % count) + count) % count];
	}

	public Motorcycle_Controller getFirstAICar()
	{
		return firstAICar;
	}

	public Motorcycle_Controller getSecondAICar()
	{
		return secondAICar;
	}

	public void setupChase(bool isRetry)
	{
		// Old cars and any bearer are cleared first, so a retry never leaves a previous pair in
		// the scene; without a GameManager the mission is left with no AI cars.
		deSpawn();

		if (GameManager.Instance == null) return;

		Transform spot = person != null ? person.transform : transform;

		// The first opponent prefab goes spawnSpacing to the person's left and the second to the
		// right. With spacing 6 they start 12 apart. With only one prefab listed, secondAICar
		// stays null.
		if (GameManager.Instance.opponentVehicles.Count > 0)
			firstAICar = spawnAICar(GameManager.Instance.opponentVehicles[0], spot.position - spot.right * spawnSpacing, spot.rotation);
		if (GameManager.Instance.opponentVehicles.Count > 1)
			secondAICar = spawnAICar(GameManager.Instance.opponentVehicles[1], spot.position + spot.right * spawnSpacing, spot.rotation);
	}

	/// <summary>
	/// Made the way GameManager.spawnAndEnableCar makes the player's car, marked AI of the other
	/// team before it wakes.
	/// </summary>
	Motorcycle_Controller spawnAICar(GameObject inPrefab, Vector3 inPos, Quaternion inRot)
	{
		// A null prefab spawns nothing, and null is returned.
		if (inPrefab == null) return null;

		GameObject returnedGO = (GameObject)GameObject.Instantiate(inPrefab);
		ObjectHide hideScript = returnedGO.GetComponent<ObjectHide>();
		if (hideScript != null)
		{
			hideScript.enabled = false;
		}
		// The ObjectHide component is disabled and then removed at once, before the car is placed
		// and activated.
		if (hideScript != null) GameObject.DestroyImmediate(hideScript);

		returnedGO.transform.position = inPos;
		returnedGO.transform.rotation = inRot;

		Motorcycle_Controller car = returnedGO.GetComponent<Motorcycle_Controller>();
		if (car != null)
		{
			car.isAI = true;
			car.isInTeam = true;
			car.isPlayerTeam = false;
			car.isBearer = false;
		}

		AIHandler ai = returnedGO.GetComponent<AIHandler>();
		if (ai != null)
		{
			ai.aggressiveDriving = true;
			ai.playerTeam = false;
			ai.parked = true; // while the briefing shows; Update lets it drive once play begins
		}

		// Activation comes after the AI and team flags are set, so the car's own startup code
		// already sees them.
		returnedGO.SetActive(true);

		if (car != null && MinimapManager.Instance != null)
		{
			car.addMarker(false);
		}

		return car;
	}

	public void deSpawn()
	{
		if (bearer != null)
		{
			// Clearing the flag matters because the bearer may be the player's car, which outlives
			// the AI cars destroyed below.
			bearer.isBearer = false;
		}
		bearer = null;

		if (firstAICar != null)
		{
			Destroy(firstAICar.gameObject);
		}
		if (secondAICar != null)
		{
			Destroy(secondAICar.gameObject);
		}
		// The fields are nulled at once, so isWrecked and isMyAICar treat the cars as gone even
		// before Destroy takes effect.
		firstAICar = null;
		secondAICar = null;
	}

	void unpark(Motorcycle_Controller inCar)
	{
		AIHandler ai = inCar != null ? inCar.GetComponent<AIHandler>() : null;
		if (ai != null) ai.parked = false;
	}

	bool isWrecked(Motorcycle_Controller inCar)
	{
		// A missing car counts as wrecked, so in chase mode with no AI cars spawned, Update ends
		// the run on its first running frame.
		return inCar == null || inCar.carHealth <= 0;
	}

	bool isMyAICar(Motorcycle_Controller inCar)
	{
		// Null never matches, even when both fields are null.
		return inCar != null && (inCar == firstAICar || inCar == secondAICar);
	}

	/// <summary>
	/// Outside chase mode the AI cars head for the current target.
	/// </summary>
	void updateAITargets()
	{
		if (chaseMode) return;

		MissionTarget target = currentTarget();
		setAITarget(firstAICar, target);
		setAITarget(secondAICar, target);
	}

	void setAITarget(Motorcycle_Controller inCar, MissionTarget inTarget)
	{
		if (inCar == null) return;

		AIHandler ai = inCar.GetComponent<AIHandler>();
		if (ai == null) return;

		// The target and updateReason are written only when the target changes, so the AI sees one
		// targetMoved per new target rather than one every call.
		if (ai.overrideTarget != inTarget)
		{
			ai.overrideTarget = inTarget;
			ai.updateReason = AIHandler.reasonType.targetMoved;
		}
	}
	#endregion AI cars

	#region clock
	public void begin()
	{
		playerScore = 0;
		enemyScore = 0;
		if (bearer != null)
		{
			bearer.isBearer = false;
		}
		bearer = null;
		currentState = MissionState.state_idle;
		startTime = Time.time;
		// Reads GameManager.Instance without a null check, so begin needs a GameManager in the
		// scene.
		finishTimeLeft = GameManager.Instance.levelTime;

		updateAITargets();
	}

	public void refreshStart()
	{
		// Restarts the clock but keeps the score and state.
		startTime = Time.time;
	}

	public float getTimeLeft()
	{
		// With levelTime 60, a start at time 10 and a current time of 55, this gives 15. It never
		// drops below 0.
		return Mathf.Max(0, GameManager.Instance.levelTime - (Time.time - startTime));
	}

	public float preFinishTime()
	{
		return finishTimeLeft;
	}
	#endregion clock

	#region play
	/// <summary>
	/// The next pickup while nobody has the contraband, the end object while someone has it, null
	/// once every pickup is delivered.
	/// </summary>
	MissionTarget currentTarget()
	{
		if (currentState == MissionState.state_got_contraband)
		{
			// An endObject without a MissionTarget component gives a null target.
			return endObject != null ? endObject.GetComponent<MissionTarget>() : null;
		}

		// Pickups are used in array order, whoever scores: with the score at 1 to 1, the target is
		// pickup_locations[2].
		int index = playerScore + enemyScore;
		if (pickup_locations == null || index >= pickup_locations.Length) return null;
		return pickup_locations[index];
	}

	bool isRunning
	{
		get { return MissionManager.currentMission == this && currentState != MissionState.state_idle; }
	}

	bool withinReach(Motorcycle_Controller inCar, Transform inTarget)
	{
		// Straight-line distance, with the limit included: a car exactly 10 units away with reach
		// 10 is within reach.
		return inTarget != null && (inCar.transform.position - inTarget.position).magnitude <= reach;
	}

	bool tryTake(Motorcycle_Controller inCar)
	{
		// Only one car can hold the contraband, and any car can take it, player or AI.
		if (currentState != MissionState.state_get_contraband || bearer != null) return false;

		MissionTarget target = currentTarget();
		if (target == null || !withinReach(inCar, target.transform)) return false;

		bearer = inCar;
		inCar.isBearer = true;
		currentState = MissionState.state_got_contraband;
		updateAITargets();
		return true;
	}

	bool tryDeliver(Motorcycle_Controller inCar)
	{
		if (currentState != MissionState.state_got_contraband || bearer != inCar) return false;
		if (endObject == null || !withinReach(inCar, endObject.transform)) return false;

		// The player's car, or an AI car on the player's team, scores for the player; any other AI
		// car scores for the enemy.
		if (inCar.isAI == false || inCar.isPlayerTeam)
			playerScore++;
		else
			enemyScore++;

		inCar.isBearer = false;
		bearer = null;
		// The state returns to get_contraband so the next pickup, chosen by the new total score,
		// becomes the target.
		currentState = MissionState.state_get_contraband;

		// With 3 pickups, a third delivery at 2 to 1 ends the mission; with no pickup array, the
		// first delivery ends it.
		if (pickup_locations == null || playerScore + enemyScore >= pickup_locations.Length)
		{
			MissionManager.MissionEnded(this);
		}
		else
		{
			updateAITargets();
		}
		return true;
	}

	void checkCar(Motorcycle_Controller inCar)
	{
		if (inCar == null || !isRunning) return;

		// Delivery is tried first and a take only when delivery fails, so a car that just
		// delivered cannot also take in the same call.
		if (!tryDeliver(inCar))
			tryTake(inCar);
	}

	/// <summary>
	/// The player's car, forwarded by the TriggerUp zones.
	/// </summary>
	public void OnTriggerEnter(Collider coll)
	{
		// In chase mode there is nothing to pick up, and AI cars are skipped because Update checks
		// them every frame; the player's car is checked only when it enters a trigger.
		if (chaseMode) return;

		Motorcycle_Controller tmpCC = Motorcycle_Controller.getMCFromParent(coll.transform);
		if (tmpCC == null || tmpCC.isAI) return;

		checkCar(tmpCC);
	}

	void Update()
	{
		if (!isRunning) return;

		// Unparked on every running frame, since the cars are spawned parked while the briefing
		// shows.
		unpark(firstAICar);
		unpark(secondAICar);

		if (chaseMode)
		{
			if (isWrecked(firstAICar) && isWrecked(secondAICar))
			{
				MissionManager.MissionEnded(this);
				return;
			}
		}
		else
		{
			checkCar(firstAICar);
			checkCar(secondAICar);
			// If a delivery just ended the run, the code returns here before the clock check
			// below.
			if (!isRunning) return;
		}

		// Running out of time ends the run whatever the score.
		if (getTimeLeft() <= 0)
		{
			MissionManager.MissionEnded(this);
		}
	}
	#endregion play

	#region notify
	public void notifyHello()
	{
	}

	public void notifyFlip()
	{
	}

	/// <summary>
	/// In chase mode an AI car the player hits loses a quarter of its health and breaks no part.
	/// </summary>
	public bool notifyHit(Motorcycle_Controller ownController, Collision inCollision)
	{
		// Every case other than the player's car hitting one of this mission's AI cars in chase
		// mode returns true.
		if (!chaseMode || !isMyAICar(ownController) || inCollision == null || inCollision.gameObject == null) return true;

		Motorcycle_Controller other = Motorcycle_Controller.getMCFromParent(inCollision.gameObject);
		if (other == null || other != Motorcycle_Controller.playerCar) return true;

		// A car starting at health 1 is wrecked after four hits, since isWrecked counts 0 or
		// below.
		ownController.carHealth -= 0.25f;
		return false;
	}

	public void notifyDamage()
	{
	}

	public void notifyBigJump()
	{
	}
	#endregion notify

	public void end(bool cancelled)
	{
		// Time left is taken before anything else, so both the star share and preFinishTime use
		// the moment end was called.
		finishTimeLeft = getTimeLeft();

		bool[] before = currentStars();
		bool[] earned = new bool[4];

		bool won = false;
		// A cancelled run never wins. A normal run needs strictly more points than the other team,
		// so a tie loses.
		if (!cancelled)
		{
			if (chaseMode)
				won = isWrecked(firstAICar) && isWrecked(secondAICar);
			else
				won = playerScore > enemyScore;
		}

		if (won)
		{
			// With levelTime 120 and 70 seconds left, the share is about 0.58, which earns stars 1
			// to 3 but not 4. A share of exactly 0.25 earns no second star, since the tests are
			// strict.
			float share = finishTimeLeft / GameManager.Instance.levelTime;
			earned[0] = true;
			earned[1] = share > 0.25f;
			earned[2] = share > 0.5f;
			earned[3] = share > 0.75f;
		}

		// Saved stars only ever gain.
		star1 = star1 || earned[0];
		star2 = star2 || earned[1];
		star3 = star3 || earned[2];
		star4 = star4 || earned[3];
		saveStars();
		CollectyCoin.dirtyCache();

		starsBefore = before;
		starsAfter = currentStars();
		starsEarned = earned;

		// Setting idle stops Update and the trigger checks for this mission.
		currentState = MissionState.state_idle;
	}
}
