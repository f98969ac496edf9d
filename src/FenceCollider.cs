/*
 * Breakable scenery that stays a kinematic trigger until its CObject state turns on, and then
 * becomes solid. When hit hard enough, or when it already carries a rigidbody, it turns into a
 * free physics body. Start records the starting rigidbody and layer so RestoreMe can undo a hit.
 * stateChanged destroys a hit fence when it is switched on again.
 */
using UnityEngine;

public class FenceCollider : CObject
{
	/// <summary>
	/// Shared by every fence: set by any collision and cleared in each Start.
	/// </summary>
	public static bool pendingHit = false;
	
	public Vector3 worldPivotLeft
	{
		get
		{
			return transform.TransformPoint(zpivotLeft);
		}
		set 
		{
			zpivotLeft = transform.InverseTransformPoint(value);
		}
	}
	public Vector3 worldPivotRight
	{
		get 
		{
			return transform.TransformPoint(zpivotRight);
		}
		set
		{
			zpivotRight = transform.InverseTransformPoint(value);;
		}
	}
	public Vector3 localPivotLeft
	{	
		get 
		{
			return zpivotLeft;
		}
		set
		{
			zpivotLeft = value;
		}
	}
	public Vector3 localPivotRight
	{
		get 
		{
			return zpivotRight;
		}
		set
		{
			zpivotRight = value;	
		}
	}
		
	/// <summary>
	/// Pivots are stored in local space; the world accessors convert through the transform, so they
	/// follow the fence when it moves.
	/// </summary>
	public Vector3 zpivotLeft = new Vector3(-2.6f, 0.88f, 0);
	public Vector3 zpivotRight = new Vector3(2.6f, 0.88f, 0);
	
	[HideInInspector]
	public Vector3 worldHandleLeft = Vector3.left;
	[HideInInspector]
	public Vector3 worldHandleRight = Vector3.right;
	
	/// <summary>
	/// Walks up the parents and returns the first rigidbody found, or null once the root has none.
	/// </summary>
	public Rigidbody findRigidParent(Transform t)
	{
		if (t.rigidbody != null)
		{
			return t.rigidbody;
		}
		else if (t.parent != null)
		{
			return findRigidParent (t.parent);
		}
		else return null;
	}
	
	public bool isTree = false;
	
	bool bumbled = false;
	bool startedWithRigidBody = false;
	int startLayer;
	
	/// <summary>
	/// Puts the fence back at its start pose and layer. A rigidbody added by a hit is removed, and
	/// any rigidbody that remains is made kinematic again.
	/// </summary>
	public override void RestoreMe()
	{
		if (_thisTransform != null)
		{
			_thisTransform.position = _startPos;
			_thisTransform.localEulerAngles = _startRotation;
			
			// DestroyImmediate removes the added body at once; Destroy would wait until the end of
			// the frame, and the checks below would still find it.
			if (startedWithRigidBody) {} else
			if (rigidbody != null) 
				DestroyImmediate(rigidbody);
			
			if (rigidbody) 
				rigidbody.isKinematic = true;
			if (rigidbody) 
				rigidbody.constraints = RigidbodyConstraints.None;
			if (rigidbody) 
				rigidbody.interpolation = RigidbodyInterpolation.None;
			// Solid while the player is near, as stateChanged leaves it.
			if (collider) 
				collider.isTrigger = !nearPlayerCached;
			gameObject.layer = startLayer;
			
			bumbled = false;
		}
	}
	
	/// <summary>
	/// Squared relative speed above which a hit knocks the fence loose. 30 is about 5.5 units per
	/// second, so a hit at 6 (36) bumps and one at 5 (25) does not, unless a rigidbody is already
	/// present.
	/// </summary>
	public float sqrVel = 30.0f;
	
	
	public override void Start()
	{
		if (rigidbody)
			startedWithRigidBody = true;
		startLayer = gameObject.layer;
		
		pendingHit = false;
		base.Start();
		if (!m_alwaysEnabled)
		{
			showMesh(false);
			if (rigidbody != null) 
				rigidbody.isKinematic = true;
			collider.isTrigger = true;
		}
	}
	
	public override void stateChanged (bool currVal)
	{
		base.stateChanged(currVal);
		
		// A fence that was hit is not reused when it becomes active again; its object is removed
		// instead.
		if (currVal && bumbled)
		{
			Destroy(this.gameObject);
			return;
		}
		
		if (gameObject.activeSelf != currVal) 
		{
		}
		
		if (rigidbody) 
			rigidbody.isKinematic = !currVal;
		collider.isTrigger = !currVal;
	}
	
	public void OnCollisionEnter (Collision c)
	{
		if (!bumbled)
		{
			if (c != null && c.gameObject == null)
			{
				return;
			}
			
			bool doBump = false;
			
			if (c == null || (c != null && c.relativeVelocity.sqrMagnitude > sqrVel))
			{
				doBump = true;
			}
			
			pendingHit = true;
			
			if (doBump || rigidbody != null)
			{
				bumbled = true;
				if (rigidbody == null)
					gameObject.AddComponent(typeof(Rigidbody));
				
				// Layer 0 is Unity's default layer; RestoreMe puts the start layer back.
				gameObject.layer = 0;
			}
			
			if (rigidbody != null) 
			rigidbody.constraints = RigidbodyConstraints.None;
			if (rigidbody != null) 
			rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
			
			// for trees, when we hit the fence part, remove some velocity
			if (isTree && c.gameObject.rigidbody != null && ! c.gameObject.rigidbody.isKinematic)
			{
				c.gameObject.rigidbody.velocity = c.gameObject.rigidbody.velocity * 0.5f;
			}
		}
	}

}
