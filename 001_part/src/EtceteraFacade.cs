/*
 * Wraps native alert, prompt, progress, web view and review dialogs behind static methods, and
 * detects the device language once in Awake. Dialog callbacks live in static fields, so only one
 * pending dialog is tracked at a time. A Show method stores the delegates and button titles. On
 * Android, OnEnable hooks EtceteraAndroidManager events to private handlers that invoke the stored
 * delegate and then clear every stored value. The static methods therefore get callbacks only
 * while an enabled instance exists. CurrentLanguage and CurrentLanguageStr expose the detected
 * language to other components such as the string loader.
 */
using UnityEngine;

public class EtceteraFacade : MonoBehaviour
{
    #region delegateAndBlock

    public delegate void SysFacadeEmptyDelegate();
    public delegate void SysFacadeOneStringDelegate( string param );
    public delegate void SysFacadeTwoStringDelegate( string textField1, string textField2 );
    /// <summary>
    /// The languages covered by the five code constants below; any other system language falls back
    /// to English.
    /// </summary>
    public enum SysLanguage { Zh_hant, Zh_hans, English, Japan, Korea }
    #endregion

    #region Language codes
    private const string ZH_HANT = "zh-hant";
    private const string ZH_HANS = "zh-hans";
    private const string ENGLISH = "en";
    private const string JAPAN = "ja";
    private const string KOREA = "ko";
    #endregion

    SysLanguage FCurrentLanguage;
    /// <summary>
    /// Button titles from the last two-button alert, compared with the clicked title to decide
    /// which callback runs.
    /// </summary>
    private static string FPositiveStr=string.Empty;
    private static string FNegativeStr = string.Empty;
    #region propertyAndDelegate

    /// <summary>
    /// Shared by every instance and cleared by InitDeletage after each dialog result, so a stored
    /// delegate fires at most once per Show call.
    /// </summary>
    private static SysFacadeEmptyDelegate FSysPositiveFunc;
    private static SysFacadeEmptyDelegate FSysNegativeFunc;
    private static SysFacadeOneStringDelegate FOneFieldFinishedFunc;

    public SysLanguage CurrentLanguage { get { return FCurrentLanguage; } }
    /// <summary>
    /// Maps the detected language to its code, e.g. Zh_hans gives "zh-hans"; a value outside the
    /// enum falls back to "en".
    /// </summary>
    public string CurrentLanguageStr {
        get {
            switch( FCurrentLanguage) {
                case SysLanguage.Zh_hant:
                    return ZH_HANT;
                case SysLanguage.Zh_hans:
                    return ZH_HANS;
                case SysLanguage.English:
                    return ENGLISH;
                case SysLanguage.Japan:
                    return JAPAN;
                case SysLanguage.Korea:
                    return KOREA;
                default:
                    return ENGLISH;
            }
        }
    }
    #endregion
    #region EtceteraAndroidManager.ActiveEventListener
    /// <summary>
    /// Subscribes the same four handlers that OnDisable removes, so a disabled facade ignores
    /// dialog results. Because prompt cancellation goes to _SysFacadeBoxCancel, it calls the
    /// negative delegate.
    /// </summary>
    void OnEnable()
    {
        switch(Application.platform) {
            case RuntimePlatform.Android:
                EtceteraAndroidManager.alertButtonClickedEvent += _ShowMessageBoxButtonClicked;
                EtceteraAndroidManager.alertCancelledEvent += _ShowMessageBoxCancel;
                EtceteraAndroidManager.promptFinishedWithTextEvent += _OneFieldPromptBoxFinished;
                EtceteraAndroidManager.promptCancelledEvent += _SysFacadeBoxCancel;	    // this also handles the dialog with two texts
                break;
            case RuntimePlatform.IPhonePlayer:
                break;
        }

    }


