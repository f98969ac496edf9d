/*
 * Post-mission evaluation screen that reveals four star results one after another and offers retry
 * or close. popUp prepares the scene: it hides prefabs and sirens, counts openings, reads the
 * mission's star states, unlocks the level when the first star of row 2 is set, and picks one
 * silhouette. While the menu is fully up, safeUpdate blinks widgets and alternates two static
 * layers each frame. While doingEval is set, it also calls doEval to ease the image toward its end
 * pose and reveal the stars at fixed times. evalRetry restarts the current mission, and the static
 * evalClose despawns it and then opens Moo_Select or presses global_garage.
 */
using UnityEngine;

public class Moo_Eval: MooMenu
{
	/// <summary>
	/// Set in popUp; evalRetry and evalClose reach the open instance through it.
	/// </summary>
	public static Moo_Eval self;

	public UnityEngine.GameObject img_eval;
	public UnityEngine.GameObject img_eval_start;
	public UnityEngine.GameObject img_eval_end;
	/// <summary>
	/// While false, safePoppingUp puts img_eval back at the start pose on every popping-up frame.
	/// </summary>
	private bool gotInitialPosition = false;
	
	public float img_eval_speed = 2f;
	private float blinkVal = 0f;
	public float blinkMax = 0.5f;
	public UIWidget blinkObject;
	public UIWidget blinkObjectb;
	public UIWidget blinkObject2;
	
	public UIWidget[]sils;
	
	private bool flip = false;
	public UIWidget staticA;
	public UIWidget staticB;
	
	private float evalTime = 0f;
	
	private bool blippedStar1 = false;
	private bool blippedStar2 = false;
	private bool blippedStar3 = false;
	private bool blippedStar4 = false;
	
	/// <summary>
	/// Star results from the current mission's getStarStates; only row 2, items 0 to 3, are read
	/// here.
	/// </summary>
	private bool[][] recentStarVals;
	
	
	public GameObject[] starSpritesOn;
	public GameObject[] starSpritesOff;
	
	/// <summary>
	/// Counts every popUp; once it reaches 3, each opening forces an interstitial.
	/// </summary>
	public static int startCount = 0;
	
	/// <summary>
	/// When set, the next evalClose that returns to the menu goes to the garage instead and clears
	/// the flag; evalRetry also clears it.
	/// </summary>
	public static bool nextCloseGoesToGarage = false;

	public static void show()
	{
		MooManager.show("moo_eval");
	}

    public override void safePoppingUp()
    {
        if (!gotInitialPosition)
        {
            // Keeps the image at its start pose during the grow animation, so doEval later eases
            // it from there; UpdateAnchors refreshes the panel's anchors.
            img_eval.transform.localPosition = img_eval_start.transform.localPosition;
            img_eval.transform.localEulerAngles = img_eval_start.transform.localEulerAngles;

            GetComponent<UIPanel>().UpdateAnchors();
        }
        
        base.safePoppingUp();
    }
	
	public override void safeUpdate()
	{
		blinkVal += Time.deltaTime;
		
		// Each time blinkVal passes blinkMax, the three widgets flip visibility; with 0.5 that is
		// about twice a second.
		if (blinkVal > blinkMax)
		{
			blinkVal = 0f;
			blinkObject.enabled = !blinkObject.enabled;
			blinkObjectb.enabled = !blinkObjectb.enabled;
			blinkObject2.enabled = !blinkObject2.enabled;
		}
		
		// staticA and staticB swap every frame, so each one shows on alternate frames.
		if (flip)
		{
			staticA.enabled = true;
			staticB.enabled = false;
		} else {
			staticA.enabled = false;
			staticB.enabled = true;
		}
		
		flip = !flip;
		
		if (doingEval)
			doEval();
	}
	
