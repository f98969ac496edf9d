/*
 * Holds static level state: the current level index, loaded from PlayerPrefs in Awake, and the
 * nearest respawn point for restoring the player. Mission and race handlers found in the loaded
 * scenes are cached in lists indexed by their own numbers and rebuilt when one of them has been
 * destroyed. Level unlocks are stored as PlayerPrefs flags, where a flag for one level opens the
 * level after it.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour
{
	public	static LevelManager self;
	
	public static bool raceMode = true;
	
	/// <summary>
	/// Updated only when getNearestRestorePoint finds a point; otherwise it keeps its last value.
	/// </summary>
	public static Vector3 lastRestorePoint = Vector3.zero;
	
	public static int maxLevels = 16;
	public static int _currentLevel = 0;
	
	
	/// <summary>
	/// Compares squared distances, which order the same as real ones; -1 means nothing found yet,
	/// and on a tie the first point is kept.
	/// </summary>
	public static bool getNearestRestorePoint(Vector3 pos)
	{
		int 	nearestIndex 	= -1;
		float 	nearestDist 	= -1;
		
		var RespawnPoints = GameObject.FindGameObjectsWithTag("Respawn");
		
		for (int i = 0; i < RespawnPoints.Length; i++) 
		{
			var distSq = (pos - RespawnPoints[i].transform.position).sqrMagnitude;
			
			if (nearestDist == -1 || distSq < nearestDist)
			{
				nearestDist = distSq;
				nearestIndex = i;
			}
		}
		
		if(nearestIndex > -1)
		{
			// Raised 0.1 units so the restore point sits just above the marker.
			lastRestorePoint = RespawnPoints[nearestIndex].transform.position + Vector3.up*0.1f;
			return true;
		}
			
		return false;
	}
	
	public static int currentLevel
	{
		get { return _currentLevel; }
		// Logs the change but does not write PlayerPrefs, which Awake reads.
		set { _currentLevel = value; Debug.Log("Level set to " + value);}
	}
	
	private static bool hasSortedMissions = false;
	public static List<MissionHandler> sortedMissions = new List<MissionHandler>();
	/// <summary>
	/// The list is built on first use, and again when a handler in it was destroyed with its
	/// scene, and indexed by missionNumber. Its size equals the handler count, so numbers must lie
	/// in 0..count-1. For duplicates the first found is kept. If none exist yet, the next call
	/// tries again.
	/// </summary>
	public static MissionHandler handlerForLevel(int inLevel)
	{
		if(!hasSortedMissions || sortedMissions.Exists(m => m == null))
		{
			MissionHandler[] missions = FindObjectsOfType<MissionHandler>();
			if(missions.Length > 0)
			{
				sortedMissions = new List<MissionHandler>();
				
				for(int i = 0; i < missions.Length; i++)
				{
					sortedMissions.Add(null);
				}
				
				for(int i = 0; i < missions.Length; i++)
				{
					int checkNum = missions[i].missionNumber;
					if(sortedMissions[checkNum] != null)
					{
						continue;
					}
					sortedMissions[checkNum] = missions[i];
				}
				hasSortedMissions = true;
			}
		}
		
		if(inLevel >= 0 && inLevel < sortedMissions.Count)
		{
			return sortedMissions[inLevel];
		}
		
		return null;
	}
	
	private static bool hasSortedRaces = false;
	public static List<RaceHandler> sortedRaces = new List<RaceHandler>();
	/// <summary>
	/// Same scheme as handlerForLevel, keyed by raceNumber: numbers must lie in 0..count-1, the
	/// first duplicate wins, and with no races found the lookup returns null and the next call
	/// tries again.
	/// </summary>
	public static RaceHandler raceForLevel(int inLevel)
	{
		if(!hasSortedRaces || sortedRaces.Exists(r => r == null))
		{
			RaceHandler[] Races = FindObjectsOfType<RaceHandler>();
			if(Races.Length > 0)
			{
				sortedRaces = new List<RaceHandler>();
				
				for(int i = 0; i < Races.Length; i++)
				{
					sortedRaces.Add(null);
				}
				
				for(int i = 0; i < Races.Length; i++)
				{
					int checkNum = Races[i].raceNumber;
					if(sortedRaces[checkNum] != null)
					{
						continue;
					}
					sortedRaces[checkNum] = Races[i];
				}
				hasSortedRaces = true;
			}
		}
		
		if(inLevel >= 0 && inLevel < sortedRaces.Count)
		{
			return sortedRaces[inLevel];
		}
		
		return null;
	}
		
		
	
	public void Awake()
	{
		_currentLevel = PlayerPrefs.GetInt("CurrentLevel", 0);
		self = this;
	}
	
	/// <summary>
	/// Level n checks the flag of level n-1, so setLevelUnlocked(2) makes isLevelUnlocked(3) true.
	/// </summary>
	public static bool isLevelUnlocked(int inlevel)
	{
		if(inlevel == 0)
		{
			return true;
		}
		return PlayerPrefs.GetInt("LevelUnlocked_" + (inlevel-1), 0) > 0;
	}
	
	public static void setLevelUnlocked(int inLevel)
	{
		// Writes the flag without saving PlayerPrefs to disk.
		PlayerPrefs.SetInt("LevelUnlocked_" + inLevel, 1);
	}
}
