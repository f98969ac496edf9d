using UnityEngine;

/// <summary>
/// Base of the level objects: keeps its start pose, registers with CObjectManager, ticks from
/// FixedUpdate and tracks whether the player car is near.
/// </summary>
public class CObject : MonoBehaviour
{
	public enum PickupState
	{
		state_ready,
		state_regenerating
	}

	public PickupState m_state = PickupState.state_ready;

	public bool m_alwaysEnabled = false;
	public bool m_mustDestroyOnClear = false;

	// Distance to the player car within which this object counts as near.
	public float m_nearPlayerRange = 100.0f;

	[HideInInspector]
	public bool nearPlayerCached = false;

	protected Transform _thisTransform;
	protected Vector3 _startPos;
	protected Vector3 _startRotation;
	protected Motorcycle_Controller _lastCar;

	public virtual void Start()
	{
		_thisTransform = transform;
		_startPos = _thisTransform.position;
		_startRotation = _thisTransform.localEulerAngles;
		CObjectManager.register(this);
	}

	void FixedUpdate()
	{
		Tick();
	}

	public virtual void Tick()
	{
		bool near = isNearPlayer();
		if (near != nearPlayerCached)
		{
			nearPlayerCached = near;
			stateChanged(near);
		}
	}

	bool isNearPlayer()
	{
		if (Motorcycle_Controller.playerCar == null)
			return false;
		float sqrRange = m_nearPlayerRange * m_nearPlayerRange;
		return (Motorcycle_Controller.playerCar.transform.position - transform.position).sqrMagnitude <= sqrRange;
	}

	/// <summary>
	/// Objects that are not always enabled show their meshes only while the player is near.
	/// </summary>
	public virtual void stateChanged(bool currVal)
	{
		if (!m_alwaysEnabled)
			showMesh(currVal);
	}

	public void showMesh(bool inShow)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = inShow;
	}

	protected virtual bool secondaryCheck()
	{
		return true;
	}

	/// <summary>
	/// True when the collider belongs to a vehicle and secondaryCheck allows it; the vehicle is
	/// kept in _lastCar.
	/// </summary>
	public bool CarFromCollider(Collider inCollider)
	{
		if (inCollider == null)
			return false;

		Motorcycle_Controller car = Motorcycle_Controller.getMCFromParent(inCollider.transform);
		if (car == null)
			return false;

		if (!secondaryCheck())
			return false;

		_lastCar = car;
		return true;
	}

	public virtual void RestoreMe()
	{
		if (_thisTransform != null)
		{
			_thisTransform.position = _startPos;
			_thisTransform.localEulerAngles = _startRotation;
		}
	}

	public virtual void ResetObject()
	{
		RestoreMe();
	}
}
