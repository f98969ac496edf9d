// Stand-in for Unity's rendering, audio, screen and settings types: plain state holders, nothing drawn or heard.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float farClipPlane = 1000f;
		public float orthographicSize = 5f;

		// The first enabled Camera on an active GameObject tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c != null && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material sharedMaterial;
	}

	public class Mesh : Object { }
	public class Material : Object { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Light : Behaviour { }

	public class LensFlare : Behaviour { public float brightness = 1f; }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		// Nothing is heard.
		public void Play() { }
		public void Stop() { }
	}

	public class AudioListener : Behaviour { }

	public static class QualitySettings
	{
		public static int masterTextureLimit;
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed fields that any code can set, unlike Unity, where Screen.width, height
		/// and dpi are read-only and report the real display.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
		public static float dpi = 160f;
		public static int sleepTimeout = SleepTimeout.SystemSetting;

		internal static void Reset()
		{
			width = 1280; height = 720; dpi = 160f; sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	// The keys the scripts read: Escape (back screen) and U (a debug key).
	public enum KeyCode { Escape, U }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum PrimitiveType { Cube }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The required type is ignored, so adding a script adds nothing else, unlike Unity, which
		/// adds the required component alongside it.
		/// </summary>
		public RequireComponent(Type type) { }
	}
}
