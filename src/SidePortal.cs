/*
 * Keeps this object alongside the player's car: FixedUpdate flags it when the player is within 50
 * units on a matched axis, and Update then copies the player's position plus the offset.
 */
using UnityEngine;

public class SidePortal : MonoBehaviour {
	public bool matchX;
	public bool matchY;
	public bool matchZ;

	public Vector3 offsetVector = Vector3.up;

	private bool doUpdate;
	private Transform playerTransform;
	private Transform myTransform;
	
	private Vector3 playerPos = Vector3.zero;



	void FixedUpdate() {
		if (GameManager.Instance != null && Motorcycle_Controller.playerCar != null) {
			if (myTransform == null) {
				myTransform = transform;
			}
			
			playerTransform = Motorcycle_Controller.playerCar.transform;
			playerPos = playerTransform.position;
			
			float xd = Mathf.Abs(playerPos.x - myTransform.position.x);
			float zd = Mathf.Abs(playerPos.z - myTransform.position.z);
			
			doUpdate = false;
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

		Vector3 newPos = myTransform.position;
		
		// Matching X copies the player's Z, and matching Z copies X; a portal at x 100, with the
		// player at x 130 and z 500 and a zero offset, moves to z 500.
		if (matchX) {
			newPos.z = playerTransform.position.z + offsetVector.z;
		}
		
		if (matchY) {
			newPos.y = playerTransform.position.y + offsetVector.y;
		}

		if (matchZ) {
			newPos.x = playerTransform.position.x + offsetVector.x;
		}
				
		transform.position = newPos;
		
	}
}
