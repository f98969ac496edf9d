/*
 * Tracks collectible packages and mission stars in the scene and persists which ones have been
 * collected. Each CollectyCoin spawns a pooled visual, or a pooled object carrying a CZombie,
 * under one shared parent. When the motorcycle touches its trigger, it saves a per-name
 * PlayerPrefs flag, raises the group's stored count and respawns its visual in collected form.
 * Static caches shared by every instance hold per-group totals (getNumCoins) and collected counts
 * (getNumCollectedCoins). Both are built by scanning all CollectyCoin and MissionHandler objects,
 * and the collected counts are rebuilt only after dirtyCache marks them stale. Group 6 is not a
 * coin group but the mission count.
 */
using UnityEngine;

public class CollectyCoin : MonoBehaviour
{
	[HideInInspector]
	public bool alreadyCollected = false;
	
	public GameObject subObject;
	
	/// <summary>
	/// Selects which counter this coin feeds: 1 to 4 have their own caches, and any other value
	/// falls into the group-0 totals. It also indexes typeNames on collection, so it must stay
	/// within 0 to 4 there.
	/// </summary>
	public int myGroup = 0;
	/// <summary>
	/// Key suffix for the saved collected flag, so coins given the same name share one saved flag.
	/// </summary>
	public string myName = "unset";
	
	/// <summary>
	/// When set, the coin hands its trigger over to a spawned CZombie instead of showing a plain
	/// pickup visual.
	/// </summary>
	public bool spawnZombie = false;
	
	
	// cached statics
	static bool checkedAllCoins = false;
	
	/// <summary>
	/// Totals per group from getNumCoins. The group-0 total also includes four per mission, while
	/// the ONLY variants count coins alone.
	/// </summary>
	static int _numCoinsCache = 0;
	static int _numCoinsCache1 = 0;
	static int _numCoinsCache2 = 0;
	static int _numCoinsCache3 = 0;
	static int _numCoinsCache4 = 0;
	static int _numCoinsONLYCache = 0;
	static int _numCoinsONLYCache1 = 0;
	static int _numCoinsONLYCache2 = 0;
	static int _numCoinsONLYCache3 = 0;
	static int _numCoinsONLYCache4 = 0;
	static int _numMissionsCache = 0;
	
	/// <summary>
	/// Set by addCoin and dirtyCache so the next getNumCollectedCoins rescans the scene; it is
	/// cleared after the rescan.
	/// </summary>
	public static bool cacheDirty = true;
	/// <summary>
	/// Collected counts per group, with cachedVal6 holding the number of missions that reached four
	/// stars.
	/// </summary>
	static int cachedVal = 0;
	static int cachedVal1 = 0;
	static int cachedVal2 = 0;
	static int cachedVal3 = 0;
	static int cachedVal4 = 0;
	static int cachedVal6 = 0;
	
	/// <summary>
	/// Display names indexed by group; updateNames wraps entries 1 to 4 in colour markup once.
	/// </summary>
	public static string[] typeNames = new string[] { "Packages", "Blue Packages", "Red Packages", "Green Packages", "Black Stars" };
	static bool updatedNames = false;
	
	/// <summary>
	/// Adds one to the group's collected count and writes it straight to PlayerPrefs, then marks
	/// the cache stale. For example, 4 collected in group 2 stores 5 under highest_nos_cache2.
	/// </summary>
	public static void addCoin(int inGroup = 0)
	{
		int numCollected = getNumCollectedCoins(inGroup);
		numCollected++;
		setHighestNosCache(inGroup, numCollected);
	
		GoogleAnalytics.Instance.LogEvent("Unlocks_Group"+inGroup, "Items Collected : "+numCollected, "", 0);	
		dirtyCache();
	}
	
	public static void dirtyCache()
	{
		cacheDirty = true;
	}
	
	/// <summary>
	/// Missions finished with four stars, taken from the group-6 slot.
	/// </summary>
	public static int numCompleteMissions
	{
		get {
			return getNumCollectedCoins(6);
		}
	}
	
	public static int numMissions
	{
		get {
			return getNumCoins(6);
		}
	}
	
