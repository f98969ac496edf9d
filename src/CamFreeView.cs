using UnityEngine;

/// <summary>
/// Free look of the driver's camera; CarCameras only switches it off.
/// </summary>
public class CamFreeView : MonoBehaviour
{
}
