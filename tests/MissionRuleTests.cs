// Rules of a mission (job 4): taking and delivering, team scores, how it ends, stars, chase hits.
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionRuleTests : GameTest
{
	/// <summary>
	/// The mission built by City; tests drive it through Play and its trigger.
	/// </summary>
	MissionHandler mission;
	Motorcycle_Controller player;

	// A mission with its pickups 50 units apart, the end object, two opponent cars to spawn, the
	// player's car (not driven) and the pieces a mission's end reaches; each level lasts 8 s.
	void City(bool chase, int pickups, int number = 5)
	{
		MissionStarter starter = null;
		Scene(() =>
		{
			var manager = Make<GameManager>("manager");
			// Switched off so its update does not run; the tests read only its level time and
			// opponent list.
			manager.enabled = false;
			manager.levelTime = 8;
			for (int i = 0; i < 2; i++)
			{
				var opponent = Car("opponent" + i);
				// Opponents start inactive; the mission brings them in when it begins.
				opponent.gameObject.SetActive(false);
				manager.opponentVehicles.Add(opponent.gameObject);
			}
			Make<MissionManager>("missions").doPoliceSounds = false;
			Make<MinimapManager>("minimap");
			Make<PlayerGPSHandler>("gps");
			starter = Make<MissionStarter>("starter");
			starter.enabled = false;
			starter.goSprite = Make<UILabel>("go", starter.transform);
			player = Car("player");
			mission = Make<MissionHandler>("mission");
			mission.missionNumber = number;
			mission.chaseMode = chase;
			mission.endObject = Make<MissionTarget>("end").gameObject;
			// The end is at x = 100, away from the pickups at z = 50, 100 and so on.
			mission.endObject.transform.position = new Vector3(100, 0, 0);
			mission.pickup_locations = new MissionTarget[pickups];
			for (int i = 0; i < pickups; i++)
			{
				mission.pickup_locations[i] = Make<MissionTarget>("pickup" + i);
				mission.pickup_locations[i].transform.position = new Vector3(0, 0, 50 * (i + 1));
			}
		});
		// Set after the scene so the starter and player car point at the objects just made.
		MissionStarter.self = starter;
		Motorcycle_Controller.playerCar = player;
	}

	static Motorcycle_Controller Car(string name)
	{
		var car = Make<Motorcycle_Controller>(name);
		car.enabled = false;
		car.gameObject.AddComponent<BoxCollider>();
		return car;
	}

	// What MissionStarted and the briefing's btn_play do to the mission.
	void Play()
	{
		// Both are set, so code that looks up the current or the last mission finds this one.
		MissionManager.currentMission = MissionManager.lastMission = mission;
		mission.setupChase(false);
		mission.begin();
		// Set after begin, as the briefing's play button would, so the player can take at once.
		mission.currentState = MissionHandler.MissionState.state_get_contraband;
	}

	// The player's car arrives near a place, as its trigger reports it.
	void PlayerAt(Component place, float off = 0)
	{
		// The offset is along x, so 9.5 and 10.5 fall on either side of the reach the tests check.
		player.transform.position = place.transform.position + new Vector3(off, 0, 0);
		// The mission's own trigger handler decides by the car's distance, not by which trigger
		// was hit.
		mission.OnTriggerEnter(player.collider);
	}

	// An AI car arrives near a place; the mission sees it on its next frame.
	static void AIAt(Motorcycle_Controller ai, Component place)
	{
		ai.transform.position = place.transform.position;
		// One frame lets the mission see the moved AI car.
		Engine.Frame();
	}

	void WinAfter(float seconds)
	{
		Play();
		Engine.Run(seconds);
		// Each pickup is taken and carried to the end in turn, so every one is delivered.
		foreach (MissionTarget pickup in mission.pickup_locations)
		{
			PlayerAt(pickup);
			PlayerAt(mission.endObject.transform);
		}
	}

	/// <summary>
	/// Row 2 of the star states holds the stars earned on the last ending; this counts the true
	/// ones.
	/// </summary>
	int Earned() { return mission.getStarStates()[2].Count(s => s); }

	[Fact]
	public void ThePlayerTakesWithinReachAndDeliversAsBearer()
	{
		City(false, 2);
		Play();
		// While idle, arriving at a pickup takes nothing.
		mission.currentState = MissionHandler.MissionState.state_idle; // still in the briefing
		PlayerAt(mission.pickup_locations[0]);
		Assert.Null(mission.bearer);

		mission.currentState = MissionHandler.MissionState.state_get_contraband;
		PlayerAt(mission.pickup_locations[0], 10.5f);
		Assert.Null(mission.bearer);
		// Within reach the player becomes the bearer, and the mission waits for delivery.
		PlayerAt(mission.pickup_locations[0], 9.5f);
		Assert.Same(player, mission.bearer);
		Assert.True(player.isBearer);
		Assert.Equal(MissionHandler.MissionState.state_got_contraband, mission.currentState);

		PlayerAt(mission.endObject.transform, 10.5f);
		Assert.Same(player, mission.bearer);
		// Delivering within reach scores one, clears the bearer and goes back to waiting for the
		// next pickup.
		PlayerAt(mission.endObject.transform, 9.5f);
		Assert.Equal(1, mission.playerScore);
		Assert.Null(mission.bearer);
		Assert.False(player.isBearer);
		Assert.Equal(MissionHandler.MissionState.state_get_contraband, mission.currentState);
		// One pickup is left, so the mission is still running.
		Assert.Same(mission, MissionManager.currentMission);
	}

	[Fact]
	public void TeamsScoreTheirOwnDeliveriesAndATieEndsWithoutStars()
	{
		City(false, 2);
		Play();
		Motorcycle_Controller ai = mission.getFirstAICar();
		// Outside a chase a hit is reported true and takes nothing off the car's health.
		Assert.True(MissionManager.notifyHit(ai, new Collision { gameObject = player.gameObject }));
		Assert.Equal(1, ai.carHealth);

		AIAt(ai, mission.pickup_locations[0]);
		Assert.Same(ai, mission.bearer);
		PlayerAt(mission.pickup_locations[0]);
		PlayerAt(mission.endObject.transform);
		// The player cannot take the package the AI car is carrying or score without it.
		Assert.Same(ai, mission.bearer);
		AIAt(ai, mission.endObject.transform);
		Assert.Equal(new[] { 0, 1 }, new[] { mission.playerScore, mission.enemyScore });

		PlayerAt(mission.pickup_locations[0]);
		// Pickup 0 was delivered by the AI car, so it gives nothing again.
		Assert.Null(mission.bearer);
		PlayerAt(mission.pickup_locations[1]);
		PlayerAt(mission.endObject.transform);
		Assert.Equal(new[] { 1, 1 }, new[] { mission.playerScore, mission.enemyScore });
		// Both pickups are delivered at 1–1: the tie ends the mission, idle and with no stars.
		Assert.Null(MissionManager.currentMission);
		Assert.Equal(MissionHandler.MissionState.state_idle, mission.currentState);
		Assert.Equal(0, Earned());
	}

	[Fact]
	public void AWinEarnsStarsByTheTimeLeft()
	{
		City(false, 1);
		int[] stars = new int[4];
		for (int i = 0; i < 4; i++)
		{
			WinAfter(1 + 2 * i); // 7/8, 5/8, 3/8, 1/8 of the time left
			stars[i] = Earned();
		}
		// With 8 s per level, the time left after 1, 3, 5 and 7 s (7/8 down to 1/8) earns four
		// down to one star.
		Assert.Equal(new[] { 4, 3, 2, 1 }, stars);
	}

	[Fact]
	public void SavedStarsOnlyGainAndNoneComeFromACancelOrALoss()
	{
		City(false, 2);
		WinAfter(3);
		// Won with 5/8 of the time left: three stars saved.
		Assert.Equal(3, mission.numStars);

		Play();
		PlayerAt(mission.pickup_locations[0]);
		PlayerAt(mission.endObject.transform);
		// Cancelling a running mission earns nothing.
		MissionManager.MissionEnded(mission, true);
		Assert.Equal(0, Earned());

		Play();
		// Past the 8 s limit the mission ends as a loss with no stars.
		Engine.Run(8.5f);
		Assert.Null(MissionManager.currentMission);
		Assert.Equal(0, Earned());

		WinAfter(7);
		Assert.Equal(1, Earned());
		// A one-star win leaves the saved three stars as they were.
		Assert.Equal(3, mission.numStars);

		City(false, 2);
		// A rebuilt city for mission 5 reads its saved three stars back; mission 6 has none.
		Assert.Equal(3, mission.numStars);
		City(false, 2, 6);
		Assert.Equal(0, mission.numStars);
	}

	[Fact]
	public void InAChaseThePlayersHitsWearTheAICarsDownAndWreckingBothWins()
	{
		City(true, 0);
		Play();
		Motorcycle_Controller first = mission.getFirstAICar(), second = mission.getSecondAICar();
		var byPlayer = new Collision { gameObject = player.gameObject };
		Assert.False(MissionManager.notifyHit(first, byPlayer));
		// In a chase a player hit reports false and takes 0.25 off the AI car.
		Assert.Equal(0.75f, first.carHealth);
		Assert.True(MissionManager.notifyHit(first, new Collision { gameObject = second.gameObject }));
		Assert.True(MissionManager.notifyHit(player, new Collision { gameObject = first.gameObject }));
		// Hits between AI cars, or on the player, take nothing off.
		Assert.Equal(0.75f, first.carHealth);

		// Three more hits take the first car from 0.75 to 0; with the second still whole the
		// mission goes on.
		for (int i = 0; i < 3; i++) MissionManager.notifyHit(first, byPlayer);
		Engine.Frame();
		Assert.Same(mission, MissionManager.currentMission);
		// Four hits take the second from 1 to 0; both wrecked ends the mission with the first star
		// earned.
		for (int i = 0; i < 4; i++) MissionManager.notifyHit(second, byPlayer);
		Engine.Frame();
		Assert.Null(MissionManager.currentMission);
		Assert.True(mission.getStarStates()[2][0]);
	}

	[Fact]
	public void ASecondCityFindsItsOwnHandlers()
	{
		City(false, 1, 0);
		MissionHandler first = mission;
		// handlerForLevel finds the handler by mission number.
		Assert.Same(first, LevelManager.handlerForLevel(0));
		Object.DontDestroyOnLoad(MissionManager.self.gameObject); // kept with the GameManager, as in the game
		City(false, 1, 0);
		Assert.Same(mission, LevelManager.handlerForLevel(0));
		MissionManager.UpdateMissions(false, true);
		Assert.False(MinimapManager.Instance.MarkerIsValid(MinimapManager.MarkerType.ng_tex_4star_fourstar, 1)); // none for the first city's
	}
}
