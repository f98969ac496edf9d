/*
 * Drives the mission HUD each frame from the mission and person given through SetCurrent. It shows
 * the contraband status sprites, the enemy health bars in chase mode, a blink on any status
 * change, a timed "GO" banner and a preview marker that points to the waiting person. Start only
 * takes the static slot and hides panels once a level is loaded, and Update returns early until
 * both a mission and a person are set. The fare and start panels are rebuilt only when their
 * visibility flags change from last frame or when refreshUIElements asks for it. While
 * disableIngameInteraction is true, that fare and start logic is forced off.
 */
using UnityEngine;



public class MissionStarter : MonoBehaviour
{
    public static MissionStarter self;

    /// <summary>
    /// Set only through SetCurrent, which MissionManager.MissionStarted calls.
    /// MissionManager.MissionEnded does not clear it.
    /// </summary>
    private static MissionHandler _currentMission;
    public static MissionHandler currentMission { get { return _currentMission; } }

    /// <summary>
    /// The waiting person whose carInside and publiclyVisible flags drive the start and fare
    /// panels.
    /// </summary>
    static CStartPlayer targetPerson;


    public GameObject gotContraSprite;
    public GameObject teamieGotContraSprite;
    public GameObject otherTeamGotContraSprite;
    public GameObject getContraSprite;


    public GameObject enemyHealthSprites;
    public GameObject enemyHealthSprites2;




    public UISlider enemyHealthBar;
    public UISlider enemyHealthBar2;


    /// <summary>
    /// When any status sprite toggles, these jump to xblinkySpriteBlinkSize and then ease back to
    /// scale 1.
    /// </summary>
    public GameObject[] blinkySprites;
    public float xblinkySpriteBlinkSize = 1.2f;
    public float xblinkyLerpSize = 1.0f;


    /// <summary>
    /// Cached in Start from previewObject and scaled by distance in Update.
    /// </summary>
    private UISprite previewSprite;


    public GameObject floatyObject;
    public GameObject otherFloatyObject;


    public GameObject startObject;

    public GameObject previewObject;
    public GameObject cancelObject;


    public UISprite dotObject;
    public GameObject arrowObject;
    public GameObject[] sub_star_off;
    public GameObject[] sub_star_on;



    public UILabel infoLabel;

    public AnimationCurve superPosition;


    /// <summary>
    /// Static and true by default, so the fare, start and cancel flags are all forced false unless
    /// other code clears it.
    /// </summary>
    public static bool disableIngameInteraction = true;

    // Use this for initialization
    void Start()
    {
        // Before a level is loaded, self stays unset and the panels keep their scene state.
        if (StateManager.levelLoaded)
        {
            self = this;
            startObject.SetActive(false);
            cancelObject.SetActive(false);
            previewObject.SetActive(false);

            previewSprite = previewObject.GetComponent<UISprite>();
        }

    }



    public static void SetCurrent(CStartPlayer inPlayer, MissionHandler inMission)
    {
        targetPerson = inPlayer;
        _currentMission = inMission;
    }


    public UILabel goSprite;
    public AnimationCurve goXCurve;
    public AnimationCurve goYCurve;
    public AnimationCurve goZCurve;
    /// <summary>
    /// A value of -1 means the GO banner is not running; showGO sets it to 0 and Update advances
    /// it.
    /// </summary>
    public float goTimer = -1;


    /// <summary>
    /// MissionManager.MissionEnded calls this to stop the banner at once.
    /// </summary>
    public void hideGO()
    {
        goTimer = -1;
        goSprite.gameObject.SetActive(false);
    }
    public void showGO()
    {
        Instructor.flash("Mission Started!", false, false);
        goSprite.transform.localScale = Vector3.one;
        goSprite.alpha = 1.0f;
        goTimer = 0.0f;
        goSprite.gameObject.SetActive(true);
    }
    /// <summary>
    /// This is the default method name that MooButton sends; here it only logs an error.
    /// </summary>
    public void buttonPressed(string inString)
    {
        Debug.LogError("wrong button set...");
    }