    void OnDisable()
    {
        switch( Application.platform) {
            case RuntimePlatform.Android:
                EtceteraAndroidManager.alertButtonClickedEvent -= _ShowMessageBoxButtonClicked;
                EtceteraAndroidManager.alertCancelledEvent -= _ShowMessageBoxCancel;
                EtceteraAndroidManager.promptFinishedWithTextEvent -= _OneFieldPromptBoxFinished;
                EtceteraAndroidManager.promptCancelledEvent -= _SysFacadeBoxCancel;	    // this also handles the dialog with two texts
                break;
            case RuntimePlatform.IPhonePlayer:
                break;
        }

        // Remove all event handlers
    }

    /// <summary>
    /// On Android this adds the component that raises the dialog events to this GameObject. It then
    /// caches the language once, so later changes to the system language are not seen.
    /// </summary>
    void Awake()
    {
        switch( Application.platform) {
            case RuntimePlatform.Android:
                gameObject.AddComponent<EtceteraAndroidManager>();
                break;
            case RuntimePlatform.IPhonePlayer:
                break;
        }
        FCurrentLanguage = getCurrentLanguage();
        Debug.Log( FCurrentLanguage.ToString() );
    }
    #endregion

    #region _Event Listeners for EtceteraAndroidManager.ActiveEventListener
    /// <summary>
    /// 處理傳送回來的MesageBox透過Button選擇的值,並且檢查Delegate是否要執行
    /// </summary>
    /// <param name="btnTitle">Button use string</param>
    void _ShowMessageBoxButtonClicked( string btnTitle )
    {
       Debug.Log("_ShowMessageBoxButtonClicked >> " + btnTitle);
       try {
           // Titles are compared case-insensitively, e.g. a stored "OK" matches a click on "ok".
           // The positive title is checked first, so if both titles are equal the positive
           // delegate wins. A title that matches neither runs nothing.
           if( string.Compare( FPositiveStr, btnTitle,true ) == 0 ) {
               if( FSysPositiveFunc == null )
                   return;
               FSysPositiveFunc();
               return;
           }

           if( string.Compare( FNegativeStr, btnTitle,true ) == 0 ) {
               if( FSysNegativeFunc == null )
                   return;
               FSysNegativeFunc();
               return;
           }
       }finally {
           // The finally clears all callbacks and titles whether a delegate ran, none matched or a
           // delegate threw, so the next dialog starts empty.
           InitDeletage();
       }
       
    }

    /// <summary>
    /// A dismissed alert counts as the negative choice.
    /// </summary>
    void _ShowMessageBoxCancel()
    {
        Debug.Log("_ShowMessageBoxCancel");
       try {
            if( FSysNegativeFunc == null )
                return;
            FSysNegativeFunc();
       }finally {
            InitDeletage();
       }
    }

    /// <summary>
    /// Same flow as _OneFieldPromptBoxFinished: run the one-field delegate with the entered text,
    /// then clear all stored state.
    /// </summary>
    void _singleFieldPromptTextEntered( string text )
    {
        Debug.Log("_singleFieldPromptTextEntered >> " + text );
        try {
             if( FOneFieldFinishedFunc == null )
                 return;
             FOneFieldFinishedFunc( text );
        } finally {
             InitDeletage();	
        }
    }

    /// <summary>
    /// Receives the text from promptFinishedWithTextEvent and hands it to the delegate as received,
    /// including an empty string.
    /// </summary>
    void _OneFieldPromptBoxFinished( string fieldStr )
    {
        Debug.Log("_OneFieldPromptBox >> " + fieldStr );
        try {
            if( FOneFieldFinishedFunc == null)
                return;
            FOneFieldFinishedFunc( fieldStr );
        } finally{
            InitDeletage();	
        }
    }

    /// <summary>
    /// Handles prompt cancellation by calling the negative delegate, which
    /// ShowPromptBoxWithOneField stores as its cancel callback.
    /// </summary>
    void _SysFacadeBoxCancel()
    {
        Debug.Log("_SysFacadeBoxCancel");
        try {
            if( FSysNegativeFunc == null )
                return;
            FSysNegativeFunc();
        }finally {
            InitDeletage();	
        }
    }
    #endregion

    #region ShowMessageBoxPromptForMutilPlatform

