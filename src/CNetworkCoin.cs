/*
 * Fails its secondary check whenever a mission is current, otherwise defers to the base check.
 */
using UnityEngine;

public class CNetworkCoin : CObject {
	public int networkID = 0;
	public int networkValue = 1;
	
	protected override bool secondaryCheck(){
		if (MissionManager.currentMission!=null)
			return false;
		
		return base.secondaryCheck ();
	}
	
	
}
