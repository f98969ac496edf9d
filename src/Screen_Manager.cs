/*
 * Routes menu button strings to screen changes and switches between the garage, level select,
 * loading and the in-game HUD. ProcessClick forwards to the single Instance, which checks
 * StateManager availability flags before acting. As it moves the player between screens, it
 * updates GameManager and StateManager flags. GotoLoading chooses the stunt or drift city scene
 * and records the choice in currentlyStunt, which CollectyCoin reads in Start. ShowHud finishes a
 * load by building the HUD, spawning the car if needed and setting the in-game flags.
 */
using UnityEngine;

public class Screen_Manager : MonoBehaviour {

	public static Screen_Manager Instance;
	
	public const string SCENE_NAME_DRIFTCITY = "scene_TheCity";
	public const string SCENE_NAME_STUNTCITY = "scene_TheCrazy";
		
	public const string SCENE_NAME_MAIN = "scene_Main";
	public const string SCENE_NAME_GARAGE = "scene_Garage";
	
	public const string SCENE_NAME_DEBUG = "scene_Debug";
	
	public const string SCENE_NAME_LEVELEND = "scene_LevelEnd";
	
	/// <summary>
	/// Scene loaded by GotoLoading, which rewrites it to match currentlyStunt.
	/// </summary>
	[System.NonSerialized]public static string SCENE_NAME_CITY = SCENE_NAME_DRIFTCITY;
	
	public static bool currentlyStunt = true;
	
	public static bool initialTimeFix;
	
	public static void ProcessClick(string inString, StringButton sourceButton = null)
	{
		if( inString == "btn_test" )
		{
		}

		if (Screen_Manager.Instance != null)
		{
			Screen_Manager.Instance.buttonPressed(inString);
		}
	}

	public static float debugTimer = 0;

	/// <summary>
	/// Each check runs in turn on the same string; an unavailable garage or select action returns
	/// at once.
	/// </summary>
	public void buttonPressed(string inString)
	{
		if (inString == "global_minimap")
		{
			MaterialSwitcher.self.switcherEnabled = !MaterialSwitcher.self.switcherEnabled;
		}
		
		if (inString == "global_garage")
		{
			if (StateManager.loadingAvailable)
				GotoGarage();
			else return;
		}
		if (inString == "global_select")
		{
			if (StateManager.controlSelectAvailable)
				Instance.GotoLevelSelect();
			else return;
			
		}
		
		if (inString == "btn_play")
		{
			GotoGame();
		}
		if (inString == "global_moregames")
		{
			GoogleAnalytics.Instance.LogEvent("MoreGames Clicks", "Game start screen", "", 0);
			Application.OpenURL(GameManager.Instance.MoreGames_URL);
		}
		
		if (inString == "btn_levelend")
		{
			if (!StateManager.returnButtonAvailable)
				return;
			
			StateManager.returnButtonOpen();
			GameManager.Instance.displayPrefab(Rooter.self.ConfirmLevelEnd_Prefab);
		}
	}
	
