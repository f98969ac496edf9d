using UnityEngine;

/// <summary>
/// Inputs of a car, written by the AI or, for the player, by CarMain, and read by the brake
/// lights. On the ground they drive the body each fixed step (drive).
/// </summary>
public class CarControl : MonoBehaviour
{
	public float brakeInput;
	public int gearInput;
	public float motorInput;
	public float steerInput;
	public float handbrakeInput;
	public float topSpeed = 24f;

	void FixedUpdate()
	{
		drive(this, motorInput, steerInput, Mathf.Max(brakeInput, handbrakeInput), topSpeed);
	}

	/// <summary>
	/// While its wheels are down the vehicle turns by the steer input, a full turn a second per unit
	/// and at most 120 degrees a second, once rolling at 5 (the other way when backing up), speeds
	/// up along its forward by the motor input up to top speed (backing up to half of it), slows by
	/// the brake, and rolls out slowly without motor. The wheels grip: the body goes where it
	/// faces, its rise or fall kept, and what pushes it across its facing fades within two seconds.
	/// </summary>
	public static void drive(Component inVehicle, float inMotor, float inSteer, float inBrake, float inTopSpeed)
	{
		Motorcycle_Controller mc = inVehicle.GetComponent<Motorcycle_Controller>();
		Rigidbody body = inVehicle.rigidbody;
		if (mc == null || body == null || !mc.isGrounded || body.velocity.y > 1f) return; // rising fast: launched off the ground

		Transform t = inVehicle.transform;
		float speed = Vector3.Dot(body.velocity, t.forward);
		float rising = body.velocity.y;
		Vector3 across = (body.velocity - t.forward * speed - Vector3.up * rising) * (1f - 1.5f * Time.fixedDeltaTime);
		t.Rotate(Vector3.up * Mathf.Clamp(inSteer * 360f, -120f, 120f) * Mathf.Clamp(speed / 5f, -1f, 1f) * Time.fixedDeltaTime);
		speed = Mathf.Clamp(speed + inMotor * 10f * Time.fixedDeltaTime, Mathf.Min(speed, -inTopSpeed / 2f), Mathf.Max(speed, inTopSpeed));
		float slowing = (inBrake * 20f + (inMotor == 0 ? 1f : 0f)) * Time.fixedDeltaTime;
		speed -= Mathf.Clamp(speed, -slowing, slowing);
		body.velocity = t.forward * speed + Vector3.up * rising + across;
	}

	/// <summary>
	/// The player's steer and motor from the "Horizontal" and "Vertical" axes, the touch buttons
	/// overriding them; pulling back while rolling forward brakes instead.
	/// </summary>
	public static void readPlayer(Component inVehicle, bool inLeft, bool inRight, bool inForward, bool inBackward, out float steer, out float motor, out float brake)
	{
		steer = inRight ? 1f : inLeft ? -1f : Input.GetAxis("Horizontal");
		motor = inForward ? 1f : inBackward ? -1f : Input.GetAxis("Vertical");
		brake = 0;
		if (motor < 0 && Vector3.Dot(inVehicle.rigidbody.velocity, inVehicle.transform.forward) > 0.5f)
		{
			brake = -motor;
			motor = 0;
		}
	}
}