    #region EnumLanguaeMethods
    /// <summary>
    /// SystemLanguage.Chinese does not tell the scripts apart and always maps to traditional
    /// Chinese here.
    /// </summary>
    private static SysLanguage _UnityLanguageToSysLanguage()
    {
        switch( Application.systemLanguage ) {
            case SystemLanguage.Chinese:
                return SysLanguage.Zh_hant;
            case SystemLanguage.English:
                return SysLanguage.English;
            case SystemLanguage.Japanese:
                return SysLanguage.Japan;
            case SystemLanguage.Korean:
                return SysLanguage.Korea;
            default:
                return SysLanguage.English;

        }
    }

    /// <summary>
    /// Lower-cases the native language string before matching, e.g. "zh-Hant" becomes "zh-hant" and
    /// maps to Zh_hant; unknown codes give English.
    /// </summary>
    private static SysLanguage _IOSLanguageToSysLanguage()
    {
        // Load iOS language
        string lang = EtceteraBinding.getCurrentLanguage().ToLower();
        switch( lang ) {
            case ZH_HANT:
                return SysLanguage.Zh_hant;
            case ZH_HANS:
                return SysLanguage.Zh_hans;
            case ENGLISH:
                return SysLanguage.English;
            case JAPAN:
                return SysLanguage.Japan;
            case KOREA:
                return SysLanguage.Korea;
            default:
                return SysLanguage.English;
        }
    }
    #endregion

    /// <summary>
    /// Android and every platform other than iPhone use Unity's system language; on iPhone lang
    /// keeps its English default.
    /// </summary>
    private static SysLanguage getCurrentLanguage()
    {
        SysLanguage lang = SysLanguage.English;
        switch( Application.platform) {
            case RuntimePlatform.Android:
                lang = _UnityLanguageToSysLanguage();
                break;
            case RuntimePlatform.IPhonePlayer:
                break;
            default:
                lang = _UnityLanguageToSysLanguage();
                break;
        }
        return lang;
    }

    /// <summary>
    /// Clears every pending callback and both button titles. It runs after each dialog result and
    /// when a two-button alert is requested on a platform that is neither Android nor iPhone.
    /// </summary>
    private static void InitDeletage()
    {
        FSysPositiveFunc = null;
        FSysNegativeFunc = null;
        FOneFieldFinishedFunc = null;
        FPositiveStr = string.Empty;
        FNegativeStr = string.Empty;

    }
    

    #region ShowMessageBoxSeries

    /// <summary>
    /// Shows an alert with a single OK button and leaves the stored callbacks and titles as they
    /// are.
    /// </summary>
    public static void ShowMessageBox( string title, string message )
    {
        switch( Application.platform) {
            case RuntimePlatform.Android:
                EtceteraAndroid.showAlert( title, message, "OK" );
                break;
            case RuntimePlatform.IPhonePlayer:
                break;
        }

    }

   
    /// <summary>
    /// On Android the alert is shown and the values are stored. On iPhone nothing is shown but the
    /// values are still stored. Any other platform clears all state and returns early.
    /// </summary>
    public static void ShowMessageBox( string title, string message, string positiveButton, string negativeButton, SysFacadeEmptyDelegate positiveFunc,SysFacadeEmptyDelegate negativeFunc)
    {
        switch( Application.platform) {
            case RuntimePlatform.Android:
                EtceteraAndroid.showAlert( title, message, positiveButton, negativeButton );
                break;
            case RuntimePlatform.IPhonePlayer:
                break;
            default:
                InitDeletage();
                return;
        }
        // The values are stored after the native call because the result arrives later through an
        // event, and they must stay set until a handler reads them.
        FSysPositiveFunc = positiveFunc;
        FSysNegativeFunc = negativeFunc;
        FPositiveStr = positiveButton;
        FNegativeStr = negativeButton;
    }


