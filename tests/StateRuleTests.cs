// Rules of StateManager's flags and gates, and of loading a scene.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Helper shared by the tests below so that each case starts with no screen open.
/// </summary>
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

/// <summary>
/// StateManager keeps its flags in static state that carries over between tests, so every test
/// closes all screens first and puts back any static it changes.
/// </summary>
public class StateManagerRuleTests : GameTest
{
	[Fact]
	public void AnyOpenScreenClosesTheGates_CarSelectOnlyItsOwnNot_MissionIntroNone()
	{
		// Each entry pairs a name with the call that opens one screen. The names set the values
		// expected below.
		var openers = new (string name, Action open)[] {
			("back", StateManager.backScreenOpened), ("control", StateManager.controlSelectOpened),
			("car", StateManager.carSelectOpen), ("return", StateManager.returnButtonOpen),
			("loading", StateManager.loadingStarted), ("advert", StateManager.advertOpened),
			("eval", StateManager.evalOpened), ("intro", StateManager.evalIntroOpened) };
		foreach (var (name, open) in openers)
		{
			// Closing everything before each opener means exactly one screen is open when the
			// gates are read.
			States.CloseAll();
			open();
			// Only the mission intro leaves every gate open. For example, with name "back", clear
			// is false, so all six gates must read false.
			bool clear = name == "intro";
			var gates = new (string gate, bool value)[] {
				("loading", StateManager.loadingAvailable), ("controlSelect", StateManager.controlSelectAvailable),
				("returnButton", StateManager.returnButtonAvailable), ("backscreen", StateManager.backscreenAvailable),
				("eval", StateManager.evalAvailable), ("evalIntro", StateManager.evalIntroAvailable) };
			foreach (var (gate, value) in gates)
				Assert.True(value == clear, name + " open: " + gate + "Available is " + value);
			// Car select stays available while its own screen is open. With name "car",
			// carSelectAvailable is true while the other gates are false.
			Assert.True(StateManager.carSelectAvailable == (clear || name == "car"), name + " open: carSelectAvailable");
			Assert.Equal(name == "intro", StateManager.doingMissionIntro);
			Assert.Equal(name == "car", StateManager.isCarSelectOpen);
		}
		// Once every screen is closed again, the gates reopen.
		States.CloseAll();
		Assert.True(StateManager.loadingAvailable && StateManager.carSelectAvailable);
	}

	[Fact]
	public void AdvertsNeedAFinishedLoadAndTwoQuietSeconds_NoneDuringIntroOrMission()
	{
		// No mission is current, so a mission cannot be the thing holding adverts back.
		MissionManager.currentMission = null;
		States.CloseAll();
		Engine.Run(3f);
		Assert.False(StateManager.advertTickable); // no load has finished yet
		StateManager.loadingFinished();
		// The wait runs from loadingFinished: 1.9 seconds is too short, and 1.9 + 0.2 = 2.1
		// seconds passes the two-second quiet period.
		Engine.Run(1.9f);
		Assert.False(StateManager.advertTickable);
		Engine.Run(0.2f);
		Assert.True(StateManager.advertAvailable);

		// An open screen stops ticking at once. Closing it restarts the two-second wait, which the
		// 1.9 and then 2.1 second steps trace.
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

		// With a mission current, adverts still tick but are not available.
		MissionManager.currentMission = Make<MissionHandler>("mission");
		Assert.True(StateManager.advertTickable);
		Assert.False(StateManager.advertAvailable);
		// The mission is reset so later tests do not see it.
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
		// doMusic reads 2 while loading. It stays 2 in the garage after loading finishes.
		Assert.Equal(2, StateManager.doMusic);
		StateManager.loadingFinished();
		GameManager.playerInGame = false;
		GameManager.playerInGarage = true;
		Assert.Equal(2, StateManager.doMusic);
		Assert.False(StateManager.shouldThingsTick); // garage without its camera
		GameManager.playerInGarage = false;
	}
}

public class LoadingRuleTests : GameTest
{
	[Fact]
	public void TheDebugSceneEndsOnTheMainMenu_TheDriftCityLoadsItsOwnScene()
	{
		Scenes.Register();
		// An empty scene is registered under the drift city name so that loading it succeeds with
		// no content.
		Application.RegisterScene(Screen_Manager.SCENE_NAME_DRIFTCITY, () => { });
		Application.LoadLevel(0);
		Host.Wait(2);
		// Asking for the debug scene ends on the main scene with the main menu shown and no load
		// in progress.
		GameManager.Instance.loadScene(Screen_Manager.SCENE_NAME_DEBUG); // loads the main scene
		Host.Wait(1);
		Assert.Equal(Screen_Manager.SCENE_NAME_MAIN, Application.loadedLevelName);
		Assert.True(Rooter.self.MainMenu_Prefab.activeSelf, "no main menu");
		Assert.False(StateManager._currentlyLoading);

		// With false, GotoLoading ends in the drift city scene.
		Screen_Manager.Instance.GotoLoading(false);
		Host.Wait(1);
		Assert.Equal(Screen_Manager.SCENE_NAME_DRIFTCITY, Application.loadedLevelName);
	}
}