	public void doEval()
	{			
		// Each frame covers deltaTime × img_eval_speed of the remaining gap; at 60 fps with speed
		// 2 that is about 3.3%, so the motion slows as it nears the end pose.
		img_eval.transform.localPosition += (img_eval_end.transform.localPosition - img_eval.transform.localPosition) * Time.deltaTime * img_eval_speed;
		img_eval.transform.localEulerAngles += (img_eval_end.transform.localEulerAngles - img_eval.transform.localEulerAngles) * Time.deltaTime * img_eval_speed;
		
		
		// evalTime only grows while the menu is up and doingEval is set, so star timing starts
		// once the pop-up animation ends.
		evalTime += Time.deltaTime;
		// Stars are revealed at 1, 1.25, 1.5 and 1.75 seconds, each only once thanks to its
		// blipped flag. A set star shows its on sprite with pitch 1.1, and an unset one shows its
		// off sprite with pitch 0.9.
		if (evalTime > 1f && blippedStar1 == false)
		{
			blippedStar1 = true;
			
			bool val = recentStarVals[2][0];
			
			GetComponent<AudioSource>().Play();
			GetComponent<AudioSource>().pitch = val ? 1.1f : 0.9f;
			
			starSpritesOn[0].SetActive(val);
			starSpritesOff[0].SetActive(!val);
		}

		if (evalTime > 1.25f && blippedStar2 == false)
		{
			blippedStar2 = true;
			
			bool val = recentStarVals[2][1];
			
			GetComponent<AudioSource>().Play();
			GetComponent<AudioSource>().pitch = val ? 1.1f : 0.9f;
			
			starSpritesOn[1].SetActive(val);
			starSpritesOff[1].SetActive(!val);
		}
		
		if (evalTime > 1.5f && blippedStar3 == false)
		{
			blippedStar3 = true;

			bool val = recentStarVals[2][2];
			
			GetComponent<AudioSource>().Play();
			GetComponent<AudioSource>().pitch = val ? 1.1f : 0.9f;
			
			starSpritesOn[2].SetActive(val);
			starSpritesOff[2].SetActive(!val);
		}
		
		if (evalTime > 1.75f && blippedStar4 == false)
		{
			blippedStar4 = true;
			
			bool val = recentStarVals[2][3];
			
			GetComponent<AudioSource>().Play();
			GetComponent<AudioSource>().pitch = val ? 1.1f : 0.9f;
			
			starSpritesOn[3].SetActive(val);
			starSpritesOff[3].SetActive(!val);
		}
	}
	
	public static bool doingEval = false;
	
