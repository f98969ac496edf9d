/*
 * Sends play back to scene 0, wiping every object first, when a later scene starts without a
 * GameManager; otherwise it removes itself.
 */
using UnityEngine;

public class Squizzer : MonoBehaviour {

	public GameObject[] destroyList;
	
	void Awake () {
		if (Application.loadedLevel > 0 && GameManager.Instance == null) {

			GameObject []checkDestroy = GameObject.FindObjectsOfType<GameObject>();
			
			for (int x = checkDestroy.Length - 1; x >= 0; x--) {
				DestroyImmediate(checkDestroy[x]);
			}

			Application.LoadLevel(0);
			
		} else {
			DestroyImmediate(gameObject);
		}
	}
}
