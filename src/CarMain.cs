using UnityEngine;

/// <summary>
/// Controller of a car: touch button flags, its camera, and reset to a restore point. The
/// player's inputs go to its CarControl, which drives it.
/// </summary>
public class CarMain : MonoBehaviour
{
	public static CarMain Instance;

	public static bool accelerometerControls = false;

	public bool isLeftDown;
	public bool isRightDown;
	public bool isForwardDown;
	public bool isBackwardDown;
	public bool isHandbrakedown;

	// Below this height the car counts as fallen out of the level.
	public float minimumY = -100.0f;

	private Camera _mainCamera;
	public Camera MainCamera
	{
		get
		{
			if (_mainCamera == null)
				_mainCamera = Camera.main;
			return _mainCamera;
		}
	}

	void Start()
	{
		Motorcycle_Controller mc = GetComponent<Motorcycle_Controller>();
		if (mc != null && !mc.isAI && !GameManager.playerInGarage)
		{
			Instance = this;
			sendToCamera();
		}
	}

	void FixedUpdate()
	{
		CarControl control = GetComponent<CarControl>();
		if (Instance != this || control == null) return;
		CarControl.readPlayer(this, isLeftDown, isRightDown, isForwardDown, isBackwardDown, out control.steerInput, out control.motorInput, out control.brakeInput);
		control.handbrakeInput = isHandbrakedown ? 1f : 0f;
	}

	public void sendToCamera()
	{
		CamSmoothFollow.nextCenterOfMass = transform;
	}

	/// <summary>
	/// Restores broken parts; with toRestorePoint the car is stopped and moved to the nearest
	/// restore point.
	/// </summary>
	public void resetVehicle(bool toRestorePoint)
	{
		Motorcycle_Controller mc = GetComponent<Motorcycle_Controller>();
		if (mc != null)
			mc.restoreBreakables();

		if (toRestorePoint)
		{
			if (rigidbody != null)
			{
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
			}
			if (LevelManager.getNearestRestorePoint(transform.position))
				transform.position = LevelManager.lastRestorePoint;
		}
	}

	public void checkYVal()
	{
		if (transform.position.y < minimumY)
			resetVehicle(true);
	}
}
