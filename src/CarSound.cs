/*
 * Exposes two AudioSource slots, one for body impacts and one for skids, for the inspector to
 * fill.
 */
using UnityEngine;

public class CarSound : MonoBehaviour
{
	public AudioSource BodyImpactAudio;
	public AudioSource SkidAudio;
}
