/*
 * Removes its own game object each time it is reset.
 */
using UnityEngine;

public class CDestroy : CObject
{
	override public void ResetObject(){
		base.ResetObject();
		
		Destroy(gameObject);
	}
	
}
