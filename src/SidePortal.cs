using UnityEngine;

/// <summary>
/// Follows the player bike along chosen axes; an axis flag copies the player's position on a
/// different world axis, as coded below.
/// </summary>
public class SidePortal : MonoBehaviour {
	public bool matchX;
	public bool matchY;
	public bool matchZ;

	public Vector3 offsetVector = Vector3.up;

	private bool doUpdate;
	private Transform pt;
	private Transform mt;
	
	private Vector3 pv = Vector3.zero;



	void FixedUpdate() {
		if (GameManager.Instance != null && Motorcycle_Controller.playerCar != null) {
			if (mt == null) {
				mt = transform;
			}
			
			pt = Motorcycle_Controller.playerCar.transform;
			pv = pt.position;
			
			float xd = Mathf.Abs(pv.x - mt.position.x);
			float zd = Mathf.Abs(pv.z - mt.position.z);
			
			doUpdate = false;
			// Following only switches on while the player is within 50 units on the matched axis.
			if (matchX && xd < 50) {
				doUpdate = true;
			}
			if (matchZ && zd < 50) {
				doUpdate = true;
			}
		}
	}

	// Update is called once per frame
	void Update () {

		if (!doUpdate) {
			return;
		}

		Vector3 gp = mt.position;
		
		// matchX drives z and matchZ drives x, so each flag tracks the axis it does not name.
		if (matchX) {
			gp.z = pt.position.z + offsetVector.z;
		}
		
		if (matchY) {
			gp.y = pt.position.y + offsetVector.y;
		}

		if (matchZ) {
			gp.x = pt.position.x + offsetVector.x;
		}
				
		transform.position = gp;
		
	}
}
