using UnityEngine;

/// <summary>
/// Which of the cameras is in use; 0 is the chase camera.
/// </summary>
public class CameraSwitch : MonoBehaviour
{
	public static CameraSwitch Instance;

	public int currentCamID = 0;

	void Awake()
	{
		Instance = this;
	}

	public int getCamID()
	{
		return currentCamID;
	}
}
