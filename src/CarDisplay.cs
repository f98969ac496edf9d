/*
 * Drives the garage vehicle picker. setCar spawns a preview of the chosen vehicle at the spawn
 * point and sets the play, buy and status widgets from unlock and purchase state. tick then scales
 * the carousel buttons by distance from the selection, turns the turntable, pins the preview in
 * place, and eases the camera and stat sliders toward values read from the vehicle's controller.
 * buttonPressed steps through vehicles with wrap-around or loads one through mooPurchase. The
 * static autoLoadCarID and pendingSelection carry a choice into ManualEnable and a delayed
 * recentring into LateUpdate.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarDisplay : MonoBehaviour
{
	/// <summary>
	/// Displayed slider values (Actual) ease toward the controller's garage stats (Targ) in tick;
	/// both start at half of the slider range.
	/// </summary>
	float sSpeedActual = 0.5f;
	float sSpeedTarg = 0.5f;
	float sAccelActual = 0.5f;
	float sAccelTarg = 0.5f;
	float sClimbActual = 0.5f;
	float sClimbTarg = 0.5f;
	
	
	/// <summary>
	/// When false, a locked vehicle shows the locked label instead of the buy button, and no buy
	/// hint is appended to the info label.
	/// </summary>
	public static bool enableBilling = false;
	
	public Moo_Purchase mooPurchase;
	
	
	public static int currentCarID;	
	public GameObject btn_play;
	public GameObject btn_buy;
	public UILabel txt_bought;
	public UILabel txt_unlocked;
	public UILabel txt_locked;
	public UILabel txt_flight_info;
	public UISlider sliderSpeed;
	public UISlider sliderAccel;
	public UISlider sliderClimb;
	public MooButton buyButtonString;
	public UILabel infoLabel;
	/// <summary>
	/// Carousel scales by index distance from currentCarID: 0 uses selected, 1 adjacent, 2 middle,
	/// and anything further uses outer.
	/// </summary>
	public float selectedButtonScale = 1.1f;
	public float adjacentButtonScale = 0.88f;
	public float middleButtonScale = 0.8f;
	public float outerButtonScale = 0.74f;
	public float buttonScaleSpeed = 2f;	
	public Transform spawnPoint;
	public Transform turntable;
	private GameObject previewCar;
	/// <summary>
	/// Direction along which the camera is shifted by rightNess in tick.
	/// </summary>
	public Vector3 thingyVector = Vector3.forward;
	public float camSnapSpeed = 0.98f;
	public float camSnapDistance = 4f;
	private Rigidbody cachedRigidBody;
	private Motorcycle_Controller cachedController;
	public UICenterOnChild centerComponent;
	
	public List<GameObject> dragButtons;
	
	/// <summary>
	/// Raised by setCar so that tick eases the angle to turntableTarg before the constant spin
	/// resumes.
	/// </summary>
	private bool tweeningTurntable = false;
	private float turntableAngle = 0;
	private float turntableTarg = 0;
	
	
	
	public void Start()
	{
	}
	
	/// <summary>
	/// Starts from GameManager's selected vehicle, but a queued autoLoadCarID overrides it and is
	/// reset to -1, so it applies only once.
	/// </summary>
	public void ManualEnable()
	{
		Debug.Log("CarDisplay: Enabled");
		currentCarID = GameManager.selectedVehicle;	
		if (autoLoadCarID != -1) {
			int p = autoLoadCarID;
			autoLoadCarID = -1;
			currentCarID = p;
		}
		pendingSelection = false;
	}
	
	
	/// <summary>
	/// -1 means no vehicle is queued for ManualEnable.
	/// </summary>
	public static int autoLoadCarID = -1;
	public static bool pendingSelection = false;
	
	public float rightNess = 0;
	
	public void Update()
	{
	}
	
	/// <summary>
	/// setCar centres the carousel and raises pendingSelection, so the centring is repeated once on
	/// the next LateUpdate; currentCarID must index dragButtons.
	/// </summary>
	public void LateUpdate()
	{
		if (pendingSelection) {
			pendingSelection = false;
			centerComponent.CenterOn(dragButtons[currentCarID].transform);
		}
	}
	
	/// <summary>
	/// Falls back to named scene objects when the references are unassigned. Lights under the
	/// turntable's parent are switched on only when the turntable is found this way.
	/// </summary>
	private void checkConnections()
	{
		if (spawnPoint == null) {
			spawnPoint = GameObject.Find("named_turntable_spawnpoint").transform;
		}
		if (turntable == null) {
			turntable = GameObject.Find("named_turntable_parent").transform;
			if (turntable != null) {
				Light[] possibleLights = turntable.parent.gameObject.GetComponentsInChildren<Light>();
				foreach (Light light in possibleLights) {
					light.enabled = true;
				}
			}
		}
	}

	/// <summary>
	/// Frames since the last setCar; the preview car is not pinned until more than two ticks have
	/// passed.
	/// </summary>
	private int turntableCount = 0;
	
	/// <summary>
	/// Does nothing until setCar has made a preview car; after that it needs turntable, spawnPoint,
	/// the cached controller and rigidbody, and GarageCamera.self to be present.
	/// </summary>
	public void tick()
	{
		if (previewCar != null) {
			for (int x = 0; x < dragButtons.Count; x++) {
				if (dragButtons[x] == null) continue;
				float currentScale = dragButtons[x].transform.localScale.x;
				float targetScale = outerButtonScale;
				if (x == currentCarID) {
					targetScale = selectedButtonScale;
				}
				if (x == currentCarID + 1 || x == currentCarID - 1) {
					targetScale = adjacentButtonScale;
				}
				if (x == currentCarID + 2 || x == currentCarID - 2) {
					targetScale = middleButtonScale;
				}
				
				// Moves a fraction of the gap each frame. At deltaTime 0.02 and speed 2, a button
				// at 0.74 heading to 1.1 moves 4% of 0.36 and reaches about 0.754.
				currentScale += (targetScale - currentScale) * Time.deltaTime * buttonScaleSpeed;
				
				if (!Mathf.Approximately(currentScale, targetScale)) {
					dragButtons[x].transform.localScale = Vector3.one * currentScale;
				}
			}
			
			
			checkConnections();
			
			if (tweeningTurntable) {
				// Brings the angle within 180 degrees above the target so the turntable turns the
				// short way; for example, 350 with a target of 0 becomes -10.
				if (turntableAngle - turntableTarg > 180) {
					turntableAngle -= 360;
				}
				// Closes 4.28 × deltaTime of the gap each frame. Once within 1 degree the tween
				// ends, and the spin below takes over at 4.28 degrees per second in the same
				// frame.
				turntableAngle += (turntableTarg - turntableAngle) * Time.deltaTime * 4.28f;
				if (Mathf.Abs(turntableAngle - turntableTarg) < 1f) {
					//set running flag to false
					tweeningTurntable = false;
				}
			}
			if (!tweeningTurntable) {
				turntableAngle += 4.28f * Time.deltaTime;
			}
			turntable.transform.localEulerAngles = Vector3.up * turntableAngle;
			
			turntableCount++;
			
			
			bool stopHorizontalVelocity = true;
			
			// After the first two frames, any horizontal drift is snapped back to the parent's
			// origin with rotation and horizontal velocity cleared, while vertical position and
			// velocity are left free.
			if (turntableCount > 2) {
				if (stopHorizontalVelocity) {
					
					if (previewCar.transform.localPosition.x != 0 || previewCar.transform.localPosition.z != 0) {
						previewCar.transform.localPosition = new Vector3(0, previewCar.transform.localPosition.y, 0);
						previewCar.transform.localEulerAngles = Vector3.zero;
						previewCar.rigidbody.velocity = new Vector3(0, previewCar.rigidbody.velocity.y, 0);
					}
					
					
				} else {
					if (previewCar.transform.localPosition.x != 0 || previewCar.transform.localPosition.z != 0) {
						previewCar.transform.localPosition = new Vector3(0, previewCar.transform.localPosition.y, 0);
						previewCar.transform.localEulerAngles = Vector3.zero;
					}	
				}
			}
			
			// The camera keeps its horizontal bearing around the car but is placed exactly
			// _garageCameraDistance away. It is then raised by _garageCameraHeight and shifted by
			// thingyVector × rightNess.
			Vector3 dP = GarageCamera.self.transform.position - cachedRigidBody.transform.position;
			dP.y = 0;
			float nD = dP.magnitude;
			float tD = cachedController._garageCameraDistance;
			nD += (tD - nD) * Time.deltaTime;
			// rightNess decays toward zero at camSnapSpeed per second.
			rightNess += (0 - rightNess) * Time.deltaTime * camSnapSpeed;
			GarageCamera.self.transform.position = cachedRigidBody.transform.position + dP.normalized * tD + Vector3.up * cachedController._garageCameraHeight + thingyVector * rightNess;
			
			sSpeedTarg = cachedController._garageSliderSpeed;
			sAccelTarg = cachedController._garageSliderAccel;
			sClimbTarg = cachedController._garageSliderTraction;
			
			
			//lOL this is slipshod
			sSpeedActual += (sSpeedTarg - sSpeedActual) * Time.deltaTime * 2f;
			sAccelActual += (sAccelTarg - sAccelActual) * Time.deltaTime * 2f;
			sClimbActual += (sClimbTarg - sClimbActual) * Time.deltaTime * 2f;
			
			sliderSpeed.value = sSpeedActual;
			sliderAccel.value = sAccelActual;
			sliderClimb.value = sClimbActual;
			
			// LookAt only computes the wanted rotation. The old rotation is restored, and the
			// camera then turns 4 × deltaTime of the way toward the wanted one, which smooths the
			// aim.
			Quaternion oldRot = GarageCamera.self.transform.rotation;
			GarageCamera.self.transform.LookAt(spawnPoint.transform.position + Vector3.up * cachedController._garageCameraTargHeight);
			Quaternion newRot = GarageCamera.self.transform.rotation;
			GarageCamera.self.transform.rotation = oldRot;
			GarageCamera.self.transform.rotation = Quaternion.Lerp(oldRot, newRot, Time.deltaTime * 4f);
			
		}
	}
	
	/// <summary>
	/// Returns with no effect when GameManager has no instance. inCar must be a valid index for
	/// dragButtons, availableVehicles and IAB_Manager's item list alike.
	/// </summary>
	public void setCar(int inCar)
	{
		if (GameManager.Instance == null) {
			return;
		}
		
		if (GarageCamera.self != null) {
			rightNess = Mathf.Sign(inCar - currentCarID) * camSnapDistance;
		}
		rightNess = 0;
		
		checkConnections();
		
		// Restarting the count gives the new preview two ticks before tick starts pinning it.
		turntableCount = 0;
		mooPurchase.setPanel(mooPurchase.sub_cars);
		
		if (previewCar != null) {
			// DestroyImmediate removes the old preview at once, before the new instance is created
			// under the same parent.
			DestroyImmediate(previewCar);
		}
		
		currentCarID = inCar;	
		
		centerComponent.CenterOn(dragButtons[currentCarID].transform);
		pendingSelection = true;
		
		previewCar = (GameObject)Instantiate(GameManager.Instance.availableVehicles[currentCarID]);
		// The preview is placed and rotated in world space at the spawn point, with scale one,
		// before it is parented beside the spawn point.
		previewCar.transform.parent = null;
		previewCar.transform.position = spawnPoint.position;
		previewCar.transform.localScale = Vector3.one;
		previewCar.transform.rotation = spawnPoint.transform.rotation;
		previewCar.transform.parent = spawnPoint.transform.parent;
		
		// ObjectHide is removed from the preview copy before the copy is activated.
		DestroyImmediate(previewCar.GetComponent<ObjectHide>());
		
		previewCar.gameObject.SetActive(true);
		cachedController = previewCar.GetComponent<Motorcycle_Controller>();
		cachedRigidBody = previewCar.GetComponent<Rigidbody>();

		// Play is offered when the vehicle is unlocked by progress or bought; the product ID comes
		// from the item list at the same index.
		bool isUnlocked = Instructor.carUnlocked (currentCarID);
		string pID = IAB_Manager.Instance.ItemDetailsList[currentCarID].ProductID;
		bool have = IAB_Manager.CheckPurchase(pID);
		buyButtonString.myString = pID;
		
		infoLabel.text = Instructor.getErrorForCar(currentCarID);
		
		if (isUnlocked || have) {
			btn_play.gameObject.SetActive(true);
		} else {
			btn_play.gameObject.SetActive(false);
		}

		// Only vehicle indices 7 and 8 show the flight info label.
		txt_flight_info.gameObject.SetActive(currentCarID == 7 || currentCarID == 8);
			
		
		// Index 0 shows no purchase or status widget. A bought vehicle shows the bought label, and
		// an unlocked one shows none; both replace the info text with a green label. A locked
		// vehicle shows the buy button or the locked label depending on enableBilling.
		if (currentCarID == 0) {
			btn_buy.gameObject.SetActive(false);
			txt_bought.gameObject.SetActive(false);
			txt_unlocked.gameObject.SetActive(false);
			txt_locked.gameObject.SetActive(false);
		} else if (have) {
			btn_buy.gameObject.SetActive(false);
			txt_unlocked.gameObject.SetActive(false);	
			txt_bought.gameObject.SetActive(true);
			txt_locked.gameObject.SetActive(false);	
			infoLabel.text = TT.green("Unlocked!");
		} else if (isUnlocked) {
			btn_buy.gameObject.SetActive(false);
			txt_unlocked.gameObject.SetActive(false);	
			txt_bought.gameObject.SetActive(false);
			txt_locked.gameObject.SetActive(false);	
			infoLabel.text = TT.green("Unlocked!");
		} else {		
			txt_locked.gameObject.SetActive(!enableBilling);	
			btn_buy.gameObject.SetActive(enableBilling);
			
			txt_unlocked.gameObject.SetActive(false);
			txt_bought.gameObject.SetActive(false);	
			
			if (enableBilling) {
				infoLabel.text += "\n(Or buy now!)";
			}
		}
		// Starts the eased turn toward turntableTarg that tick carries out.
		tweeningTurntable = true;
	}
	
	
	/// <summary>
	/// Next adds one and prev nets minus one (+1 then -2), wrapping at both ends of dragButtons:
	/// with 5 buttons, next from 4 gives 0 and prev from 0 gives 4. back_normal loads GameManager's
	/// selected vehicle, while playCar loads the one on display.
	/// </summary>
	public void buttonPressed(string inString)
	{
		if (inString == "prev" || inString == "next") {
			int tID = currentCarID + 1;
			if (inString == "prev") {
				tID -= 2;
			}
			if (tID >= dragButtons.Count) {
				tID = 0;
			}
			if (tID < 0) {
				tID = dragButtons.Count - 1;
			}
			setCar(tID);
		}
		if (inString == "back_normal") {
			mooPurchase.loadCar(GameManager.selectedVehicle, false);
		}
		if (inString == "playCar") {
			mooPurchase.loadCar(currentCarID, false);
		}
	}
}
