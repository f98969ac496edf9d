using UnityEngine;

/// <summary>
/// The police sirens: a flag and the sound that plays while it is on.
/// </summary>
public class policeSirens : MonoBehaviour
{
	public static policeSirens Instance;

	public bool moop_enabled = false;

	void Awake()
	{
		Instance = this;
	}

	public void ToggleSirens()
	{
		moop_enabled = !moop_enabled;

		AudioSource source = GetComponent<AudioSource>();
		if (source != null)
		{
			if (moop_enabled)
				source.Play();
			else
				source.Stop();
		}
	}
}
