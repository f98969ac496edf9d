// One test per job 1 to 8 of JOBS.md: the scenes of example/ driven through Host as a user of the start would.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

public class JobTests1 : GameTest
{
	/// <summary>
	/// Registers the example scenes, loads the first and waits 6 s of game time; Job1 shows the
	/// start is then on moo_detect with quality already saved.
	/// </summary>
	static void Boot()
	{
		Scenes.Register();
		Application.LoadLevel(0);
		Host.Wait(6);
	}

	/// <summary>
	/// Answering yes on the detect screen takes the player from the start into driving.
	/// </summary>
	static void BootToPlay()
	{
		Boot();
		Assert.True(Host.Click("btn_yes"));
		Host.Wait(1);
	}

	static string Top() { return MooManager.self.getCurrentMenuName(); }
	/// <summary>
	/// The instructor's three text lines joined by "|", for substring and pattern checks.
	/// </summary>
	static string Lines() { var i = Instructor.self; return i.line1.text + "|" + i.line2.text + "|" + i.line3.text; }

	[Fact]
	public void Job1_BootToPlay()
	{
		Boot();
		Assert.Equal("moo_detect", Top());
		Assert.Equal(4, PlayerPrefs.GetInt("quality", -1)); // 90 frames at 60 fps: high
		Transform start = GameObject.Find("start_stunt").transform;
		// The start marker is moved before the click, so the car being placed here shows it reads
		// the marker's position at that moment.
		start.position = new Vector3(3, 0, 4);
		Assert.True(Host.Click("btn_yes"));
		Host.Wait(1);
		Assert.Equal(start.position, Host.Vehicle.transform.position);
		// The camera follows the spawned vehicle.
		Assert.Same(Host.Vehicle.transform, CamSmoothFollow.self.target);
		Assert.True(Rooter.self.MobileHUD_Prefab.activeInHierarchy);
	}

	[Fact]
	public void Job2_Menus()
	{
		BootToPlay();
		Assert.True(Host.Click("global_select"));
		Host.Wait(0.5f);
		string said = "";
		// The first callback goes with "No" and the second with "Yes", so only the "yes" text may
		// be added by clicking msg_yes.
		MooManager.self.messageBoxYesNo("Title", "Body", () => said += "no", "No", () => said += "yes", "Yes");
		Assert.Equal("moo_messagebox", Top());
		Assert.True(Host.Click("msg_yes"));
		Host.Wait(0.5f);
		Assert.Equal("yes", said);
		Assert.False(MooManager.self.getMenu("moo_messagebox").gameObject.activeSelf);
		// Closing the box returns the menu beneath it to fully up.
		Assert.Equal(MooMenu.stateType.state_up, MooManager.self.getMenu("moo_select").state);
	}

	[Fact]
	public void Job3_LevelSelect()
	{
		BootToPlay();
		Assert.True(Host.Click("global_select"));
		Host.Wait(1.5f);
		// Level buttons are keyed by object name; ToDictionary throws if two share a name.
		var levels = Object.FindObjectsOfType<ClickyUnlocky>().ToDictionary(c => c.name);
		Assert.Equal(16, levels.Count);
		Assert.All(levels["vs0"].offStars, star => Assert.True(star.activeSelf)); // revealed one per step
		Assert.True(levels["vs1"].subObject.activeSelf);
		// A locked level answers a click with an "ouch" sound instead of starting a mission.
		Assert.True(Host.Click("vs1"));
		Assert.StartsWith("ouch", MissionManager.self.mySource.clip.name);
		Assert.True(Host.Click("vs0"));
		Assert.Equal(0, MissionManager.currentMission.missionNumber);
	}

	[Fact]
	public void Job4_Missions()
	{
		BootToPlay();
		Host.Click("global_select");
		Host.Click("vs0");
		Host.Wait(1);
		Assert.Equal("[ffff88]01[-]:Special Delivery!", Object.FindObjectsOfType<Moo_MissionStart>()[0].titleLabel.text);
		Assert.True(Host.Click("btn_play"));
		// Two pickups, each carried to the end: two deliveries finish the mission.
		foreach (string at in new[] { "m0_pickup_1", "m0_end", "m0_pickup_2", "m0_end" }) Assert.Null(Host.Enter(at));
		Host.Wait(2.5f);
		Assert.Equal("moo_eval", Top());
		Assert.Equal(1, PlayerPrefs.GetInt("mission_0_star1"));
		// Winning mission 0 opens level 1.
		Assert.True(LevelManager.isLevelUnlocked(1));
		Assert.True(Host.Click("btn_eval_close"));
		Host.Wait(1.5f);
		Assert.False(Object.FindObjectsOfType<ClickyUnlocky>().Single(c => c.myCarID == 1).subObject.activeSelf); // level select shows it open
		Assert.True(Host.Click("vs0"));
		Host.Wait(8.5f); // untouched, the briefing starts play by itself
		Assert.Equal(MissionHandler.MissionState.state_get_contraband, MissionManager.currentMission.currentState);
	}

