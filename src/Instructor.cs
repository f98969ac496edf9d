/*
 * Drives a driving HUD: a three-line message area that scrolls new lines in and hides itself after
 * a timer, a label showing distance (or time left in a mission or evaluation), and a label showing
 * collectible or mission score. Distance driven is a running total kept in PlayerPrefs and grown
 * by FixedUpdate from the player vehicle's movement. Each check compares current counters with
 * baselines saved at the previous check, so a car unlock fires only on the check where a threshold
 * is first crossed. An unlock message sets showingUnlock, which blocks ordinary flashes until the
 * timer runs out. The static members reach the one live instance through self, which Start sets;
 * before that they do nothing.
 */
using UnityEngine;


public class Instructor : MonoBehaviour
{
	/// <summary>
	/// Set in Start; flash, forceCheck and stopFlashing do nothing while it is null, and tryCar
	/// skips only its timer reset.
	/// </summary>
	public static Instructor self;
	
	public UILabel line1;
	public UILabel line2;
	public UILabel line3;
	/// <summary>
	/// Checks run every tenth fixed step and subtract ten steps of time, so this is close to
	/// seconds: with a 0.02 step each check removes 0.2, and 3.14 runs out on the 16th check, about
	/// 3.2 s.
	/// </summary>
	public float displayTime = 3.14f;

	public UILabel distanceLabel;
	public UILabel NOSLabel;
	
	/// <summary>
	/// The first check outside evaluation only records baselines; otherwise counters loaded from
	/// saved progress would be compared with the zero defaults and fire unlocks again.
	/// </summary>
	private bool firstFrame;
	/// <summary>
	/// Baselines from the previous check; checkUnlocks fires only where the old value was below a
	/// threshold and the new one is not.
	/// </summary>
	private float lastDistance;
	private int lastNosCount;
	private int lastGoldCount;
	private int lastGreenCount;

	private int _lastNumCompletedMissions;
	
	/// <summary>
	/// Total number of normal collectibles, used as the denominator of the collectible label.
	/// </summary>
	private int NO2Max;
	
	/// <summary>
	/// While false, the getter returns the cached value without reading PlayerPrefs; every set
	/// turns it back on.
	/// </summary>
	static bool distanceCacheDirty = true;
	static float _distanceDriven;
	
	/// <summary>
	/// Remaining message display time; while above zero, FixedUpdate only counts down and does no
	/// distance tracking.
	/// </summary>
	public float currentTime;

	/// <summary>
	/// Counts FixedUpdate calls so the body runs on every tenth call only.
	/// </summary>
	private int ffc;

	/// <summary>
	/// Lets the next FixedUpdate pass the ten-step gate and skip the countdown branch; it is
	/// cleared only once the grounded tracking branch runs.
	/// </summary>
	private static bool skip_timer_once;
	/// <summary>
	/// The zero vector means "not yet sampled"; a real position exactly at the origin is treated
	/// the same way.
	/// </summary>
	private Vector3 lastPos = new Vector3 (0, 0, 0);
	
	/// <summary>
	/// Runs a check now instead of waiting for the next tenth step.
	/// </summary>
	public static void forceCheck()
	{
		skip_timer_once = true;
		if(self != null)
		{
			self.FixedUpdate();
		}
	}
	
	/// <summary>
	/// The three shown lines, newest first; doFlash shifts them down by one on each call.
	/// </summary>
	private string string1 = string.Empty;
	private string string2 = string.Empty;
	private string string3 = string.Empty;
	
	/// <summary>
	/// Start shows only button 0; buttons 1 to 8 appear when that car unlocks and are hidden again
	/// when the message timer expires.
	/// </summary>
	public GameObject carButton0;
	public GameObject carButton1;
	public GameObject carButton2;
	public GameObject carButton3;
	public GameObject carButton4;
	public GameObject carButton5;
	public GameObject carButton6;
	public GameObject carButton7;
	public GameObject carButton8;
	
