// Rules of the menus: MooMenu's state cycle, MooManager's stack, MooButton's routing, Tweenie's
// curve, and Moo_Detect's quality choice and cache.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// A menu that keeps the buttons it hears.
public class TestMenu : MooMenu
{
	/// <summary>
	/// Names received through buttonPressed, in order.
	/// </summary>
	public List<string> pressed = new List<string>();
	public List<int> cars = new List<int>();
	/// <summary>
	/// Private, so it is reached only by name; the integer button in the routing test calls it and
	/// fills cars.
	/// </summary>
	void setCar(int car) { cars.Add(car); }
	/// <summary>
	/// Empty overrides keep the menu from doing anything on its own, so only the manager and the
	/// tests drive it.
	/// </summary>
	public override void safeStart() { }
	public override void safeUpdate() { }
	public override void buttonPressed(string inString) { pressed.Add(inString); }
}

// A menu part that keeps the state changes it is told of.
public class TestPart : MooBase
{
	public List<string> heard = new List<string>();
	/// <summary>
	/// Each override records a state change of the parent menu under a short name.
	/// </summary>
	public override void parentPoppingUp() { heard.Add("poppingUp"); }
	public override void parentPoppedUp() { heard.Add("up"); }
	public override void parentPoppingDown() { heard.Add("poppingDown"); }
	public override void parentPoppedDown() { heard.Add("down"); }
}

public class MooMenuRuleTests : GameTest
{
	/// <summary>
	/// Set by Build and read by every test in the class.
	/// </summary>
	MooManager moo;
	TestMenu a, b, c, overlay;
	TestPart part;

	void Build()
	{
		// doAnimation is static and one test switches it off, so each build switches it back on.
		MooMenu.doAnimation = true;
		Scene(() =>
		{
			moo = Make<MooManager>("moo_manager");
			a = Make<TestMenu>("menu_a", moo.transform);
			// A child of menu_a, so it is told of menu_a's state changes.
			part = Make<TestPart>("part", a.transform);
			b = Make<TestMenu>("menu_b", moo.transform);
			c = Make<TestMenu>("menu_c", moo.transform);
			overlay = Make<TestMenu>("menu_overlay", moo.transform);
			// An overlay that also leaves the other menus up.
			overlay.isOverlay = true;
			overlay.hideOthers = false;
		});
	}

	[Fact]
	public void ShowScalesTheMenuUpThroughItsStates_PopDownScalesItAwayAndSwitchesItOff()
	{
		Build();
		Assert.False(a.gameObject.activeSelf); // not opened through the manager: off after its first update

		MooManager.show("menu_a");
		Assert.Equal(MooMenu.stateType.popping_up, a.state);
		Assert.True(a.gameObject.activeSelf);
		// Showing starts the menu at zero scale, then grows it while popping up.
		Assert.Equal(0f, a.transform.localScale.x);
		Assert.True(MooManager.activeMenus);
		Engine.Run(0.1f);
		Assert.Equal(MooMenu.stateType.popping_up, a.state);
		// After 0.1 s it is part way there, neither 0 nor full size.
		Assert.InRange(a.transform.localScale.x, 0.1f, 0.99f);
		Engine.Run(0.5f);
		Assert.Equal(MooMenu.stateType.state_up, a.state);
		Assert.Equal(new Vector3(1f, 1f, 1f), a.transform.localScale);
		// Distinct drops repeats of a state across frames; the order down, popping up, up remains.
		Assert.Equal(new[] { "down", "poppingUp", "up" }, part.heard.Distinct());

		part.heard.Clear();
		a.popDown();
		Assert.Equal(MooMenu.stateType.popping_down, a.state);
		// activeMenus turns false as soon as closing starts, not when it ends.
		Assert.False(MooManager.activeMenus);
		Engine.Run(0.1f);
		// The menu stays active while it scales away and switches off only on reaching state_down.
		Assert.True(a.gameObject.activeSelf);
		Engine.Run(0.5f);
		Assert.Equal(MooMenu.stateType.state_down, a.state);
		Assert.False(a.gameObject.activeSelf);
		Assert.Equal(new[] { "poppingDown", "down" }, part.heard.Distinct());

		part.heard.Clear(); // opened again (taken off the stack first): its parts are told once each
		MooManager.show("menu_a");
		Engine.Run(0.5f);
		// Here every call is kept, and down is heard twice before the new opening.
		Assert.Equal(new[] { "down", "down", "poppingUp", "up" }, part.heard);
	}