	[Fact]
	public void Job5_Garage()
	{
		BootToPlay();
		Assert.True(Host.Click("global_garage"));
		Assert.True(Host.Click("btn_next"));
		Assert.Equal(1, CarDisplay.currentCarID);
		Object.FindObjectsOfType<CarDisplay>()[0].buttonPressed("playCar"); // btn_playcar is hidden for a locked car
		// Trying a locked car shows the lock message and keeps the chosen vehicle at 0.
		Assert.Contains("LOCKED!", Lines());
		Assert.Equal(0, GameManager.selectedVehicle);
		Host.Click("btn_prev");
		Host.Click("btn_prev"); // wraps round to the last car, always open
		Assert.True(Host.Click("btn_playcar"));
		Host.Wait(0.5f);
		// The last car, 8, is the hover car that is then spawned.
		Assert.Equal(8, GameManager.selectedVehicle);
		Assert.Equal("hover_car(Clone)", Host.Vehicle.name);
	}

	[Fact]
	public void Job6_Collectibles()
	{
		BootToPlay();
		Assert.Null(Host.Enter("package_a"));
		// Entering once shows 1 collected out of all packages counted in group 0.
		Assert.Matches(@"\b1\b.* of .*\b" + CollectyCoin.getNumCoins(0) + @"\b", Lines()); // as the HUD label: the packages and each mission's four stars
		Host.Move(0, 0, 10);
		// Entering again from elsewhere leaves the saved flag, the count and the analytics event
		// at one each.
		Assert.Null(Host.Enter("package_a"));
		Assert.Equal(1, PlayerPrefs.GetInt("collected_coin_release_package_a"));
		Assert.Equal(1, CollectyCoin.getNumCollectedCoins(0));
		Assert.Single(GoogleAnalytics.Instance.events, e => e.Contains("Unlocks_Group0"));
		Assert.StartsWith("package_0_collected", GameObject.Find("package_a").GetComponent<CollectyCoin>().subObject.name);
	}

	[Fact]
	public void Job7_DistanceAndUnlocks()
	{
		BootToPlay();
		Host.Key(KeyCode.U, 0.5f); // debug: 4.8 km driven
		Assert.Equal(4800f, Instructor.distanceDriven);
		// Driving in 40-unit steps adds distance on top of the debug 4.8 km until the instructor
		// reports an unlock.
		for (int z = 40; z <= 240; z += 40) { Host.Move(0, 0, z); Host.Wait(0.25f); }
		Assert.Contains("Vehicle unlocked!", Lines());
		Assert.True(Instructor.self.carButton1.activeInHierarchy);
		Assert.True(Host.Click("car_button_1"));
		Assert.Equal("moo_purchase", Top());
		// The unlock button opens the purchase menu on car 1.
		Assert.Equal(1, CarDisplay.currentCarID);
	}

	[Fact]
	public void Job8_Vehicle()
	{
		BootToPlay();
		MonitorJoint part = Host.Vehicle.breakableParts[0];
		// A hit on the fence sets the first breakable part to STATE_PIKACHU.
		Assert.Null(Host.Hit("fence_1"));
		Assert.Equal(MonitorJoint.JointState.STATE_PIKACHU, part.myState);
		Assert.Null(Host.Enter("river"));
		Assert.Equal(new Vector3(-100, 0.1f, 200), Host.Vehicle.transform.position); // the nearest restore point
		// Restoring the vehicle returns the part to STATE_INIT and puts it back under the vehicle.
		Assert.Equal(MonitorJoint.JointState.STATE_INIT, part.myState);
		Assert.Same(Host.Vehicle.transform, part.transform.parent);

		Vector3 from = Host.Vehicle.transform.position; // the player's input drives the bike
		Host.Axis("Vertical", 1);
		Host.Wait(1);
		Vector3 ahead = Host.Vehicle.transform.position;
		Assert.True(ahead.z > from.z + 3, "not driven forward: " + ahead);
		Host.Axis("Horizontal", 1);
		Host.Wait(0.5f);
		Assert.True(Host.Vehicle.transform.position.x > ahead.x + 1, "not turned right");
		Host.Axis("Vertical", -1);
		// Pressing backward lights the lens flare under the second breakable part.
		Assert.True(Host.Vehicle.breakableParts[1].GetComponentInChildren<LensFlare>().brightness > 0, "no brake light");

		Host.Axis("Horizontal", 0); // a trigger's push across the bike's facing carries it
		Host.Axis("Vertical", 1);
		Host.Move(0, 0, 0);
		// The bike is set in the far-left area while full throttle is held, then let go before it
		// enters the trigger.
		Host.Move(-80, 0, 0);
		Host.Wait(1);
		Host.Axis("Vertical", 0);
		Assert.Null(Host.Enter("min_velo_1"));
		Host.Wait(1);
		Vector3 pushed = Host.Vehicle.transform.position;
		// After the trigger the bike has moved forward in z and stays near x = -90.
		Assert.True(pushed.z > 3 && Mathf.Abs(pushed.x + 90) < 1, "not carried along the trigger's forward: " + pushed);
	}
}
