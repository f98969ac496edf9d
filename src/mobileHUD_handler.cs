using UnityEngine;

/// <summary>
/// On the HUD prefab: shows the on-screen steering buttons unless the car steers by tilt.
/// </summary>
public class mobileHUD_handler : MonoBehaviour
{
	public static mobileHUD_handler self;
	
	public GameObject[] steeringButtons;
	
	void Awake()
	{
		self = this;
		refresh();
	}
	
	// Does nothing until a HUD has woken.
	public static void refresh()
	{
		if (self == null) return;
		
		for (int n = 0; n < self.steeringButtons.Length; n++)
		{
			if (self.steeringButtons[n] != null)
				self.steeringButtons[n].SetActive(!CarMain.accelerometerControls);
		}
	}
}
