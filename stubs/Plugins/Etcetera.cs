// Stand-in for Prime31's Etcetera plugins (EtceteraAndroid, EtceteraAndroidManager, EtceteraBinding): native dialogs are printed and wait for the host's answer.
using System;
using System.Globalization;
using UnityEngine;

public static class EtceteraAndroid
{
	private enum DialogKind { Alert, Prompt, Review }

	private const string RateNow = "Rate it now";
	private const string RemindLater = "Remind me later";
	private const string NoThanks = "No, thanks";

	// The dialog on screen, if any. A newer dialog covers an older one.
	private static DialogKind? s_kind;
	private static string[] s_buttons;
	private static string s_promptText;
	private static string s_reviewUrl;

	private static bool s_progressShown;

	// Review prompt bookkeeping.
	private static int s_launches;
	private static DateTime? s_firstAsked;
	private static DateTime? s_lastPrompt;
	private static bool s_reviewDone;

	public static void showAlert(string title, string message, string positiveButton)
	{
		Show(DialogKind.Alert, "Alert", title, message, positiveButton);
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		Show(DialogKind.Alert, "Alert", title, message, positiveButton, negativeButton);
	}

	public static void showAlertPrompt(string title, string message, string promptHint, string promptText, string positiveButton, string negativeButton)
	{
		Show(DialogKind.Prompt, "Prompt", title, message + " [" + promptHint + ": " + promptText + "]", positiveButton, negativeButton);
		s_promptText = promptText ?? "";
	}

	public static void showProgressDialog(string title, string message)
	{
		s_progressShown = true;
		Debug.Log("Progress: " + title + " - " + message);
	}

	public static void hideProgressDialog()
	{
		if (!s_progressShown)
			return;
		s_progressShown = false;
		Debug.Log("Progress hidden");
	}

	public static void showWebView(string title, string url)
	{
		Debug.Log("WebView: " + title + " - " + url);
	}

	// Counts a launch; shows the review prompt once enough launches and hours have passed, unless
	// the player already rated or declined.
	public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, string appPackageName)
	{
		DateTime now = DateTime.UtcNow;
		s_launches++;
		if (s_firstAsked == null)
			s_firstAsked = now;
		if (s_reviewDone || s_launches < launchesUntilPrompt)
			return;
		if ((now - s_firstAsked.Value).TotalHours < hoursUntilFirstPrompt)
			return;
		if (s_lastPrompt != null && (now - s_lastPrompt.Value).TotalHours < hoursBetweenPrompts)
			return;
		askForReviewNow(title, message, appPackageName);
	}

	public static void askForReviewNow(string title, string message, string appPackageName)
	{
		s_lastPrompt = DateTime.UtcNow;
		Show(DialogKind.Review, "Review", title, message, RateNow, RemindLater, NoThanks);
		s_reviewUrl = appPackageName != null && appPackageName.Contains("://") ? appPackageName : "market://details?id=" + appPackageName;
	}

	public static void resetAskForReview()
	{
		s_launches = 0;
		s_firstAsked = null;
		s_lastPrompt = null;
		s_reviewDone = false;
	}

	// The host's "answer BUTTON": presses a button of the dialog on screen (ignoring case). A prompt's
	// positive button sends text, or the prompt's own text when text is null. Returns null when
	// the button was pressed, else why not.
	public static string Answer(string button, string text = null)
	{
		if (s_kind == null)
			return "no dialog is waiting for an answer";
		int idx = Array.FindIndex(s_buttons, b => string.Compare(b, button, true) == 0);
		if (idx < 0)
			return "\"" + button + "\" is not one of the buttons shown: " + string.Join(", ", s_buttons);
		DialogKind kind = s_kind.Value;
		string title = s_buttons[idx];
		s_kind = null;
		Debug.Log("Dialog answered: " + title);
		switch (kind) {
			case DialogKind.Alert:
				EtceteraAndroidManager.Send(m => m.alertButtonClicked(title));
				break;
			case DialogKind.Prompt:
				if (idx == 0)
					EtceteraAndroidManager.Send(m => m.promptFinishedWithText(text ?? s_promptText));
				else
					EtceteraAndroidManager.Send(m => m.promptCancelled());
				break;
			case DialogKind.Review:
				if (title == RateNow)
					Application.OpenURL(s_reviewUrl);
				if (title != RemindLater)
					s_reviewDone = true;
				break;
		}
		return null;
	}

	// The device's back key: dismisses the dialog on screen (an alert or prompt reports it
	// cancelled). Returns false when no dialog took the key, so it goes to the game.
	public static bool BackKey()
	{
		if (s_kind == null)
			return false;
		DialogKind kind = s_kind.Value;
		s_kind = null;
		Debug.Log("Dialog dismissed");
		if (kind == DialogKind.Alert)
			EtceteraAndroidManager.Send(m => m.alertCancelled());
		else if (kind == DialogKind.Prompt)
			EtceteraAndroidManager.Send(m => m.promptCancelled());
		return true;
	}

	private static void Show(DialogKind kind, string what, string title, string message, params string[] buttons)
	{
		s_kind = kind;
		s_buttons = Array.FindAll(buttons, b => !string.IsNullOrEmpty(b));
		Debug.Log(what + ": " + title + " - " + message + " [" + string.Join("] [", s_buttons) + "]");
	}
}

// Receives the native dialog results and raises them as events.
public class EtceteraAndroidManager : PluginEventManager<EtceteraAndroidManager>
{
	public static event Action<string> alertButtonClickedEvent;
	public static event Action alertCancelledEvent;
	public static event Action<string> promptFinishedWithTextEvent;
	public static event Action promptCancelledEvent;

	internal void alertButtonClicked(string buttonTitle)
	{
		if (alertButtonClickedEvent != null)
			alertButtonClickedEvent(buttonTitle);
	}

	internal void alertCancelled()
	{
		if (alertCancelledEvent != null)
			alertCancelledEvent();
	}

	internal void promptFinishedWithText(string text)
	{
		if (promptFinishedWithTextEvent != null)
			promptFinishedWithTextEvent(text);
	}

	internal void promptCancelled()
	{
		if (promptCancelledEvent != null)
			promptCancelledEvent();
	}
}

public static class EtceteraBinding
{
	// The device's preferred language code.
	public static string getCurrentLanguage()
	{
		return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
	}
}
