using UnityEngine;

public class KeepObjectAwake : MonoBehaviour 
{
    //the object to keep awake. Can be yourself, or another object.
    public GameObject targetObject;

	/// <summary>
	/// Re-enables the target on every physics step while this component runs.
	/// </summary>
	void FixedUpdate () 
    {
	    if (targetObject != null && !targetObject.activeSelf)
        {
            targetObject.SetActive(true);
        }
	}
}
