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
		resetVehicle(this, toRestorePoint);
	}

	// The reset shared by cars and bikes.
	public static void resetVehicle(Component inVehicle, bool toRestorePoint)
	{
		Motorcycle_Controller mc = inVehicle.GetComponent<Motorcycle_Controller>();
		if (mc != null)
			mc.restoreBreakables();

		if (toRestorePoint)
		{
			Rigidbody body = inVehicle.rigidbody;
			if (body != null)
			{
				body.velocity = Vector3.zero;
				body.angularVelocity = Vector3.zero;
			}
			Transform t = inVehicle.transform;
			if (LevelManager.getNearestRestorePoint(t.position))
				t.position = LevelManager.lastRestorePoint;
		}
	}

	public void checkYVal()
	{
		if (transform.position.y < minimumY)
			resetVehicle(true);
	}
}
