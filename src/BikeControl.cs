using UnityEngine;

/// <summary>
/// Controller of a bike: touch button flags, the AI's inputs, and reset to a restore point. The
/// AI's inputs, or the player's, drive it (CarControl.drive).
/// </summary>
public class BikeControl : MonoBehaviour
{
	public static BikeControl Instance;

	public bool isLeftDown;
	public bool isRightDown;
	public bool isForwardDown;
	public bool isBackwardDown;
	public bool isHandbrakedown;

	public float brake;
	public int currentGear;

	public float AI_STEER;
	public float AI_ACCEL;
	public float AI_BRAKE;
	public float AI_HANDBRAKE;

	public float topSpeed = 20f;

	void Start()
	{
		Motorcycle_Controller mc = GetComponent<Motorcycle_Controller>();
		if (mc != null && !mc.isAI && !GameManager.playerInGarage)
		{
			Instance = this;
			sendToCamera();
		}
	}

	// The AI backs up in gear 0; braking lights the brake lights.
	void FixedUpdate()
	{
		float steer = AI_STEER, motor = currentGear == 0 ? -Mathf.Abs(AI_ACCEL) : AI_ACCEL, handbrake = AI_HANDBRAKE;
		brake = AI_BRAKE;
		if (Instance == this)
		{
			CarControl.readPlayer(this, isLeftDown, isRightDown, isForwardDown, isBackwardDown, out steer, out motor, out brake);
			handbrake = isHandbrakedown ? 1f : 0f;
		}
		CarControl.drive(this, motor, steer, Mathf.Max(brake, handbrake), topSpeed);
	}

	public void sendToCamera()
	{
		CamSmoothFollow.nextCenterOfMass = transform;
	}

	public void Reload()
	{
		resetVehicle(false);
	}

	/// <summary>
	/// Restores broken parts; with toRestorePoint the bike is stopped and moved to the nearest
	/// restore point, as a car is (CarMain.resetVehicle).
	/// </summary>
	public void resetVehicle(bool toRestorePoint)
	{
		CarMain.resetVehicle(this, toRestorePoint);
	}
}
