/*
 * Keeps the minimap camera 200 units above the active view camera, optionally matching its yaw,
 * and sets its orthographic size from the zoom.
 */
using UnityEngine;

public class MinimapCamera : MonoBehaviour {

    /// <summary>
    /// Set to the most recently awakened instance.
    /// </summary>
    public static MinimapCamera Instance;

    public Camera SelfCamera;

    bool _DoRotate = true;
    public bool DoRotate {
        get {
            return _DoRotate;
        }
        set {
            _DoRotate = value;
        }
    }

    void Awake() {
        Instance = this;
    }

    void Update() {

        if (MinimapManager.Instance == null) return;

        if (!StateManager.shouldThingsTick) return; //to help performance on mobile

        // Toggles each tick, so it renders only every other frame.
        SelfCamera.enabled = !SelfCamera.enabled; //to help performance on mobile

        Vector3 viewPos = CamEffects.currentCamera.transform.position;

        this.transform.position = new Vector3(viewPos.x, 200f, viewPos.z);

        if (DoRotate)
            this.transform.rotation = Quaternion.Euler(new Vector3(this.transform.rotation.eulerAngles.x, CamEffects.currentCamera.transform.rotation.eulerAngles.y, this.transform.rotation.eulerAngles.z));

        // A zoom level of 1.5 gives an orthographic size of 150.
        SelfCamera.orthographicSize = 100f * MinimapManager.Instance.ZoomLevel;

    }

}
