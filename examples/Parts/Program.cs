// Example: the 001_part facades (ads, Facebook, native dialogs, string table) and the two EZGUI
// buttons of 002_CG on objects in the engine stand-in, each public call made once on platform Android.
using UnityEngine;

static class Program
{
	static void Say(string s) { Player.Out.WriteLine("> " + s); }

	static void Answer(string button, string text = null)
	{
		Say("answer " + button + (text != null ? " \"" + text + "\"" : ""));
		string why = EtceteraAndroid.Answer(button, text);
		if (why != null) Say("! " + why);
	}

	static void Tap(GameObject go)
	{
		Say("tap " + go.name);
		string why = EZGUITap.Tap(go);
		if (why != null) Say("! " + why);
	}

	static void Main()
	{
		Player.Reset();
		Say("platform " + Application.platform);

		// Ads: Awake reads the density and inits AdMob, so Width and Height are scaled by it.
		AdFacade ad = new GameObject("Ads").AddComponent<AdFacade>();
		ad.androidBannerType = AdMobAndroidAd.phone320x50;
		ad.X = 0; ad.Y = 0;
		ad.ShowAd(true);
		Say("banner " + ad.Width + " x " + ad.Height);
		ad.ShowAd(false);

		// Facebook: set the id before Start, which makes the plugin and its event manager.
		CGFacebook fb = new GameObject("Facebook").AddComponent<CGFacebook>();
		fb.FACEBOOK_ID = "123456";
		CGFacebook.LoginSuccessEvent += () => Say("LoginSuccessEvent, isLoggedIn " + fb.isLoggedIn);
		CGFacebook.LoginFailedEvent += r => Say("LoginFailedEvent: " + r);

		// Dialogs and strings: the facade first (Awake adds EtceteraAndroidManager), then the
		// string manager, whose Start picks the table for the facade's language.
		GameObject sys = new GameObject("System");
		EtceteraFacade etc = sys.AddComponent<EtceteraFacade>();
		ResourceStringManager strings = sys.AddComponent<ResourceStringManager>();
		strings.ENGLISH = (TextAsset)Resources.Load("Strings/strings_en");

		// Buttons: a weblink button and an action button.
		UIBtnWWW www = UIBtnWWW.Create("BTN_WWW", Vector3.zero);
		www.URL = "http://example.com/more-games";
		UIActionBtn action = UIActionBtn.Create("BTN_ACTION", Vector3.zero);
		action.SetValueChangedDelegate(o => Say("BTN_ACTION value changed"));

		Player.Frame(); // Starts run

		Say("IsLogined " + fb.IsLogined());
		fb.Login();
		Say("IsLogined " + fb.IsLogined());
		fb.PostMessage("I cleared stage 3!");
		fb.PostMessage("I cleared stage 3!", "http://example.com/icon.png", "http://example.com", "Tiles", "Stage 3", "Three keys in 40 seconds");
		fb.PostMessageOnWallDialog("Come and play", "http://example.com/icon.png", "http://example.com", "Tiles", "Invite", "A puzzle of roads");
		fb.Loginout();
		Say("IsLogined " + fb.IsLogined());
		fb.PostMessage("after logout");

		Say("language " + etc.CurrentLanguage + " (" + etc.CurrentLanguageStr + ")");
		EtceteraFacade.ShowMessageBox("Notice", "Stage saved.");
		Answer("OK");
		EtceteraFacade.ShowMessageBox("Exit Game?", "Really quit?", () => Say("OK callback"), () => Say("Cancel callback"));
		Answer("Cancel");
		EtceteraFacade.ShowMessageBox("Buy", "Buy 100 coins?", "Buy", "Later", () => Say("Buy callback"), () => Say("Later callback"));
		Answer("Buy");
		Answer("Buy"); // no dialog left
		EtceteraFacade.ShowMessageBox("Exit Game?", "Really quit?", () => Say("OK callback"), () => Say("Cancel callback"));
		Say("back key " + EtceteraAndroid.BackKey());
		EtceteraFacade.ShowPromptBoxWithOneField("Name", "Your name?", "name", "Player", "OK", "Cancel",
			t => Say("prompt finished: " + t), () => Say("prompt cancelled"));
		Answer("OK", "Alice");
		EtceteraFacade.ShowProcessBox("Loading", "Please wait...");
		EtceteraFacade.HideProcessBox();
		EtceteraFacade.ShowWebPage("Help", "http://example.com/help");
		EtceteraFacade.AskForReview(1, 0, 0, "Like it?", "Please rate us.", "com.example.tiles"); // after 1 launch
		Answer("Remind me later");
		EtceteraFacade.AskForReview("Like it?", "Please rate us.", "com.example.tiles"); // now
		Answer("Rate it now");
		EtceteraFacade.AskForReview(1, 0, 0, "Like it?", "Please rate us.", "com.example.tiles"); // rated: no prompt
		Answer("No, thanks");
		Say("ResetAskForReview");
		EtceteraFacade.ResetAskForReview(); // forgets the rating and the launches
		EtceteraFacade.AskForReview(1, 0, 0, "Like it?", "Please rate us.", "com.example.tiles"); // prompts again
		Answer("No, thanks");

		Say("GetString(1001) = " + strings.GetString(1001));
		Say("GetString(99999) = " + strings.GetString(99999));

		Tap(www.gameObject);
		Player.Run(0.1f); // the link opens by Invoke
		Tap(action.gameObject);
		Say("RayActive " + UIManager.instance.RayActive);
		Player.Frame();
		Say("RayActive next frame " + UIManager.instance.RayActive);
		Say("exceptions " + Player.Exceptions.Count);
	}
}
