/*
 * Registers one minimap marker at this object's position on the first LateUpdate where ticking is
 * on and the minimap manager exists, then makes it always visible, rotating away, with its sprite
 * and a visible state. The position is read once, so later movement is not passed to the marker
 * here.
 */
using UnityEngine;

public class MinimapIcon : MonoBehaviour
{
    /// <summary>
    /// Set before the manager calls so registration runs once only.
    /// </summary>
    private bool registered = false;
	/// <summary>
	/// Stays -1 until the manager returns a marker id.
	/// </summary>
	private int myID = -1;

    void LateUpdate()
    {
		if (!registered && StateManager.shouldThingsTick && MinimapManager.Instance != null)
		{
			registered = true;
			
			myID = MinimapManager.Instance.CreateMarker(MinimapManager.MarkerType.ng_tex_4star_fourstar, transform.position);
			Debug.Log("Created marker with id " + myID + " for gameObject " + gameObject);
			
			MinimapManager.Instance.SetMarkerAlwaysVisible(MinimapManager.MarkerType.ng_tex_4star_fourstar, myID, true);
			MinimapManager.Instance.SetMarkerRotateAway(MinimapManager.MarkerType.ng_tex_4star_fourstar, myID, true);
			MinimapManager.Instance.SetMarkerSprite(MinimapManager.MarkerType.ng_tex_4star_fourstar, myID, MinimapManager.MarkerSprites.ng_tex_4star_fourstar);
			MinimapManager.Instance.SetMarkerState(MinimapManager.MarkerType.ng_tex_4star_fourstar, MinimapManager.MarkerStates.Visible, myID);
		}
	}
}
