/*
 * Holds a race's number, title, description and start position objects, and provides the lifecycle
 * and event calls RaceManager forwards to it. Here those calls do nothing or only log, no
 * competitor ever counts as finished, and every hit returns true.
 */
using UnityEngine;

public class RaceHandler : MonoBehaviour
{
	public int raceNumber;

	public string raceTitle = "Race Name 00";
	public string raceDescription = "Race Desc 00";

	public GameObject[] startPositions;


	public void addMarker(){
		Debug.Log( "TODO: RaceHandler.addMarker");

	}



	public void init(){
	}

	public void setup(){
	}
	public void begin(){

	}
	public bool isCompetitorFinished( int inCompetitor ){
		return false;
	}
	public void end(bool wasCancelled=false){
	}
	public void notifyFlip(){
		Debug.Log("notifyflip");

	}

	public bool notifyHit(Motorcycle_Controller ownController, Collision inCollision) {
		Debug.Log("notifyCollision");
		return true;
	}

	public void notifyDamage(){
		Debug.Log("notifyDamage");

	}

	public void notifyBigJump(){

		Debug.Log("notifyBigJump");

	}
}
