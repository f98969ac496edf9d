using UnityEngine;

/// <summary>
/// Hides its object as soon as it wakes, so templates placed in a scene stay out of sight. Code
/// that shows a copy removes this component first.
/// </summary>
public class ObjectHide : MonoBehaviour
{
	void Awake()
	{
		gameObject.SetActive(false);
	}
}
