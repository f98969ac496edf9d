using UnityEngine;

/// <summary>
/// Keeps the last started garage camera in a static for other code to reach.
/// </summary>
public class GarageCamera : MonoBehaviour {

	public static GarageCamera self;


	void Start () {

		self = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}


}
