// Stand-in for Prime31's Facebook plugins (FacebookPlugin and FacebookEventManager on Android, FacebookBinding and SocialNetworkingManager on iOS): login succeeds locally, posts are printed.
using System;
using UnityEngine;

public delegate void FacebookEventHandler();
public delegate void FacebookEventResultHandler(string result);

// Android plugin object. The session is the device's, shared by every plugin object.
public class FacebookPlugin
{
	private static string s_appId;
	private static bool s_loggedIn;

	public void Init(string appId)
	{
		s_appId = appId;
		Debug.Log("Facebook: init app \"" + appId + "\"");
	}

	/// <summary>
	/// Login succeeds at once, with no Facebook screen or network, and checks only that Init was
	/// called; the real plugin shows Facebook's own login, which the player can cancel.
	/// </summary>
	public void login()
	{
		if (s_appId == null) {
			FacebookEventManager.Send(m => m.loginError("Facebook is not initialized"));
			return;
		}
		s_loggedIn = true;
		Debug.Log("Facebook: logged in");
		FacebookEventManager.Send(m => m.loginSucceeded());
	}

	public void logout()
	{
		s_loggedIn = false;
		Debug.Log("Facebook: logged out");
	}

	public bool isLoggedIn()
	{
		return s_loggedIn;
	}

	public void postMessageOnWall(string message, string picture, string link, string name, string caption, string description)
	{
		FacebookWall.Post(s_loggedIn, "wall post", message, picture, link, name, caption, description);
	}

	/// <summary>
	/// No dialog is shown: the post is printed as if sent, while the real dialog lets the player
	/// edit or cancel it.
	/// </summary>
	public void postMessageOnWallDialog(string message, string picture, string link, string name, string caption, string description)
	{
		FacebookWall.Post(s_loggedIn, "wall post dialog", message, picture, link, name, caption, description);
	}
}

// Receives the Android plugin's results and raises them as events.
public class FacebookEventManager : PluginEventManager<FacebookEventManager>
{
	public static event FacebookEventHandler onLoginSuccess;
	public static event FacebookEventResultHandler onLoginError;

	internal void loginSucceeded()
	{
		if (onLoginSuccess != null)
			onLoginSuccess();
	}

	internal void loginError(string error)
	{
		if (onLoginError != null)
			onLoginError(error);
	}
}

// iOS binding; its results arrive through SocialNetworkingManager.
public static class FacebookBinding
{
	private static string s_appId;
	private static bool s_loggedIn;

	public static void init(string appId)
	{
		s_appId = appId;
		Debug.Log("Facebook: init app \"" + appId + "\"");
	}

	public static void login()
	{
		if (s_appId == null) {
			SocialNetworkingManager.Send(m => m.loginFailed("Facebook is not initialized"));
			return;
		}
		s_loggedIn = true;
		Debug.Log("Facebook: logged in");
		SocialNetworkingManager.Send(m => m.loginSucceeded());
	}

	public static void logout()
	{
		s_loggedIn = false;
		Debug.Log("Facebook: logged out");
	}

	public static bool isLoggedIn()
	{
		return s_loggedIn;
	}

	public static void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption)
	{
		FacebookWall.Post(s_loggedIn, "wall post", message, linkToImage, link, linkName, caption, null);
	}

	public static void showPostMessageDialogWithOptions(string link, string linkName, string linkToImage, string caption)
	{
		FacebookWall.Post(s_loggedIn, "wall post dialog", null, linkToImage, link, linkName, caption, null);
	}
}

// Receives the iOS binding's results and raises them as events.
public class SocialNetworkingManager : PluginEventManager<SocialNetworkingManager>
{
	public static event Action facebookLogin;
	public static event Action<string> facebookLoginFailed;

	internal void loginSucceeded()
	{
		if (facebookLogin != null)
			facebookLogin();
	}

	internal void loginFailed(string error)
	{
		if (facebookLoginFailed != null)
			facebookLoginFailed(error);
	}
}

static class FacebookWall
{
	// Prints a post; a post without a logged-in session is refused.
	internal static void Post(bool loggedIn, string what, string message, string picture, string link, string name, string caption, string description)
	{
		if (!loggedIn) {
			Debug.Log("Facebook: " + what + " refused, not logged in");
			return;
		}
		string s = "Facebook: " + what;
		if (!string.IsNullOrEmpty(message)) s += " message=\"" + message + "\"";
		if (!string.IsNullOrEmpty(picture)) s += " picture=" + picture;
		if (!string.IsNullOrEmpty(link)) s += " link=" + link;
		if (!string.IsNullOrEmpty(name)) s += " name=\"" + name + "\"";
		if (!string.IsNullOrEmpty(caption)) s += " caption=\"" + caption + "\"";
		if (!string.IsNullOrEmpty(description)) s += " description=\"" + description + "\"";
		Debug.Log(s);
	}
}
