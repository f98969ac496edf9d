/*
 * Persistent singleton that runs the game session: it counts launches, runs periodic interstitial
 * ads with an on-screen countdown, keeps an ordered list of shown UI prefabs, and loads scenes
 * behind a loading prefab before showing the matching menu. Awake keeps the first instance across
 * scene loads, and static helpers reach it through Instance. Update lowers a shared static
 * countdown, flashes warnings from 4 down to 0, then starts ShowInterstitial, which pops the
 * loading prefab and clears the warning flags. loadScene clears all prefabs and hands off to
 * loadSceneRoutine, which ends in loadingCompleteDialogs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Game manager.
/// </summary>
public class GameManager : MonoBehaviour {

	//Singleton
	public static GameManager Instance;
		
	//Constant value member variables
	public String MoreGames_URL;
	public String Analytics_PropertyID;
	public String Analytics_BundleID;
	public String Analytics_AppName;
	public String Analytics_AppVersion;

    //My member variables
    public float levelTime = 120;
    public List<GameObject> availableVehicles = new List<GameObject>();
	public List<GameObject> opponentVehicles = new List<GameObject>();
	/// <summary>
	/// Stored in PlayerPrefs under "cached_vehicle_id", defaulting to 0. The setter saves at once
	/// and, when RaceManager is initialised, also passes the id to RaceManager.setPlayerCharacter.
	/// </summary>
	public static int selectedVehicle{
        get { return PlayerPrefs.GetInt("cached_vehicle_id",0); }
        set { PlayerPrefs.SetInt("cached_vehicle_id",value); PlayerPrefs.Save(); if(RaceManager.initialised)RaceManager.setPlayerCharacter(value);}
    }

    //My Member Booleans
    private static bool _playerInGame;
	/// <summary>
	/// Reads false whenever no GameManager instance exists, whatever was last stored; the setter
	/// stores the value even without an instance. playerInGarage below follows the same rule.
	/// </summary>
	public static bool playerInGame{
		get{
			if (Instance == null) {
					return false;
			}
			return _playerInGame;
		}
		set{
			_playerInGame=value;
		}
	}

	private static bool _playerInGarage;
	public static bool playerInGarage{
		get{
			if(Instance==null){
					return false;
			}
			return _playerInGarage;
		}
		set{
			_playerInGarage=value;
		}
	}
	public static bool levelWasSelected;
	public bool timerEnabled;
	public bool healthEnabled;
	public bool stuntsEnabled;
	public bool combosEnabled;
	public bool tutorialEnabled;
	public bool showPeriodicInterstitials = true;
	public bool showLevelEndInterstitial = true;
	public bool showLevelRetryInterstitial = true;

	/// <summary>
	/// Limits the emergency load in Update to one request per countdown; cleared after an ad is
	/// shown.
	/// </summary>
	private bool fixedEmergencyLoad = false;
	
	/// <summary>
	/// Each flag lets its countdown message show once per cycle; only ShowInterstitial clears them.
	/// </summary>
	private bool flashed4=false;
	private bool flashed3=false;
	private bool flashed2=false;
	private bool flashed1=false;
	private bool flashed0=false;
	/// <summary>
	/// Static, so the value is shared and survives scene loads; the first cycle therefore lasts 120
	/// seconds and later ones 180.
	/// </summary>
	private static float interstitialCountdownTimer = 120f; //Value that goes down each frame until the ad is shown.
	private static float interstitialDefaultTime = 180f; //Value that is copied onto the above WHEN the ad is shown. NOT used to randomise it

	//Loading
	public AsyncOperation loadOperation;
	public static GameObject lastCar;
	public float adWaitTime = 2;
    //Cached prefabs
    public List<GameObject> activeUIPrefabs = new List<GameObject>();
    /// <summary>
    /// Holds only what hideAllPrefabs switched off, so unHideAllPrefabs restores exactly those
    /// objects.
    /// </summary>
    private List<GameObject> hiddenPrefabs = new List<GameObject>();

    ///
    /// My Methods
    /// 
	
	void Awake () {
        // Unity's bool conversion treats a destroyed instance as absent, so a new manager can take
        // over.
        if (!Instance)
        {
            //Set the singleton
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
			Debug.Log ("Destroying second manager instance");
            // Destroyed within Awake, so the duplicate's Start and Update never run.
            GameObject.DestroyImmediate(this.gameObject);
        }
    }
	/// <summary>
	/// Walks every active loaded GameObject from the end, destroying any named "PreviewT4M" and any
	/// with non-zero hideFlags; the second test re-checks for null because the first may have just
	/// destroyed the object.
	/// </summary>
	public static void DestroyPreview(){
		GameObject[] gos = GameObject.FindObjectsOfType<GameObject>();
		for(int j=gos.Length-1;j>-1;j--){
			if(gos[j]!=null && gos[j].name=="PreviewT4M"){
				GameObject.DestroyImmediate(gos[j]);
			}
			if(gos[j]!=null && gos[j].hideFlags!=0){
				GameObject.DestroyImmediate(gos[j]);
			}
		}
	}
	
	void Start () {
		DestroyPreview();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;


		// GetInt returns 0 when the key is missing, so the first launch logs 1.
		int totalPlays = PlayerPrefs.GetInt("totalplays");
		totalPlays+=1;
		PlayerPrefs.SetInt("totalplays", totalPlays);
		PlayerPrefs.Save();
		
		Debug.Log("This is your "+totalPlays+" play!");


		AdHandler.init (false);

		Moo_Loading.show ();
		AdHandler.showInterstitial (true);

	}
	/// <summary>
	/// Reset the interstitial timer.
	/// </summary>
	public void resetInterstitialTimer(){
		interstitialCountdownTimer = interstitialDefaultTime;
	}
	/// <summary>
	/// Last Chance to load interstitial timer.
	/// </summary>
	public void  lowerInterstitialTimer(){
			interstitialCountdownTimer = 6;
	}
	/// <summary>
	/// Forces the interstitial.
	/// </summary>
	public void forceInterstitial(){
		// When an ad is ready it is shown and a full 180-second cycle starts; otherwise only a
		// load is requested.
		if(AdHandler.showInterstitialIfReady ()){
			Debug.Log("FI Showing...");
			resetInterstitialTimer();
			fixedEmergencyLoad=false;
		}else{
			Debug.Log("FI Gotta Load...");
			AdHandler.showInterstitial(true);
		}
	}
	
	void Update () {
        // After any purchase, periodic interstitials stay off for the rest of the session; nothing
        // here turns them back on.
        if (IAB_Manager.boughtOneThing())
        {
            showPeriodicInterstitials = false;
        }
            //Check the state of the ad timer
        if(playerInGame && showPeriodicInterstitials && StateManager.advertTickable)
            interstitialCountdownTimer -= Time.deltaTime;
        //Play the countdown up to the ad if necessary.
        if (playerInGame && showPeriodicInterstitials && StateManager.advertAvailable){

            // Keeps the countdown at 5 until an ad is ready. For example, a timer at 4.98 with no
            // ad is raised back to 5 and one load is requested, so the "Ad in 4" message cannot
            // appear early.
            if (interstitialCountdownTimer < 5 && !AdHandler.interstitialReady){				
				interstitialCountdownTimer=5;
				if(!fixedEmergencyLoad){
					Debug.Log("ELoad");
					fixedEmergencyLoad=true;					
					AdHandler.showInterstitial(true);
				}
			}			
			// Thresholds are tested from smallest up and joined by else, so at most one message
			// appears per frame. At 2.5, "<= 0", "< 1" and "< 2" fail, and "Ad in 3" shows if not
			// yet shown.
			if(interstitialCountdownTimer <= 0 && !flashed0){
				flashed0=true;
				Instructor.flash("Ad loading...",false);
			}else if(interstitialCountdownTimer < 1 && !flashed1){
				flashed1=true;
				Instructor.flash("Ad in 1...",false);
			}else if(interstitialCountdownTimer < 2 && !flashed2){
				flashed2=true;
				Instructor.flash("Ad in 2...",false);                
			}else if(interstitialCountdownTimer < 3 && !flashed3){                
				flashed3=true;
				Instructor.flash("Ad in 3...",false);
			}else if(interstitialCountdownTimer < 4 && !flashed4){
				flashed4=true;
				Instructor.flash("Ad in 4...",false);
			}
			// The timer is reset before the coroutine starts, so the next frame cannot start a
			// second one.
			if (interstitialCountdownTimer <=0 && AdHandler.interstitialReady)
            {
                //reset the ad timer.
                resetInterstitialTimer();
				
				//Start the interstitial, with the loading screen.
                StartCoroutine(ShowInterstitial(true));

            }
        }
	}

	/// <summary>
	/// Marks the advert as open, optionally shows the loading-ad prefab, waits 2 seconds, shows the
	/// ad, and after 0.3 seconds pops the last shown prefab, which is expected to still be that
	/// loading prefab.
	/// </summary>
	private IEnumerator ShowInterstitial(bool ShowLoadScreen = false)
	{

        StateManager.advertOpened();

        if (ShowLoadScreen)
		{
			displayPrefab(Rooter.self.LoadingAd_Prefab);
		}

		//Wait two seconds
		yield return new WaitForSeconds (2);
		//Load the ad in now that it's not visible.
        AdHandler.showInterstitialIfReady ();
		//Wait 0.3 seconds
		yield return new WaitForSeconds (0.30f);

        if (ShowLoadScreen)
		{
			hideLastPrefab();
		}


        //Let the ad-handling continue again
        StateManager.advertClosed();
		// Clearing the flags lets the next cycle's countdown messages appear again.
		flashed0=false;flashed1=false;flashed2=false;flashed3=false;flashed4=false;Instructor.flash("",false);
		Instructor.flash("",false);
		Instructor.flash("",false);
		Instructor.stopFlashing();
		fixedEmergencyLoad=false;
	}

	/// <summary>
	/// Matches only direct children of the manager by case-insensitive name and shows the first
	/// match; when nothing matches, nothing happens and nothing is logged.
	/// </summary>
	public static void displayPrefab(string inString)
	{
		if (Instance != null)
		{
			foreach (Transform child in Instance.transform)
			{
				if (child.name.ToLower() == inString.ToLowerInvariant())
				{
					Instance.displayPrefab(child.gameObject);
					break;
				}
			}
		}
		else
		{
			Debug.LogError("GameManager not yet initialised");
		}
	}

	/// <summary>
	/// An object already in the list is removed first by hidePrefab, so showing it again moves it
	/// to the end, where hideLastPrefab will take it next.
	/// </summary>
	public void displayPrefab(GameObject inObject)
	{
		if (activeUIPrefabs.Contains(inObject))
		{
			Debug.Log("Prefab added to scene twice: " + inObject);
		}

		hidePrefab(inObject);

		// Only objects with a positive instance ID are moved under Rooter.self, and their scale is
		// reset to 1.
		bool needsParenting = inObject.GetInstanceID() > 0;

		//Take the object and put it on the canvas
		GameObject prefabClone = inObject;
		// Shown prefabs survive scene loads; they leave view only through the hide and remove
		// methods.
		GameObject.DontDestroyOnLoad(prefabClone);
		//Remove the hide component
		ObjectHide hideComponent = prefabClone.GetComponent<ObjectHide>();
		if (hideComponent != null)
		{
			hideComponent.enabled = false;
		}
		if (hideComponent != null) GameObject.DestroyImmediate(hideComponent);
				
		//make it visible
		prefabClone.gameObject.SetActive(true);
		
		//Attach it to the canvas if needed.
		if (needsParenting)
		{
			prefabClone.transform.parent = Rooter.self.transform;
			prefabClone.transform.localScale = new Vector3 (1f, 1f, 1f);
		}
		
		//Cache it in our 'second item'
		activeUIPrefabs.Add(prefabClone);
		UIPanel.fullUpdateFrames = 60;
		UIRect.fullUpdateFrames =60;
	}

	/// <summary>
	/// Does nothing for objects that are not in activeUIPrefabs.
	/// </summary>
	public void hidePrefab(GameObject inObject)
	{
		if (activeUIPrefabs.Contains(inObject))
		{
			inObject.SetActive(false);
			activeUIPrefabs.Remove(inObject);
		}
	}
	
	public void hideLastPrefab()
	{
		// On an empty list it only logs a message.
		int lastIndex = activeUIPrefabs.Count-1;
		if (lastIndex >= 0)
		{
			//Remove it from view
			activeUIPrefabs[lastIndex].SetActive(false);
			//Remove it from the list
			activeUIPrefabs.RemoveAt(lastIndex);
		}
		else
		{
			Debug.Log("Attempted to remove last prefab from empty scene!");
		}
	}

	public void unHideAllPrefabs()
	{
		foreach (GameObject item in hiddenPrefabs)
		{
			item.SetActive(true);
		}
		hiddenPrefabs.Clear();
	}
	
	/// <summary>
	/// The previous record is discarded first, and only objects active at this call are recorded.
	/// </summary>
	public void hideAllPrefabs()
	{
		hiddenPrefabs.Clear();
		//Hide all visible prefabs
		foreach (GameObject item in activeUIPrefabs)
		{
			if (item.activeSelf)
			{
				hiddenPrefabs.Add(item);
				item.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Deactivates every listed prefab, including ones hidden earlier, and clears both lists.
	/// </summary>
	public void removeAllPrefabs()
	{
		hiddenPrefabs.Clear();
		foreach (GameObject item in activeUIPrefabs)
		{
			item.SetActive(false);
		}
		activeUIPrefabs.Clear();
	}
	
	
	
	//..now load races and arenas are ONLY loaded here, via loadScene()
	public void loadScene(String levelName)
	{

		// Prefabs are cleared even when the name is rejected; Debug.Break pauses the editor.
		removeAllPrefabs();
		if (!String.IsNullOrEmpty(levelName))
		{
			StartCoroutine(loadSceneRoutine(levelName));
		}
		else
		{
			Debug.LogError("Attempted to load invalid scene! ("+levelName+")");
			Debug.Break();
		}
	}


	private IEnumerator loadSceneRoutine(String levelName)
	{

        //If we're loading into a new scene, we don't want any markers on the minimap, so we clear them out here.
        if(MinimapManager.Instance!=null)
            MinimapManager.Instance.ClearAllMarkers ();

        //Destroy unused missions
        MissionManager.ClearMissions();

		AdHandler.hideAdvert ();
		//Present a new loading screen
		displayPrefab(Rooter.self.Loading_Prefab);
		// Two end-of-frame waits let the loading prefab render before a load that may block.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		//Load up the level.

		if(levelName=="scene_Garage" || levelName=="scene_Debug"){

            // Garage and Debug both load scene_Main, but the original name is passed on, so the
            // Garage case still shows car selection on top of the main scene.
            Application.LoadLevel("scene_Main");
            

		}else if(levelName == "scene_TheCity" || levelName == "scene_TheCrazy"){
			//Load the level async (used for busier scenes)
			loadOperation = Application.LoadLevelAsync(levelName);
			// Only these two scenes load asynchronously; the others load synchronously.
			while(!loadOperation.isDone){
				yield return loadOperation;
			}
		}else{
			//Synchronous load (half-time)
			Application.LoadLevel(levelName);
		}
		// Cleared after every load, so a non-null loadOperation means an async load is still
		// running.
		loadOperation=null;
		yield return null;

		//Remove all the prefabs (the loading screen!)
		removeAllPrefabs();




		//Display the complete prefabs from the world
		StartCoroutine (loadingCompleteDialogs (levelName));
		
	}
	
	/// <summary>
	/// TheCity reuses the TheCrazy steps, so both start the game the same way. A name not listed
	/// here shows nothing and never calls StateManager.loadingFinished.
	/// </summary>
	public IEnumerator loadingCompleteDialogs(String levelName)
	{
        switch(levelName){
		case "scene_TheCity":
			StartCoroutine(loadingCompleteDialogs("scene_TheCrazy"));
			break;
		case "scene_TheCrazy":
            removeAllPrefabs();
		StateManager.loadingFinished();//Re-enable the Admob alert messages

			Screen_Manager.Instance.GotoGame(); 
			StateManager.levelLoaded = true;
			break;
		case "scene_Debug":
		case "scene_Main":
			GoogleAnalytics.Instance.LogScreen("Menu");
			this.displayPrefab (Rooter.self.MainMenu_Prefab);

			AdHandler.showAdvert();//Show the ad.
			StateManager.loadingFinished();//Re-enable the Admob alert messages
			break;
		case "scene_Garage":
			GoogleAnalytics.Instance.LogScreen("Garage");
			this.displayPrefab (Rooter.self.CarSelect_Prefab);
			StateManager.loadingFinished();//Re-enable the Admob alert messages
			break;

        
		}

		yield return true;
		
	}
	
	/// <summary>
	/// Gives at least 10 seconds before the next ad: a timer at 3 becomes 10, while 40 is left
	/// unchanged.
	/// </summary>
	public void carChanged(){
		if(interstitialCountdownTimer<10){
			interstitialCountdownTimer=10;
		}
	}

	/// <summary>
	/// Instantiates a copy, records it in lastCar, removes its ObjectHide component, and activates
	/// it.
	/// </summary>
	public static GameObject spawnAndEnableCar(GameObject go, bool doEnable=false){
		GameObject returnedGO = (GameObject)GameObject.Instantiate(go);
		lastCar = returnedGO;
		ObjectHide hideScript = returnedGO.GetComponent<ObjectHide>();
		if(hideScript!=null){
			hideScript.enabled = false;
		}
		if (hideScript != null)GameObject.DestroyImmediate(hideScript);
		returnedGO.SetActive(true);
		return returnedGO;
	}

	//Screen size is not 'screen size', it's more of an arbitrary representation. Lower = Smaller size graphics dir/<size>
	public static int getScreenSize () {
		// A density of zero or less falls back to 160. Thresholds scale by density/160, so at
		// density 320 a width of 1476 or more returns 2 and 956 or more returns 1. Anything
		// narrower also returns 1, so only 1 or 2 is ever returned.
		float density = JarLoader.GetDensity ();

		float w = Screen.width;
		if(density<=0){
			density=160;
		}
		if(w>= 738 * (density/160)){
			//large
			return 2;
		}
		if(w>= 478 * (density/160)){
			//small
			return 1;
		}

			Debug.Log("Screen too small! Displaying anyway..");
			//smaller
			return 1;
	}
  
}

/// <summary>
/// Ias_grouping.
/// </summary>
[System.Serializable]
public class IAS_Grouping
{
    public int ScreenID{
		get;set;
	}
	
	/// <summary>
	/// Starts as an empty list; the setter replaces the reference itself and may store null.
	/// </summary>
	private List<string> _SlotIDs = new List<string>();
	public List<string> SlotIDs{
		get
		{
			return _SlotIDs;
		}
		set
		{
			_SlotIDs = value;
		}
	}
}
