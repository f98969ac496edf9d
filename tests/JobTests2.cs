// Jobs 9 to 17 of JOBS.md, each run from the start (example/): boot to play, then driven as a user would.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests2 : GameTest
{
	// Boot to play: the loading screen, the city, the quality check answered yes (or no).
	internal static void Play(string answer = "btn_yes")
	{
		Scenes.Register();
		Application.LoadLevel(0);
		Host.Wait(6);
		Host.Click(answer);
		Host.Wait(1);
	}

	[Fact]
	public void Job9_LevelObjects()
	{
		Play();
		Host.Enter("boost_pad");
		Assert.Equal(2f, Host.Vehicle.boostTime, 1);
		Host.Enter("flipper_1"); // launched at 25 toward flipper_target, 12 up and 60 ahead
		Vector3 launch = Host.Vehicle.rigidbody.velocity;
		Assert.True((launch - new Vector3(0, 4.9f, 24.5f)).magnitude < 0.1f, "launch " + launch);

		GameObject fence = GameObject.Find("fence_1");
		Host.Hit("fence_1");
		Assert.True(fence.rigidbody != null && !fence.rigidbody.isKinematic, "the fence did not fall");
		CObjectManager.RestoreStuff();
		Host.Frame();
		Assert.True(fence.rigidbody == null, "the fence is still down");
		Assert.True(GameObject.Find("crate_1") == null, "the crate (CDestroy) is still there");
	}

	[Fact]
	public void Job10_AIDriving()
	{
		LevelManager.setLevelUnlocked(0); // saved progress: level 1 won, so the chase (level 2) is open
		Play();
		Transform traffic = GameObject.Find("traffic_car").transform;
		var next = new Vector3(50, 0, -50); // the second waypoint of its loop
		Host.Wait(4);
		Assert.Equal(next, traffic.GetComponent<AIHandler>().StoredDestination);
		float away = (traffic.position - next).magnitude;
		Host.Wait(2);
		Assert.True((traffic.position - next).magnitude < away - 10, "the traffic car does not drive toward it");

		Host.Click("global_select");
		Host.Click("vs1");
		MissionHandler chase = MissionManager.currentMission;
		AIHandler thief = chase.getFirstAICar().GetComponent<AIHandler>();
		Vector3 parked = thief.transform.position;
		Host.Wait(1);
		Assert.Equal(parked, thief.transform.position); // still while the briefing shows
		Host.Click("btn_play");
		List<Vector3> route = chase.chaseWaypoints.Select(w => w.position).ToList();
		var heading = new List<int>();
		float step = 0;
		for (int i = 0; i < 10 * 60; i++)
		{
			Vector3 last = thief.transform.position;
			Host.Frame();
			step = Mathf.Max(step, (thief.transform.position - last).magnitude);
			int at = route.IndexOf(thief.StoredDestination);
			if (at >= 0 && heading.LastOrDefault(-1) != at) heading.Add(at);
		}
		Assert.Equal(new[] { 0, 1 }, heading.Take(2)); // driven to the first waypoint, then on to the next
		Assert.True(step < 1, "the thief jumped " + step);
	}

	[Fact]
	public void Job11_Cameras()
	{
		Play();
		Camera cam = CamEffects.currentCamera;
		Host.Move(0, 0, 60);
		Host.Wait(3);
		Assert.InRange(60 - cam.transform.position.z, 5f, 15f); // caught up, at chase distance behind
		Assert.True(cam.transform.forward.z > 0.95f, "not looking at the vehicle");

		float fov = cam.fieldOfView;
		Host.Enter("boost_pad");
		Host.Wait(1.5f);
		Assert.True(cam.fieldOfView > fov + 8, "fov " + fov + " -> " + cam.fieldOfView);
		Host.Drag(200);
		Assert.True(CamSmoothFollow.orbitOffset < -30, "orbit " + CamSmoothFollow.orbitOffset);
	}

	[Fact]
	public void Job12_BackScreen()
	{
		Play();
		GameObject back = Rooter.self.BackScreen_Prefab;
		Host.Click("global_select");
		Host.Key(KeyCode.Escape);
		Assert.False(back.activeSelf, "opened over the level select");
		Host.Click("btn_play");
		Host.Key(KeyCode.Escape);
		Assert.True(back.activeSelf && Time.timeScale == 0.01f && !AdHandler.bannerShown, "not opened");
		Host.Key(KeyCode.Escape);
		Assert.True(!back.activeSelf && Time.timeScale == 1f && AdHandler.bannerShown && AdHandler.bannerTop && StateManager.backscreenAvailable, "not closed");
		Host.Key(KeyCode.Escape);
		Host.Click("backscreen_no");
		Assert.False(back.activeSelf, "no did not close it");

		Host.Key(KeyCode.Escape);
		Assert.Contains("OpenURL: http://play.google.com/store/apps/details?id=com.example.game", Logged(() => Host.Click("backscreen_rate")));
		Assert.False(Application.quitRequested);
		Host.Click("backscreen_yes");
		Assert.True(Application.quitRequested);
	}

	// End to end through the HUD's combo prefab; the rules: ComboRuleTests.
	[Fact]
	public void Job13_StuntCombos()
	{
		Play();
		var combo = Rooter.self.ComboText_Prefab.GetComponent<Combo_Handler>();
		Assert.True(combo.gameObject.activeInHierarchy, "not shown with the HUD");
		combo.stuntRegister("Wheelie", 1.5f); // as a stunt detector would
		combo.addBackFlip();
		Host.Wait(2);
		Assert.Equal("Backflip x 1 then\n" + TT.blue("Wheelie"), combo.bonusText.text);
		Assert.Equal("100.00 + 1.50", combo.bonusNumber.text);
		Host.Wait(0.5f);
		Assert.False(combo.isComboRunning);
		Assert.Equal("", combo.bonusText.text);
	}

	// Sees a renderer's material while the camera draws.
	public class RenderProbe : MonoBehaviour
	{
		public Renderer watched;
		public string seen;
		void OnPreRender() { seen = watched.sharedMaterial.name; }
	}

	// End to end; the quality rules: MooDetectRuleTests.
	[Fact]
	public void Job14_Quality()
	{
		Play("btn_no"); // 60 fps measures high; no flips it
		Assert.False(Moo_Detect.qualityHi);
		Assert.Equal(0, PlayerPrefs.GetInt("quality", -1));
		Assert.Equal(324f, CamEffects.currentCamera.farClipPlane);

		var probe = CamEffects.currentCamera.gameObject.AddComponent<RenderProbe>();
		probe.watched = GameObject.Find("tower_a").renderer;
		foreach (string button in new[] { "global_select", "btn_options", "global_minimap", "btn_play" }) Host.Click(button);
		Assert.Equal("tower_a_lo", probe.seen);
		Assert.Equal("tower_a_hi", probe.watched.sharedMaterial.name);
	}

	[Fact]
	public void Job15_AdsAndAnalytics()
	{
		Play();
		Assert.Contains("Event: Selected Vehicle | Vehicle ID: 0 |  | 0", GoogleAnalytics.Instance.events);
		var flashed = new List<string>();
		bool loadingAd = false;
		for (int i = 0; i < 125 * 60; i++) // two minutes of free play
		{
			Host.Frame();
			string line = Instructor.self.line1.text;
			if (line.StartsWith("Ad") && flashed.LastOrDefault() != line) flashed.Add(line);
			loadingAd |= Rooter.self.LoadingAd_Prefab.activeSelf;
		}
		Assert.Equal(new[] { "Ad in 4...", "Ad in 3...", "Ad in 2...", "Ad in 1...", "Ad loading..." }, flashed);
		Assert.True(loadingAd, "no loading-ad screen");
		Assert.False(AdHandler.interstitialReady); // shown
		Assert.False(Rooter.self.LoadingAd_Prefab.activeSelf);
	}

	// Nothing in src starts a race or seats the racers: the racers are seated as a starter would.
	// Shuffling and positions: RaceManagerRuleTests.
	[Fact]
	public void Job16_RacesAndCompetitors()
	{
		Play();
		RaceManager.resetVehicle();
		foreach (string button in new[] { "global_garage", "btn_prev", "btn_playcar" }) Host.Click(button); // the last car, always open
		Assert.Equal(8, GameManager.selectedVehicle);
		Assert.Equal(8, RaceManager.getCharacterForCompetitor(0)); // the chosen vehicle takes the player's slot

		var bump = new Collision { gameObject = GameObject.Find("traffic_car") };
		Assert.False(RaceManager.notifyHit(Host.Vehicle, bump)); // no race current
	}

	// Flash lines end to end; the rules: UnlockRuleTests.FlashLinesScrollTheOldestFadesAndAnUnlockHoldsThem.
	[Fact]
	public void Job17_HudAndTheRest()
	{
		Play();
		Instructor hud = Instructor.self;
		foreach (string line in new[] { "one", "two", "three" }) Instructor.flash(line);
		Assert.Equal(new[] { "three", "two", TT.alpha("one") }, new[] { hud.line1.text, hud.line2.text, hud.line3.text });

		IAB_Manager.MarkBought("bought_car_3");
		foreach (string button in new[] { "global_select", "btn_options", "btn_reset_progress" }) Host.Click(button);
		Assert.False(IAB_Manager.boughtOneThing()); // purchases consumed
		Assert.Equal(-1, PlayerPrefs.GetInt("totalplays", -1)); // prefs wiped
		Host.Wait(4.5f);
		Assert.False(Application.quitRequested);
		Host.Wait(1);
		Assert.True(Application.quitRequested);
	}
}
