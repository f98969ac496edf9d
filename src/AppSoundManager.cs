/*
 * Holds global volume and mute settings for sound effects and music.
 */
using UnityEngine;

public class AppSoundManager : MonoBehaviour {
	
	public static float SfxVolume = 1f;
	public static bool MuteSfx = false;
	
	public static float _MusicVolume = 1f;
	public static bool MuteMusic = false;
		
}