	/// <summary>
	/// Returns how many collectibles exist for a group. Counts are scanned once and kept; a rescan
	/// happens only if none were scanned yet or the group-0 total is zero. With coinsOnly false,
	/// the group-0 total adds four per mission, so 10 plain coins and 3 missions give 22; with it
	/// true, the result is 10. Group 6 returns the mission count either way.
	/// </summary>
	public static int getNumCoins(int inGroup = 0, bool coinsOnly = false)
	{
		if (!checkedAllCoins || _numCoinsCache == 0)
		{
			checkedAllCoins = true;
			
			_numCoinsCache = 0;
			_numCoinsCache1 = 0;
			_numCoinsCache2 = 0;
			_numCoinsCache3 = 0;
			_numCoinsCache4 = 0;
			_numMissionsCache = 0;
			
			_numCoinsONLYCache = 0;
			_numCoinsONLYCache1 = 0;
			_numCoinsONLYCache2 = 0;
			_numCoinsONLYCache3 = 0;
			_numCoinsONLYCache4 = 0;
			
			CollectyCoin[] findings = GameObject.FindObjectsOfType<CollectyCoin>();
			
			foreach(CollectyCoin finding in findings)
			{
				switch(finding.myGroup)
				{
				case 1:
					_numCoinsCache1++;
					_numCoinsONLYCache1++;
					break;
				case 2:
					_numCoinsCache2++;
					_numCoinsONLYCache2++;
					break;
				case 3:
					_numCoinsCache3++;
					_numCoinsONLYCache3++;
					break;
				case 4:
					_numCoinsCache4++;
					_numCoinsONLYCache4++;
					break;
				default:
					_numCoinsCache++;
					_numCoinsONLYCache++;
					break;
				}
			}
			
			MissionHandler[] missions = GameObject.FindObjectsOfType<MissionHandler>();
			
			// Each mission counts as four collectibles in the combined total, matching the four
			// stars at which getNumCollectedCoins counts a mission as complete.
			_numCoinsCache += missions.Length * 4;
			_numMissionsCache = missions.Length;
		}
		
		if (inGroup == 0)
		{
		}
		int returnMe = _numCoinsCache1;
		if (!coinsOnly)
		switch (inGroup)
		{
		case 1:
			returnMe = _numCoinsCache1;
			break;
		case 2:
			returnMe = _numCoinsCache2;
			break;
		case 3:
			returnMe = _numCoinsCache3;
			break;
		case 4:
			returnMe = _numCoinsCache4;
			break;
		case 6:
			returnMe = _numMissionsCache;
			break;
		default:
			returnMe = _numCoinsCache;
			break;
		}
		else
		switch (inGroup)
		{
		case 1:
			returnMe = _numCoinsONLYCache1;
			break;
		case 2:
			returnMe = _numCoinsONLYCache2;
			break;
		case 3:
			returnMe = _numCoinsONLYCache3;
			break;
		case 4:
			returnMe = _numCoinsONLYCache4;
			break;
		case 6:
			returnMe = _numMissionsCache;
			break;
		default:
			returnMe = _numCoinsONLYCache;
			break;
		}
		return returnMe;
	}
	
