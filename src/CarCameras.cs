/*
 * Keeps a list of fixed cameras, at most one of which is enabled, and only while showFixedCams is
 * true. Start turns off every fixed and mirror camera and the driver view's free-look script, and
 * records that view's angles. Next steps through the list, with -1 meaning no fixed camera.
 */
using UnityEngine;

public class CarCameras : MonoBehaviour {
	public bool showFixedCams = false;
	public int startupFixedCam = 0;
	public Camera[] FixedCameras;
	public Camera MirrorLeft;
	public Camera MirrorRight;
	public Camera MirrorRear;
	public Transform CameraLookAtPoint;
	public Transform  DriverFront;
	public float viewDistance = 10f;
	public float viewMinDistance = 3.8f;
	public float viewMinHeight = 0f;
	public float viewHeight = 3.5f;
	public float viewDamping = 3f;
	
	int m_currentFixedCam;
	
	Vector3 m_DriverViewAngles;
	
	public Vector3 getDriverViewAngles(){
		return m_DriverViewAngles;
	}
	
	void Start(){
		m_currentFixedCam = startupFixedCam;
		// A startup index past the end of the list starts with no fixed camera.
		if(m_currentFixedCam >= FixedCameras.Length){
			m_currentFixedCam = -1;
		}
		for(int x = 0; x < FixedCameras.Length; x++){
		    FixedCameras[x].enabled = false;
		}
		if(MirrorLeft){
			MirrorLeft.enabled = false;
		}
		if(MirrorRight){
			MirrorRight.enabled = false;
		}
		if(MirrorRear){
			MirrorRear.enabled = false;
		}
		if(DriverFront){
			CamFreeView cf = DriverFront.GetComponent<CamFreeView>();
			if(cf){
				cf.enabled = false;
			}
			m_DriverViewAngles = DriverFront.localEulerAngles; 			
		}
		
	}
		
	void Next(){
		if(FixedCameras.Length == 0)
			return;
		if( m_currentFixedCam >= 0 )
		{
			// Turns off the current camera and moves on; after the last one the index goes back to
			// -1, and the next call starts again at 0.
			FixedCameras[m_currentFixedCam++].enabled = false;
		    // if there are more cameras after the current, switch to them
		    if( m_currentFixedCam < FixedCameras.Length )
				FixedCameras[m_currentFixedCam].enabled = true && showFixedCams;
			else{
				// else switch to the default
				m_currentFixedCam = -1;
			}
		}else{
			m_currentFixedCam = 0;
			FixedCameras[m_currentFixedCam].enabled = true && showFixedCams;
		}
	}
	
	void Update() {
		// Each frame, the current camera's enabled state is brought in line with showFixedCams.
		if(m_currentFixedCam >= 0){
			if(showFixedCams && !FixedCameras[m_currentFixedCam].enabled){
				FixedCameras[m_currentFixedCam].enabled = true;
			}
			if(!showFixedCams && FixedCameras[m_currentFixedCam].enabled){
				FixedCameras[m_currentFixedCam].enabled = false;
			}
		}
	}
}
