/*
 * Keeps the registered races, the one being run and the last one run, and forwards flip, hit,
 * damage and big-jump events to the running race, if there is one. startRace and raceEnded bracket
 * a race, handling the camera, player body, minimap and menus around the race's setup, begin and
 * end calls. Static lists map each of six competitor slots to a character, a race position, a
 * distance and a score. resetVehicle or resetEverything must fill these lists before any getter or
 * registerDistanceForCompetitor indexes them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RaceManager : MonoBehaviour
{
	public const int MAX_LAPS = 5;
	public const int NUM_CHARACTERS = 8;
	/// <summary>
	/// resetVehicle hands out characters 0 to 5; characters 6 and 7 enter the table only as the
	/// player's own pick.
	/// </summary>
	public const int NUM_NONBONUS_CHARACTERS = 6;
	public const int MAX_COMPETITORS = 6;

	public static RaceHandler currentRace;
	
	public static RaceHandler lastRace;
	
	private static List<RaceHandler> raceList = new List<RaceHandler>();
	
	public static RaceManager self;
	
	public static bool initialised = false;


	void Awake()
	{
		// Only the first instance becomes self and clears race data; later instances leave the
		// static state alone.
		if (self == null) {
			self = this;
			
			ClearRaceData();
		}
	}
	
	public void ClearRaceData() {


	
		if (MinimapManager.Instance != null) {
			MinimapManager.Instance.ClearAllMarkers();
		}

		currentRace = null;
	}
	
	public static void RegisterRace(RaceHandler inRace)
	{
		if (!raceList.Contains(inRace)) {
			raceList.Add(inRace);
			inRace.init();
		} else {
			Debug.LogError("RaceManager::RegisterRace- Duplicate Race " + inRace.gameObject.name);
		}
	}
	
	public static void startRace(RaceHandler inRace)
	{
		CObjectManager.ResetTraffic ();
		currentRace = inRace;
		lastRace = inRace;
		
		MinimapManager.Instance.ClearAllMarkers();
		
		// Places the camera 10 units behind and 4 above the player, looking at it, and then halts
		// the player's body so the race starts from rest.
		CamSmoothFollow.self.transform.position = Motorcycle_Controller.playerCar.transform.position - (Motorcycle_Controller.playerCar.transform.forward * 10) + (Vector3.up * 4);
		CamSmoothFollow.self.transform.LookAt(Motorcycle_Controller.playerCar.transform);
		
		Motorcycle_Controller.playerCar.body.velocity = Vector3.zero;
		Motorcycle_Controller.playerCar.body.angularVelocity = Vector3.zero;

		Debug.Log ("TODO: restore ALL competitors?!");

		currentRace.setup();

		Debug.Log ("MissionStart menu could be problematic...");
		Moo_MissionStart.show();
		
		currentRace.begin();
	}
	
	public static void raceEnded(RaceHandler inRace)
	{
		Instructor.lastTotalScore = 0;

		currentRace.end();


		Moo_Eval.show();

		MinimapManager.Instance.ClearAllMarkers();
		// Every registered race gets its marker back after the minimap is cleared; clearing
		// currentRace afterwards makes later events no-ops.
		foreach (RaceHandler race in raceList)
		{
			race.addMarker();
		}
		
		currentRace = null;

	}
	
	
	// Forward the events to the current, if any
	public static void notifyFlip() {
		if (currentRace != null) {
			currentRace.notifyFlip();
		}
	}
	
	public static bool notifyHit(Motorcycle_Controller ownController, Collision inCollision) {
		if (currentRace != null) {
			return currentRace.notifyHit(ownController, inCollision);
		} else {
			return false;
		}
	}
	
	public static void notifyDamage() {
		if (currentRace != null) {
			currentRace.notifyDamage();
		}
	}
	

	public static void notifyBigJump() {
		if (currentRace != null) {
			currentRace.notifyBigJump();
		}
	}
	

#region Competitor stuff


	private static List<int> _character_for_competitor = new List<int>();
	public static List<int> _position_for_competitor = new List<int>();
	public static List<float> _distance_for_competitor = new List<float>();
	public static List<int> _score_for_competitor = new List<int>();



	public static int currentPlayerCharacter {
		get {
			return GameManager.selectedVehicle;
		}
	}

	public static void setPlayerCharacter( int inID )
	{
		resetVehicle ();
	}

	public static void resetEverything()
	{

		_score_for_competitor.Clear ();

		for( int i=0; i<MAX_COMPETITORS; i++ )
		{
			_score_for_competitor.Add(0);
		}
	}

	public static void resetVehicle()
	{
		_character_for_competitor.Clear ();
		_position_for_competitor.Clear ();
		_distance_for_competitor.Clear ();

		// Starts from identity: competitor i has character i, position i and distance i.
		for (int i=0; i<MAX_COMPETITORS; i++) {
			_character_for_competitor.Add (i);
			_position_for_competitor.Add (i);
			_distance_for_competitor.Add (i);
		}

		// Competitor 0 is the player. Picking vehicle 3 swaps it in, giving [3,1,2,0,4,5]; picking
		// bonus vehicle 7 overwrites slot 0, giving [7,1,2,3,4,5] with character 0 left out.
		if (currentPlayerCharacter < MAX_COMPETITORS) {
			swapCompetitors (currentPlayerCharacter, 0);
		} else {
			_character_for_competitor [0] = currentPlayerCharacter;
		}

		randomiseNonPlayerCharacters ();
		initialised = true;

	}

	private static void swapCompetitors( int a, int b )
	{
		int c = _character_for_competitor[a];
		_character_for_competitor[a] = _character_for_competitor[b];
		_character_for_competitor[b] = c;
	}

	private static void randomiseNonPlayerCharacters()
	{
		// Twenty swaps shuffle the opponents' characters; drawing the same slot twice makes that
		// swap do nothing.
		for (int i=0; i<20; i++) {
			// a and b fall in 1..5, each equally likely, so slot 0 keeps the player's character.
			int a = UnityEngine.Random.Range(1, NUM_NONBONUS_CHARACTERS);
			int b = UnityEngine.Random.Range(1, NUM_NONBONUS_CHARACTERS);

			swapCompetitors (a, b);
		}
	}

	public static void dumpCompetitors()
	{

		for (int i=0; i<MAX_COMPETITORS; i++)
		{
			Debug.Log ("player "+i+" is using character "+getCharacterForCompetitor(i));
		}

		for (int i=0; i<NUM_CHARACTERS; i++)
		{
			Debug.Log ("character "+i+" is being played by competitor "+getCompetitorForCharacter(i));
		}
	}

	public static int getCharacterForCompetitor(int inCompetitor)
	{
		// Indices wrap modulo six, so competitor 7 reads slot 1.
		return _character_for_competitor[(inCompetitor % MAX_COMPETITORS)];
	}

	public static int getCompetitorForCharacter(int inCharacter)
	{
		// Linear search that returns -1 when no competitor has the character, as with character 0
		// after a bonus pick; on duplicates it logs and keeps the last match.
		int theResult = -1;

		for (int i=0; i<_character_for_competitor.Count; i++)
		{
			if( _character_for_competitor[i] == inCharacter )
			{
				if (theResult != -1)
				{
					Debug.Log ("Duplicate character assignment! char:" + inCharacter);
				}

				theResult = i;
			}
		}
		
		return theResult;
	}

	public static int getPositionForCompetitor(int inCompetitor)
	{
		// -1 is treated as last place, 5.
		if (inCompetitor == -1)
			return MAX_COMPETITORS -1;

		return _position_for_competitor[(inCompetitor % MAX_COMPETITORS)];
	}

	public static void registerDistanceForCompetitor(int inCompetitor, float inDistance)
	{
		_distance_for_competitor [inCompetitor] = inDistance;
	}

	public static bool isCompetitorFinished(int inCompetitor)
	{
		if (currentRace != null) {
			return currentRace.isCompetitorFinished(inCompetitor);
		}

		return false;
	}

	public static void recalculatePositions()
	{
		// A competitor's 0-based position counts everyone farther along, plus equal-distance
		// competitors with a higher index. Ties therefore rank the higher index ahead and
		// positions stay distinct: distances [10,30,30,5,0,0] give positions [2,1,0,3,5,4].
		for (int i=0; i<MAX_COMPETITORS; i++)
		{
			int myPos = 0;
			float myDistance = _distance_for_competitor[i];
			
			for (int j=0; j<MAX_COMPETITORS; j++)
			{
				if ( _distance_for_competitor[j] > myDistance )
					myPos++;
				
				if ( _distance_for_competitor[j] == myDistance && i < j )
					myPos++;
			}
			
			_position_for_competitor[i] = myPos;
		}
	}

	public static string stringFromPosition( int inVal )
	{
		// Positions are 0-based; 8 or more falls to "1st", and negatives give the error text.
		if( inVal > -1)
		{
			switch( inVal )
			{
			case 0:
				return "1st";
			case 1:
				return "2nd";
			case 2:
				return "3rd";
			case 3:
				return "4th";
			case 4:
				return "5th";
			case 5:
				return "6th";
			case 6:
				return "7th";
			case 7:
				return "8th";
			default:
				return "1st";
			}
		}
		
		return "Error -1!";
	}

	#endregion

}
