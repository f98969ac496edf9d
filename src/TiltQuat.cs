using UnityEngine;

/// <summary>
/// Reads the device tilt each frame for the accelerometer steering.
/// </summary>
public class TiltQuat : MonoBehaviour
{
	public static TiltQuat self;

	public float xPos;

	void Awake()
	{
		self = this;
	}

	void Update()
	{
		xPos = Input.acceleration.x;
	}
}
