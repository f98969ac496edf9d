using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands out copies of its prefabs by name. A copy given back with unMake is deactivated and kept
/// for the next make of that name, so objects are reused instead of made again.
/// </summary>
public class PoolManager : MonoBehaviour
{
	public static PoolManager self;
	
	public List<GameObject> prefabs = new List<GameObject>();
	
	// The prefab name each copy was made from; copies may be renamed by their users.
	private Dictionary<GameObject, string> madeFrom = new Dictionary<GameObject, string>();
	private Dictionary<string, List<GameObject>> pooled = new Dictionary<string, List<GameObject>>();
	
	void Awake()
	{
		self = this;
	}
	
	public static GameObject make(string inName)
	{
		if (self == null)
		{
			Debug.LogError("PoolManager not loaded, can't make " + inName);
			return null;
		}
		return self.makeObject(inName);
	}
	
	public static void unMake(GameObject inObject)
	{
		if (inObject == null) return;
		
		if (self == null)
		{
			inObject.SetActive(false);
			return;
		}
		self.unMakeObject(inObject);
	}
	
	GameObject makeObject(string inName)
	{
		List<GameObject> free;
		if (pooled.TryGetValue(inName, out free))
		{
			while (free.Count > 0)
			{
				GameObject reused = free[free.Count - 1];
				free.RemoveAt(free.Count - 1);
				// Copies destroyed meanwhile (for example with their parent on a level load) are
				// dropped.
				if (reused != null)
				{
					reused.SetActive(true);
					return reused;
				}
			}
		}
		
		GameObject prefab = null;
		for (int n = 0; n < prefabs.Count; n++)
		{
			if (prefabs[n] != null && prefabs[n].name == inName)
			{
				prefab = prefabs[n];
				break;
			}
		}
		if (prefab == null)
		{
			Debug.LogError("PoolManager has no prefab named " + inName);
			return null;
		}
		
		GameObject copy = (GameObject)Instantiate(prefab);
		copy.name = inName;
		// Same as GameManager.spawnAndEnableCar: a template's hider must not hide the copy.
		ObjectHide hideScript = copy.GetComponent<ObjectHide>();
		if (hideScript != null) DestroyImmediate(hideScript);
		copy.SetActive(true);
		madeFrom[copy] = inName;
		return copy;
	}
	
	void unMakeObject(GameObject inObject)
	{
		inObject.SetActive(false);
		
		string key;
		if (!madeFrom.TryGetValue(inObject, out key))
		{
			key = inObject.name;
			madeFrom[inObject] = key;
		}
		
		List<GameObject> free;
		if (!pooled.TryGetValue(key, out free))
		{
			free = new List<GameObject>();
			pooled[key] = free;
		}
		if (!free.Contains(inObject))
		{
			free.Add(inObject);
		}
	}
}
