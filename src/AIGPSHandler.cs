using UnityEngine;

/// <summary>
/// The navigation path of an AI vehicle to its destination, kept for drawing as lines.
/// </summary>
public class AIGPSHandler : MonoBehaviour
{
	public bool DrawLines;
	public NavMeshPath path;

	public void SetDestination(Vector3 inDestination)
	{
		path = new NavMeshPath();
		NavMesh.CalculatePath(transform.position, inDestination, -1, path);
	}

	public void doSub()
	{
		DrawLines = true;
	}
}
