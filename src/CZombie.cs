using UnityEngine;

/// <summary>
/// The solid package spawned for a coin with spawnZombie. The coin's own trigger is removed, so a
/// hit on the package is passed on to it (triggerObject). A knocked-out package lies hidden.
/// </summary>
public class CZombie : MonoBehaviour
{
	public int myGroup = 0;
	public CollectyCoin triggerObject;
	
	void OnCollisionEnter(Collision inCollision)
	{
		if (triggerObject != null && inCollision.gameObject != null)
		{
			triggerObject.OnTriggerEnter(inCollision.gameObject.collider);
		}
	}
	
	public void setKnockout(bool inVal)
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int n = 0; n < renderers.Length; n++)
		{
			renderers[n].enabled = !inVal;
		}
	}
}
