using UnityEngine;

/// <summary>
/// On a hard hit that the mission allows, the first breakable part that can still break comes
/// off.
/// </summary>
public class CarDamage : MonoBehaviour
{
	// Relative speed a hit must exceed to break a part.
	public float damageThreshold = 10.0f;

	private Motorcycle_Controller _myController;

	public void OnCollisionEnter(Collision c)
	{
		if (_myController == null)
			_myController = GetComponent<Motorcycle_Controller>();
		if (_myController == null || c == null)
			return;

		if (!MissionManager.notifyHit(_myController, c))
			return;

		if (c.relativeVelocity.magnitude > damageThreshold)
		{
			for (int i = 0; i < _myController.breakableParts.Count; i++)
			{
				MonitorJoint part = _myController.breakableParts[i];
				if (part != null && part.smashable)
				{
					part.carDamageTrigger();
					break;
				}
			}
		}
	}
}
