/*
 * Both helpers quietly do nothing when their target is missing: one activates Rooter's
 * Debug_Prefab object, the other disables the current camera.
 */
using UnityEngine;

/// <summary>
/// Debug screen helpers for DebugClear.
/// </summary>
public static class DebugLogger
{
	public static void forceOpen()
	{
		if (Rooter.self != null && Rooter.self.Debug_Prefab != null)
		{
			Rooter.self.Debug_Prefab.SetActive(true);
		}
	}
	
	public static void forceHideCameras()
	{
		if (CamEffects.currentCamera != null)
		{
			CamEffects.currentCamera.enabled = false;
		}
	}
}
