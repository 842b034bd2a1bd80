// Stand-in for Prime31's AdMob plugins (AdMobAndroid, AdMobAndroidAd, AdMobBannerType): banner calls are printed, the screen density is 1.5.
using UnityEngine;

// Android banner sizes, under the plugin's two sets of names.
public enum AdMobAndroidAd
{
	phone320x50,
	tablet300x250,
	tablet468x60,
	tablet728x90,
	Banner320x50 = phone320x50
}

// iOS banner sizes, under the plugin's two sets of names.
public enum AdMobBannerType
{
	iPhone_320x50,
	iPad_728x90,
	iPad_468x60,
	iPad_320x250,
	BANNER = iPhone_320x50,
	BANNER90 = iPad_728x90
}

public static class AdMobAndroid
{
	private static string s_publisherId;
	private static bool s_hasBanner;

	public static float getScreenDensity()
	{
		return 1.5f;
	}

	public static void init(string publisherId)
	{
		s_publisherId = publisherId;
		Debug.Log("AdMob: init publisher \"" + publisherId + "\"");
	}

	// A new banner replaces the one shown.
	public static void createBanner(AdMobAndroidAd type, int xPos, int yPos)
	{
		if (s_publisherId == null)
			Debug.LogWarning("AdMob: createBanner before init");
		if (s_hasBanner)
			Debug.Log("AdMob: banner removed");
		s_hasBanner = true;
		Debug.Log("AdMob: banner " + type + " at " + xPos + "," + yPos);
	}

	public static void refreshAd()
	{
		Debug.Log(s_hasBanner ? "AdMob: ad requested" : "AdMob: refreshAd without a banner");
	}

	public static void destroyBanner()
	{
		if (!s_hasBanner)
			return;
		s_hasBanner = false;
		Debug.Log("AdMob: banner removed");
	}
}
