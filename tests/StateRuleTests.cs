// Rules of StateManager's flags and gates, and of the back screen (Backscreen_Manager, Backscreen_Handler).
using System;
using System.IO;
using UnityEngine;
using Xunit;

static class States
{
	// Closes every screen StateManager tracks; each close is stamped with the current time.
	public static void CloseAll()
	{
		StateManager.backScreenClosed();
		StateManager.controlSelectClosed();
		StateManager.carSelectClosed();
		StateManager.returnButtonClosed();
		StateManager.loadingFinished();
		StateManager.advertClosed();
		StateManager.evalClosed();
		StateManager.evalIntroClosed();
	}
}

public class StateManagerRuleTests : GameTest
{
	[Fact]
	public void AnyOpenScreenClosesTheGates_CarSelectOnlyItsOwnNot_MissionIntroNone()
	{
		var openers = new (string name, Action open)[] {
			("back", StateManager.backScreenOpened), ("control", StateManager.controlSelectOpened),
			("car", StateManager.carSelectOpen), ("return", StateManager.returnButtonOpen),
			("loading", StateManager.loadingStarted), ("advert", StateManager.advertOpened),
			("eval", StateManager.evalOpened), ("intro", StateManager.evalIntroOpened) };
		foreach (var (name, open) in openers)
		{
			States.CloseAll();
			open();
			bool clear = name == "intro";
			var gates = new (string gate, bool value)[] {
				("loading", StateManager.loadingAvailable), ("controlSelect", StateManager.controlSelectAvailable),
				("returnButton", StateManager.returnButtonAvailable), ("backscreen", StateManager.backscreenAvailable),
				("eval", StateManager.evalAvailable), ("evalIntro", StateManager.evalIntroAvailable) };
			foreach (var (gate, value) in gates)
				Assert.True(value == clear, name + " open: " + gate + "Available is " + value);
			Assert.True(StateManager.carSelectAvailable == (clear || name == "car"), name + " open: carSelectAvailable");
			Assert.Equal(name == "intro", StateManager.doingMissionIntro);
			Assert.Equal(name == "car", StateManager.isCarSelectOpen);
		}
		States.CloseAll();
		Assert.True(StateManager.loadingAvailable && StateManager.carSelectAvailable);
	}

	[Fact]
	public void AdvertsNeedAFinishedLoadAndTwoQuietSeconds_NoneDuringIntroOrMission()
	{
		MissionManager.currentMission = null;
		States.CloseAll();
		Engine.Run(3f);
		Assert.False(StateManager.advertTickable); // no load has finished yet
		StateManager.loadingFinished();
		Engine.Run(1.9f);
		Assert.False(StateManager.advertTickable);
		Engine.Run(0.2f);
		Assert.True(StateManager.advertAvailable);

		StateManager.backScreenOpened();
		Assert.False(StateManager.advertTickable);
		StateManager.backScreenClosed();
		Engine.Run(1.9f);
		Assert.False(StateManager.advertTickable);
		Engine.Run(0.2f);
		Assert.True(StateManager.advertTickable);

		StateManager.evalIntroOpened();
		Assert.False(StateManager.advertTickable);
		StateManager.evalIntroClosed();

		MissionManager.currentMission = Make<MissionHandler>("mission");
		Assert.True(StateManager.advertTickable);
		Assert.False(StateManager.advertAvailable);
		MissionManager.currentMission = null;
	}

	[Fact]
	public void MusicAndTickingFollowWhereThePlayerIs()
	{
		States.CloseAll();
		GameManager.playerInGame = GameManager.playerInGarage = false;
		BikeControl.Instance = null;
		Assert.Equal(1, StateManager.doMusic); // no GameManager
		Make<GameManager>("game_manager");
		Assert.Equal(1, StateManager.doMusic);
		Assert.False(StateManager.shouldThingsTick);

		GameManager.playerInGame = true;
		Assert.False(StateManager.shouldThingsTick); // no player vehicle yet
		BikeControl.Instance = Make<BikeControl>("bike");
		Assert.Equal(0, StateManager.doMusic);
		Assert.True(StateManager.shouldThingsTick);
		StateManager.backScreenOpened();
		Assert.False(StateManager.shouldThingsTick);
		StateManager.backScreenClosed();

		StateManager.loadingStarted();
		Assert.Equal(2, StateManager.doMusic);
		StateManager.loadingFinished();
		GameManager.playerInGame = false;
		GameManager.playerInGarage = true;
		Assert.Equal(2, StateManager.doMusic);
		Assert.False(StateManager.shouldThingsTick); // garage without its camera
		GameManager.playerInGarage = false;
	}
}

public class BackscreenRuleTests : GameTest
{
	GameObject backScreen;
	Backscreen_Handler no, yes, rate;

	void Build()
	{
		States.CloseAll();
		GameManager.playerInGame = false;
		Time.timeScale = 1f;
		AdHandler.showAdvert(true, true);
		Scene(() =>
		{
			Make<GameManager>("game_manager").Analytics_BundleID = "com.example.bike";
			var root = Make<Rooter>("ui_root");
			backScreen = new GameObject("backscreen");
			backScreen.transform.parent = root.transform;
			backScreen.SetActive(false);
			root.BackScreen_Prefab = backScreen;
			no = Make<Backscreen_Handler>("btn_no", backScreen.transform);
			yes = Make<Backscreen_Handler>("btn_yes", backScreen.transform);
			yes.button = Backscreen_Handler.buttons.yes;
			rate = Make<Backscreen_Handler>("btn_rate", backScreen.transform);
			rate.button = Backscreen_Handler.buttons.rate;
			Make<Backscreen_Manager>("backscreen_manager");
		});
	}

	static void Escape()
	{
		Input.PressKey(KeyCode.Escape);
		Engine.Frame();
	}

	[Fact]
	public void EscapeOpensItWhenNothingElseIsOpen_NoClosesIt_YesQuits_RateOpensTheStorePage()
	{
		Build();
		StateManager.evalOpened();
		Escape();
		Assert.False(backScreen.activeSelf);
		StateManager.evalClosed();

		Escape();
		Assert.True(backScreen.activeSelf);
		Assert.Equal(0.01f, Time.timeScale);
		Assert.False(AdHandler.bannerShown);

		no.gameObject.SendMessage("OnClick");
		Assert.False(backScreen.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(AdHandler.bannerShown && AdHandler.bannerTop);
		Assert.True(StateManager.backscreenAvailable);

		Escape();
		var log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try { rate.gameObject.SendMessage("OnClick"); }
		finally { Console.SetOut(console); }
		Assert.Contains("OpenURL: http://play.google.com/store/apps/details?id=com.example.bike", log.ToString());
		Assert.False(Application.quitRequested);
		yes.gameObject.SendMessage("OnClick");
		Assert.True(Application.quitRequested);
	}
}
