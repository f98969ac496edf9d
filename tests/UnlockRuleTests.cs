// Rules of distance and unlocks (jobs 7, 17): Instructor's thresholds, distance and flash lines; LevelManager.
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Hud rebuilds the hud and car fields for each test. Distance is counted from the car's x position
/// between checks.
/// </summary>
public class UnlockRuleTests : GameTest
{
	Instructor hud;
	Motorcycle_Controller car;

	// The HUD lines and labels, the car buttons and the player's car (grounded, not driven).
	// ticking: the game is in play (a manager and a player vehicle), so unlocks are checked.
	void Hud(bool ticking)
	{
		// The eval flag, the intro flag and the mission are cleared so nothing holds the checks
		// back.
		Moo_Eval.doingEval = Moo_MissionStart.doingIntro = false;
		MissionManager.currentMission = null;
		Scene(() =>
		{
			hud = Make<Instructor>("hud");
			hud.line1 = Make<UILabel>("line1", hud.transform);
			hud.line2 = Make<UILabel>("line2", hud.transform);
			hud.line3 = Make<UILabel>("line3", hud.transform);
			hud.distanceLabel = Make<UILabel>("distance", hud.transform);
			hud.NOSLabel = Make<UILabel>("nos", hud.transform);
			// Buttons 0 to 8 are set by reflection on public fields named carButton0 to
			// carButton8. If a field were missing, GetField would return null and SetValue would
			// throw.
			for (int i = 0; i <= 8; i++)
			{
				var button = new GameObject("button" + i);
				button.transform.parent = hud.transform;
				typeof(Instructor).GetField("carButton" + i).SetValue(hud, button);
			}
			car = Make<Motorcycle_Controller>("car");
			// The controller is disabled so it never moves the car itself. With wheelFLdown true,
			// the car counts as grounded.
			car.enabled = false;
			car.wheelFLdown = true;
			// x = 10 is the starting point that later distances are measured from.
			car.transform.position = new Vector3(10, 0, 0);
			if (ticking)
			{
				Make<GameManager>("manager").enabled = false;
				BikeControl.Instance = car.gameObject.AddComponent<BikeControl>();
				BikeControl.Instance.enabled = false;
			}
		});
		Motorcycle_Controller.playerCar = car;
		GameManager.playerInGame = ticking;
		GameManager.playerInGarage = false;
		// Every screen except the eval intro is closed so the gates are open.
		StateManager.evalClosed(); StateManager.backScreenClosed(); StateManager.controlSelectClosed();
		StateManager.carSelectClosed(); StateManager.returnButtonClosed(); StateManager.loadingFinished(); StateManager.advertClosed();
		Instructor.forceCheck(); // the first check: the baseline
	}

	void DriveTo(float x)
	{
		// Forcing a check right after the move counts the distance from the last checked position.
		car.transform.position = new Vector3(x, 0, 0);
		Instructor.forceCheck();
	}

	string[] Lines() { return new[] { hud.line1.text, hud.line2.text, hud.line3.text }; }

	[Fact]
	public void CarsUnlockAtTheirThresholds()
	{
		// Pairs of car index and coin threshold. Car 2 needs 10, so 9 fails even with a distance
		// of 1e9.
		int[] byCoins = { 2, 10, 3, 5, 4, 40, 6, 8 };
		for (int i = 0; i < byCoins.Length; i += 2)
		{
			Assert.False(Instructor.isCarUnlocked(byCoins[i], byCoins[i + 1] - 1, 1e9f));
			Assert.True(Instructor.isCarUnlocked(byCoins[i], byCoins[i + 1], 0));
		}
		// Pairs of car index and distance threshold. With 1000 coins, a distance one short of the
		// threshold still fails.
		float[] byDistance = { 1, 5000, 5, 100000, 7, 150000 };
		for (int i = 0; i < byDistance.Length; i += 2)
		{
			Assert.False(Instructor.isCarUnlocked((int)byDistance[i], 1000, byDistance[i + 1] - 1, 16));
			Assert.True(Instructor.isCarUnlocked((int)byDistance[i], 0, byDistance[i + 1]));
		}
		// Cars 0 and 8 are unlocked with no coins and no distance.
		Assert.True(Instructor.isCarUnlocked(0, 0, 0));
		Assert.True(Instructor.isCarUnlocked(8, 0, 0));
	}

	[Fact]
	public void APurchaseUnlocksItsCarOnly()
	{
		Assert.False(Instructor.isCarUnlocked(3, 0, 0));
		// The purchase id bought_car_4 unlocks car index 3 only. The finally block consumes it so
		// later tests see it unbought.
		IAB_Manager.MarkBought("bought_car_4");
		try
		{
			Assert.True(Instructor.isCarUnlocked(3, 0, 0));
			Assert.False(Instructor.isCarUnlocked(4, 0, 0));
			Assert.False(Instructor.isCarUnlocked(2, 0, 0));
		}
		finally { GoogleIAB.Instance().Consume("bought_car_4"); }
	}

	[Fact]
	public void EachCarCountsItsOwnGroupOrTheSavedDistance()
	{
		Instructor.distanceDriven = 5000;
		CollectyCoin.setHighestNosCache(0, 4);
		CollectyCoin.setHighestNosCache(1, 10);
		CollectyCoin.setHighestNosCache(3, 8);
		// Setting cacheDirty makes the unlock checks read the values set above.
		CollectyCoin.cacheDirty = true;
		Assert.True(Instructor.carUnlocked(1));
		Assert.False(Instructor.carUnlocked(2));
		Assert.True(Instructor.carUnlocked(3));
		Assert.True(Instructor.carUnlocked(6));
		// One unit under 5000 locks car 1 again.
		Instructor.distanceDriven = 4999;
		Assert.False(Instructor.carUnlocked(1));
	}