	public override void popUp()
	{
		startCount++;
		
		Instructor.flash("", false, false);
		Instructor.flash("", false, false);
		Instructor.flash("", false, false);
		
		// doingEval lets safeUpdate call doEval; it is cleared by popDown, didPopDown and
		// evalClose.
		doingEval = true;
		self = this;
		GameManager.Instance.hideAllPrefabs();
		if (policeSirens.Instance != null && policeSirens.Instance.moop_enabled)
			policeSirens.Instance.ToggleSirens();
		
		if (MissionManager.self.doPoliceSounds && Motorcycle_Controller.playerCar.isBike == false)
			Motorcycle_Controller.playerCar.GetComponent<CarSound>().BodyImpactAudio.Play();
		if (MissionManager.self.doPoliceSounds && Motorcycle_Controller.playerCar.isBike == false)
			Motorcycle_Controller.playerCar.GetComponent<CarSound>().SkidAudio.Play();
		
		StateManager.evalOpened();
		if (startCount >= 3)
		    GameManager.Instance.forceInterstitial();
		
		evalTime = 0f;
		
		blippedStar1 = false;
		blippedStar2 = false;
		blippedStar3 = false;
		blippedStar4 = false;
		
		// All star sprites start hidden, and doEval reveals each one later.
		starSpritesOn[0].SetActive(false);
		starSpritesOn[1].SetActive(false);
		starSpritesOn[2].SetActive(false);
		starSpritesOn[3].SetActive(false);
		starSpritesOff[0].SetActive(false);
		starSpritesOff[1].SetActive(false);
		starSpritesOff[2].SetActive(false);
		starSpritesOff[3].SetActive(false);
		
		// getStarStates must return at least three rows, with four values in row 2.
		recentStarVals = MissionStarter.currentMission.getStarStates();
		bool newLevel = recentStarVals[2][0];
		
		// If the first star of row 2 is set, the current level is unlocked and blinkObject shows;
		// otherwise blinkObject2 shows.
		if (newLevel)
		{
			LevelManager.setLevelUnlocked(LevelManager.currentLevel);
			blinkObject.gameObject.SetActive(true);
			blinkObject2.gameObject.SetActive(false);
		} else {
			blinkObject.gameObject.SetActive(false);
			blinkObject2.gameObject.SetActive(true);
		}

        // Exactly one silhouette is enabled, chosen from the level number plus one; level 4 with 3
        // silhouettes enables index 2. sils must not be empty, since a modulo by zero throws.
        int active_sil = (LevelManager.currentLevel+1) % sils.Length;
        for (int i = 0; i < sils.Length; i++)
        {
            if (i == active_sil)
            {
                sils[i].enabled = true;
            } else
            {
                sils[i].enabled = false;
            }
        }
		
		MissionStarter.self.hideGO();
		
		// base.popUp comes last, so all widgets are set before the menu starts showing.
		base.popUp();
	}
	
	public override void didPopUp()
	{
		base.didPopUp();
	}

	public override void popDown(bool forced = false)
	{
		doingEval = false;	
		base.popDown(forced);
	}
	
	public override void didPopDown(bool forced)
	{
		doingEval = false;
		base.didPopDown(forced);
	}
	
	public override void buttonPressed(string inString)
	{
		if (inString == "btn_eval_retry")
		{
			evalRetry();
		}
		
		if (inString == "btn_eval_close")
		{
			evalClose();
		}
	}
	
	public void evalRetry()
	{
        if (MissionManager.lastMission != null)
        {
            // The last mission is despawned before the current one is started again below.
            MissionManager.lastMission.deSpawn();
        } else {
            Debug.Log("Can't wipe last Mission!");
        }

		
		// Only logs; the retry goes ahead either way.
		if (doingEval == false)
		{
			Debug.LogError("Moo_Eval recieved a press while no menu visible");
		}
		
		self.popDown();
		StateManager.evalClosed();
		
		// Restarts the current mission, then refreshes and shows the GO element.
		MissionManager.MissionStarted(MissionStarter.currentMission, true);
		
		MissionStarter.self.refreshUIElements();
		MissionStarter.self.showGO();
		
		nextCloseGoesToGarage = false;
	}
	
	/// <summary>
	/// With returnToMenu false the HUD is hidden and no menu follows the close.
	/// </summary>
	public static void evalClose(bool returnToMenu = true)
	{
        if (MissionManager.lastMission != null)
        {
            MissionManager.lastMission.deSpawn();
        }
        else
        {
            Debug.Log("Can't wipe last Mission!");
        }
		if (doingEval == false)
		{
			Debug.LogError("Mission starter recieved a press while no menu visible");
		}
		
		// Cleared before popDown, so no more stars are revealed during the close.
		doingEval = false;

        // self is null until the evaluation has been opened once.
        if (self)
        {
            self.popDown();
        }
        
		StateManager.evalClosed();
		
		MissionStarter.self.hideGO();

        if (returnToMenu == false)
        {
            Screen_Manager.Instance.ShowHud(false);
        }
		
		if (returnToMenu)
		{
            if (nextCloseGoesToGarage)
                {
                    nextCloseGoesToGarage = false;
                    Screen_Manager.Instance.buttonPressed("global_garage");
                } else
                {
                    Moo_Select.show(-1);
                }
		}
	}
}
