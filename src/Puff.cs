using UnityEngine;

/// <summary>
/// Places pooled effect objects: the "puff" cloud and the flying "cone" (PoolManager prefabs).
/// </summary>
public static class Puff
{
	// A big puff is drawn at twice the size.
	public static void makeManyPuffs(Vector3 inPos, bool isBig)
	{
		GameObject puff = PoolManager.make("puff");
		if (puff == null) return;
		
		puff.transform.position = inPos;
		puff.transform.localScale = Vector3.one * (isBig ? 2f : 1f);
	}
	
	public static void makeCone(Vector3 inPos, Vector3 inDirection, Vector3 inForce)
	{
		GameObject cone = PoolManager.make("cone");
		if (cone == null) return;
		
		cone.transform.position = inPos;
		if (cone.rigidbody != null)
		{
			cone.rigidbody.velocity = inDirection;
			cone.rigidbody.angularVelocity = inForce;
		}
	}
}