	[Fact]
	public void WithAnimationSwitchedOffAMenuOpensAndClosesAtOnce_OnlyAnOpenMenuHidesTheHUD()
	{
		Build();
		// Switched off after Build, which had switched it on.
		MooMenu.doAnimation = false;
		b.hideHUD = true;
		Assert.False(MooManager.hideHUD);
		MooManager.show("menu_b");
		// With no animation one frame takes the menu all the way up.
		Engine.Frame();
		Assert.Equal(MooMenu.stateType.state_up, b.state);
		Assert.True(MooManager.hideHUD);
		b.popDown();
		Engine.Frame();
		Assert.Equal(MooMenu.stateType.state_down, b.state);
		// hideHUD follows the open menu, so it clears once menu_b is down.
		Assert.False(MooManager.hideHUD);
	}

	[Fact]
	public void StackKeepsTheCurrentMenuOnTop_BackReturnsToEachOpener()
	{
		Build();
		MooManager.show("menu_a");
		Engine.Run(0.5f);
		MooManager.show("menu_b");
		// Showing a non-overlay menu replaces the stack's top instead of pushing; menu_a goes
		// straight to state_down and off, without scaling away.
		Assert.Equal(new MooMenu[] { b }, moo.menuStack);
		Assert.Equal(MooMenu.stateType.state_down, a.state);
		Assert.False(a.gameObject.activeSelf);
		// The replaced menu's name is kept as the new menu's opener.
		Assert.Equal("menu_a", b.lastOpenedBy);
		MooManager.show("menu_c");
		Engine.Run(0.5f);

		// Back reopens menu_b, which keeps menu_a as its opener, so a second back returns to
		// menu_a.
		moo.showLastMenu();
		Assert.Same(b, moo.currentMenu);
		Assert.Equal("menu_a", b.lastOpenedBy);
		Assert.False(c.gameObject.activeSelf);
		moo.showLastMenu();
		Assert.Equal(new MooMenu[] { a }, moo.menuStack);
		// A menu reopened by back scales up again from popping_up.
		Assert.Equal(MooMenu.stateType.popping_up, a.state);
	}

	[Fact]
	public void OverlaysStackWithoutCountingAsActive_ClearEverythingClosesAll()
	{
		Build();
		MooManager.show("menu_overlay");
		Assert.Equal(MooMenu.stateType.popping_up, overlay.state);
		// An overlay alone does not count as an active menu.
		Assert.False(MooManager.activeMenus);

		MooManager.show("menu_a");
		MooManager.show("menu_overlay");
		Engine.Run(0.5f);
		// An overlay is pushed on top of the current menu instead of replacing it.
		Assert.Equal(new MooMenu[] { a, overlay }, moo.menuStack);
		// Because the overlay hides nothing, menu_a finishes popping up beneath it.
		Assert.Equal(MooMenu.stateType.state_up, a.state);
		Assert.True(MooManager.activeMenus);

		// Clearing closes every menu at once: stack empty, objects off, no animation left to run.
		MooManager.clearEverything();
		Assert.Empty(moo.menuStack);
		Assert.All(new[] { a, overlay }, m => Assert.False(m.gameObject.activeSelf));
		Assert.Equal(MooMenu.stateType.state_down, a.state);
		Assert.False(MooManager.activeMenus);
	}