    /// <summary>
    /// 顯示單一有兩個選擇的選項對話方塊,預設為"OK","Cancel"
    /// </summary>
    /// <param name="title">對話方塊標題內容</param>
    /// <param name="message">對話方塊中顯示的內容</param>
    /// <param name="positiveFunc">當按下選項為[OK]時,呼叫的代理,不進行回呼函式傳送可以用[null]</param>
    /// <param name="negativeFunc">當按下選項為[Cancel]時,呼叫的代理,不進行回呼函式傳送可以用[null]</param>
    public static void ShowMessageBox( string title, string message, SysFacadeEmptyDelegate positiveFunc,SysFacadeEmptyDelegate negativeFunc)
    {
        // The default titles "OK" and "Cancel" are also the strings the click handler compares
        // against.
        ShowMessageBox( title, message, "OK", "Cancel", positiveFunc, negativeFunc);
    }


    #region JustOneFieldPromptBox

    public static void ShowPromptBoxWithOneField( string title, string message, string promptHint, string promptText, string positiveButton, string negativeButton, SysFacadeOneStringDelegate aFinishedFunc, SysFacadeEmptyDelegate aCancelFunc )
    {
        // Only Android shows the prompt and stores both delegates. iPhone leaves earlier values
        // untouched, and other platforms clear only these two fields. Confirming calls
        // aFinishedFunc with the text, and cancelling calls aCancelFunc.
        switch( Application.platform) {
            case RuntimePlatform.Android:
                EtceteraAndroid.showAlertPrompt( title, message, promptHint, promptText, positiveButton, negativeButton );
                FOneFieldFinishedFunc = aFinishedFunc;
                FSysNegativeFunc = aCancelFunc;
                break;
            case RuntimePlatform.IPhonePlayer:
                break;
            default:
                FOneFieldFinishedFunc = null;
                FSysNegativeFunc = null;
                break;
        }
    }

    #endregion
    #endregion
    #endregion

    #region ProcessBoxForMutilPlatform
    public static void ShowProcessBox( string title, string message )
    {
        // Shows a native progress dialog on Android only; HideProcessBox is the matching call to
        // remove it.
        switch( Application.platform) {
            case RuntimePlatform.Android:
                EtceteraAndroid.showProgressDialog( title ,message);
                break;
            case RuntimePlatform.IPhonePlayer:
                break;
            default:
                break;
        }
    }

    public static void HideProcessBox()
    {
        switch( Application.platform) {
            case RuntimePlatform.Android:
                EtceteraAndroid.hideProgressDialog();
                break;
            case RuntimePlatform.IPhonePlayer:
                break;
            default:
                break;
        }
    }
    #endregion

    #region ShowWebPage
    public static void ShowWebPage( string title, string url )
    {
        // Opens url in the Android plugin's web view under the given title; other platforms do
        // nothing.
        switch( Application.platform) {
            case RuntimePlatform.Android:
                EtceteraAndroid.showWebView( title, url );
                break;
            case RuntimePlatform.IPhonePlayer:
                break;
            default:
                break;
        }
    }
    #endregion

    #region Rating Tools
    public static void AskForReview( int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, string appPackageName )
    {
        // Forwards the launch count, the hour thresholds and the dialog texts to
        // EtceteraAndroid.askForReview.
        EtceteraAndroid.askForReview( launchesUntilPrompt, hoursUntilFirstPrompt, hoursBetweenPrompts, title, message, appPackageName );
	}
	
    public static void ResetAskForReview()
    {
        // Calls the Android plugin's review reset; other platforms do nothing.
        switch( Application.platform) {
            case RuntimePlatform.Android:
                EtceteraAndroid.resetAskForReview();
                break;
            case RuntimePlatform.IPhonePlayer:
                break;
            default:
                break;
        }

    }

    /// <param name="url">android will use Package name</param>
    public static void AskForReview(string title,string message,string url)
    {
        // Requests the review dialog at once through askForReviewNow, without launch or time
        // thresholds; only Android acts.
        switch( Application.platform) {
            case RuntimePlatform.Android:
                EtceteraAndroid.askForReviewNow(title,message,url);
                break;
            case RuntimePlatform.IPhonePlayer:
                break;
            default:
                break;
        }
    }
    #endregion
}
