// Stand-in for Unity's navigation: the level is one flat walkable plane, so every point is on it and every path is straight.
namespace UnityEngine
{
	public enum NavMeshPathStatus { PathComplete }

	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];
	}

	public static class NavMesh
	{
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}

		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			path.corners = new Vector3[] { sourcePosition, targetPosition };
			return true;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float radius = 0.5f;
		public bool autoRepath = true;
		public bool pathPending { get { return false; } }
		public NavMeshPathStatus pathStatus = NavMeshPathStatus.PathComplete;

		public bool Warp(Vector3 newPosition) { transform.position = newPosition; return true; }
		// No path is followed, so there is nothing to drop.
		public void ResetPath() { }
		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) { return NavMesh.CalculatePath(transform.position, targetPosition, -1, path); }
	}
}
