/*
 * Handles a click on one back screen button: the button field decides whether it logs an analytics
 * event and then closes the back screen, quits the application, or opens the store page built from
 * GameManager's bundle ID.
 */
using UnityEngine;

public class Backscreen_Handler : MonoBehaviour {
	
	void OnClick(){
		switch(button){
			case(buttons.no):
				GoogleAnalytics. Instance.LogEvent("Backscreen", "Return to game", string.Empty, 0);
				Backscreen_Manager.Instance.closeWindow();
				break;
			case(buttons.yes):
				GoogleAnalytics. Instance.LogEvent("Backscreen", "Quit", string.Empty, 0);
				Application.Quit();
				break;
			case(buttons.rate):
				GoogleAnalytics. Instance.LogEvent("Backscreen", "Rate", string.Empty, 0);
				Application.OpenURL("http://play.google.com/store/apps/details?id=" + GameManager.Instance.Analytics_BundleID);
				break;
		}
	}
	
	public enum buttons{
		no,
		yes,
		rate
	}
	/// <summary>
	/// Set per button instance; OnClick switches on it, and a value outside the three cases does
	/// nothing.
	/// </summary>
	public buttons button;
	
}