	/// <summary>
	/// The first instance keeps the slot; later ones do not replace it.
	/// </summary>
	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}
	
	float lastGarageTime = 0f;
	
	void log_garage()
	{
		// Seconds since lastGarageTime, rounded up, so 3.2 becomes 4.
		float difference = RealTime.time - lastGarageTime;
		int rounded = Mathf.CeilToInt(difference);
		
	}
	
	bool firstTime = true;
	
	/// <summary>
	/// When a mission is running, it is ended and the garage trip is deferred through
	/// Moo_Eval.nextCloseGoesToGarage instead of happening now.
	/// </summary>
	public void GotoGarage()
	{		
		if (!StateManager.carSelectAvailable)
			return;
		
		if (cancelMissionIfYouHaveTo())
		{
			Moo_Eval.nextCloseGoesToGarage = true;
			return;
		}
				CObjectManager.RestoreStuff();
				
		GameManager.Instance.removeAllPrefabs();
		
		log_garage();
		
		GameManager.playerInGarage = true;
		GameManager.playerInGame = false;

		StateManager.returnButtonClosed();
		StateManager.loadingStarted();
		
		GoogleAnalytics.Instance.LogScreen("Garage");
		
		// The vehicle is destroyed at once, so later code in this frame sees playerCar gone;
		// ShowHud spawns a new one when it is null.
		if( Motorcycle_Controller.playerCar != null )
		{
			
			DestroyImmediate(Motorcycle_Controller.playerCar.gameObject);
		}
		
		GameObject garageContainer = GameObject.Find("xx_Garage_Container");
		if (garageContainer != null)
			garageContainer.transform.GetChild(0).gameObject.SetActive(true);
		
		if (CamEffects.currentCamera != null)
		{
			if (garageContainer != null)
				CamEffects.currentCamera.transform.position = garageContainer.transform.position;
			
			CamEffects.currentCamera.enabled = false;
		}
		StateManager.carSelectOpen();
		
		Moo_Purchase.show();
	}

	public void GotoMainMenu()
	{
		StateManager.returnButtonClosed();
		StateManager.loadingStarted();
		GameManager.playerInGame = false;
		GameManager.Instance.loadScene( SCENE_NAME_MAIN );
	}

	/// <summary>
	/// Ends the current mission if there is one and reports whether it did, so callers can stop
	/// their own transition.
	/// </summary>
	public bool cancelMissionIfYouHaveTo()
	{
		if (MissionManager.currentMission != null)
		{
			MissionManager.MissionEnded(MissionManager.currentMission, true);
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public void GotoLevelSelect(bool doControls = false)
	{		
		if (!StateManager.carSelectAvailable)
			return;
		
		if (cancelMissionIfYouHaveTo())
			return;
		
		StateManager.controlSelectOpened();
		
		CamEffects.currentCamera.enabled = false;
		
		// -1 marks the load-in countdown as idle; ShowHud sets 2.8 on its first run.
		loadInFrames = -1;
		
		GameManager.Instance.hideAllPrefabs();

		Moo_Select.show();
	}
	
		
	public void GotoLoading(bool isStunt = false)
	{
		StateManager.loadingStarted();
		
		if (isStunt)
		{
			currentlyStunt = true;
			SCENE_NAME_CITY = SCENE_NAME_STUNTCITY;
		}
		else
		{
			currentlyStunt = false;
			SCENE_NAME_CITY = SCENE_NAME_DRIFTCITY;
		}
		
		IAS_Manager.Instance.ResetMainBanners(-1);
		GameManager.Instance.loadScene( SCENE_NAME_CITY );
	}
	
	public void GotoGame()
	{
		// From build index 0, the game goes through the stunt loading path. Otherwise, the chosen
		// vehicle is saved and the control select screen is shown.
		if (Application.loadedLevel == 0)
		{
			Debug.Log ("Editor: Looping back to GotoGame via async menu...");
			// set loading ads to appear in game not out
			GotoLoading(true);
			
		} else {
			Debug.Log ("Editor: GotoGame proceeding...  CurrentlyLoading=" + StateManager._currentlyLoading);
			
			MooManager.hideAllMenus();
			
			CamEffects.currentCamera.enabled = true;
			
			PlayerPrefs.SetInt("selectedVehicle", GameManager.selectedVehicle);
			GoogleAnalytics.Instance.LogEvent("Selected Vehicle", "Vehicle ID: "+GameManager.selectedVehicle, "", 0);
			
			// Banner ads show only at 620 pixels wide or more; narrower screens log the shortfall,
			// so a 540-pixel width reports 80.
			if (Screen.width >= 620)
				AdHandler.showAdvert( true, true );
			else
				GoogleAnalytics.Instance.LogEvent("Banner overlap", "Device width was "+Screen.width+" meaning "+(620-Screen.width)+" pixels of the buttons were being overlapped!", "", 0);
			
			
			StateManager.controlSelectOpened();
			
			Moo_Detect.show();
		}
	}
	
	/// <summary>
	/// Expects xx_Garage_Container in the scene, since the result of Find is used without a null
	/// check. The HUD prefabs are rebuilt on the first call or when reloadHud is set; otherwise the
	/// hidden prefabs are shown again.
	/// </summary>
	public void ShowHud(bool reloadHud = true, bool sendCarToCam = true)
	{
		mobileHUD_handler.refresh();
		
		GameObject.Find("xx_Garage_Container").transform.GetChild(0).gameObject.SetActive(false);
		
		if (reloadHud || firstTime)
		{
			GameManager.Instance.removeAllPrefabs();
			
			GameManager.Instance.displayPrefab(Rooter.self.MobileHUD_Prefab);
			if (GameManager.Instance.stuntsEnabled)
			{
				GameManager.Instance.displayPrefab(Rooter.self.BonusText_Prefab);
			}
			if (GameManager.Instance.combosEnabled)
			{
				GameManager.Instance.displayPrefab(Rooter.self.ComboText_Prefab);
			}
		} else {
			GameManager.Instance.unHideAllPrefabs();
		}

		CamEffects.currentCamera.enabled = true;

		StateManager.carSelectClosed();
		StateManager.controlSelectClosed();
		StateManager.loadingFinished();
		
		GameManager.playerInGame = true;
		GameManager.playerInGarage = false;
		
		if (Motorcycle_Controller.playerCar == null)
		{
			GameManager.spawnAndEnableCar(GameManager.Instance.availableVehicles[ GameManager.selectedVehicle ], false);
		}
			
		if (sendCarToCam && Motorcycle_Controller.playerCar != null)
		{
			Motorcycle_Controller.playerCar.sendToCamera();
			CamSmoothFollow.rigidBodyOverride = null;
		}
		
		if (firstTime)
		{
			loadInFrames = 2.8f;
		}
		
		firstTime = false;
	}
	
	public float loadInFrames = -1;
	
	/// <summary>
	/// debugTimer counts down by Time.deltaTime. When it reaches zero or below, it is clamped to 0
	/// and the HUD is shown without reloading or moving the car. For example, 0.5 at 0.02 seconds
	/// per frame fires after 25 frames.
	/// </summary>
	void Update()
	{
		if (debugTimer > 0)
		{
			debugTimer -= Time.deltaTime;
			
			if (debugTimer <= 0)
			{
				debugTimer = 0;
				
				StateManager.evalIntroClosed();
				
				ShowHud(false, false);
			}
		}
	}
}
