/*
 * A free-flying view camera. The Sideways, Upwards and Forwards input axes move a wanted position,
 * and the transform eases toward it. The rotation eases to face the target, using its rigidbody's
 * center of mass when it has one, and the scroll wheel zooms the field of view within set limits.
 * The first field of view is saved in Start and put back on disable.
 */
using UnityEngine;

public class CamSmoothLookAt : MonoBehaviour {

	public Transform target;
	
	public float damping    = 6f;
	
	public float minFov     = 10f;
	public float maxFov     = 60f;
	public float fovSensitivity = 20f;
	public float fovDamping = 4f;
	
	public float moveSpeed  = 2f;
	public float moveDamping= 5f;
	
	/// <summary>
	/// Wanted position; OnEnable resets it to the actual position so easing starts from where the
	/// camera is.
	/// </summary>
	Vector3 m_Pos;
	float   m_fov;
	float   m_savedFov;
	
	Camera m_Camera = null;
	
//  Use this for initialization
	void Start () {
		m_Pos = transform.position;			
		
		m_Camera = GetComponent<Camera>();

		if(m_Camera){
			m_fov      = m_Camera.fieldOfView;
			m_savedFov = m_Camera.fieldOfView;
		}
		if(rigidbody){
			rigidbody.freezeRotation = true;	
		}
	}
		
	void OnEnable(){
		m_Pos = transform.position;			
	
		if(m_Camera){
			m_fov = m_Camera.fieldOfView;
		}
	}
	
	void OnDisable(){
		if(m_Camera){
			m_Camera.fieldOfView = m_savedFov;
		}
	}
				
//  Update is called once per frame
	void LateUpdate () {
		if(!target){ return; }
		
		Vector3 lookpoint = target.position;
					
		if(target.rigidbody){
			lookpoint = target.rigidbody.worldCenterOfMass;		
		}

		// RUN ROUTINE FOR MOVING THE CAM
		
		float delta = moveSpeed * Time.deltaTime;
		
		m_Pos += Input.GetAxis("Sideways") * transform.right * delta;
		m_Pos += Input.GetAxis("Upwards") * transform.up * delta;
		// Forward movement uses only the horizontal part of the view direction, so it never
		// changes height.
		m_Pos += Input.GetAxis("Forwards") * new Vector3(transform.forward.x, 0f, transform.forward.z).normalized * delta;
				
		transform.position = Vector3.Lerp(transform.position, m_Pos, moveDamping * Time.deltaTime);
		
		// RUN ROUTINE FOR LOOKING AT TARGET		
		
		Quaternion rotation = Quaternion.LookRotation (lookpoint - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping); 
		
		// RUN ROUTINE FOR CAM FOV
		
		if(m_Camera){
			// Scrolling up narrows the field of view, which zooms in.
			m_fov -= Input.GetAxis("Mouse ScrollWheel") * fovSensitivity;
			m_fov = Mathf.Clamp(m_fov, minFov, maxFov);
			
			m_Camera.fieldOfView = Mathf.Lerp(m_Camera.fieldOfView, m_fov, fovDamping * Time.deltaTime);
		}						
	}
}
