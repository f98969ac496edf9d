/*
 * On click, consumes each car product purchase, deletes all saved PlayerPrefs and removes all
 * prefabs, then quits the application a few seconds later.
 */
using UnityEngine;

public class DebugClear : MonoBehaviour {

	/// <summary>
	/// -1 means idle, and any larger value marks a reset that is counting down.
	/// </summary>
	private float ticking = -1;

	public void OnClick(){
		// A second click during the countdown is ignored.
		if(ticking > -1) return;//Don't do it 2ce
		DebugLogger.forceOpen();
		DebugLogger.forceHideCameras(); // Have to do this
		for (int i = 1; i <= IAB_Manager.Instance.ItemDetailsList.Count; i++)
		{
			GoogleIAB.Instance().Consume("bought_car_" + i);
		}
		
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();

        Debug.Log("The game will close momentarily.");
        Debug.Log("The game will close momentarily.");
        Debug.Log("The game will close momentarily.");
        Debug.Log("The game will close momentarily.");
        
        GameManager.Instance.removeAllPrefabs();
        // Counting down from 4 to -1 in fixed time means the quit comes about 5 seconds after the
        // click.
        ticking = 4;
	}
	
	public void FixedUpdate(){
		if(ticking > -1){
            ticking -= Time.fixedDeltaTime;
            if(ticking <= -1){
            	Application.Quit();
            }
		}
	}
	
}
