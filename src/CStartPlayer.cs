using UnityEngine;

/// <summary>
/// The person a mission starts from; knows whether the player's car is standing in its trigger.
/// </summary>
public class CStartPlayer : MonoBehaviour
{
	public bool carInside = false;
	public bool publiclyVisible = false;

	public void OnTriggerEnter(Collider coll)
	{
		Motorcycle_Controller tmpCC = Motorcycle_Controller.getMCFromParent(coll.transform);
		if (tmpCC != null && tmpCC.isAI == false)
		{
			carInside = true;
		}
	}

	public void OnTriggerExit(Collider coll)
	{
		Motorcycle_Controller tmpCC = Motorcycle_Controller.getMCFromParent(coll.transform);
		if (tmpCC != null && tmpCC.isAI == false)
		{
			carInside = false;
		}
	}
}