	[Fact]
	public void TryCarRefusesALockedCarWithItsReason()
	{
		Instructor.distanceDriven = 0;
		Hud(false);
		// With zero distance, car 1 is refused and selectedVehicle stays 0. The lines show the
		// car's error, a red LOCKED! and an empty third line.
		Instructor.tryCar(1);
		Assert.Equal(0, GameManager.selectedVehicle);
		Assert.Equal(new[] { Instructor.getErrorForCar(1), TT.red("LOCKED!"), TT.alpha("") }, Lines());
		Assert.True(hud.line1.gameObject.activeSelf);
	}

	[Fact]
	public void DistanceGrowsWhileGroundedNotByJumpsAndIsSavedEvery100Units()
	{
		// A unique temporary prefs file makes saves observable without touching other tests. It is
		// deleted in the finally block.
		string file = Path.Combine(Path.GetTempPath(), "prefs_" + System.Guid.NewGuid());
		PlayerPrefs.path = file;
		try
		{
			Instructor.distanceDriven = 95;
			Hud(false);
			// Moving from 10 to 13 adds 3, so 95 becomes 98.
			DriveTo(13);
			Assert.Equal(98, Instructor.distanceDriven);
			// With the front-left wheel up, the move from 13 to 16 adds nothing.
			car.wheelFLdown = false;
			DriveTo(16);
			Assert.Equal(98, Instructor.distanceDriven);
			car.wheelFLdown = true;
			// A 60-unit move is not counted, but the next move is measured from 76. The file does
			// not exist yet because 100 has not been crossed.
			DriveTo(76); // a respawn jump
			Assert.Equal(98, Instructor.distanceDriven);
			Assert.False(File.Exists(file));
			DriveTo(79);
			// The move from 76 to 79 adds 3, giving 101. Crossing 100 writes the prefs file.
			Assert.Equal(101, Instructor.distanceDriven);
			// Each prefs line is tab-separated, and its third field holds the value.
			string saved = File.ReadAllLines(file).Single(l => l.Contains("distance_driven")).Split('\t')[2];
			Assert.Equal(101, float.Parse(saved, CultureInfo.InvariantCulture));

			Moo_MissionStart.doingIntro = true; // held back, a move still counts once
			DriveTo(82);
			Instructor.forceCheck();
			// The move from 79 to 82 adds 3 once. The second check adds nothing.
			Assert.Equal(104, Instructor.distanceDriven);
		}
		finally { File.Delete(file); }
	}

	[Fact]
	public void FlashLinesScrollTheOldestFadesAndAnUnlockHoldsThem()
	{
		// Hud(true) starts at x = 10, so driving to 30 adds 20: 4990 + 20 = 5010, which crosses
		// car 1's 5000.
		Instructor.distanceDriven = 4990;
		Hud(true);
		Instructor.flash("one"); // scrolling: Job17_HudAndTheRest
		Engine.Run(4);
		Assert.False(hud.line1.gameObject.activeSelf);

		DriveTo(30); // to 5010 units: car 1 unlocks
		Assert.Contains("Vehicle unlocked!", hud.line2.text);
		Assert.True(hud.carButton1.activeSelf);
		// While the unlock message is showing, new flashes are dropped.
		Instructor.flash("dropped");
		Assert.DoesNotContain("dropped", Lines());
		Engine.Run(4);
		// After 4 seconds the unlock message clears, the button is hidden, and line1 shows flashes
		// again.
		Assert.False(hud.carButton1.activeSelf);
		Instructor.flash("shown");
		Assert.Equal("shown", hud.line1.text);
	}

	[Fact]
	public void ALevelOpensWhenTheOneBeforeIsMarked()
	{
		// Level 0 is always open. Level 3 opens only when level 2 is marked, and marking 3 itself
		// does not open it.
		Assert.True(LevelManager.isLevelUnlocked(0));
		Assert.False(LevelManager.isLevelUnlocked(3));
		LevelManager.setLevelUnlocked(3);
		Assert.False(LevelManager.isLevelUnlocked(3));
		LevelManager.setLevelUnlocked(2);
		Assert.True(LevelManager.isLevelUnlocked(3));
	}

	[Fact]
	public void NearestRestorePointIsLiftedAndKeptWhenThereIsNone()
	{
		LevelManager.lastRestorePoint = new Vector3(1, 2, 3);
		// With no Respawn-tagged objects, the call returns false and lastRestorePoint is
		// unchanged.
		Assert.False(LevelManager.getNearestRestorePoint(Vector3.zero));
		Assert.Equal(new Vector3(1, 2, 3), LevelManager.lastRestorePoint);

		Scene(() =>
		{
			foreach (float x in new[] { -20f, 30f, 12f })
			{
				var point = new GameObject("respawn");
				point.tag = "Respawn";
				point.transform.position = new Vector3(x, 0, 0);
			}
		});
		// From x = 20 the points are 40, 10 and 8 away, so x = 12 wins. Its y is lifted to 0.1 and
		// the query's y of 5 is not used.
		Assert.True(LevelManager.getNearestRestorePoint(new Vector3(20, 5, 0)));
		Assert.Equal(new Vector3(12, 0.1f, 0), LevelManager.lastRestorePoint);
	}
}
