using UnityEngine;

/// <summary>
/// Hands out the minimap marker ids, one MarkerStorage per marker type. A marker's id is its index
/// in the storage of its type; ClearAllMarkers empties them all, so ids start again from 0. Nothing
/// is drawn here.
/// </summary>
public class MinimapManager : MonoBehaviour
{
	public enum MarkerType
	{
		Collectable,
		ng_tex_4star_fourstar,
	}
	
	public enum MarkerSprites
	{
		ng_tex_4star_fourstar,
		AI_friendly,
		AI_enemy,
	}
	
	public enum MarkerStates
	{
		Visible,
	}
	
	public static MinimapManager Instance;
	
	public float ZoomLevel = 1f;
	
	private MarkerStorage[] storages = new MarkerStorage[System.Enum.GetValues(typeof(MarkerType)).Length];
	
	void Awake()
	{
		Instance = this;
	}
	
	MarkerStorage storageFor(MarkerType inType)
	{
		int index = (int)inType;
		if (storages[index] == null)
		{
			storages[index] = new MarkerStorage();
		}
		return storages[index];
	}
	
	public int CreateMarker(MarkerType inType, Vector3 inPosition)
	{
		MarkerStorage storage = storageFor(inType);
		storage.Data.Add(new MarkerData());
		return storage.Data.Count - 1;
	}
	
	public bool MarkerIsValid(MarkerType inType, int inID)
	{
		return inID >= 0 && inID < storageFor(inType).Data.Count;
	}
	
	public void ClearAllMarkers()
	{
		for (int n = 0; n < storages.Length; n++)
		{
			if (storages[n] != null)
			{
				storages[n].Data.Clear();
			}
		}
	}
	
	// Nothing is drawn, so what a marker looks like and where it is are not kept.
	public void SetMarkerLocation(MarkerType inType, int inID, Vector3 inLocation) { }
	public void SetMarkerRotation(MarkerType inType, int inID, float inRotation) { }
	public void SetMarkerScale(MarkerType inType, int inID, Vector3 inScale) { }
	public void SetMarkerSprite(MarkerType inType, int inID, MarkerSprites inSprite) { }
	public void SetMarkerOffScreenSprite(MarkerType inType, int inID, MarkerSprites inSprite) { }
	public void SetMarkerState(MarkerType inType, MarkerStates inState, int inID) { }
	public void SetMarkerAlwaysVisible(MarkerType inType, int inID, bool inVal) { }
	public void SetMarkerRotateAway(MarkerType inType, int inID, bool inVal) { }
	public void SetMarkerRotateAwayOffScreen(MarkerType inType, int inID, bool inVal) { }
}
