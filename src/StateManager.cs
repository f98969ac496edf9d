/*
 * Holds static flags for each overlay the game tracks, set by paired opened/closed calls that also
 * record Time.time on close. The *Available properties tell a caller whether it may open: most
 * require every overlay except the mission intro to be shut. shouldThingsTick also requires the
 * player to be in game or in the garage with its camera objects present and no menus active.
 * advertTickable adds a two-second grace after each close and after loading finishes.
 */
using UnityEngine;

public class StateManager : MonoBehaviour
{
	public static bool levelLoaded = false;
	public static bool levelAssetsLoaded = true;
	
	/// <summary>
	/// Logs every flag and key singleton for debugging; CarMain's camera is read only when
	/// CarMain.Instance is non-null.
	/// </summary>
	public static void dumpEverything() {
		Debug.Log("level loaded " + levelLoaded);
		Debug.Log("level assets loaded " + levelAssetsLoaded);
		Debug.Log("playerInGame " + GameManager.playerInGame);
		Debug.Log("playerInGarage " + GameManager.playerInGarage);
		Debug.Log("Menus? " + MooManager.activeMenus);
		Debug.Log("ticks? " + shouldThingsTick);
		Debug.Log("allClear? " + allClear);
		Debug.Log("--backScreenOpened " + _backScreenOpen);
		Debug.Log("--controlSelectOpen " + _controlSelectOpen);
		Debug.Log("--carSelectOpen " + _carSelectOpen);
		Debug.Log("--returnButtonOpen " + _returnButtonOpen);
		Debug.Log("--currentlyLoading " + _currentlyLoading);
		Debug.Log("--advertOpen " + _advertOpen);
		Debug.Log("--evalOpen " + _evalOpen);
		Debug.Log("--evalIntroOpen " + _evalIntroOpen);
		Debug.Log("MooDetect " + Moo_Detect.isActive);
		Debug.Log("LoadLevel " + Application.loadedLevel);
		Debug.Log("ActiveMenu " + MooManager.activeMenus);
		Debug.Log("M_Con.PC " + Motorcycle_Controller.playerCar);
		Debug.Log("CarMain.Instance" + CarMain.Instance);
		if (CarMain.Instance != null) {
			Debug.Log("CarMain.Instance.MainCamer" + CarMain.Instance.MainCamera);
		}
		Debug.Log("BikeControl.Instance" + BikeControl.Instance);
		Debug.Log("MishManager " + MissionManager.currentMission);
	}
	
	/// <summary>
	/// Returns a code chosen in order: 1 with no GameManager, 2 while loading or in the garage, 1
	/// when not in game, otherwise 0. For example, loading during a game gives 2, because loading
	/// is checked first.
	/// </summary>
	public static int doMusic {
		get {
			if (GameManager.Instance == null) {
				return 1;
			}
			if (_currentlyLoading) {
				return 2;
			}
			if (GameManager.Instance != null && GameManager.playerInGarage) {
				return 2;
			}
			
			if (GameManager.Instance != null && !GameManager.playerInGame) {
				return 1;
			}
			return 0;
		}
	}
	/// <summary>
	/// The first failed check returns false. In the garage, GarageCamera must exist. In game,
	/// CarMain or BikeControl must exist, and if CarMain exists its MainCamera must too. Active
	/// menus block ticking only when MooManager.self exists.
	/// </summary>
	public static bool shouldThingsTick {
		get {
			if (GameManager.Instance == null) {
				return false;
			}
			if (!GameManager.playerInGame && !GameManager.playerInGarage) {
				return false;
			}
			
			if (GameManager.playerInGarage && GarageCamera.self == null) {
				return false;
			}
			
			if (GameManager.playerInGame && CarMain.Instance == null && BikeControl.Instance == null) {
				return false;
			}
			if (GameManager.playerInGame && CarMain.Instance != null && CarMain.Instance.MainCamera == null) {
				return false;
			}
			if (MooManager.self != null && MooManager.activeMenus) {
				return false;
			}
			return allClear;
		}
	}
	
	/// <summary>
	/// The mission intro flag is not part of this check, so an open intro does not block screens
	/// that rely on allClear.
	/// </summary>
	private static bool allClear {
		get {
			return !_backScreenOpen &&
				!_controlSelectOpen &&
				!_carSelectOpen &&
				!_returnButtonOpen &&
				!_currentlyLoading &&
				!_advertOpen &&
				!_evalOpen;
		}
	}
	
	private static bool _evalOpen = false;
	private static float evalClosedTime = 0;
	public static void evalOpened() {
		_evalOpen = true;
	}
	public static void evalClosed() {
		_evalOpen = false;
		evalClosedTime = Time.time;
	}
	
	public static bool evalAvailable {
		get {
			return allClear;
		}
	}
	
	private static bool _evalIntroOpen = false;
	private static float evalIntroClosedTime = 0;
	public static bool doingMissionIntro {
		get {
			return _evalIntroOpen;
		}
	}
	public static void evalIntroOpened() {
		_evalIntroOpen = true;
	}
	public static void evalIntroClosed() {
		_evalIntroOpen = false;
		evalIntroClosedTime = Time.time;
	}
	
	public static bool evalIntroAvailable {
		get {
			return allClear;
		}
	}
	
	private static bool _backScreenOpen = false;
	private static float _backScreenCloseTime = 0;
	public static void backScreenOpened() {
		_backScreenOpen = true;
	}
	public static void backScreenClosed() {
		_backScreenOpen = false;
		_backScreenCloseTime = Time.time;
	}
	