	/// <summary>
	/// Returns how many collectibles of a group are collected. When the cache is dirty, it rescans
	/// the scene: a coin counts if its saved flag is above zero, and each mission adds its numStars
	/// to group 0 and, at exactly four stars, one to group 6. The new counts are written to
	/// PlayerPrefs when the group-0 total is above zero. When that total is zero, the stored counts
	/// are loaded instead, so the last saved numbers show in a scene where nothing was counted.
	/// </summary>
	public static int getNumCollectedCoins(int inGroup = 0)
	{
		if (cacheDirty)
		{
			cachedVal = 0;
			cachedVal1 = 0;
			cachedVal2 = 0;
			cachedVal3 = 0;
			cachedVal4 = 0;
			cachedVal6 = 0;
			
			CollectyCoin[] findings = GameObject.FindObjectsOfType<CollectyCoin>();
			
			foreach(CollectyCoin finding in findings)
			{
				if (PlayerPrefs.GetInt("collected_coin_release_"+finding.myName, 0) > 0)
				{
					switch (finding.myGroup)
					{
					default:
						cachedVal++;
						break;
					case 1:
						cachedVal1++;
						break;
					case 2:
						cachedVal2++;
						break;
					case 3:
						cachedVal3++;
						break;
					case 4:
						cachedVal4++;
						break;
					}
				}
			}
			
			MissionHandler[] missions = GameObject.FindObjectsOfType<MissionHandler>();
			foreach(MissionHandler finding in missions)
			{
				cachedVal += finding.numStars;
				
				if (finding.numStars == 4)
					cachedVal6 ++;
			}
			
			// only store highest nos
			if (cachedVal > 0)
			{
				setHighestNosCache(0, cachedVal);
				setHighestNosCache(1, cachedVal1);
				setHighestNosCache(2, cachedVal2);
				setHighestNosCache(3, cachedVal3);
				setHighestNosCache(4, cachedVal4);
				setHighestNosCache(6, cachedVal6);
			}
			
			cacheDirty = false;
		}
		
		// only return the highest nos if nos are currently zero
		if (cachedVal == 0)
		{
			// Called for its side effect: it reloads all six cached counts from PlayerPrefs, and
			// the switch below reads them.
			getHighestNosCache(0);
		}
		
		int res = cachedVal1;
		
		switch (inGroup)
		{
		case 1:
			res = cachedVal1;
			break;
		case 2:
			res = cachedVal2;
			break;
		case 3:
			res = cachedVal3;
			break;
		case 4:
			res = cachedVal4;
			break;
		case 6:
			res = cachedVal6;
			break;
		default:
			res = cachedVal;
			break;
		}
		
		return res;
	}
	
	
	/// <summary>
	/// Loads every stored count into the static caches, overwriting scanned values, and returns the
	/// requested group's count.
	/// </summary>
	static int getHighestNosCache(int inGroup)
	{
		cachedVal = PlayerPrefs.GetInt("highest_nos_cache", 0);
		cachedVal1 = PlayerPrefs.GetInt("highest_nos_cache1", 0);
		cachedVal2 = PlayerPrefs.GetInt("highest_nos_cache2", 0);
		cachedVal3 = PlayerPrefs.GetInt("highest_nos_cache3", 0);
		cachedVal4 = PlayerPrefs.GetInt("highest_nos_cache4", 0);
		cachedVal6 = PlayerPrefs.GetInt("highest_nos_cache6", 0);
		
		int res = cachedVal1;
		
		switch (inGroup)
		{
		case 1:
			res = cachedVal1;
			break;
		case 2:
			res = cachedVal2;
			break;
		case 3:
			res = cachedVal3;
			break;
		case 4:
			res = cachedVal4;
			break;
		case 6:
			res = cachedVal6;
			break;
		default:
			res = cachedVal;
			break;
		}
		return res;
	}
	
	/// <summary>
	/// Writes the value for the group's key without comparing it to the stored one, and saves at
	/// once. Groups other than 1 to 4 and 6 share the group-0 key.
	/// </summary>
	public static void setHighestNosCache(int inGroup, int inVal)
	{
		switch (inGroup)
		{
		case 1:
			PlayerPrefs.SetInt("highest_nos_cache1", inVal);
			break;
		case 2:
			PlayerPrefs.SetInt("highest_nos_cache2", inVal);
			break;
		case 3:
			PlayerPrefs.SetInt("highest_nos_cache3", inVal);
			break;
		case 4:
			PlayerPrefs.SetInt("highest_nos_cache4", inVal);
			break;
		case 6:
			PlayerPrefs.SetInt("highest_nos_cache6", inVal);
			break;
		default:
			PlayerPrefs.SetInt("highest_nos_cache", inVal);
			break;
		}
		PlayerPrefs.Save();
	}
	
	
	
	// You can never go into an existing worldGame (except on dying) so it's fine to call despawner
	// You can go to the main menu at any time though so there's potential for calling respawner at the wrong time
	void Start()
	{
		if (Screen_Manager.currentlyStunt)
		{
			despawnRespawn();
		}
	}
	
	public static Transform _nosParent;
	/// <summary>
	/// Lazily creates one root object under which all spawned pickup visuals are parented. Unity's
	/// null check is also true for a destroyed object, so after the root is destroyed a new one is
	/// made on next access.
	/// </summary>
	public static Transform nosParent
	{
		get
		{
			if (null == _nosParent)
			{
				GameObject newParentObject = new GameObject("!_NOSParent");
				_nosParent = newParentObject.transform;
				_nosParent.localPosition = Vector3.zero;
				_nosParent.localRotation = Quaternion.identity;
			}
			return _nosParent;
		}
	}
	
