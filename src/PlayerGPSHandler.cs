using UnityEngine;

/// <summary>
/// Keeps the running mission and the navigation path from the player to its end object.
/// </summary>
public class PlayerGPSHandler : MonoBehaviour
{
	public static PlayerGPSHandler self;

	public MissionHandler currentMission;
	public NavMeshPath path;

	void Awake()
	{
		self = this;
	}

	public void beginMission(MissionHandler inMission)
	{
		currentMission = inMission;
		path = null;

		if (inMission != null && inMission.endObject != null && Motorcycle_Controller.playerCar != null)
		{
			path = new NavMeshPath();
			NavMesh.CalculatePath(Motorcycle_Controller.playerCar.transform.position, inMission.endObject.transform.position, -1, path);
		}
	}

	public void endMission(MissionHandler inMission)
	{
		if (inMission == currentMission)
		{
			currentMission = null;
			path = null;
		}
	}
}
