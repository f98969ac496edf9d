/*
 * Turns this object to face the current camera and swaps its mesh through flashMeshes every 0.4 s
 * while no mission is running. When a mission starts the mesh is cleared; after it ends the cycle
 * restarts.
 */
using UnityEngine;

public class MeshFlasher : MonoBehaviour
{
	/// <summary>
	/// Index of the mesh shown; -1 means hidden because a mission is running.
	/// </summary>
	private int helpMeshState = 0;
	public Mesh[] flashMeshes;
	private MeshFilter filter;
	private float nextTimeUpdate = -1;
	
	private void Update()
	{
		if(Time.time < nextTimeUpdate)	return;
		if(!StateManager.shouldThingsTick) { return; }
		if(CamEffects.currentCamera == null) { return; }
		
		if(helpMeshState != -1)
		{
			nextTimeUpdate = Time.time + 0.4f;
			// Advances before assigning, so with three meshes the order is 1, 2, 0, 1; the array
			// needs at least one mesh.
			helpMeshState = (helpMeshState+1) % flashMeshes.Length;
			if(filter == null)	filter = GetComponent<MeshFilter>();
			filter.sharedMesh = flashMeshes[helpMeshState];
			
			transform.LookAt(CamEffects.currentCamera.transform);
			if(MissionManager.currentMission != null)
			{
				// The mesh is shown for one step and cleared right away if a mission is already
				// running.
				helpMeshState = -1;
				filter.sharedMesh = null;
			}
		}
		else if(MissionManager.currentMission == null)
		{
			helpMeshState = 0;
		}
	}
}