	/// <summary>
	/// Rebuilds this coin's pooled visual from the saved flag. It runs from Start and again after
	/// collection, so any previous visual is returned to the pool first. With spawnZombie, the
	/// collider and this component are switched off and the zombie is linked back to this coin.
	/// Otherwise the pool name picks the state; for example, group 2 collected gives
	/// package_2_collected.
	/// </summary>
	public void despawnRespawn()
	{
		alreadyCollected = PlayerPrefs.GetInt("collected_coin_release_"+myName, 0) > 0;
		
		// if this is a re-initialisation, remove the previous item
		if (subObject != null)
		{
			PoolManager.unMake(subObject);
		}
		
		// -- if has zombie, spawn modified group zombie
		if (spawnZombie)
		{
			if (!alreadyCollected)
			{
				subObject = PoolManager.make("package_"+myGroup+"_new");
				subObject.transform.parent = nosParent;
				subObject.transform.position = transform.position + Vector3.up;
			}
			else
			{
				// A package that is already collected must not trigger again. The collider is
				// destroyed just below in either branch, so a re-initialisation finds it gone.
				if (collider != null) collider.enabled = false;
				subObject = PoolManager.make("package_"+myGroup+"_new");
				subObject.transform.parent = nosParent;
				subObject.transform.position = transform.position + Vector3.up;
			}
			
			Destroy(collider); // IMPORTANT the collider is a trigger on the coin object and a collision on the package object
			enabled = false; // stop the trigger on this object
			
			// On a re-run, myZombie is replaced by the newly made object's component.
			myZombie = subObject.GetComponent<CZombie>();
			if (myZombie != null)
			{
				myZombie.myGroup = myGroup;
				myZombie.name = "Zombie_Group_"+myGroup+"_woo!";
				myZombie.triggerObject = this;
				if (alreadyCollected)
				{
					myZombie.setKnockout(false);
				}
			}
		}
		
		// -- else spawn regular flashy NOS (coins and blue packages only)
		if (!spawnZombie)
		{
			subObject = PoolManager.make("package_"+myGroup+ (alreadyCollected ? "_collected" : "_new"));
			subObject.transform.parent = nosParent;
			subObject.transform.position = transform.position + Vector3.up;
			subObject.transform.localEulerAngles = Vector3.zero;
		}
	}
	
	CZombie myZombie;
	
	/// <summary>
	/// The flag makes repeated calls return without wrapping the names a second time.
	/// </summary>
	public static void updateNames()
	{
		if (!updatedNames)
		{
			updatedNames = true;
			typeNames[1] = TT.realBlue( typeNames[1] );
			typeNames[2] = TT.red( typeNames[2] );
			typeNames[3] = TT.green( typeNames[3] );
			typeNames[4] = TT.white( typeNames[4] );
		}
	}
	
	/// <summary>
	/// Handles a trigger hit only outside missions and only from a motorcycle. The saved flag is
	/// written on every accepted hit, but the count, effects and respawn happen only on the first.
	/// Groups other than 0 keep showing their count when touched again. The count lines call
	/// getNumCollectedCoins after addCoin dirtied the cache, so they show the rescanned value.
	/// </summary>
	public void OnTriggerEnter(Collider coll)
	{
		// don't allow collection of coins in missions - that said coins don't display anyway so no worries
		if (MissionManager.currentMission != null)
			return;
		
		// only allow collection of coins by the motorcycle
		if (Motorcycle_Controller.getMCFromParent(coll.transform) == null)
			return;
		
		updateNames();
		
		// Needed because alreadyCollected is set to true below, before the first-collection
		// checks.
		bool wasCollected = alreadyCollected;
					
		// if already collected coins, check if anything else collectible, or do nothing
		if (alreadyCollected == true && myGroup == 0) return;
		
		if (Motorcycle_Controller.playerCar != null)
		{
			alreadyCollected = true;
			// save alreadyCollected
			PlayerPrefs.SetInt("collected_coin_release_"+myName, 1);
			PlayerPrefs.Save();
			
			if (!wasCollected)
			{
				addCoin(myGroup);
				
				Puff.makeManyPuffs(transform.position, false);
				
				Instructor.forceCheck(); // see if any missions just got unlocked
				
				if (myZombie != null)
				Puff.makeManyPuffs(myZombie.transform.position + Vector3.up * 0.5f, true);
				
				// Runs after the flag is saved, so the visual is rebuilt in collected form, and
				// myZombie then points to the new zombie.
				despawnRespawn(); // once collected, spawn a flashy/respawning coin or force-collect the zombie
			}
			// reduce display flash spam
			Instructor.flash(" ", false, false);
			Instructor.flash(" "+typeNames[myGroup]+":", false, false);
			Instructor.flash("  "+TT.blue(""+getNumCollectedCoins(myGroup)) + TT.white(" of ") +TT.blue(""+getNumCoins(myGroup, false)), false, false);
			
			if (!wasCollected && myZombie != null)
			{
				// Comes after despawnRespawn, whose collected branch called setKnockout(false) on
				// the new zombie, so this call sets the final state on first collection.
				myZombie.setKnockout(true);
			}
		}
	}
}
