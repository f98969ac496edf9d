/*
 * Keeps static handles to the UI root and to this component, so other code can reach the UI
 * prefabs listed here. It also re-activates the UI root whenever the application regains focus.
 */
using UnityEngine;

public class Rooter : MonoBehaviour {

	public static UIRoot selfRoot;
	public static Rooter self;
	
	public GameObject Loading_Prefab;
	public GameObject MainMenu_Prefab;
	
	public GameObject Controls_Prefab;
	public GameObject MobileHUD_Prefab;
	
	public GameObject BackScreen_Prefab;
	
	public GameObject BonusText_Prefab;
	public GameObject ComboText_Prefab;
	
	public GameObject ConfirmLevelEnd_Prefab;
	
	public GameObject CarSelect_Prefab;
	
	public GameObject Debug_Prefab;
	public GameObject Radio_Prefab;

	public GameObject LoadingAd_Prefab;
	
	
	/// <summary>
	/// A Rooter that wakes later replaces the earlier handles.
	/// </summary>
	void Awake()
	{
		selfRoot = this.GetComponent<UIRoot>();
		self = this;
	}
	
	void OnApplicationFocus( bool HasFocus )
	{
		if( HasFocus )
		{
			Rooter.selfRoot.gameObject.SetActive( true );
		}
	}
}
