/*
 * Keeps one scene-wide instance that toggles the back screen with the Escape key and logs each
 * toggle to analytics. Opening shows the prefab, slows time, hides the advert and then tells
 * StateManager. Closing reverses each of those steps and resets the back screen banners.
 * windowState and StateManager's back screen flag are meant to move together, so both should be
 * changed only through openWindow and closeWindow.
 */
using UnityEngine;

public class Backscreen_Manager : MonoBehaviour {
	
	public static Backscreen_Manager Instance;
	private bool _windowState;
	public bool windowState{
		get{return _windowState;}
		set{_windowState = value;}
	}

	void Awake () {
	    // Only the first instance to wake becomes the singleton; later instances are never
	    // assigned.
	    if(!Instance){
	        Instance = this;//set singleton
	    }
	}

	void Update () {
		// While any other tracked screen is open the key is ignored; the open back screen still closes.
		if (!StateManager.backscreenAvailable && !windowState) {
			return;
		}
		if(Input.GetKeyDown(KeyCode.Escape)){
			if(!windowState){
				GoogleAnalytics. Instance.LogEvent("Backscreen", "Opened backscreen", string.Empty, 0);
				openWindow ();
			}
			else {
				GoogleAnalytics. Instance.LogEvent("Backscreen", "Return to game (Hardware btn)", string.Empty, 0);
				closeWindow();
			}
		}
	}
	
	public void openWindow(){
		GameManager.Instance.displayPrefab(Rooter.self.BackScreen_Prefab);
		windowState = true;
		// Time is slowed to 1% rather than stopped, and closeWindow restores it to 1.
		Time.timeScale = 0.01f;
		AdHandler.hideAdvert();
		StateManager.backScreenOpened();
	}
	
	public void closeWindow(){
		GameManager.Instance.hideLastPrefab();
		windowState = false;
		Time.timeScale = 1.0f;
		AdHandler.showAdvert(true, true);
		//reset the backscreen banners
		IAS_Manager.Instance.ResetBackscreenBanners();
		StateManager.backScreenClosed();
	}
	
}
