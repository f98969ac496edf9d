/*
 * Stores a local position along with a flag saying it was recorded.
 */
using UnityEngine;

public class Meshcore_Position : MonoBehaviour
{
	public Vector3 originalLocalPosition = Vector3.zero;
	public bool wasSet = false;
}
