/*
 * Drives the active camera: it culls registered renderers by distance in staggered batches, and
 * widens the field of view while the player's bike boosts or stays airborne. Renderers join a
 * static list through registerObject, Awake empties that list, and Start publishes this instance
 * and its camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class CamEffects : MonoBehaviour {

	public static CamEffects self;
	
	//cam
	public bool doCull = true;
	
	//fov trippins
	private static float defaultFOV = 50f;
	private static float FOVMax = 20f;
	private static float targetFOV = 50f;

	public float FOVTime = 1f;

	
	public static List<Renderer> drawies = new List<Renderer>();
	public static Camera _currentCamera;
	public static Camera currentCamera {
		get {
			return _currentCamera;
		}
		// Setting the camera takes its current FOV as the default and allows 20 degrees more, so a
		// camera at 60 gets a maximum of 80.
		set {
			defaultFOV = value.fieldOfView;
			FOVMax = defaultFOV + 20f; 
			_currentCamera = value;
			setDrawDistance();
		}
	}
	
	public static void registerObject(Renderer inRend){
		// A renderer that is already listed is logged and then added again.
		if (drawies.IndexOf(inRend) > -1){
			Debug.Log("LOD dupe:");
			Debug.Log(inRend.gameObject);
		}
		
		drawies.Add(inRend);
	}
	
	
	public Behaviour []screenieScripts;
	void Awake(){
		clearLODList();
	}
	
	private static void clearLODList() {
		for (int offs = 0; offs < drawies.Count; offs++) {
			drawies[offs] = null;
		}
		
		drawies = new List<Renderer>();
	}

	
	private float maxDist = 40000f;
	
	void Start () {
		self = this;
		currentCamera = camera;
        Billboarder.currentCamera = camera;
		BGMonitor.removeListener();
	}

	private int tickCounter;
	void FixedUpdate () {
		
		for (int i = 0; i < drawies.Count; i++) {
			// Each fixed step checks only every tenth index, so each renderer is revisited once
			// every 10 steps.
			if (i % 10 == tickCounter) {
				if(drawies[i] != null) {
					float distSq = (drawies[i].transform.position - (transform.position)).sqrMagnitude;
					// maxDist is compared with a squared distance, so the cutoff is 200 units.
					if(distSq < maxDist) {
						drawies[i].enabled = true;
					} else {
						drawies[i].enabled = false;
					}
				} else {
					if (i < drawies.Count){
						drawies.RemoveAt(i);
					}
				}
			}
		}
		
		tickCounter ++;
		if (tickCounter >= 10){
			tickCounter = 0;
		}
		
	}

	public static void setDrawDistance(){
	}
	
	// Update is called once per frame
	void Update () {

		if (currentCamera != null) {
			if (Motorcycle_Controller.playerCar != null 
			    && GameManager.playerInGame 
			    ) {
				//auto increase FOV when on high speed or big air
				if ( Motorcycle_Controller.playerCar.boostTime > 0f 
				     || Motorcycle_Controller.playerCar.timeOffGround > 0.84f){
					targetFOV = FOVMax;
				} else {
					targetFOV = defaultFOV;
				}
				float timeMult = FOVTime;
				if ( Motorcycle_Controller.playerCar.timeOffGround > 0.84f){
						timeMult *= 2;
				}
				// Eases toward the target by a share of the gap: at dt 0.02 and FOVTime 1, going
				// from 60 to 80 adds 0.4 per frame, and 0.8 while airborne.
				currentCamera.fieldOfView += (targetFOV - currentCamera.fieldOfView) * Time.deltaTime * timeMult;
			} else {
				currentCamera.fieldOfView = defaultFOV;
			}
		}


	}

	
}
