using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One level button on the level select: its icon, its four stars and the lock shown while
/// level myCarID is locked.
/// </summary>
public class ClickyUnlocky : MonoBehaviour
{
	public List<GameObject> icons = new List<GameObject>();
	public int myCarID = 0;
	public GameObject[] onStars;
	public GameObject[] offStars;
	public GameObject subObject;
	
	// With inVal false the lock is left as it is.
	public void doUpdate(bool inVal)
	{
		if (inVal && subObject != null)
		{
			subObject.SetActive(!LevelManager.isLevelUnlocked(myCarID));
		}
	}
	
	public void hideStars()
	{
		for (int n = 0; n < onStars.Length; n++)
		{
			onStars[n].SetActive(false);
		}
		for (int n = 0; n < offStars.Length; n++)
		{
			offStars[n].SetActive(false);
		}
	}
}
