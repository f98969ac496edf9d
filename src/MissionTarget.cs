using UnityEngine;

/// <summary>
/// Marks a mission's pickup or delivery place; only its transform is read.
/// </summary>
public class MissionTarget : MonoBehaviour
{
}
