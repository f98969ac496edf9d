// Rules of the packages (job 6): collected once, saved under their name, counted per group.
using UnityEngine;
using Xunit;

public class CollectRuleTests : GameTest
{
	/// <summary>
	/// The player's car's BoxCollider; in these tests only a trigger entered by this collider
	/// collects a package.
	/// </summary>
	Collider car;
	/// <summary>
	/// Level reads withMission inside its scene builder, so a test must set it before calling Level
	/// to get a MissionHandler in the scene.
	/// </summary>
	MissionHandler mission; // made with the level when withMission
	bool withMission;

	// The pool's package forms, a puff, the player's car (not driven) and the given coins, as a scene.
	CollectyCoin[] Level(bool zombies, params (string name, int group)[] coins)
	{
		// The array is filled inside the Scene callback and only read after Scene returns, so
		// every coin exists by the time Level hands it back.
		var made = new CollectyCoin[coins.Length];
		Scene(() =>
		{
			var pool = Make<PoolManager>("pool");
			// A coin shows the form named package_<group>_new until it is collected and
			// package_<group>_collected after, so group 1 starts as package_1_new; group 7 is only
			// given a new form.
			foreach (string form in new[] { "package_0_new", "package_0_collected", "package_1_new", "package_1_collected", "package_4_new", "package_4_collected", "package_7_new", "puff" })
			{
				var prefab = new GameObject(form);
				prefab.AddComponent<Renderer>();
				// Every form carries a CZombie, so a coin built with spawnZombie finds one on its
				// shown form.
				prefab.AddComponent<CZombie>();
				prefab.SetActive(false);
				pool.prefabs.Add(prefab);
			}
			var mc = Make<Motorcycle_Controller>("car");
			// Switched off so the car does not drive; it only serves as the collider that enters
			// the packages.
			mc.enabled = false;
			car = mc.gameObject.AddComponent<BoxCollider>();
			for (int i = 0; i < coins.Length; i++)
			{
				made[i] = Make<CollectyCoin>("coin_" + coins[i].name);
				made[i].myName = coins[i].name;
				made[i].myGroup = coins[i].group;
				made[i].spawnZombie = zombies;
				// The coin's own trigger, which OnTriggerEnter stands for when the tests call it
				// directly.
				made[i].gameObject.AddComponent<BoxCollider>().isTrigger = true;
			}
			if (withMission) mission = Make<MissionHandler>("mission");
		});
		// Set after Scene, so the controller found on the car's collider is the one the coins
		// compare against.
		Motorcycle_Controller.playerCar = car.GetComponent<Motorcycle_Controller>();
		CollectyCoin.cacheDirty = true; // as the player's car does when it starts
		return made;
	}

	[Fact]
	public void PackageCollectsOnceOnlyByTheCarAndNotDuringAMission()
	{
		CollectyCoin[] coins = Level(false, ("a", 0), ("b", 1));
		GameObject shown = coins[1].subObject;
		Assert.Equal("package_1_new", shown.name);

		// A collider that is not the car's leaves the package new.
		coins[1].OnTriggerEnter(new GameObject("wall").AddComponent<BoxCollider>());
		// While a mission is current, even the car's entry does not collect; it is cleared again
		// straight after so the later entries can collect.
		MissionManager.currentMission = new GameObject("mission").AddComponent<MissionHandler>();
		coins[1].OnTriggerEnter(car);
		MissionManager.currentMission = null;
		Assert.Equal(0, CollectyCoin.getNumCollectedCoins(1));
		Assert.Equal("package_1_new", coins[1].subObject.name);

		// Entering twice and entering a second package twice still count once each, per group.
		coins[1].OnTriggerEnter(car);
		coins[1].OnTriggerEnter(car);
		coins[0].OnTriggerEnter(car);
		coins[0].OnTriggerEnter(car);
		Assert.Equal(1, CollectyCoin.getNumCollectedCoins(1));
		Assert.Equal(1, CollectyCoin.getNumCollectedCoins(0));
		Assert.Equal("package_1_collected", coins[1].subObject.name);
		Assert.True(coins[1].subObject.activeSelf);
		// The new form is switched off and a separate collected form is shown, not renamed.
		Assert.False(shown.activeSelf);
	}

	[Fact]
	public void CountsArePerGroupAndMissionStarsCountInGroupZero()
	{
		withMission = true;
		CollectyCoin[] coins = Level(false, ("a", 0), ("b", 1), ("c", 1), ("d", 4), ("e", 7));
		// The one mission's four stars are added to group 0's count; passing true leaves them out.
		Assert.Equal(2 + 4, CollectyCoin.getNumCoins(0));
		Assert.Equal(2, CollectyCoin.getNumCoins(0, true));
		Assert.Equal(2, CollectyCoin.getNumCoins(1));
		Assert.Equal(1, CollectyCoin.getNumCoins(4));
		Assert.Equal(1, CollectyCoin.getNumCoins(6));

		coins[2].OnTriggerEnter(car);
		coins[3].OnTriggerEnter(car);
		mission.star1 = mission.star2 = true;
		// Star flags are read only when the cache is marked dirty, so without this call the counts
		// would stay as before the stars.
		CollectyCoin.dirtyCache();
		Assert.Equal(2, CollectyCoin.getNumCollectedCoins(0));
		Assert.Equal(1, CollectyCoin.getNumCollectedCoins(1));
		Assert.Equal(1, CollectyCoin.getNumCollectedCoins(4));
		Assert.Equal(0, CollectyCoin.getNumCollectedCoins(6));

		mission.star3 = mission.star4 = true;
		CollectyCoin.dirtyCache();
		Assert.Equal(4, CollectyCoin.getNumCollectedCoins(0));
		Assert.Equal(1, CollectyCoin.getNumCollectedCoins(6));
	}

	[Fact]
	public void SavedPackagesAndBestCountsOutliveTheScene()
	{
		CollectyCoin[] coins = Level(false, ("a", 0), ("b", 1));
		coins[0].OnTriggerEnter(car);
		coins[1].OnTriggerEnter(car);

		// A level with no coins still reports the earlier collections, so the counts come from
		// saved data, not from the coins in the scene.
		Level(false);
		Assert.Equal(1, CollectyCoin.getNumCollectedCoins(0));
		Assert.Equal(1, CollectyCoin.getNumCollectedCoins(1));

		coins = Level(false, ("a", 0), ("z", 0));
		// Package a was saved as collected, so it opens in its collected form, while the unseen z
		// opens new.
		Assert.Equal("package_0_collected", coins[0].subObject.name);
		Assert.Equal("package_0_new", coins[1].subObject.name);
		coins[0].OnTriggerEnter(car);
		// Entering an already saved package again does not raise the count.
		Assert.Equal(1, CollectyCoin.getNumCollectedCoins(0));
	}

	[Fact]
	public void ZombiePackageIsKnockedOutWhenCollected()
	{
		CollectyCoin coin = Level(true, ("a", 0))[0];
		CZombie zombie = coin.subObject.GetComponent<CZombie>();
		Assert.Same(coin, zombie.triggerObject);
		// With zombies the coin has no collider of its own, so collecting has to go through the
		// zombie's collision.
		Assert.Null(coin.collider);

		// The zombie is reached by message with a collision naming the car, as a physics hit by
		// the car would be.
		zombie.SendMessage("OnCollisionEnter", new Collision { gameObject = car.gameObject });

		Assert.Equal(1, CollectyCoin.getNumCollectedCoins(0));
		// Collecting knocks the zombie out, which leaves its renderer off.
		Assert.False(coin.subObject.GetComponent<Renderer>().enabled);
	}
}
