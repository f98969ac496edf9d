/*
 * Holds a breakable part on its vehicle with a locked ConfigurableJoint and lets it fly off when
 * struck. restoreSelf builds the joint rigidly, with the part as a kinematic trigger. After 10
 * fixed steps, FixedUpdate makes the part a dynamic body with the real breakForce and saves its
 * local pose. When physics removes the joint, or damage calls carDamageTrigger, breakSequence
 * detaches the part, and 4 seconds later it deactivates until restoreIfBroken puts it back. A
 * child lens flare, if present, acts as a brake light.
 */
using UnityEngine;

public class MonitorJoint : MonoBehaviour
{

    public float breakForce = 20;
	public JointState myState = JointState.STATE_INIT;	//init or broke
    private int frameCount = 0;

    private ConfigurableJoint myJoint;
    private CObject myObject;
    private Motorcycle_Controller myController;
    private CarControl myCC;
	private BikeControl myBC;
    private CarDamage parentDamage;

    private Vector3 startPos = Vector3.zero;
    private Vector3 startRot = Vector3.zero;
    private bool startSet = false;
    public AudioSource smashSound;


    //lights - if any
    private bool hasLight;
    private LensFlare myFlare;
    private float initialIntensity;

	/// <summary>
	/// INIT is the settling phase, NORMAL the attached and breakable phase, and PIKACHU the broken
	/// phase.
	/// </summary>
	public enum JointState{
		STATE_INIT,
		STATE_NORMAL,
		STATE_PIKACHU
	}

    void Start()
    {
		// Garage copies skip setup entirely, so none of the cached references are filled.
		if (GameManager.playerInGarage){
			return;
		}


		smashSound = GetComponent<AudioSource>();
        myJoint = GetComponent<ConfigurableJoint>();

        myController = transform.parent.GetComponent<Motorcycle_Controller>();
        myController.registerBreakable(this);
        myCC = transform.parent.GetComponent<CarControl>();
		myBC = transform.parent.GetComponent<BikeControl>();
        parentDamage = myController.GetComponent<CarDamage>();

        myObject = GetComponent<CObject>();
        if (myObject == null)
        {
            myObject = gameObject.AddComponent<CObject>();
        }

        // A joint is built only when the object has none; an existing joint is left for
        // FixedUpdate to arm.
        if (myJoint == null)
        {
            restoreSelf();
        }

        //grab light if any
        if (transform.childCount > 0)
        {
            hasLight = true;
            myFlare = GetComponentInChildren<LensFlare>();
            if (myFlare != null) initialIntensity = myFlare.brightness;
        }

    }
    public bool smashable {
		get{
			return myState == JointState.STATE_NORMAL;
		}
	}

    public void carDamageTrigger(){
		if (myState == JointState.STATE_NORMAL){
			breakSequence();
		}
	}

	public void restoreIfBroken(){
		if (myState == JointState.STATE_PIKACHU){
			rigidbody.isKinematic = true;
			restoreSelf();
		}
	}

    public void restoreSelf()
    {
        //set self status
        transform.parent = myController.transform;
        // Before the first switch to NORMAL no pose is saved, so the part stays where it is.
        if (startSet) {
            transform.localPosition = startPos;
            transform.localEulerAngles = startRot;
        }
        myJoint = gameObject.AddComponent<ConfigurableJoint>();
		myState = JointState.STATE_INIT;
		rigidbody.interpolation = RigidbodyInterpolation.None;
        myObject.m_mustDestroyOnClear = true;
        myObject.m_alwaysEnabled = true;
		if (rigidbody == null){
			gameObject.AddComponent<Rigidbody>();
		}
        rigidbody.isKinematic = true;
        rigidbody.useGravity = false;

        //set initial joint state
        myJoint.breakForce = Mathf.Infinity;
        myJoint.connectedBody = myController.rigidbody;
        myJoint.enableCollision = false;

        var driveState = new JointDrive();

        myJoint.angularXMotion = ConfigurableJointMotion.Locked;
        myJoint.angularYMotion = ConfigurableJointMotion.Locked;
        myJoint.angularZMotion = ConfigurableJointMotion.Locked;
        myJoint.angularXDrive = driveState;
        myJoint.angularYZDrive = driveState;
        myJoint.xDrive = driveState;
        myJoint.yDrive = driveState;
        myJoint.zDrive = driveState;

        myJoint.xMotion = ConfigurableJointMotion.Locked;
        myJoint.yMotion = ConfigurableJointMotion.Locked;
        myJoint.zMotion = ConfigurableJointMotion.Locked;

        collider.isTrigger = true;
        frameCount = 0;
        enabled = true;
		gameObject.SetActive(true);
		if (renderer){
			renderer.enabled = true;
		}
    }

    public void breakSequence()
    {
		if (myState != JointState.STATE_NORMAL){
			return;
		}

        if (smashSound != null)
        {
            smashSound.Play();
        }

        // Removing the joint and the parent lets the part move on its own body, and the solid
        // collider lets it hit the ground.
        DestroyImmediate(myJoint);
        transform.parent = null;
        rigidbody.interpolation = RigidbodyInterpolation.Interpolate;

		myState = JointState.STATE_PIKACHU;
        myObject.m_alwaysEnabled = false;
        collider.isTrigger = false;
		vanishTimer = 4;
    }

	public float vanishTimer = 0;

    void FixedUpdate()
    {

        // Ten fixed steps after a restore, which is 0.2 s at a 0.02 s step, the part turns dynamic
        // and its current pose becomes the one restoreSelf returns to.
        if (frameCount >= 10 && myJoint != null && myState == JointState.STATE_INIT)
        {

            rigidbody.isKinematic = false;
            rigidbody.useGravity = true;
            myJoint.swapBodies = true;
            myJoint.breakForce = breakForce;
            startPos = transform.localPosition;
            startRot = transform.localEulerAngles;
            startSet = true;
			myState = JointState.STATE_NORMAL;
        }
        frameCount++;

        if (myState != JointState.STATE_NORMAL)
        {

			//has lights and off
			if (myFlare != null && myFlare.enabled){
				myFlare.enabled = false;
			}

			// At a 0.02 s step, the 4 s timer lasts 200 steps before the part is hidden.
			if (myState == JointState.STATE_PIKACHU && vanishTimer > 0){
				vanishTimer -= Time.fixedDeltaTime;
				if (vanishTimer <= 0){
					vanishTimer = 0;
					rigidbody.isKinematic = true;
					enabled = false;
					gameObject.SetActive(false);
					if (renderer){
						renderer.enabled = false;
					}
				}

			}

            //we are done
            return;
        }

        // Physics destroys a joint pushed past breakForce, so a null joint here means it snapped.
        if (myJoint == null)
        {
            breakSequence();
        }
        //light toggling
        else if (hasLight && myFlare != null)
        {
            bool setLight = false;
            if (myCC != null && myCC.brakeInput > 0)
            {
                setLight = true;
            }
            if (myBC != null && myBC.brake > 0) {
                setLight = true;
            }

            if (setLight && myFlare.enabled == false) {
                myFlare.enabled = true;
            }

            // Brightness is the stored intensity while either brake input is positive, and zero
            // otherwise.
            myFlare.brightness = setLight ? initialIntensity : 0;
        }

    }
}
