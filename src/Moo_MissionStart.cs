/*
 * Mission briefing menu that shows the level number and mission title, types out the mission text,
 * and then hands control to the mission. popUp resets the typing, the walkie widget's pose and the
 * silhouettes. While the menu is fully up, safeUpdate eases the walkie toward its end pose, shakes
 * staticB, blinks a text, refreshes the mission start and copies one more character per interval.
 * Five seconds after popUp the camera switches to the mission's first AI car, and after eight
 * seconds btn_play is pressed automatically. btn_play starts the contraband stage and returns the
 * camera to the player's car, while btn_cancel ends the mission.
 */
using UnityEngine;

public class Moo_MissionStart : MooMenu
{
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	
	public UIWidget walkie_start;
	public UIWidget walkie_end;
	public UIWidget walkie_ingame;
	
	public float walkieSpeed = 0.5f;
	public float blinkSpeed;
	
	private bool flip = false;
	public UIWidget staticA;
	public UIWidget staticB;

	public UIWidget[]sils;
	public GameObject blinkText;
	private UIWidget blinkWidget;
	
	public static bool doingIntro = false;
	
	public static void show()
	{
		MooManager.show("moo_missionstart");
	}

    public override void safeStart()
    {
        blinkWidget = blinkText.GetComponent<UIWidget>();
    }
	
	public override void safeUpdate ()
	{
        // NGUI full-update frames are set to 20 while popping up (safePoppingUp) and to 2 once up.
        UIRect.fullUpdateFrames = 2;
        UIPanel.fullUpdateFrames = 2;
		
		walkie_ingame.transform.localPosition += (walkie_end.transform.localPosition - walkie_ingame.transform.localPosition) * Time.deltaTime * walkieSpeed;
		walkie_ingame.transform.localEulerAngles += (walkie_end.transform.localEulerAngles - walkie_ingame.transform.localEulerAngles) * Time.deltaTime * walkieSpeed;
		// Alpha eases toward 1 by the same per-frame fraction as the pose.
		walkie_ingame.fastAlpha += (1f - walkie_ingame.alpha) * Time.deltaTime * walkieSpeed;
		
		flip = !flip;
		// staticB's anchors shift by 1 on one frame and back on the next, so it shakes without
		// drifting.
		if (flip)
		{
			staticB.leftAnchor.Set(staticB.leftAnchor.relative + 1f, staticB.leftAnchor.absolute);
			staticB.rightAnchor.Set(staticB.rightAnchor.relative - 1f, staticB.rightAnchor.absolute);
		} else {
			staticB.leftAnchor.Set(staticB.leftAnchor.relative - 1f, staticB.leftAnchor.absolute);
			staticB.rightAnchor.Set(staticB.rightAnchor.relative + 1f, staticB.rightAnchor.absolute);
		}
		
		blinkSpeed += Time.deltaTime;
		if (blinkSpeed > 0.5f)
		{
			blinkSpeed = 0f;
			// Switches about every half second between full alpha and almost zero.
			blinkWidget.fastAlpha = blinkWidget.fastAlpha < 0.5f ? 1f : 0.00001f;
		}
		
		MissionManager.currentMission.refreshStart();

        // charsCopied runs from 0 up to the text length inclusive, adding one character each
        // minUpdateTime. At 0.05 that is 20 characters a second, so a 100-character text is
        // complete after about 5 seconds.
        if (charsCopied <= MissionStarter.currentMission.missionText.Length && Time.time > lastUpdateTime + minUpdateTime)
        {
            descriptionLabel.text = MissionStarter.currentMission.missionText.Substring(0, charsCopied);
            charsCopied++;
            lastUpdateTime = Time.time;
        }

        if (MissionStarter.currentMission != null)
        {
            // Both timers count from popUp, not from the end of the pop-up animation, and are set
            // to -1 after firing, so each fires once.
            if (poppedUpTime > -1f && Time.time > poppedUpTime + 5f)
            {
                MissionStarter.currentMission.getFirstAICar().sendToCamera(false);
                CamSmoothFollow.rigidBodyOverride = MissionStarter.currentMission.getFirstAICar().GetComponent<Rigidbody>();
                poppedUpTime = -1f;
            }

            if (poppedUpTime2 > -1f && Time.time > poppedUpTime2 + 8f)
            {
                buttonPressed("btn_play");
                poppedUpTime2 = -1f;
            }
        }
	}

    float lastUpdateTime = 0;
    int charsCopied = 0;
    public float minUpdateTime = 0.05f;

    float poppedUpTime = -1f;
    float poppedUpTime2 = -1f;

    public override void safePoppingUp()
    {
        UIRect.fullUpdateFrames = 20;
        UIPanel.fullUpdateFrames = 20;
    }
	
	public override void popUp ()
	{
        doingIntro = true;
        poppedUpTime = Time.time;
        poppedUpTime2 = Time.time;

        // The level number is shown one-based and padded to two digits: level 0 gives "01" and
        // level 11 gives "12".
        string levelNumStr = "" + (LevelManager.currentLevel + 1);
        if (levelNumStr.Length == 1)
            levelNumStr = "0" + levelNumStr;

        // The bracket code colours the number in NGUI markup, and [-] ends the colour.
        titleLabel.text = "[ffff88]" + levelNumStr + "[-]:" + MissionManager.currentMission.missionTitle + "!";

        charsCopied = 0;
		descriptionLabel.text = "...";
		
		walkie_start.alpha = 0f;
		walkie_end.alpha = 0f;
		walkie_ingame.alpha = 0f;
		
		walkie_ingame.transform.localPosition = walkie_start.transform.localPosition;
		walkie_ingame.transform.localEulerAngles = walkie_start.transform.localEulerAngles;
		
		StateManager.evalIntroOpened();

        // Exactly one silhouette gets full alpha, picked from the level number plus one; sils must
        // not be empty.
        int active_sil = (LevelManager.currentLevel + 1) % sils.Length;
        for (int i = 0; i < sils.Length; i++)
        {
            if (i == active_sil)
            {
                sils[i].alpha = 1f;
            }
            else
            {
                sils[i].alpha = 0.00001f;
            }
        }

		base.popUp();
	}
	
	public override void didPopUp ()
	{
		base.didPopUp ();
	}

    public override void popDown(bool forced = false)
    {
        doingIntro = false;
        base.popDown(forced);
    }

    public override void didPopDown(bool forced)
    {
        doingIntro = false;
        base.didPopDown(forced);
    }
	
	public override void buttonPressed (string inString)
	{
		if (inString == "btn_play")
		{
			popDown();
			// The automatic press after eight seconds goes through this same path.
			MissionManager.currentMission.currentState = MissionHandler.MissionState.state_get_contraband;
            Screen_Manager.debugTimer = 0.1f;
			Motorcycle_Controller.playerCar.sendToCamera(false);
            CamSmoothFollow.rigidBodyOverride = null;
		}
		
		// Cancelling needs a current mission; it closes the intro and ends that mission with the
		// second argument true.
		if (inString == "btn_cancel" && MissionManager.currentMission != null)
		{
			popDown();
			StateManager.evalIntroClosed();
			MissionManager.MissionEnded(MissionManager.currentMission, true);
			Instructor.flash("Mission " + "cancelled!".red(), false, false);
		}
	}
}
