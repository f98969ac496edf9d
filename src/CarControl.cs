using UnityEngine;

/// <summary>
/// Inputs of a car, written by the AI and read by the brake lights.
/// </summary>
public class CarControl : MonoBehaviour
{
	public float brakeInput;
	public int gearInput;
	public float motorInput;
	public float steerInput;
	public float handbrakeInput;
}
