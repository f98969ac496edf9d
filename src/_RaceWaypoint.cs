using UnityEngine;

/// <summary>
/// Empty placeholder types with no behaviour yet.
/// </summary>
public class Competitor : MonoBehaviour
{
	
}
public class RaceWaypoint : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}

public class RaceWaypointManager : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
