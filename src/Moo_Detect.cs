/*
 * Pop-up that times 90 frames to choose between high and low graphics quality, then lets the
 * player accept the result or switch it. popUp resets the counters and applies any saved setting;
 * safeUpdate sums frame times and, on the 90th frame, shows the high or low result and applies it
 * through setQuality. The static setQuality sets the camera's far clip plane, the texture limit
 * and qualityHi, then saves the choice to PlayerPrefs, while cacheQuality and restoreQualityCache
 * keep one earlier setting to return to.
 */
using UnityEngine;

public class Moo_Detect : MooMenu
{
	/// <summary>
	/// True from popUp until popDown or didPopDown.
	/// </summary>
	public static bool isActive = false;	
	
	public UISlider mySlider;
	
	public GameObject detectingObject;
	public GameObject detectedObject;
	public GameObject detectedHi;
	public GameObject detectedLow;
	
	public bool doneMeasure;
	public int framesCounted;
	public float allDeltas;
	
	public static bool qualityHi = false;
	
	public UIWidget backgroundScrollyBit;
	public float bgAlpha = 2f;
	public float bgAlphaSpeed = 0.2f;

	public static void show()
	{
		MooManager.show("moo_detect");
	}
	
	public override void safeStart()
	{

	}
	
	public override void safeUpdate()
	{
		// The slider fills over the 90 measured frames.
		mySlider.value = framesCounted / 90f;
		
		if (doneMeasure == false)
		{
			framesCounted += 1;
			allDeltas += Time.deltaTime;
			
			// While measuring, the far clip plane is held at the high-quality value of 600.
			CamEffects.currentCamera.farClipPlane = 600f;
				
			if (framesCounted == 90)
			{

				// A total under 2 seconds for 90 frames is an average under about 22 ms, roughly
				// above 45 frames per second. Exactly 2 seconds or more picks low.
				if (allDeltas < 2f)
				{
					detectedHi.SetActive(true);
					detectedLow.SetActive(false);
					detectingObject.SetActive(false);
					detectedObject.SetActive(true);
					doneMeasure = true;
					
					setQuality(true);
					
				} else {
					
					
					detectedHi.SetActive(false);
					detectedLow.SetActive(true);
					detectingObject.SetActive(false);
					detectedObject.SetActive(true);
					doneMeasure = true;
					
					setQuality(false);

				}
			
			}
		} else {
            // After measuring, bgAlpha eases toward 0.1 by deltaTime × bgAlphaSpeed of the gap
            // each frame; with the defaults at 60 fps it starts at 2 and drops about 0.0063 on the
            // first frame.
            bgAlpha += (0.1f - bgAlpha) * Time.deltaTime * bgAlphaSpeed;
			backgroundScrollyBit.alpha = bgAlpha;
		}
	}
	
	public override void buttonPressed(string inString)
	{
		if (inString == "btn_no")
		{
			Debug.Log("btn_no");
			// btn_no switches to the opposite of whatever quality is currently applied.
			setQuality(!qualityHi);
			popDown();
			
			Screen_Manager.Instance.ShowHud(true);
		}
		
		if (inString == "btn_yes")
		{
			Debug.Log("btn_yes");
			popDown();
            Screen_Manager.Instance.ShowHud(true);
		}
		
	}

    /// <summary>
    /// -1 means nothing is cached, 1 means high and 0 means low.
    /// </summary>
    private static int pendingQualitycache = -1;

	
	public static bool CheckAndApplyQuality()
	{
		// Saved values are 4 for high and 0 for low. A missing key reads as -1 and applies low,
		// and the return value tells whether any setting had been saved.
		int savedQ = PlayerPrefs.GetInt("quality", -1);
		Moo_Detect.setQuality(savedQ > 0);
        return savedQ > -1;
	}

    public static void cacheQuality()
    {
        // Only the first call since the cache was cleared stores a value; later calls keep it.
        if (pendingQualitycache == -1)
        {

            if (Moo_Detect.qualityHi)
                pendingQualitycache = 1;
            else
                pendingQualitycache = 0;
        }
    }

    public static void restoreQualityCache()
    {
        if (pendingQualitycache != -1)
        {
            // Reapplies the cached quality, which also clears the cache.
            if (pendingQualitycache == 1)
                setQuality(true);
            else
                setQuality(false);
        }
    }

	public static void setQuality(bool hi = true, bool preserveReturnCache = false)
	{
        // A normal quality change discards the cache, so a later restoreQualityCache does nothing;
        // pass true to keep it.
        if (!preserveReturnCache)
        {
            pendingQualitycache = -1;
        }

		if (hi)
		{
			CamEffects.currentCamera.farClipPlane = 600f;
			QualitySettings.masterTextureLimit = 0;	
			Moo_Detect.qualityHi = true;
			PlayerPrefs.SetInt("quality", 4);
			PlayerPrefs.Save();
		} else {
			CamEffects.currentCamera.farClipPlane = 324f;
			QualitySettings.masterTextureLimit = 1;	
			Moo_Detect.qualityHi = false;
			PlayerPrefs.SetInt("quality", 0);
			PlayerPrefs.Save();
		}
		
	}
	
	public override void popUp()
	{
        CheckAndApplyQuality();

		detectedHi.SetActive(false);
		detectedLow.SetActive(false);
		detectingObject.SetActive(true);
		detectedObject.SetActive(false);
		isActive = true;
		doneMeasure = false;
		framesCounted = 0;
		allDeltas = 0;
		
		base.popUp();
		
		// Base popUp set scale 0 for the grow animation; this puts the menu straight at full size
		// instead.
		transform.localScale = Vector3.one;
	}

	public override void didPopUp()
	{
		isActive = true;
		base.didPopUp();
	}
	
	public override void popDown(bool forced = false)
	{
		isActive = false;
		base.popDown(forced);
	}
	
	public override void didPopDown(bool forced)
	{
		isActive = false;
		base.didPopDown(forced);
	}
}
