/*
 * Stores marker data for other code to read. CreateMarker appends a MarkerData at a position and
 * returns its index. Each SetMarker method changes one field of that entry through getMarker,
 * which drops calls whose id is out of range. A storage for a type is created the first time that
 * type is used.
 */
using UnityEngine;

/// <summary>
/// Keeps the minimap markers, one MarkerStorage per marker type. A marker's id is its index in
/// the storage of its type; ClearAllMarkers empties them all, so ids start again from 0. Nothing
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
	
	/// <summary>
	/// Set in Awake, so the last MinimapManager to wake wins and callers see null before any has
	/// woken.
	/// </summary>
	public static MinimapManager Instance;
	
	public float ZoomLevel = 1f;
	
	/// <summary>
	/// One slot per MarkerType value, sized from the enum itself, so a new enum value gets a slot
	/// without other changes; storageFor indexes it by the enum's int value, which runs 0, 1 for
	/// the declared members.
	/// </summary>
	private MarkerStorage[] storages = new MarkerStorage[System.Enum.GetValues(typeof(MarkerType)).Length];
	
	void Awake()
	{
		Instance = this;
	}
	
	/// <summary>
	/// Fills the slot lazily, so even a validity check on an unused type creates an empty storage.
	/// </summary>
	MarkerStorage storageFor(MarkerType inType)
	{
		int index = (int)inType;
		if (storages[index] == null)
		{
			storages[index] = new MarkerStorage();
		}
		return storages[index];
	}
	
	// Calls with an id that is not (or no longer) valid are ignored.
	MarkerData getMarker(MarkerType inType, int inID)
	{
		if (!MarkerIsValid(inType, inID))
		{
			return null;
		}
		return storageFor(inType).Data[inID];
	}
	
	public int CreateMarker(MarkerType inType, Vector3 inPosition)
	{
		MarkerStorage storage = storageFor(inType);
		MarkerData marker = new MarkerData();
		marker.Location = inPosition;
		storage.Data.Add(marker);
		// The id is the new entry's index: the third marker of a type gets 2.
		return storage.Data.Count - 1;
	}
	
	public bool MarkerIsValid(MarkerType inType, int inID)
	{
		// An id of -1, such as MissionHandler holds before it adds its marker, always fails this
		// check.
		return inID >= 0 && inID < storageFor(inType).Data.Count;
	}
	
	public void ClearAllMarkers()
	{
		// The storage objects stay and only their lists empty, so an id handed out before the
		// clear can match a marker created after it.
		for (int n = 0; n < storages.Length; n++)
		{
			if (storages[n] != null)
			{
				storages[n].Data.Clear();
			}
		}
	}
	
	public void SetMarkerLocation(MarkerType inType, int inID, Vector3 inLocation)
	{
		MarkerData marker = getMarker(inType, inID);
		if (marker != null) marker.Location = inLocation;
	}
	
	public void SetMarkerRotation(MarkerType inType, int inID, float inRotation)
	{
		MarkerData marker = getMarker(inType, inID);
		if (marker != null) marker.Rotation = inRotation;
	}
	
	public void SetMarkerScale(MarkerType inType, int inID, Vector3 inScale)
	{
		MarkerData marker = getMarker(inType, inID);
		if (marker != null) marker.Scale = inScale;
	}
	
	public void SetMarkerSprite(MarkerType inType, int inID, MarkerSprites inSprite)
	{
		MarkerData marker = getMarker(inType, inID);
		if (marker != null) marker.Sprite = inSprite;
	}
	
	public void SetMarkerOffScreenSprite(MarkerType inType, int inID, MarkerSprites inSprite)
	{
		MarkerData marker = getMarker(inType, inID);
		if (marker != null) marker.OffScreenSprite = inSprite;
	}
	
	/// <summary>
	/// Unlike the other setters, this one takes the state before the id.
	/// </summary>
	public void SetMarkerState(MarkerType inType, MarkerStates inState, int inID)
	{
		MarkerData marker = getMarker(inType, inID);
		if (marker != null) marker.State = inState;
	}
	
	public void SetMarkerAlwaysVisible(MarkerType inType, int inID, bool inVal)
	{
		MarkerData marker = getMarker(inType, inID);
		if (marker != null) marker.AlwaysVisible = inVal;
	}
	
	public void SetMarkerRotateAway(MarkerType inType, int inID, bool inVal)
	{
		MarkerData marker = getMarker(inType, inID);
		if (marker != null) marker.RotateAway = inVal;
	}
	
	public void SetMarkerRotateAwayOffScreen(MarkerType inType, int inID, bool inVal)
	{
		MarkerData marker = getMarker(inType, inID);
		if (marker != null) marker.RotateAwayOffScreen = inVal;
	}
}
