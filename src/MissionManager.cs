/*
 * Runs the mission lifecycle and the mission voice clips through static state that other game code
 * reads and calls. Mission handlers register into a static list, which calls their init once.
 * MissionStarted resets traffic, places the camera and the player bike, and restores or caches the
 * end object's pose before it starts the handler. MissionEnded reverses this: it reattaches the
 * end object, ends the handler, shows the evaluation screen and rebuilds minimap markers for every
 * registered mission. Gameplay events such as hits, flips and jumps are passed on only while a
 * mission is current.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionManager : MonoBehaviour {
    /// <summary>
    /// playClip maps each value to one of the clip arrays below.
    /// </summary>
    public enum MissionSounds {hey, letsgo, ouch, thanks, toobad, woo, police_doitnow, police_garbled, police_thanks, popcone, alarmbell };
    public bool doTaxiSounds;
    public AudioClip[] clip_hey;
    public AudioClip[] clip_letsgo;
    public AudioClip[] clip_ouch;
    public AudioClip[] clip_thanks;
    public AudioClip[] clip_toobad;
    public AudioClip[] clip_woo;

    public AudioClip[] clip_doitnow;
    public AudioClip[] clip_garbled;
    public AudioClip[] clip_pthanks;

    public AudioClip[] clip_buffer;
    public AudioClip[] clip_popcone;
    public AudioClip[] clip_alarm;

    public bool doPoliceSounds = true;



    /// <summary>
    /// Added at runtime by Awake, so it is hidden from the inspector.
    /// </summary>
    [HideInInspector]
    public AudioSource mySource;

    /// <summary>
    /// Only the first instance to run Awake is stored here, and every static sound call plays
    /// through that instance's source.
    /// </summary>
    public static MissionManager self;

	

    private static List<MissionHandler> missionList = new List<MissionHandler>();

    /// <summary>
    /// Null whenever no mission is running; MissionEnded sets it back to null.
    /// </summary>
    public static MissionHandler currentMission = null;
    /// <summary>
    /// Keeps the last started mission after MissionEnded has cleared currentMission.
    /// </summary>
    public static MissionHandler lastMission = null;



    /// <summary>
    /// Picks one clip at random from the array for the sound and plays it on the single shared
    /// source at a fixed volume of 0.44, replacing anything already playing.
    /// </summary>
    public static void playClip(MissionSounds inSound)
    {
        if (self == null) { return; }

        AudioClip[] myClip = new AudioClip[0];
        switch (inSound)
        {
            case MissionSounds.hey: myClip = self.clip_hey; break;
            case MissionSounds.letsgo: myClip = self.clip_letsgo; break;
            case MissionSounds.ouch: myClip = self.clip_ouch; break;
            case MissionSounds.thanks: myClip = self.clip_thanks; break;
            case MissionSounds.toobad: myClip = self.clip_toobad; break;
            case MissionSounds.woo: myClip = self.clip_woo; break;
            case MissionSounds.police_doitnow: myClip = self.clip_doitnow; break;
            case MissionSounds.police_garbled: myClip = self.clip_garbled; break;
            case MissionSounds.police_thanks: myClip = self.clip_pthanks; break;
            case MissionSounds.popcone: myClip = self.clip_popcone; break;
            case MissionSounds.alarmbell: myClip = self.clip_alarm; break;
            
        }


        // The int overload of Random.Range excludes its upper bound, so an array of 3 clips gives
        // index 0, 1 or 2.
        int hit = Random.Range(0, myClip.Length);
        self.mySource.volume = 0.44f;
        self.mySource.clip = myClip[hit];
        self.mySource.Play();
    }

    void Awake()
    {
        // Only the first instance takes the static slot and clears handlers left over from before
        // it.
        if (self == null)
        {
            self = this;
           
            ClearMissions();
        }

        // Every instance adds its own source, including instances that did not become self.
        mySource = gameObject.AddComponent<AudioSource>();
        mySource.playOnAwake = false;
        mySource.loop = false;
    }

    /// <summary>
    /// Prunes handlers that Unity has destroyed, then adds and initializes the mission only once; a
    /// second registration of the same handler logs an error and is not initialized again.
    /// </summary>
    public static void RegisterMission(MissionHandler inMission)
    {
        missionList.RemoveAll(m => m == null); // handlers of an earlier scene
        if (!missionList.Contains(inMission))
        {
            missionList.Add(inMission);

            inMission.init();
        }
        else
        {
            Debug.LogError("MissionManager::RegisterMission- Duplicate Mission " + inMission.gameObject.name);
        }

    }

    /// <summary>
    /// On start, all minimap markers are cleared; on end, they are cleared and then every
    /// registered mission adds its marker back. With both flags false it does nothing.
    /// </summary>
    public static void UpdateMissions(bool missionStarted, bool missionEnded = false)
    {
        if (missionStarted)
        {
            MinimapManager.Instance.ClearAllMarkers();
        }

        if (missionEnded)
        {
            MinimapManager.Instance.ClearAllMarkers();
            foreach (var mission in missionList)
            {
                mission.addMarker();
            }
        }
    }

    public static void ClearMissions()
    {
        // The minimap may not exist yet when this runs from Awake.
        if (MinimapManager.Instance != null)
        {
            MinimapManager.Instance.ClearAllMarkers();
        }



        // Destroys each registered handler's object, from the end of the list back to the start,
        // before the list is replaced.
        for (int i = (missionList.Count - 1); i >= 0; i--)
        {
            Destroy(missionList[i].gameObject);
        }

        missionList = new List<MissionHandler>();

        currentMission = null;
    }

    /// <summary>
    /// The order matters here: the mission becomes current before the markers are cleared and
    /// before the GPS, the chase setup and begin run. SetCurrent then passes it on to the HUD.
    /// </summary>
    public static void MissionStarted(MissionHandler inMission, bool isRetry = false)
    {
        CObjectManager.ResetTraffic();

        currentMission = inMission;
        lastMission = currentMission;
        UpdateMissions(true, false);

        PlayerGPSHandler.self.beginMission(inMission);

        // The camera goes 10 units behind and 4 units above the bike and looks at it. The bike
        // gets 5 units per second of forward speed and no spin.
        CamSmoothFollow.self.transform.position = (Motorcycle_Controller.playerCar.transform.position - Motorcycle_Controller.playerCar.transform.forward * 10 + Vector3.up * 4);
        CamSmoothFollow.self.transform.LookAt(Motorcycle_Controller.playerCar.transform);
        Motorcycle_Controller.playerCar.body.velocity = Motorcycle_Controller.playerCar.transform.forward * 5;
        Motorcycle_Controller.playerCar.body.angularVelocity = Vector3.zero;
        Motorcycle_Controller.playerCar.nativeRestore();


        // On the first start the end object's world pose is cached. Later starts detach it from
        // its parent and put it back at the cached pose, because MissionEnded reparents it under
        // the handler.
        if (!currentMission.hasCachedEndPoints && currentMission.endObject != null)
        {
            currentMission.hasCachedEndPoints = true;
            currentMission.cachedEndPos = currentMission.endObject.transform.position;
            currentMission.cachedEndEulers = currentMission.endObject.transform.eulerAngles;
        }
        else if (currentMission.endObject != null)
        {
            currentMission.endObject.transform.parent = null;
            currentMission.endObject.transform.position = currentMission.cachedEndPos;
            currentMission.endObject.transform.eulerAngles = currentMission.cachedEndEulers;
        }


        currentMission.setupChase(isRetry);

        Moo_MissionStart.show();
        currentMission.begin();

        MissionStarter.SetCurrent(currentMission.person, currentMission);

        // The start sound plays whether or not the police or taxi sound flags are set: the bell if
        // the mission asks for it, otherwise the garbled police clip.
        if (self != null)
        {
            if (currentMission.playBell)
            {
                playClip(MissionSounds.alarmbell);
            }
            else
            {
                playClip(MissionSounds.police_garbled);
            }
        }
    }

    /// <summary>
    /// The end object and end() both act on currentMission, so a mission must be current when this
    /// is called; inMission is passed only to the GPS.
    /// </summary>
    public static void MissionEnded(MissionHandler inMission, bool wasCancelled = false)
    {
        Instructor.lastTotalScore = 0;

        // Parents the end object under the mission's own transform until the next MissionStarted
        // detaches it.
        if (currentMission.endObject != null)
        {
            currentMission.endObject.transform.parent = currentMission.transform;
        }

        currentMission.end(wasCancelled);

        MissionStarter.self.hideGO();

        Moo_Eval.show();


        PlayerGPSHandler.self.endMission(inMission);




        // Markers are rebuilt before currentMission is cleared.
        UpdateMissions(false, true);
        currentMission = null;

        if (self != null)
        {
            // With both flags on, two clips are started on the same source, so the police clip
            // replaces the taxi clip at once.
            if (!wasCancelled)
            {
                if (self.doTaxiSounds) {playClip(MissionSounds.thanks);}
                if (self.doPoliceSounds) { playClip(MissionSounds.police_thanks); }
            }
            else
            {
                if (self.doTaxiSounds) {playClip(MissionSounds.toobad);}
                if (self.doPoliceSounds) {playClip(MissionSounds.police_doitnow);}
            }
        }
    }

    public static void notifyHello()
    {
        if (currentMission != null)
        {
            currentMission.notifyHello();
        }
    }

    public static void notifyFlip()
    {
        if (currentMission != null)
        {
            currentMission.notifyFlip();
        }
    }

    /// <summary>
    /// Returns true when no mission is running; otherwise the current mission's result is returned.
    /// </summary>
    public static bool notifyHit(Motorcycle_Controller ownController, Collision inCollision)
    {

        if (currentMission != null)
        {
            return currentMission.notifyHit(ownController, inCollision);
        }

        return true;
    }

    public static void notifyDamage()
    {
        if (currentMission != null)
        {
            currentMission.notifyDamage();
        }
    }
    public static void notifyBigJump()
    {
        if (currentMission != null)
        {
            currentMission.notifyBigJump();
        }
    }




}
