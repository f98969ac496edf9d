using System;
using UnityEngine;

/// <summary>
/// One minimap marker as MinimapManager keeps it: where it is and how it should look.
/// </summary>
[Serializable]
public class MarkerData
{
	public Vector3 Location;
	public float Rotation;
	public Vector3 Scale = Vector3.one;
	public MinimapManager.MarkerSprites Sprite;
	public MinimapManager.MarkerSprites OffScreenSprite;
	public MinimapManager.MarkerStates State;
	public bool AlwaysVisible;
	public bool RotateAway;
	public bool RotateAwayOffScreen;
}
