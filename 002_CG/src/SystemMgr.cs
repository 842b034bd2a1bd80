/*
 * Boots the app: Awake may start the logo movie on mobile, then Update waits out a short countdown
 * and runs Init once, which opens the login UI and makes sure a persistent MainObject with its
 * Main script exists. MainMgr is static, so it outlives any single SystemMgr; when a later
 * SystemMgr wakes, PlayLogo finds that object and skips the movie once Init has cleared
 * Main.IsPlayLogo.
 */
using UnityEngine;
using System.Collections;
using Com.CG.Library;

public class SystemMgr : MonoBehaviour 
{
    private static GameObject MainMgr;
    private Main MainScript;

    private float FPlayLogoTime;
    private bool IsInited;

    void Awake()
    {
        FPlayLogoTime = 0.05f; //0.05s make sure app already init complete.
        Debug.Log("FPlayLogoTime");
        

        IsInited = false;
        PlayLogo();
    }

    // Use this for initialization
    void Start() 
    {
        MainMgr = GameObject.Find("MainObject");
        if((MainMgr != null) && (MainScript == null))
        {
            MainScript = MainMgr.GetComponent<Main>();
        }
    }
	
	// Update is called once per frame
	void Update() 
    {
        // Counts the delay down by frame time; at 60 fps (about 0.0167 s per frame) the 0.05 s
        // delay runs out around the third frame, after which IsInited keeps Init from running
        // again.
        FPlayLogoTime = FPlayLogoTime - Time.deltaTime;
        if(FPlayLogoTime > 0)
        {
            return;
        }

        if(IsInited)
        {
            return;
        }

        Init();
        IsInited = true;
	}

    void Init()
    {
        LoginUIController _login = ObjectController.GetScriptFormObject<LoginUIController>("UIObject");
        _login.InitLogin();
        _login.AppearLoginUI();


        if(MainMgr == null)
        {
            Object mainMgr = Resources.Load("MainObject");
            MainMgr = Instantiate(mainMgr) as GameObject;
            if(MainMgr == null)
            {
                Debug.LogError("MainMgr is null.");
                return;
            }
            MainMgr.name = "MainObject";
            // Kept across scene loads so the static MainMgr reference stays valid for later
            // SystemMgr instances.
            DontDestroyOnLoad( MainMgr );
        }

        if(MainScript == null)
        {
            MainScript = MainMgr.GetComponent<Main>();
            if(MainScript != null)
            {
                // Clearing the flag makes later PlayLogo calls that find this object return before
                // the movie is played.
                MainScript.IsPlayLogo = false;
            }
        }
    }

    void PlayLogo()
    {
        if(MainMgr != null)
        {
            MainScript = MainMgr.GetComponent<Main>();
        }

        if((MainScript != null) && (!MainScript.IsPlayLogo))
        {
            return;    
        }

        if((Application.platform == RuntimePlatform.IPhonePlayer) || (Application.platform == RuntimePlatform.Android))
        {
            iPhoneUtils.PlayMovie("Logo.mp4", Color.black, iPhoneMovieControlMode.CancelOnTouch, iPhoneMovieScalingMode.Fill);
        }
    }

        


    IEnumerator WaitAndPlay(float waitTime) 
    {
        yield return new WaitForSeconds(waitTime);
    }
}
