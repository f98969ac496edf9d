using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the traffic waypoint groups: each group is a transform whose children are its
/// waypoints, in order.
/// </summary>
public class SimpleTrafficSpawner : MonoBehaviour
{
	public static SimpleTrafficSpawner self;

	public Transform[] waypointGroups;

	void Awake()
	{
		self = this;
	}

	/// <summary>
	/// The index wraps round the group, so the waypoint after the last is the first.
	/// </summary>
	public static Vector3 posForWaypoint(int inGroup, int inIndex)
	{
		if (self == null || self.waypointGroups == null || inGroup < 0 || inGroup >= self.waypointGroups.Length)
			return Vector3.zero;

		Transform group = self.waypointGroups[inGroup];
		if (group == null || group.childCount == 0)
			return Vector3.zero;

		int count = group.childCount;
		int index = ((inIndex % count) + count) % count;
		return group.GetChild(index).position;
	}

	/// <summary>
	/// A random one of the inCount waypoints, over all groups, nearest to inPos; inPos itself when
	/// there are none.
	/// </summary>
	public static Vector3 GetRandomWaypoint(Vector3 inPos, int inCount)
	{
		List<Vector3> points = new List<Vector3>();
		if (self != null && self.waypointGroups != null)
		{
			foreach (Transform group in self.waypointGroups)
			{
				if (group == null)
					continue;
				foreach (Transform waypoint in group)
					points.Add(waypoint.position);
			}
		}

		if (points.Count == 0 || inCount <= 0)
			return inPos;

		points.Sort((a, b) => (a - inPos).sqrMagnitude.CompareTo((b - inPos).sqrMagnitude));

		int n = Mathf.Min(inCount, points.Count);
		return points[Random.Range(0, n)];
	}
}
