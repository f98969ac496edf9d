using UnityEngine;

/// <summary>
/// Holds the camera that billboards face, set by CamEffects.
/// </summary>
public class Billboarder : MonoBehaviour
{
	public static Camera currentCamera;
}