	[Fact]
	public void ButtonsGoToTheirTarget_GlobalNamesToScreenManager_ElseUpToTheNearestMenu()
	{
		TestMenu outer = null, inner = null;
		MooButton toTarget = null, global = null, upward = null, upwardInt = null;
		MaterialSwitcher switcher = null;
		Scene(() =>
		{
			Make<Screen_Manager>("screen_manager");
			switcher = Make<MaterialSwitcher>("material_switcher");
			outer = Make<TestMenu>("outer");
			// Both menus are marked as opened by the manager, so their first update does not
			// switch them off.
			outer.set_popped_by_manager();
			inner = Make<TestMenu>("inner", outer.transform);
			inner.set_popped_by_manager();
			var panel = new GameObject("panel");
			// A plain panel sits between the buttons and the menu, so routing has to climb past
			// objects that are not menus.
			panel.transform.parent = inner.transform;
			upward = Make<MooButton>("btn_up", panel.transform);
			upward.myString = "btn_go";
			upwardInt = Make<MooButton>("btn_up_int", panel.transform);
			// With useString off the button sends its integer, which reaches the menu's private
			// setCar.
			upwardInt.useString = false;
			upwardInt.myInt = 3;
			global = Make<MooButton>("btn_global", panel.transform);
			// A name starting with global_ goes to Screen_Manager; this one turns the material
			// switcher on.
			global.myString = "global_minimap";
			toTarget = Make<MooButton>("btn_target", panel.transform);
			toTarget.myString = "btn_there";
			// A set target wins over the nearer menu: this press reaches outer, not inner.
			toTarget.targetObject = outer.gameObject;
		});

		upward.gameObject.SendMessage("OnClick");
		upwardInt.gameObject.SendMessage("OnClick");
		global.gameObject.SendMessage("OnClick");
		toTarget.gameObject.SendMessage("OnClick");
		// inner gets only the upward string press; the global and targeted presses went elsewhere.
		Assert.Equal(new[] { "btn_go" }, inner.pressed);
		Assert.Equal(new[] { 3 }, inner.cars);
		Assert.Equal(new[] { "btn_there" }, outer.pressed);
		Assert.True(switcher.switcherEnabled);
	}
}

public class TweenieRuleTests : GameTest
{
	[Fact]
	public void EasesToTheEnd_WobblesAroundIt_SettlesExactlyOnIt_ThenGoes()
	{
		var rough = new List<float>();
		var smooth = new List<float>();
		// The default form is the rough one; passing false gives the one that first overshoots the
		// end.
		Tweenie tweenie = Tweenie.makeTweenie().tween(0f, 100f, rough.Add);
		Tweenie.makeTweenie().tween(0f, 100f, smooth.Add, false);
		Engine.Run(2f);

		// Speed 4: a quarter cosine over 23 frames, rising from a slow start to the end.
		Assert.Equal(100f - 100f * Mathf.Cos(4f * Mathf.Deg2Rad), rough[0], 3);
		// Frame i gives 100 − 100·cos(4·(i+1)°); at i = 14 the angle is 60° and cos is 0.5, so the
		// value is 50.
		Assert.Equal(50f, rough[14], 3);
		// By the 23rd value the quarter cosine is done and the value is exactly 100.
		Assert.Equal(100f, rough[22], 3);
		// The ease rises at every step, never flat or back.
		for (int i = 1; i < 23; i++) Assert.True(rough[i] > rough[i - 1], "not rising at frame " + i);

		// Then it swings around the end, back first (rough) or beyond it first (not rough), dying out.
		Assert.True(rough[23] < 100f);
		Assert.True(smooth[23] > 100f);
		float early = rough.Skip(23).Take(10).Max(v => Mathf.Abs(v - 100f));
		float late = rough.Skip(rough.Count - 10).Max(v => Mathf.Abs(v - 100f));
		// The swing dies down: the last ten frames stay within a quarter of the first ten's
		// largest swing.
		Assert.True(late < early / 4f);
		Assert.Equal(100f, rough.Last(), 3);
		// 23 easing values and 45 settling values, then no more calls.
		Assert.Equal(23 + 45, rough.Count);
		// Unity's equality reports a destroyed object as null, so the reference held here shows
		// the tweener was destroyed.
		Assert.True(tweenie == null); // the finished tweener is removed
	}
}

