/*
 * Bobs the object vertically around the local position it had on its first Update, using
 * sin(Time.time × sinPeriod) × sinAmplitude, while spinning it about world up at spinSpeed degrees
 * per second.
 */
using UnityEngine;

public class TeamArrow : MonoBehaviour
{
	public float sinAmplitude = 1;
	public float sinPeriod = 1;
	public float spinSpeed = 41;
	private bool _gotTransform = false;
	private Transform _transform;
	private Vector3 _localPosition;
	
	void Update()
	{
		// The start position is captured once, so the bob stays centred on where the object was
		// when first updated.
		if (!_gotTransform) {
			_gotTransform = true;
			_transform = transform;
			_localPosition = _transform.localPosition;
		}
		_transform.localPosition = _localPosition + (Vector3.up * Mathf.Sin(Time.time * sinPeriod) * sinAmplitude);
		_transform.eulerAngles += Vector3.up * Time.deltaTime * spinSpeed;
	}
}
