/*
 * Drives two music sources from StateManager.doMusic on each fixed step: mode 1 plays clip_hi at
 * its starting volume, mode 2 plays clip_lo at its starting volume, and any other value mutes
 * both. Both sources start together when music turns on and stop together when it turns off, so
 * switching between modes 1 and 2 only changes the volumes.
 */
using UnityEngine;

public class BGMonitor : MonoBehaviour
{
	static public BGMonitor self;
	public int audioEnabled = 0; // 0 = Off, 1 = hi only, 2 = lo only
	public int lastAudioEnabled = 0; // 0 = Off, 1 = hi only, 2 = lo only

	public bool shouldtick = false;
	public bool lastShouldtick = false;

	public AudioSource clip_hi;
	public AudioSource clip_lo;

	private float initialVolume1 = -1;
	private float initialVolume2 = -1;

	private AudioListener selfListener;

	static public void removeListener()
	{
		if (self != null && GameManager.Instance != null)
		{
			self.selfListener = self.GetComponent<AudioListener>();
			if( self.selfListener != null )
			{
				self.selfListener.enabled = false;
			}
		}
	}

	void Awake ()
	{
		self = this;
		// Inspector volumes are captured here, before FixedUpdate can set them to zero; they are
		// the levels restored in modes 1 and 2.
		initialVolume1 = this.clip_hi.volume;
		initialVolume2 = this.clip_lo.volume;
		this.selfListener = this.GetComponent<AudioListener>();
	}

	void FixedUpdate()
	{
		audioEnabled = StateManager.doMusic;

		// Cancel 
		shouldtick = false;

		// shouldtick has just been cleared, so only a change in doMusic since the last step gets
		// into this block.
		if (audioEnabled != lastAudioEnabled || lastShouldtick != shouldtick)
		{
			if (audioEnabled == 1)
			{
				this.clip_hi.volume = this.initialVolume1;
				this.clip_lo.volume = 0.0f;
			}
			else if (audioEnabled == 2)
			{
				this.clip_hi.volume = 0.0f;
				this.clip_lo.volume = this.initialVolume2;
			}
			else
			{
				this.clip_hi.volume = 0.0f;
				this.clip_lo.volume = 0.0f;
			}

			if (audioEnabled > 0 && lastAudioEnabled == 0)
			{
				clip_hi.Play();
				clip_lo.Play();
			}
			else if (audioEnabled == 0 && lastAudioEnabled > 0)
			{
				clip_hi.Stop();
				clip_lo.Stop();
			}
		}

		lastAudioEnabled = audioEnabled;
		lastShouldtick = shouldtick;
	}
}
