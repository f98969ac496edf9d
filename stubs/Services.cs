// Stand-ins for the analytics, ads, cross-promotion, billing and device-density plugins: state and log lines only.
using System.Collections.Generic;
using UnityEngine;

// Stand-in for the analytics plugin: each call is logged and kept in `events`.
public class GoogleAnalytics
{
	static GoogleAnalytics instance;
	public static GoogleAnalytics Instance { get { return instance ?? (instance = new GoogleAnalytics()); } }

	public List<string> events = new List<string>();

	public void LogEvent(string category, string action, string label, long value)
	{
		Record("Event: " + category + " | " + action + " | " + label + " | " + value);
	}

	public void LogScreen(string name) { Record("Screen: " + name); }

	void Record(string line)
	{
		Debug.Log("[Analytics] " + line);
		events.Add(line);
	}

	internal static void Reset() { instance = null; }
}

// Stand-in for the ads plugin: a banner state, and interstitials whose load is ready at once.
public static class AdHandler
{
	public static bool bannerShown;
	public static bool bannerTop;
	public static bool interstitialReady = true;

	public static void init(bool testMode) { Debug.Log("[Ads] init " + testMode); }

	public static void showAdvert() { bannerShown = true; }
	public static void showAdvert(bool top, bool show) { bannerTop = top; bannerShown = show; }
	public static void hideAdvert() { bannerShown = false; }

	// Asks an interstitial to load; here it is ready at once.
	public static void showInterstitial(bool loadOnly) { interstitialReady = true; }

	public static bool showInterstitialIfReady()
	{
		if (!interstitialReady) return false;
		Debug.Log("[Ads] interstitial shown");
		interstitialReady = false;
		return true;
	}

	internal static void Reset() { bannerShown = false; bannerTop = false; interstitialReady = true; }
}

// Stand-in for the in-app cross-promotion banners manager: calls are only logged.
public class IAS_Manager
{
	static IAS_Manager instance;
	public static IAS_Manager Instance { get { return instance ?? (instance = new IAS_Manager()); } }

	public void ResetBackscreenBanners() { Debug.Log("[IAS] ResetBackscreenBanners"); }
	public void ResetMainBanners(int index) { Debug.Log("[IAS] ResetMainBanners " + index); }
}

// Stand-in for a cross-promotion banner holder in a menu: calls are only logged.
public class IAS_Handler : MonoBehaviour
{
	public void unset() { Debug.Log("[IAS] unset " + name); }
}

// Stand-in for the billing manager: it answers unpaid; only ids marked by a test count as bought.
public class IAB_Manager : MonoBehaviour
{
	public static IAB_Manager Instance;
	public List<IABItem> ItemDetailsList = new List<IABItem>();

	static readonly HashSet<string> bought = new HashSet<string>();

	void Awake() { Instance = this; }

	public static bool CheckPurchase(string id) { return id != null && bought.Contains(id); }
	public static bool boughtOneThing() { return bought.Count > 0; }

	// Test-only: marks a product id as bought.
	public static void MarkBought(string id) { bought.Add(id); }

	internal static void Unmark(string id) { bought.Remove(id); }
	internal static void Reset() { bought.Clear(); }
}

// Stand-in for a store product entry of the billing manager.
[System.Serializable]
public class IABItem
{
	public string ProductID;
}

// Stand-in for the billing plugin: Consume drops a bought mark.
public class GoogleIAB
{
	static GoogleIAB instance;
	public static GoogleIAB Instance() { return instance ?? (instance = new GoogleIAB()); }

	public void Consume(string id) { IAB_Manager.Unmark(id); Debug.Log("[IAB] consumed " + id); }
}

// Stand-in for the device plugin: the screen density is Screen.dpi.
public static class JarLoader
{
	public static float GetDensity() { return Screen.dpi; }
}
