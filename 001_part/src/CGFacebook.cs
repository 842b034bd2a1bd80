/*
 * Puts one Facebook login and posting interface over two native plugins, choosing the iPhone or
 * Android binding by the platform recorded in Awake. Awake keeps the first instance as a singleton
 * that survives scene loads. Start initialises the plugin with FACEBOOK_ID, creates the platform's
 * event manager object and routes its login callbacks to onLoginSuccess and onLoginFailed. Those
 * handlers update isLoggedIn and re-raise the static LoginSuccessEvent and LoginFailedEvent for
 * the rest of the game. On Android, Login, posting and status calls must come after Start, since
 * they use the plugin object created there.
 */
using UnityEngine;

public class CGFacebook : MonoBehaviour
{
	public delegate void FacebookEventHandler();
	public static event FacebookEventHandler LoginSuccessEvent;
	
	public delegate void FacebookEventResultHandler(string result);
	public static event FacebookEventResultHandler LoginFailedEvent;
	
	/// <summary>
	/// Holds the first instance created; any later copy destroys its own GameObject in Awake.
	/// </summary>
	private static CGFacebook Instance;
	
	public string FACEBOOK_ID=string.Empty;
	private static  RuntimePlatform Platform;
	
	private FacebookPlugin facebookPlugin;
	
	public bool isLoggedIn;
	
	#region FUNCTION_AREA
	private void Awake()
	{
		// Platform is static and is written by every instance's Awake, before the duplicate check.
		Platform = Application.platform;
		if( Instance == null ) {
			Instance = this;
			DontDestroyOnLoad(this);
		}else {
			Destroy(this.gameObject);
		}
	}
	
	private void Start()
	{
		switch(Platform) {
		case RuntimePlatform.IPhonePlayer:
			FacebookBinding.init(FACEBOOK_ID);
			GameObject snm = Instantiate(new GameObject()) as GameObject;
			snm.name = "SocialNetworkingManager";
			snm.AddComponent<SocialNetworkingManager>();
			
			SocialNetworkingManager.facebookLogin += onLoginSuccess;
			SocialNetworkingManager.facebookLoginFailed += onLoginFailed;
			break;
		case RuntimePlatform.Android:
			GameObject go = Instantiate(new GameObject()) as GameObject;
			go.name = "FacebookEventManager";
			go.AddComponent<FacebookEventManager>();
			facebookPlugin = new FacebookPlugin();
			facebookPlugin.Init(FACEBOOK_ID);
			// Only the Android path seeds isLoggedIn from the plugin at start; on iPhone it stays
			// false until a login callback arrives.
			isLoggedIn = facebookPlugin.isLoggedIn();
		
			FacebookEventManager.onLoginSuccess += onLoginSuccess;
			FacebookEventManager.onLoginError += onLoginFailed;
			break;
		}
	}
	
	public void Login()
	{
		switch(Platform) {
		case RuntimePlatform.IPhonePlayer:
			FacebookBinding.login();
			break;
		case RuntimePlatform.Android:
			facebookPlugin.login();
			break;
		}
	}
	
	public void Loginout()
	{
		switch(Platform) {
		case RuntimePlatform.IPhonePlayer:
			FacebookBinding.logout();
			break;
		case RuntimePlatform.Android:
			facebookPlugin.logout();
			break;
		}
	}
	
	/// <summary>
	/// Asks the native plugin directly instead of reading isLoggedIn; any platform other than
	/// iPhone or Android returns false.
	/// </summary>
	public bool IsLogined()
	{
		switch(Platform) {
		case RuntimePlatform.IPhonePlayer:
			return FacebookBinding.isLoggedIn();
		case RuntimePlatform.Android:
			return facebookPlugin.isLoggedIn();
		}
		return false;
	}
	
	public void PostMessage(string message,string picture,string link,string name,string caption,string description)
	{
		switch(Platform) {
		case RuntimePlatform.IPhonePlayer:
			// On iPhone the description argument is not passed, and the argument order differs
			// from the Android call.
			FacebookBinding.postMessageWithLinkAndLinkToImage(message,link,name,picture,caption);
			break;
		case RuntimePlatform.Android:
			facebookPlugin.postMessageOnWall(message,picture,link,name,caption,description);
			break;
		}
	}
	
	public void PostMessage(string message)
	{
		// Posts text only, passing empty strings for every optional field.
		PostMessage(message,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty);
	}
	
	public void PostMessageOnWallDialog(string message,string picture,string link,string name,string caption,string description)
	{
		switch(Platform) {
		case RuntimePlatform.IPhonePlayer:
			// The iPhone dialog takes only link, name, picture and caption; message and
			// description are not passed.
			FacebookBinding.showPostMessageDialogWithOptions(link,name,picture,caption);
			break;
		case RuntimePlatform.Android:
			facebookPlugin.postMessageOnWallDialog(message,picture,link,name,caption,description);
			break;
		}
	}
	
	/// <summary>
	/// Sets isLoggedIn before raising the static event, so subscribers that read it see true.
	/// </summary>
	public void onLoginSuccess()
	{
		isLoggedIn = true;
		if(LoginSuccessEvent!=null) {
			LoginSuccessEvent();
		}
	}
	
	public void onLoginFailed(string result)
	{
		isLoggedIn=false;
		if(LoginFailedEvent!=null) {
			LoginFailedEvent(result);
		}
	}
	#endregion
}