    bool miniRefresh = false;
    /// <summary>
    /// Forces the fare and start panels to be rebuilt on the next Update, even if nothing changed.
    /// </summary>
    public void refreshUIElements()
    {
        miniRefresh = true;
    }

    bool lastInBox;
    bool lastFareVisible;

    bool lastCancelVisible;


    

    void Update()
    {
        if (currentMission == null) { return; }
        if (targetPerson == null) { return; }


        bool gotContraHealVal = false;
        bool gotContraHealVal2 = false;




        bool done = false;
        bool doEnemySprite = false;


        bool gothot = false;
        bool gotteamie = false;
        bool gotenemy = false;

        bool getHot = false;

        if (currentMission != null)
        {
            // In chase mode, during either contraband state, all four status sprites stay off
            // because the health bars take their place. They also stay off while the evaluation
            // screen is up.
            if (!(currentMission.chaseMode && (currentMission.currentState == MissionHandler.MissionState.state_got_contraband || currentMission.currentState == MissionHandler.MissionState.state_get_contraband)))
            {
                if (!Moo_Eval.doingEval)
                {
                    // Only one flag can be set: the player holding the contraband beats a
                    // teammate, and a teammate beats the other team.
                    if (currentMission.currentState == MissionHandler.MissionState.state_got_contraband)
                    {
                        if (Motorcycle_Controller.playerCar != null && Motorcycle_Controller.playerCar.isBearer)
                        {
                            gothot = true; //you got it!
                        }
                        else if (currentMission.bearer != null && currentMission.bearer.isPlayerTeam)
                        {
                            gotteamie = true; //teammate has it?
                        }
                        else if (currentMission.bearer != null && !currentMission.bearer.isPlayerTeam)
                        {
                            gotenemy = true; //other team has it!
                        }
                        
                    }
                    else if (currentMission.currentState == MissionHandler.MissionState.state_get_contraband)
                    {
                        getHot = true; //go get it!
                    }
                }
            }
        }


        // Each sprite is toggled only when its state differs, and done records that something
        // changed so the blink can run.
        if (gotContraSprite.activeSelf != gothot        )  { gotContraSprite.SetActive   (gothot);          done = true;}
        if (teamieGotContraSprite.activeSelf != gotteamie)  { teamieGotContraSprite.SetActive(gotteamie);   done = true;}
        if (otherTeamGotContraSprite.activeSelf != gotenemy) {otherTeamGotContraSprite.SetActive(gotenemy);    done = true;}

        if (getContraSprite.activeSelf != getHot)           { getContraSprite.SetActive(getHot);            done = true;}

        #region chase
        if (currentMission.chaseMode)
        {
            if (currentMission.currentState == MissionHandler.MissionState.state_got_contraband || currentMission.currentState == MissionHandler.MissionState.state_get_contraband)
            {
                if (!Moo_Eval.doingEval)
                {
                    // The bar follows the first AI car's health. Above 0.2 it is white and below
                    // it red, so 0.5 is white and 0.15 is red. A missing car or zero health hides
                    // the fill.
                    Motorcycle_Controller tCar = currentMission.getFirstAICar();
                    if (tCar != null && tCar.carHealth > 0)
                    {
                        if (tCar.carHealth > 0.2f) { enemyHealthBar.foregroundWidget.color = Color.white; }
                        else { enemyHealthBar.foregroundWidget.color = Color.red; }
                        enemyHealthBar.foregroundWidget.alpha = 1.0f;
                        enemyHealthBar.value = tCar.carHealth;
                        gotContraHealVal = true;
                    }
                    else
                    {
                        enemyHealthBar.foregroundWidget.alpha = 0.0f;
                        enemyHealthBar.value = 0.0f;
                        gotContraHealVal = false;
                    }





                    Motorcycle_Controller tCarTwo = currentMission.getSecondAICar();
                    if (tCarTwo != null && tCarTwo.carHealth > 0)
                    {
                        if (tCarTwo.carHealth > 0.2f) { enemyHealthBar2.foregroundWidget.color = Color.white; }
                        else { enemyHealthBar2.foregroundWidget.color = Color.red; }
                        enemyHealthBar2.foregroundWidget.alpha = 1.0f;
                        enemyHealthBar2.value = tCarTwo.carHealth;
                        gotContraHealVal2 = true;
                    }
                    else
                    {
                        enemyHealthBar2.foregroundWidget.alpha = 0.0f;
                        enemyHealthBar2.value = 0.0f;
                        gotContraHealVal2 = false;
                    }
                }
                else
                {
                    gotContraHealVal = false;
                    gotContraHealVal2 = false;
                }


            }
        }

        // Outside chase mode both flags stay false, so the health sprites are switched off.
        if (enemyHealthSprites.activeSelf != gotContraHealVal) { enemyHealthSprites.SetActive(gotContraHealVal); done = true; }
        if (enemyHealthSprites2.activeSelf != gotContraHealVal2) {enemyHealthSprites2.SetActive(gotContraHealVal2); done = true; }
        #endregion chase


        if (done)
        {
            foreach (var X in blinkySprites)
            {
                X.transform.localScale = Vector3.one * xblinkySpriteBlinkSize;
            }
        }

        // Each frame closes deltaTime of the remaining gap to 1. At 60 fps a scale of 1.2 becomes
        // about 1.1967 after one frame, and about 64% of the gap is gone after one second.
        foreach (var X in blinkySprites)
        {
            float target = 1.0f;
            float cur = X.transform.localScale.x;
            float diff = target - cur;
            float lerpVal = cur + diff * Time.deltaTime;

            X.transform.localScale = Vector3.one * lerpVal;
        }





        // While the evaluation screen is up, every fare and start element is hidden.
        if (Moo_Eval.doingEval)
        {
            startObject.SetActive(false);
            previewObject.SetActive(false);
            cancelObject.SetActive(false);

            dotObject.gameObject.SetActive(false);
            arrowObject.SetActive(false);
        }


        if (goTimer != -1)
        {
            // The 5 second limit is a 1 s delay plus 4 s of animation.
            goTimer += Time.deltaTime;
            float extraDelay = 1.0f;

            // The banner ends at 5 s. Between 1 s and 5 s animVal runs from 0 to 1, so goTimer 3
            // gives 0.5, and the Z curve also drives the alpha.
            if (goTimer >= 4.0f + extraDelay)
            {
                goTimer = -1;
                goSprite.gameObject.SetActive(false);
            }
            else
            {
                if (goTimer > extraDelay)
                {
                    float animVal = (goTimer - extraDelay) / 4.0f;

                    float x1 = goXCurve.Evaluate(animVal);
                    float y1 = goYCurve.Evaluate(animVal);
                    float z1 = goZCurve.Evaluate(animVal);

                    goSprite.transform.localScale = new Vector3(x1, y1, z1);
                    goSprite.alpha = z1;

                    UIPanel.fullUpdateFrames = 60;
                    UIRect.fullUpdateFrames = 60;
                }


            }

        }


        // Everything below runs only outside evaluation and while the game is ticking.
        if (Moo_Eval.doingEval) {return;}
        if (!StateManager.shouldThingsTick) { return; }

        // The start panel follows the person's carInside flag and the fare preview follows
        // publiclyVisible. Both are forced false while MissionManager has a mission running.
        bool needCar = targetPerson.carInside;
        bool needFare = targetPerson.publiclyVisible;


        bool cancelVisible = MissionManager.currentMission != null && !Moo_Eval.doingEval;

        if (MissionManager.currentMission != null)
        {
            needCar = false;
            needFare = false; 
        }

        if (disableIngameInteraction)
        {
            needFare = false;
            needCar = false;
            cancelVisible = false;
            miniRefresh = false;
        }


        // The panels are rebuilt only on a change against last frame's values or after
        // refreshUIElements.
        if (lastFareVisible != needFare || needCar != lastInBox || miniRefresh)
        {
            if (needCar)
            {
                startObject.SetActive(true);
                infoLabel.text = "Completed: " + TT.blue(currentMission.numStars) + "/" + TT.blue(4);

                arrowObject.SetActive(false);
                dotObject.gameObject.SetActive(false);
            }
            else
            {
                startObject.SetActive(false);
                previewObject.SetActive(needFare);

                dotObject.gameObject.SetActive(needFare);
                arrowObject.SetActive(needFare);


                if (needFare)
                {
                    infoLabel.text = "Pull over to begin!";

                    // The on and off arrays mirror each other, so each of the four star slots
                    // shows exactly one sprite.
                    sub_star_on[0].SetActive(currentMission.star1);
                    sub_star_on[1].SetActive(currentMission.star2);
                    sub_star_on[2].SetActive(currentMission.star3);
                    sub_star_on[3].SetActive(currentMission.star4);

                    sub_star_off[0].SetActive(!currentMission.star1);
                    sub_star_off[1].SetActive(!currentMission.star2);
                    sub_star_off[2].SetActive(!currentMission.star3);
                    sub_star_off[3].SetActive(!currentMission.star4);

                    



                }
                
            }

          
        }

        // Scales the preview by distance from a point 0.1 units in front of the camera. distFactor
        // is clamp01(distance × 0.01), so 50 units gives 0.5 and anything from 100 units up gives
        // 1. It then goes through superPosition and is cubed; with an identity curve, 0.5 becomes
        // 0.125 and the sprite scale becomes 0.875.
        if (needFare)
        {
            Vector3 realCamPos = CamEffects.currentCamera.transform.position;
            realCamPos = realCamPos + CamEffects.currentCamera.transform.forward *0.1f;


            Vector3 diff = targetPerson.transform.position - realCamPos;
            float distAmt = diff.magnitude;


            float distFactor = Mathf.Clamp01(distAmt * 0.01f);







            distFactor = Mathf.Clamp01(superPosition.Evaluate(distFactor));
            distFactor = Mathf.Clamp01(distFactor * distFactor * distFactor);


            previewSprite.transform.localScale = (1.0f - distFactor) * Vector3.one;



            int newMargin = Mathf.FloorToInt(distFactor * 1000);
            newMargin = Mathf.Clamp(newMargin, 5, 24);

            newMargin = 0;

            // Anchors the dot to the person's object and lets it hide itself when off screen; the
            // arrow follows that visibility.
            dotObject.SetAnchor(targetPerson.gameObject, -newMargin, -newMargin, newMargin, newMargin);
            dotObject.hideIfOffScreen = true;


            arrowObject.SetActive(dotObject.isVisible);
            // Atan2 of the negated dot position gives the angle, in radians, of the vector from
            // the dot to the world origin; 57.29578 converts it to degrees about the z axis.
            arrowObject.transform.localEulerAngles = (Vector3.forward * Mathf.Atan2(-dotObject.transform.position.y, -dotObject.transform.position.x) * 57.29578f);

            // A distFactor of 0 gives the minimum 0.28. Any value from 0.00025 up reaches the
            // maximum of 1.
            float upS = distFactor * 4000;
            upS = Mathf.Clamp(upS, 0.28f, 1f);
            arrowObject.transform.localScale = Vector3.one * upS;


            UIPanel.fullUpdateFrames = 60;
            UIRect.fullUpdateFrames = 60;
        }

        // Saves this frame's values for the change check on the next frame.
        miniRefresh = false;

        lastInBox = needCar;
        lastFareVisible = needFare;
        lastCancelVisible = cancelVisible;




    }



    /// <summary>
    /// Ignores null and calls SetActive only when the state actually differs.
    /// </summary>
    void checkActive(GameObject inObject, bool inVal)
    {
        if (inObject != null)
        {
            if (inObject.activeSelf != inVal)
            {
                inObject.SetActive(inVal);
            }
        }

    }
}
