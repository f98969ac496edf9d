using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps every registered CObject and resets them before a mission, a race or the garage. Parts
/// of a vehicle (m_mustDestroyOnClear) are left alone.
/// </summary>
public static class CObjectManager
{
	public static List<CObject> objects = new List<CObject>();

	public static void register(CObject inObject)
	{
		if (inObject != null && !objects.Contains(inObject))
			objects.Add(inObject);
	}

	public static void RestoreStuff()
	{
		resetAll();
	}

	public static void ResetTraffic()
	{
		resetAll();
	}

	static void resetAll()
	{
		objects.RemoveAll(o => o == null);

		// A copy, since a reset may destroy its object.
		List<CObject> current = new List<CObject>(objects);
		for (int i = 0; i < current.Count; i++)
		{
			CObject o = current[i];
			if (o == null || o.m_mustDestroyOnClear)
				continue;
			o.ResetObject();
		}
	}
}