	/// <summary>
	/// Stores the car id for CarDisplay to load, then switches to the garage screen.
	/// </summary>
	public void setCar(int inVal)
	{
		CarDisplay.autoLoadCarID = inVal;
		Screen_Manager.Instance.buttonPressed("global_garage");
	}
	
	/// <summary>
	/// Cleared during mission scoring so the collectible label is redrawn on the first check after
	/// leaving it, even if the count did not change.
	/// </summary>
	private bool doneNosLabel;
	
	/// <summary>
	/// The setter writes PlayerPrefs without saving to disk; saveDistanceDriven does that.
	/// </summary>
	public static float distanceDriven
	{
		get {
			if(distanceCacheDirty)
			{
				distanceCacheDirty = false;
				_distanceDriven = PlayerPrefs.GetFloat("distance_driven", 0);
			}
			return _distanceDriven;
		}
		set {
			distanceCacheDirty = true;
			PlayerPrefs.SetFloat("distance_driven", value);
		}
	}
	/// <summary>
	/// Flushes all PlayerPrefs to disk, not only the distance.
	/// </summary>
	public static void saveDistanceDriven()
	{
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// -1 means no score is shown; since scores are not negative, the first scoring check always
	/// redraws.
	/// </summary>
	public static float lastTotalScore = -1;
	void Start()
	{
		self = this;
		firstFrame = true;
		lastDistance = distanceDriven;
		// With init set, this blanks the three lines and hides both labels without starting the
		// timer; the first tracking check shows the labels again.
		doFlash(string.Empty, true);

		carButton0.gameObject.SetActive(true);
		carButton1.gameObject.SetActive(false);
		carButton2.gameObject.SetActive(false);
		carButton3.gameObject.SetActive(false);
		carButton4.gameObject.SetActive(false);
		carButton5.gameObject.SetActive(false);
		carButton6.gameObject.SetActive(false);
		carButton7.gameObject.SetActive(false);
		carButton8.gameObject.SetActive(false);

		showingUnlock = false;
	}

	/// <summary>
	/// While true, doFlash accepts only unlock messages; the timer expiring or Start clears it.
	/// </summary>
	public static bool showingUnlock;
	
	public void FixedUpdate()
	{
		ffc++;
		if(ffc % 10 != 0 && !skip_timer_once)
		{
			return;
		}
		
		// Holding U sets the total to 4800, 200 below the car 1 threshold of 5000.
		if(Input.GetKey(KeyCode.U))
		{
			Debug.Log("Key U");
			distanceDriven = 4800;
		}
		
		if(currentTime > 0 && !skip_timer_once)
		{
			// Subtracts ten fixed steps because this runs only on every tenth step.
			currentTime -= Time.fixedDeltaTime * 10;
			if(currentTime <= 0)
			{
				if(line1.gameObject.activeSelf)	line1.gameObject.SetActive(false);
				if(line2.gameObject.activeSelf)	line2.gameObject.SetActive(false);
				if(line3.gameObject.activeSelf)	line3.gameObject.SetActive(false);

				if(carButton1.activeSelf)	carButton1.gameObject.SetActive(false);
				if(carButton2.activeSelf)	carButton2.gameObject.SetActive(false);
				if(carButton3.activeSelf)	carButton3.gameObject.SetActive(false);
				if(carButton4.activeSelf)	carButton4.gameObject.SetActive(false);
				if(carButton5.activeSelf)	carButton5.gameObject.SetActive(false);
				if(carButton6.activeSelf)	carButton6.gameObject.SetActive(false);
				if(carButton7.activeSelf)	carButton7.gameObject.SetActive(false);
				if(carButton8.activeSelf)	carButton8.gameObject.SetActive(false);

				showingUnlock = false;
			}
		}
		else
		{
			
			// Distance grows only while the vehicle is grounded; movement in the air between
			// samples is not counted.
			if(Motorcycle_Controller.playerCar != null && Motorcycle_Controller.playerCar.isGrounded)
			{
				skip_timer_once = false;
				Vector3 thisPos = Motorcycle_Controller.playerCar.transform.position;
				
				if(lastPos.x == 0 && lastPos.y == 0 && lastPos.z == 0)
				{
					lastPos = thisPos;
				}
				
				float this_drive = (Motorcycle_Controller.playerCar.transform.position - lastPos).magnitude;
				// A jump of 44 units or more between samples, such as a position reset, is dropped
				// rather than added.
				if(this_drive < 44)
				{
					distanceDriven += this_drive;
				}
				lastPos = thisPos;
				
				// Saves when a 100-unit boundary is passed since the baseline: 1290 to 1302 gives
				// 13 against 12, so it saves.
				int hundreds = Mathf.FloorToInt(distanceDriven / 100);
				int lastHundreds = Mathf.FloorToInt(lastDistance / 100);
				
				if(hundreds > lastHundreds)
				{
					saveDistanceDriven();
				}
				
				int dist = Mathf.FloorToInt(distanceDriven);
				float distNew = dist;
				
				// Shows time left instead of distance; either way the value is read from
				// lastMission.
				if(MissionManager.currentMission != null || Moo_Eval.doingEval)
				{
					float timeLeft = 0;

					if(Moo_Eval.doingEval)
					{
						timeLeft = MissionManager.lastMission.preFinishTime();
					}
					else
					{
						timeLeft = MissionManager.lastMission.getTimeLeft();
					}

					string distString = "Time: ";
					string formatted = TT.formatTime(timeLeft);
					// 25 s uses the first wrapper, 15 s the second, 7 s the third, and 5 s or less
					// the last.
					if(timeLeft > 20)		distString += TT.blue(formatted);
					else if(timeLeft > 10)	distString += TT.green(formatted);
					else if(timeLeft > 5)	distString += TT.yellow(formatted);
					else 					distString += TT.red(formatted);

					distanceLabel.text = distString;
				}
				else
				{
					distanceLabel.text = TT.white(
						TT.newFormatDistance(distNew/1000) + " km"
						);
				}
				
				NO2Max = CollectyCoin.getNumCoins(CollectibleType.normalColl, false);
				int numCompletedMissions = CollectyCoin.numCompleteMissions;
				int coinCount = CollectyCoin.getNumCollectedCoins(CollectibleType.normalColl);
				int goldCount = CollectyCoin.getNumCollectedCoins(CollectibleType.goldColl);
				int redCount = CollectyCoin.getNumCollectedCoins(CollectibleType.redColl);
				int greenCount = CollectyCoin.getNumCollectedCoins(CollectibleType.greenColl);
				int brownCount = CollectyCoin.getNumCollectedCoins(CollectibleType.brownColl);
				// A scoring mission (not chase mode) shows both teams' scores out of the pickup
				// count, rebuilt only when their sum changes.
				if(MissionManager.currentMission != null  &&  !MissionManager.currentMission.chaseMode)
                {
					int currentTotalScore = MissionManager.currentMission.playerScore + MissionManager.currentMission.enemyScore;
					if(currentTotalScore != lastTotalScore)
					{
						int maxTotalScore = MissionManager.currentMission.pickup_locations.Length;
							
						NOSLabel.text = TT.realBlue("YOU: ") +
						MissionManager.currentMission.playerScore + TT.blue("/") + maxTotalScore + "\n" +
							MissionHandler.otherTeamName + TT.red(": ") +
							MissionManager.currentMission.enemyScore + TT.blue("/") + maxTotalScore + "";
                    }
                    lastTotalScore = currentTotalScore;
                    doneNosLabel = false;
				}
				else
				{
					lastTotalScore = -1;
					// Redraws when the collectible count differs from the baseline or after
					// leaving mission scoring.
					if(coinCount != lastNosCount || !doneNosLabel)
					{
						doneNosLabel = true;
						NOSLabel.text = coinCount+""+TT.blue("/")+NO2Max+"";
					}
				}
				
				if(!distanceLabel.gameObject.activeSelf) distanceLabel.gameObject.SetActive(true);
				// The collectible label reappears only while Screen_Manager.currentlyStunt is
				// true.
				if(!NOSLabel.gameObject.activeSelf && Screen_Manager.currentlyStunt) NOSLabel.gameObject.SetActive(true);
				
				
				
				// Message lines are shown only while the timer runs, so each tracking check hides
				// them.
				if(line3.gameObject.activeSelf)	line3.gameObject.SetActive(false);
				if(line2.gameObject.activeSelf)	line2.gameObject.SetActive(false);
				if(line1.gameObject.activeSelf)	line1.gameObject.SetActive(false);

				// During evaluation, mission intro, or while ticking is stopped, unlocks are not
				// checked and baselines are frozen, so progress made then is compared on the next
				// normal check.
				bool atEval = (Moo_Eval.doingEval || Moo_MissionStart.doingIntro || !StateManager.shouldThingsTick);
				
				if(!atEval)
				{
					
					if(!firstFrame)
					{
						checkUnlocks(coinCount, lastNosCount,
						             distanceDriven, lastDistance,
						             goldCount, redCount, greenCount, brownCount,
						             numCompletedMissions, _lastNumCompletedMissions
						             );
					}
					firstFrame = false;
				}
				
				// While firstFrame is still true, baselines follow the counters even during
				// evaluation.
				if(firstFrame || !atEval)
				{
					
					lastDistance = distanceDriven;
					lastNosCount = coinCount;
					lastGoldCount = goldCount;
					lastGreenCount = greenCount;
					_lastNumCompletedMissions = numCompletedMissions;
				}
			}
			
		}
	}
	
	/// <summary>
	/// Sets showingUnlock before flashing so these three lines replace the area and other flashes
	/// are refused until the timer expires.
	/// </summary>
	void flashUnlock(int inVal)
	{
		showingUnlock = true;
		flash(string.Empty, false, true);
		flash(""+TT.white("Vehicle unlocked!"), false, true);
		flash(TT.blue("Tap")+TT.white(" to play!"), false, true);
	}
	
	/// <summary>
	/// A car unlocks when isCarUnlocked is true for the current values and false for the baselines,
	/// and its doneUnlock flag stops a repeat this session; car 3 is checked with gold counts and
	/// car 6 with green counts. Each unlock shows its button, flashes, logs an analytics event and
	/// saves prefs; the result is whether any car unlocked.
	/// </summary>
	bool checkUnlocks(int inCoins, int inLastCoins, float inDistance, float inLastDistance,
	                  int goldCount, int redCount, int greenCount, int brownCount,
	                  int numCompletedMissions, int lastNumCompletedMissions)
	{
		bool didUnlock = false;
		
		
		
		if(!doneUnlock1 && isCarUnlocked(1, inCoins, inDistance) && !isCarUnlocked(1, inLastCoins, inLastDistance))
		{
			doneUnlock1 = true;
			
			GoogleAnalytics.Instance.LogEvent("Vechile:", "Unlocked Car 1", string.Empty, 0);
			
			flashUnlock(1);
			carButton1.SetActive(true);
			
			saveDistanceDriven();
			didUnlock = true;
		}
		
		if(!doneUnlock2 && isCarUnlocked(2, inCoins, inDistance) && !isCarUnlocked(2, inLastCoins, inLastDistance))
		{
			doneUnlock2 = true;
			
			GoogleAnalytics.Instance.LogEvent("Vechile:", "Unlocked Car 2", string.Empty, 0);
			
			flashUnlock(2);
			carButton2.SetActive(true);
			
			saveDistanceDriven();
			didUnlock = true;
		}
		
		if(!doneUnlock3 && isCarUnlocked(3, goldCount, inDistance) && !isCarUnlocked(3, lastGoldCount, inLastDistance))
		{
			doneUnlock3 = true;
			
			GoogleAnalytics.Instance.LogEvent("Vechile:", "Unlocked Car 3", string.Empty, 0);
			
			flashUnlock(3);
			carButton3.SetActive(true);
			
			saveDistanceDriven();
			didUnlock = true;
		}
		
		if(!doneUnlock4 && isCarUnlocked(4, inCoins, inDistance) && !isCarUnlocked(4, inLastCoins, inLastDistance))
		{
			doneUnlock4 = true;
			
			GoogleAnalytics.Instance.LogEvent("Vechile:", "Unlocked Car 4", string.Empty, 0);
			
			flashUnlock(4);
			carButton4.SetActive(true);
			
			saveDistanceDriven();
			didUnlock = true;
		}
		
		if(!doneUnlock5 && isCarUnlocked(5, inCoins, inDistance, numCompletedMissions) && !isCarUnlocked(5, inLastCoins, inLastDistance, lastNumCompletedMissions))
		{
			doneUnlock5 = true;
			
			GoogleAnalytics.Instance.LogEvent("Vechile:", "Unlocked Car 5", string.Empty, 0);
			
			flashUnlock(5);
			carButton5.SetActive(true);
			
			saveDistanceDriven();
			didUnlock = true;
		}
		
		if(!doneUnlock6 && isCarUnlocked(6, greenCount, inDistance) && !isCarUnlocked(6, lastGreenCount, inLastDistance))
		{
			doneUnlock6 = true;
			
			GoogleAnalytics.Instance.LogEvent("Vechile:", "Unlocked Car 6", string.Empty, 0);
			
			flashUnlock(6);
			carButton6.SetActive(true);
			
			saveDistanceDriven();
			didUnlock = true;
		}
		
		if(!doneUnlock7 && isCarUnlocked(7, inCoins, inDistance) && !isCarUnlocked(7, inLastCoins, inLastDistance))
		{
			doneUnlock7 = true;
			
			GoogleAnalytics.Instance.LogEvent("Vechile:", "Unlocked Car 7", string.Empty, 0);
			
			flashUnlock(7);
			carButton7.SetActive(true);
			
			saveDistanceDriven();
			didUnlock = true;
		}
		
		if(!doneUnlock8 && isCarUnlocked(8, inCoins, inDistance) && !isCarUnlocked(8, inLastCoins, inLastDistance))
		{
			doneUnlock8 = true;
			
			GoogleAnalytics.Instance.LogEvent("Vechile:", "Unlocked Car 8", string.Empty, 0);
			
			flashUnlock(8);
			carButton8.SetActive(true);
			
			saveDistanceDriven();
			didUnlock = true;
		}
		
		
		// Logs every fifth collectible once: going from 9 to 10 moves 1 to 2, and if the stored
		// highest is 1, 2 is stored and "Total: 10" is logged.
		int nos5 = inCoins / 5;
		int lastNos5 = inLastCoins / 5;
		if(nos5 > lastNos5 && nos5 > getHighestNos5())
		{
			PlayerPrefs.SetInt("highest_nos5", nos5);
			PlayerPrefs.Save();
			GoogleAnalytics.Instance.LogEvent("Collectables", "Total: " + inCoins, string.Empty, 0);
		}
		
		// The same for every 5000 units: 9990 to 10003 moves 1 to 2 and logs "Total: 10km".
		int dist5 = Mathf.FloorToInt(inDistance / 5000);
		int lastDist5 = Mathf.FloorToInt(inLastDistance / 5000);
		if(dist5 > lastDist5 && dist5 > getHighestDistance5())
		{
			PlayerPrefs.SetInt("highest_distance5", dist5);
			PlayerPrefs.Save();
			GoogleAnalytics.Instance.LogEvent("Distance", "Total: " + Mathf.FloorToInt(inDistance / 1000) + "km", string.Empty, 0);
		}
			
		return didUnlock;
	}
	
	static int getHighestNos5()
	{
		return PlayerPrefs.GetInt("highest_nos5", 0);
	}
	
	static int getHighestDistance5()
	{
		return PlayerPrefs.GetInt("highest_distance5", 0);
	}
	
	/// <summary>
	/// A purchase wins first, with the key numbered one above the car, so car 2 checks
	/// "bought_car_3". Otherwise cars 1, 5 and 7 need 5000, 100000 and 150000 distance; cars 2, 3,
	/// 4 and 6 need 10, 5, 40 and 8 of the count the caller passes; car 8 and any other id are
	/// unlocked.
	/// </summary>
	public static bool isCarUnlocked(int inCar, int inCoins, float inDistance, int numMissions = 0)
	{
		if(IAB_Manager.CheckPurchase("bought_car_" + (inCar+1))) return true;
		
		bool rv = false;
		switch(inCar)
		{
			default	: rv = true; break;
			case 1  : rv = inDistance >= 5000; break;
			case 2  : rv = inCoins >= 10; break;
			case 3  : rv = inCoins >= 5; break;
			case 4  : rv = inCoins >= 40; break;
			case 5  : rv = inDistance >= 100000; break;
			case 6  : rv = inCoins >= 8; break;
			case 7  : rv = inDistance >= 150000; break;
			case 8  : rv = true; break;
		}
		return rv;
	}
	
	/// <summary>
	/// Refreshes the type names first because the messages index typeNames by collectible type;
	/// distance cars state the threshold divided by 1000 as kilometres.
	/// </summary>
	public static string getErrorForCar(int inCar)
	{
		CollectyCoin.updateNames();
		string error = "hi!";
		switch(inCar)
		{
			default	: error = "This one's a freebie!"; break;
			case 1  : error = TT.white(" Drive ")+TT.blue(5)+TT.white(" km to unlock!"); break;
			case 2  : error = TT.blue(10)+" "+CollectyCoin.typeNames[(int)CollectibleType.normalColl]+TT.white(" to unlock! (")+TT.blue(CollectyCoin.getNumCollectedCoins(CollectibleType.normalColl))+"/"+TT.blue(CollectyCoin.getNumCoins(CollectibleType.normalColl, false))+TT.white(")"); break;
			case 3  : error = TT.blue(5)+" "+CollectyCoin.typeNames[(int)CollectibleType.goldColl]+TT.white(" to unlock! (")+TT.realBlue(CollectyCoin.getNumCollectedCoins(CollectibleType.goldColl))+"/"+TT.realBlue(CollectyCoin.getNumCoins(CollectibleType.goldColl, false))+TT.white(")"); break;
			case 4  : error = TT.blue(40)+" "+CollectyCoin.typeNames[(int)CollectibleType.normalColl]+TT.white(" to unlock! (")+TT.blue(CollectyCoin.getNumCollectedCoins(CollectibleType.normalColl))+"/"+TT.blue(CollectyCoin.getNumCoins(CollectibleType.normalColl, false))+TT.white(")"); break;
			case 5  : error = TT.white(" Drive ")+TT.blue(100)+TT.white(" km to unlock!"); break;
			case 6  : error = TT.blue(8)+" "+CollectyCoin.typeNames[(int)CollectibleType.greenColl]+TT.white(" to unlock! (")+TT.green(CollectyCoin.getNumCollectedCoins(CollectibleType.greenColl))+"/"+TT.green(CollectyCoin.getNumCoins(CollectibleType.greenColl, false))+TT.white(")"); break;
			case 7  : error = TT.white(" Drive ")+TT.blue(150)+TT.white(" km to unlock!"); break;
			case 8  : error = TT.blue(100)+" "+CollectyCoin.typeNames[(int)CollectibleType.normalColl]+TT.white(" to unlock! (")+TT.blue(CollectyCoin.getNumCollectedCoins(CollectibleType.normalColl))+"/"+TT.blue(CollectyCoin.getNumCoins(CollectibleType.normalColl, false))+TT.white(")"); break;
		}
		return error;
	}
	
	/// <summary>
	/// With continueAnyway set, the car is selected whether locked or not.
	/// </summary>
	public static void tryCar(int inCar, bool continueAnyway = false)
	{
		if(carUnlocked(inCar) || continueAnyway)
		{
			CarDisplay.currentCarID = inCar;
			GameManager.selectedVehicle = inCar;
			Screen_Manager.Instance.ShowHud( true , true );
			GoogleAnalytics.Instance.LogEvent("Vechile:", "Player chose car "+inCar, string.Empty, 0);
			GameManager.Instance.carChanged ();
		}
		else
		{
			if(self != null)	self.currentTime = 00;
			GoogleAnalytics.Instance.LogEvent("Vechile:", "Player chose LOCKED car "+inCar, string.Empty, 0);
			flash(string.Empty);
			flash(TT.red("LOCKED!"));
			// The three flashes leave the error on the top line, "LOCKED!" below it and a blank
			// last; all are refused while an unlock message shows.
			flash(getErrorForCar(inCar));
		}
	}
	
	/// <summary>
	/// Passes gold counts for car 3, green counts for car 6 and normal counts otherwise, matching
	/// checkUnlocks.
	/// </summary>
	public static bool carUnlocked(int inCar)
	{
		int coinsCheck = CollectyCoin.getNumCollectedCoins(CollectibleType.normalColl);
		if(inCar == 3)	coinsCheck = CollectyCoin.getNumCollectedCoins(CollectibleType.goldColl);
		if(inCar == 6)	coinsCheck = CollectyCoin.getNumCollectedCoins(CollectibleType.greenColl);
		return isCarUnlocked(inCar, coinsCheck, distanceDriven, CollectyCoin.numCompleteMissions);
	}
	
	public static void stopFlashing()
	{
		if(self == null) return;
		// Leaves a short time to count down: with a 0.02 step, 0.28 drops to 0.08 and then below
		// zero, hiding the lines on the second countdown check.
		self.currentTime = 00.28f;
		skip_timer_once = true;
	}
	
	/// <summary>
	/// The oldest line is dropped and the previous second line passes through TT.alpha into the
	/// third slot.
	/// </summary>
	public void doFlash(string inString, bool init = false, bool isUnlock = false)
	{
		if(showingUnlock && !isUnlock){ return; }
		
		string3 = TT.alpha(string2);
		string2 = string1;
		string1 = inString;
		
		line1.text = string1;
		line2.text = string2;
		line3.text = string3;
		if(!init)
		{
			line1.gameObject.SetActive(true);
			line2.gameObject.SetActive(true);
			line3.gameObject.SetActive(true);
		}
		// Every call, init included, hides the distance and collectible labels; the next tracking
		// check shows them again.
		distanceLabel.gameObject.SetActive(false);
		NOSLabel.gameObject.SetActive(false);
		
		
		if(!init)
		{
			currentTime = displayTime;
		}
	}
	
	/// <summary>
	/// Per component instance and never saved, so they reset whenever the component is created
	/// again.
	/// </summary>
	private bool doneUnlock1;
	private bool doneUnlock2;
	private bool doneUnlock3;
	private bool doneUnlock4;
	private bool doneUnlock5;
	private bool doneUnlock6;
	private bool doneUnlock7;
	private bool doneUnlock8;
	
	public static bool didCarWarning;
	
	/// <summary>
	/// Ignored while no instance exists.
	/// </summary>
	public static void flash(string inString, bool init = false, bool isUnlock = false)
	{
		if(self != null)	self.doFlash(inString, init, isUnlock);
	}
}