	/// <summary>
	/// This is false while the back screen itself is open, which is why Backscreen_Manager also
	/// checks its own windowState.
	/// </summary>
	public static bool backscreenAvailable {
		get {
			return allClear;
		}
	}
	
	private static bool _controlSelectOpen = false;
	private static float _controlSelectCloseTime = 0;
	public static void controlSelectOpened() {
		_controlSelectOpen = true;
	}
	public static void controlSelectClosed() {
		_controlSelectOpen = false;
		_controlSelectCloseTime = Time.time;
	}
	
	public static bool controlSelectAvailable {
		get {
			return allClear;
		}
	}
	
	
	
	private static bool _carSelectOpen = false;
	private static float _carSelectCloseTime = 0;
	public static bool isCarSelectOpen {
		get {
			return _carSelectOpen;
		}
	}
	public static void carSelectOpen() {
		_carSelectOpen = true;
	}
	public static void carSelectClosed() {
		_carSelectOpen = false;
		_carSelectCloseTime = Time.time;
	}
	
	/// <summary>
	/// Unlike allClear, this leaves out the car select flag, so it stays true while car select is
	/// already open.
	/// </summary>
	public static bool carSelectAvailable {
		get {
			return !_backScreenOpen &&
				!_controlSelectOpen &&
				!_returnButtonOpen &&
				!_currentlyLoading &&
				!_advertOpen &&
				!_evalOpen;
		}
	}
	
	
	private static bool _returnButtonOpen = false;
	private static float _returnButtonCloseTime = 0;
	public static void returnButtonOpen() {
		_returnButtonOpen = true;
	}
	public static void returnButtonClosed() {
		_returnButtonOpen = false;
		_returnButtonCloseTime = Time.time;
	}
	
	public static bool returnButtonAvailable {
		get {
			return allClear;
		}
	}
	
	
	/// <summary>
	/// Start and finish times are recorded, and the finish time gates adverts in advertTickable.
	/// </summary>
	public static bool _currentlyLoading = false;
	private static float _loadingStartedTime = 0;
	private static float _loadingFinishedTime = 0;
	public static void loadingStarted() {
		_currentlyLoading = true;
		_loadingStartedTime = Time.time;
	}
	public static void loadingFinished() {
		_currentlyLoading = false;
		_loadingFinishedTime = Time.time;
	}
	
	public static bool loadingAvailable {
		get {
			return allClear;
		}
	}
	
	private static void dumpThings() {
		Debug.Log("----Begin statemanager timer dump!----");
		Debug.Log("_loadingStartedTime: " + _loadingStartedTime);
		Debug.Log("_loadingFinishedTime: " + _loadingFinishedTime);
		Debug.Log("_advertOpenTime: " + _advertOpenTime);
		Debug.Log("_advertClosedTime: " + _advertClosedTime);
		Debug.Log("----End statemanger timer dump!----");
	}
	
	
	
	
	/// <summary>
	/// Grace period in seconds after a screen closes or loading finishes before an advert may show.
	/// </summary>
	private const float ADVERT_WAIT_TIME = 2f;
	public static bool _advertOpen = false;
	private static float _advertOpenTime = 0;
	private static float _advertClosedTime = 0;
	public static void advertOpened() {
		_advertOpen = true;
		_advertOpenTime = Time.time;
	}
	public static void advertClosed() {
		_advertOpen = false;
		_advertClosedTime = Time.time;
	}
	
	
	/// <summary>
	/// No advert during a mission, whatever the screen state.
	/// </summary>
	public static bool advertAvailable {
		get {
			if (MissionManager.currentMission != null) {
				return false;
			}
			return advertTickable;
		}
	}
	/// <summary>
	/// A close time of 0 means the screen was never closed and passes; otherwise Time.time must be
	/// past the close time plus 2 seconds. For example, a back screen closed at 10.0 blocks adverts
	/// until after 12.0. Loading differs: it must have finished at least once, so adverts stay
	/// blocked before the first loadingFinished. The mission intro only needs to be shut.
	/// </summary>
	public static bool advertTickable {
		get {
			return !_backScreenOpen &&
				(_backScreenCloseTime > 0 && Time.time > _backScreenCloseTime + ADVERT_WAIT_TIME || _backScreenCloseTime == 0) &&
				!_controlSelectOpen &&
				(_controlSelectCloseTime > 0 && Time.time > _controlSelectCloseTime + ADVERT_WAIT_TIME || _controlSelectCloseTime == 0) &&
				!_carSelectOpen &&
				(_carSelectCloseTime > 0 && Time.time > _carSelectCloseTime + ADVERT_WAIT_TIME || _carSelectCloseTime == 0) &&
				!_returnButtonOpen &&
				(_returnButtonCloseTime > 0 && Time.time > _returnButtonCloseTime + ADVERT_WAIT_TIME || _returnButtonCloseTime == 0) &&
				!_currentlyLoading && _loadingFinishedTime > 0 && Time.time > _loadingFinishedTime + ADVERT_WAIT_TIME &&
				!_evalOpen &&
				(evalClosedTime > 0 && Time.time > evalClosedTime + ADVERT_WAIT_TIME || evalClosedTime == 0) &&
				!MooManager.activeMenus &&
				!_evalIntroOpen;
		}
		
	}
}
