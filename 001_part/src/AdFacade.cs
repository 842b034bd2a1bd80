/*
 * Wraps the AdMob banner for a Unity scene. Awake reads the Android screen density and initialises
 * the plugin with ID. ShowAd creates or removes the banner, and OnDestroy removes it. Width and
 * Height report the banner size from the configured type so layout code can reserve space for it.
 * Only the Android branches make native calls, and on other platforms the methods do nothing.
 */
using UnityEngine;

public class AdFacade : MonoBehaviour {
	public string ID = string.Empty;
	
	#region iOS parameter 
	public AdMobBannerType iOSBannerType;
	public DeviceOrientation iOSOrientation;
	#endregion
	
	#region Andoid parameter
	public AdMobAndroidAd androidBannerType;
	public float androidDensity; 
	public int X;
	public int Y;
	#endregion 
	
	void Awake()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ) {
		}else if(Application.platform == RuntimePlatform.Android) {
			// The density is read once here and scales every Android size in Width and Height; on
			// other platforms it keeps its serialized value.
			androidDensity = AdMobAndroid.getScreenDensity();
			AdMobAndroid.init(ID);
		}
		// Keeps the ad object alive across scene loads, so the banner and the plugin state outlive
		// the scene that created them.
		DontDestroyOnLoad(this);
	}
	
	void Start () {
		
	}
	
	void OnDestroy()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ) {
		}else if(Application.platform == RuntimePlatform.Android) {
			AdMobAndroid.destroyBanner();
		}
	}
	
	public void ShowAd( bool value )
	{
		if( value ) {
			if( Application.platform == RuntimePlatform.IPhonePlayer ) {
			}else if(Application.platform == RuntimePlatform.Android) {
				// X and Y are passed unchanged as the banner position, and refreshAd is called
				// right after createBanner on each show.
				AdMobAndroid.createBanner(androidBannerType, X, Y);
				AdMobAndroid.refreshAd();
			}
		}else {
			if( Application.platform == RuntimePlatform.IPhonePlayer ) {
			}else if(Application.platform == RuntimePlatform.Android) {
				AdMobAndroid.destroyBanner();
			}
		}
	}
	
	/// <summary>
	/// iPhone gives fixed point widths. Android gives the nominal width times androidDensity, e.g.
	/// tablet468x60 at density 1.5 gives 702. Any other platform or unmatched type gives 0.
	/// </summary>
	public float Width {
		get{
			float l = 0f;
			if( Application.platform == RuntimePlatform.IPhonePlayer ) {
				switch(iOSBannerType) {
				case AdMobBannerType.iPhone_320x50:
					l = 320f;
					break;
				case AdMobBannerType.iPad_728x90:
					l = 728f;
					break;
				case AdMobBannerType.iPad_468x60:
					l = 468f;
					break;
				case AdMobBannerType.iPad_320x250:
					l = 320f;
					break;
				}
			}else if(Application.platform == RuntimePlatform.Android) {
				switch(androidBannerType) {
					case AdMobAndroidAd.phone320x50:
						l = androidDensity * 320;
						break;
					case AdMobAndroidAd.tablet300x250:
						l = androidDensity * 300;
						break;
					case AdMobAndroidAd.tablet468x60:
						l = androidDensity * 468;
						break;
					case AdMobAndroidAd.tablet728x90:
						l = androidDensity * 728;
						break;
				}
			}
			return l;
		}
	}
	
	/// <summary>
	/// Follows the same rules as Width for the height, e.g. phone320x50 at density 2 gives 100, and
	/// iPad_320x250 on iPhone gives 250.
	/// </summary>
	public float Height {
		get{
			float l = 0f;
			if( Application.platform == RuntimePlatform.IPhonePlayer ) {
				switch(iOSBannerType) {
				case AdMobBannerType.iPhone_320x50:
					l = 50;
					break;
				case AdMobBannerType.iPad_728x90:
					l = 90;
					break;
				case AdMobBannerType.iPad_468x60:
					l = 60;
					break;
				case AdMobBannerType.iPad_320x250:
					l = 250;
					break;
				}
			}else if(Application.platform == RuntimePlatform.Android) {
				switch(androidBannerType) {
				case AdMobAndroidAd.phone320x50:
					l = androidDensity * 50;
					break;
				case AdMobAndroidAd.tablet300x250:
					l = androidDensity * 250;
					break;
				case AdMobAndroidAd.tablet468x60:
					l = androidDensity * 60;
					break;
				case AdMobAndroidAd.tablet728x90:
					l = androidDensity * 90;
					break;
				}
			}
			return l;
		}	
	}
}
