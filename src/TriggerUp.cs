/*
 * Forwards trigger entries by a non-AI vehicle to the current mission and keeps this object's
 * rotation at zero each frame. Once it has a marker id, it also reports its position to the
 * minimap.
 */
using UnityEngine;



public class TriggerUp : MonoBehaviour {

	[HideInInspector]
	public int myMarkerId = -1;
	[HideInInspector]
	public MinimapManager.MarkerType myMarkerType = MinimapManager.MarkerType.Collectable;

	void OnTriggerEnter(Collider coll){
		Motorcycle_Controller tmpCC = Motorcycle_Controller.getMCFromParent(coll.transform);
		
		if (tmpCC != null && tmpCC.isAI == false && MissionManager.currentMission != null) {
			MissionManager.currentMission.OnTriggerEnter(coll);
		}
	}


	void Start () {
		// An id of -1 means no marker, so Update skips reporting until another component sets an
		// id.
		myMarkerId = -1;
	}


	private bool _gotTransform;
	private Transform _transform;
	void Update(){

		if (!_gotTransform) {
			_gotTransform = true;
			_transform = transform;
		}

		transform.eulerAngles = Vector3.zero;

		if (myMarkerId != -1 && MinimapManager.Instance != null) {
			MinimapManager.Instance.SetMarkerLocation(myMarkerType , myMarkerId, _transform.position);
		}

	}

}