public class MooDetectRuleTests : GameTest
{
	static Moo_Detect Build()
	{
		Moo_Detect detect = null;
		Scene(() =>
		{
			// The quality choice sets the current camera's far clip plane, so a camera must exist
			// first.
			CamEffects.currentCamera = Make<Camera>("camera");
			var moo = Make<MooManager>("moo_manager");
			detect = Make<Moo_Detect>("moo_detect", moo.transform);
			detect.mySlider = Make<UISlider>("slider", detect.transform);
			detect.backgroundScrollyBit = Make<UIWidget>("background", detect.transform);
			foreach (string name in new[] { "detecting", "detected", "hi", "low" })
				new GameObject(name).transform.parent = detect.transform;
			// Children 0 and 1 are the slider and background made just before, so the four named
			// objects are children 2 to 5.
			detect.detectingObject = detect.transform.GetChild(2).gameObject;
			detect.detectedObject = detect.transform.GetChild(3).gameObject;
			detect.detectedHi = detect.transform.GetChild(4).gameObject;
			detect.detectedLow = detect.transform.GetChild(5).gameObject;
			// What the answer buttons go on to: the HUD (Screen_Manager.ShowHud).
			Make<Screen_Manager>("screen_manager");
			// The yes and no answers go on to the HUD, which needs a vehicle to spawn, a HUD
			// object and the garage container.
			Make<GameManager>("game_manager").availableVehicles.Add(new GameObject("vehicle"));
			Make<Rooter>("ui_root").MobileHUD_Prefab = new GameObject("hud");
			new GameObject("garage_view").transform.parent = new GameObject("xx_Garage_Container").transform;
		});
		return detect;
	}

	[Theory]
	[InlineData(46, true)]
	[InlineData(44, false)]
	public void NinetyFramesPickHighAtFortyFiveFps_BtnNoFlipsTheChoice(int fps, bool high)
	{
		Moo_Detect detect = Build();
		// Game time runs at 60/fps, so each 60 fps frame counts as 1/fps s: 90 frames take 90/46 ≈
		// 1.96 s at 46 and 90/44 ≈ 2.05 s at 44, on either side of 90/45 = 2 s.
		Time.timeScale = 60f / fps;
		Moo_Detect.show();
		// 100 frames give the measurement its 90 with room to show the result.
		Engine.Run(100 / 60f);
		// Set back so later tests run at normal speed.
		Time.timeScale = 1f;
		Assert.Equal(high, Moo_Detect.qualityHi);
		Assert.Equal(high, detect.detectedHi.activeSelf);
		Assert.Equal(!high, detect.detectedLow.activeSelf);
		Assert.Equal(high ? 4 : 0, PlayerPrefs.GetInt("quality", -1));
		// High quality uses full-size textures (limit 0); low halves them (limit 1).
		Assert.Equal(high ? 0 : 1, QualitySettings.masterTextureLimit);

		if (high) return; // no after high: Job14_Quality
		// btn_no turns a low result into high, saves 4 and sets the high far clip plane.
		detect.buttonPressed("btn_no");
		Assert.True(Moo_Detect.qualityHi);
		Assert.Equal(4, PlayerPrefs.GetInt("quality", -1));
		Assert.Equal(600f, CamEffects.currentCamera.farClipPlane);

		detect.popUp(); // shown again, as in a later city: it measures anew
		Engine.Run(100 / 60f);
		Assert.True(detect.detectedHi.activeSelf);
	}

	[Fact]
	public void SavedQualityIsAppliedOnALaterStart_TheFirstCachedQualityIsRestored()
	{
		Camera camera = Make<Camera>("camera");
		CamEffects.currentCamera = camera;
		Assert.False(Moo_Detect.CheckAndApplyQuality()); // first start: nothing saved

		PlayerPrefs.SetInt("quality", 4);
		// Starts at 1 so the change back to 0 shows that the saved value was applied.
		QualitySettings.masterTextureLimit = 1;
		Assert.True(Moo_Detect.CheckAndApplyQuality());
		Assert.True(Moo_Detect.qualityHi);
		Assert.Equal(0, QualitySettings.masterTextureLimit);
		Assert.Equal(600f, camera.farClipPlane);

		Moo_Detect.cacheQuality();
		Moo_Detect.setQuality(false, true);
		Moo_Detect.cacheQuality(); // keeps the first
		Moo_Detect.restoreQualityCache();
		Assert.True(Moo_Detect.qualityHi);
		// The restored cache brings back both the high flag and the saved 4 that setQuality(false,
		// true) had replaced.
		Assert.Equal(4, PlayerPrefs.GetInt("quality"));

		Moo_Detect.cacheQuality();
		Moo_Detect.setQuality(false); // drops the cache
		Moo_Detect.restoreQualityCache();
		Assert.False(Moo_Detect.qualityHi);
	}
}
