/*
 * Persistent game controller that other code reaches through the static Main.MainMgr. Awake
 * registers it, keeps its object across scene loads, gathers the data, audio, loading, social,
 * store and string components from that object, and starts the menu music with the saved mute
 * setting applied. Scene changes run through coroutines that load "Stage" or a game scene
 * asynchronously and then pick background music from the scene name and the stage's class.
 * OnLevelWasLoaded shows or hides ads and moves the loading UI according to the scene just loaded.
 * Store events are subscribed in OnEnable and removed in OnDisable; a successful purchase adds
 * bonus, raises BuyCoinsSucceededEvent and saves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Com.CG.PirateQuest;

/// <summary>
/// Main
/// </summary>
public class Main : MonoBehaviour
{
    public int[] TheRewardCoin;

    public int[] TheRewardProb;

    public bool ListPlayerAch;


    /// <summary>
    /// Found among child objects in Awake; when it is missing, an error is logged, and callers such
    /// as the dashboard button check it before use.
    /// </summary>
    public SocialManager SocilMgr;

    public CGFacebook CGFacebookMgr;

    public AdFacade AdFacadeMgr;

    public StoreFacade StroeMgr;

    public EtceteraFacade EtceteraMgr;

    public ResourceStringManager ResStringMgr;


    /// <summary>
    /// Raised in OnStoreBuySuccess after the bought bonus has been added and before the save is
    /// written.
    /// </summary>
    public delegate void BuyCoinsSuccessDelegate();
    public event BuyCoinsSuccessDelegate BuyCoinsSucceededEvent;


    /// <summary>
    /// Stops a second exit dialog from opening while one is showing; QuitGame and CancelQuitGame
    /// clear it.
    /// </summary>
    private bool FIsWaitQuitGame = false;


    public bool IsPlayLogo = true;


    /// <summary>
    /// Set when a stage is chosen and a game scene starts loading; InGameOnLevelWasLoaded clears it
    /// once the scene is in.
    /// </summary>
    public bool WaitingGameStart = false;


    public float PixelHeight
    {
        get { return Camera.main.pixelHeight; }
    }

    public float PixelWidth
    {
        get { return Camera.main.pixelWidth; }
    }

    /// <summary>
    /// Set by ToGameScene when a game-scene load begins; Start resets it to 0.
    /// </summary>
    public int CurrentStageID
    {
        get { return FCurrentStageID; }
        set { FCurrentStageID = value; }
    }

    /// <summary>
    /// Null until a game scene has loaded; InGameOnLevelWasLoaded takes it from the object tagged
    /// "Tag_GameMgr".
    /// </summary>
    public TGameMgr GameMgr
    {
        get { return FGameMgr; }
    }

    public TDataMgr DataMgr
    {
        get { return FDataMgr; }
    }

    public AudioManager AudioMgr
    {
        get { return FAudioMgr; }
    }

    public LoadingUIMgr LoadingMgr
    {
        get { return FLoadingMgr; }
    }

    public Material[] TileMaterials;

    private int FCurrentStageID;
    private TGameMgr FGameMgr;
    private TDataMgr FDataMgr;
    private AudioManager FAudioMgr;
    private LoadingUIMgr FLoadingMgr;


    /// <summary>
    /// Handles of the latest async operations: ResAsync for asset unloading, LoadAsync for game
    /// scenes and MainAsync for the stage scene.
    /// </summary>
    public AsyncOperation ResAsync;
    public AsyncOperation LoadAsync;
    public AsyncOperation MainAsync;


    public int LastSelectClass;

    /// <summary>
    /// True when the stage scene was entered through the DoChangeToStageScnen overload that carries
    /// a StageInfo, which is then stored in TempStageInfo.
    /// </summary>
    public bool UsedTempStageInfo;
    public StageInfo TempStageInfo;

    public GameObject Self;

    /// <summary>
    /// Awake and OnEnable both assign it, so the last Main to be enabled becomes the shared
    /// instance.
    /// </summary>
    public static Main MainMgr;

    // **************************************
    // Implements of MonoBehaviour
    // **************************************

    /// <summary>
    /// This function is called when the script instance is being loaded.
    /// </summary>
    private void Awake()
    {
        // Keeps the device screen from dimming or sleeping while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Main.MainMgr = this;
        Self = gameObject;

        // The object and every component on it survive Application.LoadLevel, which is why the
        // managers gathered here stay valid across scenes.
        DontDestroyOnLoad(Self);

        // Saved data must be loaded here, before MusicSwitch reads PlayerUseSound a few lines
        // below.
        FDataMgr = gameObject.GetComponent<TDataMgr>();
        FDataMgr.LoadAllData();

        FAudioMgr = gameObject.GetComponent<AudioManager>();

        FLoadingMgr = gameObject.GetComponent<LoadingUIMgr>();


        // The menu track is set and played first, and then muted or unmuted according to the saved
        // flag.
        InitLoginSceneAudio();
        MusicSwitch(FDataMgr.PlayerUseSound);


        LastSelectClass = 0;


        // Unity calls OnEnable right after Awake; the store component found below is therefore
        // already set when RegisterStore runs.
        SocilMgr = gameObject.GetComponentInChildren<SocialManager>();
        if (!SocilMgr)
        {
            Debug.LogError("SocilMgr NULL");
        }

        CGFacebookMgr = gameObject.GetComponentInChildren<CGFacebook>();

        AdFacadeMgr = null;
        StroeMgr = gameObject.GetComponentInChildren<StoreFacade>();
        EtceteraMgr = gameObject.GetComponentInChildren<EtceteraFacade>();

        ResStringMgr = gameObject.GetComponentInChildren<ResourceStringManager>();
    }

    /// <summary>
    /// This function is called just once by Unity before the first frame update.
    /// </summary>
    private void Start()
    {
        InitAd();
        AppearAd();


        FCurrentStageID = 0;


        // Asset unloading runs as a coroutine so Start does not block while it finishes.
        StartCoroutine(UnloadUnusedAssets());
    }

    /// <summary>
    /// This function is called when the behaviour becomes enabled or active.
    /// </summary>
    private void OnEnable()
    {
        Main.MainMgr = this;
        Self = gameObject;

        // Pairing this with UnregisterStore in OnDisable stops repeated enables from stacking
        // extra purchase handlers.
        RegisterStore();

        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// This function is called when the behaviour becomes disabled or inactive.
    /// </summary>
    private void OnDisable()
    {
        UnregisterStore();
    }

    private void OnLevelWasLoaded()
    {
        // Acts on the name of the newly loaded scene: the menu shows the ad, the stage scene hides
        // it, and the three game scenes hide it, move the loading UI to its game-scene position
        // and fetch the game manager. Any other scene name does nothing.
        switch (Application.loadedLevelName)
        {
            case "MainMenu":
                AppearAd();

                if (FLoadingMgr)
                {
                    FLoadingMgr.GoToOriginPosition();
                }
                break;
            case "Stage":
                DisappearAd();

                if (FLoadingMgr)
                {
                    FLoadingMgr.GoToOriginPosition();
                }
                break;
            case "WaterWorld":
            case "Cliff":
            case "Cave":
                DisappearAd();

                if (FLoadingMgr)
                {
                    FLoadingMgr.GoToGameScenePosition();
                }

                InGameOnLevelWasLoaded();
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    private void Update()
    {
        switch (Application.loadedLevelName)
        {
            case "MainMenu":
                // Only checked in the menu scene; in Unity the Android back button arrives as
                // KeyCode.Escape.
                if (!FIsWaitQuitGame && Input.GetKeyDown(KeyCode.Escape))
                {
                    FIsWaitQuitGame = true;
                    EtceteraFacade.ShowMessageBox("Pirate Quest", "Exit Game?",
                                                    new EtceteraFacade.SysFacadeEmptyDelegate(QuitGame),
                                                    new EtceteraFacade.SysFacadeEmptyDelegate(CancelQuitGame));
                }
                break;
        }
    }

    private void InGameOnLevelWasLoaded()
    {
        // Each game scene needs an object with this tag carrying a TGameMgr.
        GameObject aObj = GameObject.FindGameObjectWithTag("Tag_GameMgr");

        FGameMgr = aObj.GetComponent<TGameMgr>();


        WaitingGameStart = false;
    }


    /// <summary>
    /// Draws 100x100 buttons at fixed pixel positions that edit the save: clearing it, unlocking
    /// all stages and items, adding 100 bonus, and raising one achievement counter and then
    /// re-checking achievements.
    /// </summary>
    private void InMenuGUI()
    {
        if (GUI.Button(new Rect(0, 50, 100, 100), "ClearPlayerSave"))
        {
            Main.MainMgr.DataMgr.ClearPlayerSave();
        }

        if (GUI.Button(new Rect(0, 150, 100, 100), "Unlock All Stage"))
        {
            Main.MainMgr.DataMgr.UnlockAllPlayerStage();
        }

        if (GUI.Button(new Rect(0, 250, 100, 100), "Unlock All Item"))
        {
            Main.MainMgr.DataMgr.UnlockAllPlayerItem();
        }

        if (GUI.Button(new Rect(100, 250, 100, 100), "+100Bounes\nNow: " + DataMgr.PlayerBonus.ToString()))
        {
            DataMgr.AddPlayerBonus(100);
        }


        if (GUI.Button(new Rect(100, 50, 100, 100), "ChkAchi"))
        {
            Main.MainMgr.DataMgr.CheckAchievementProcess();
        }

        if (GUI.Button(new Rect(100, 150, 100, 100), "GetAchi"))
        {
            string aMsg = Main.MainMgr.DataMgr.GetAchievementList();

            EtceteraFacade.ShowMessageBox("Achi", aMsg);
        }

        if (GUI.Button(new Rect(200, 100, 100, 100), "Ghost: " + DataMgr.PlayerAch(EAchievementKind.Ach_KillGhost)))
        {
            DataMgr.AddPlayerAch(EAchievementKind.Ach_KillGhost);
            DataMgr.CheckAchievementProcess();
        }

        if (GUI.Button(new Rect(200, 200, 100, 100), "Ptr: " + DataMgr.PlayerAch(EAchievementKind.Ach_KillPterodactyl)))
        {
            DataMgr.AddPlayerAch(EAchievementKind.Ach_KillPterodactyl);
            DataMgr.CheckAchievementProcess();
        }

        if (GUI.Button(new Rect(200, 300, 100, 100), "Zombie: " + DataMgr.PlayerAch(EAchievementKind.Ach_KillZombie)))
        {
            DataMgr.AddPlayerAch(EAchievementKind.Ach_KillZombie);
            DataMgr.CheckAchievementProcess();
        }

        if (GUI.Button(new Rect(300, 100, 100, 100), "Rock: " + DataMgr.PlayerAch(EAchievementKind.Ach_BurstRock)))
        {
            DataMgr.AddPlayerAch(EAchievementKind.Ach_BurstRock);
            DataMgr.CheckAchievementProcess();
        }

        if (GUI.Button(new Rect(300, 200, 100, 100), "Tp: " + DataMgr.PlayerAch(EAchievementKind.Ach_UseTeleport)))
        {
            DataMgr.AddPlayerAch(EAchievementKind.Ach_UseTeleport);
            DataMgr.CheckAchievementProcess();
        }
    }


    // **************************************
    // Implements of Main
    // **************************************

    private void InitAd()
    {
        if (!AdFacadeMgr)
        {
            return;
        }

        // Picks an Android banner type and an iOS banner type by platform; only an iPhone-platform
        // screen whose width equals GConst.ScreenSize_IPad gets the larger iOS type.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AdFacadeMgr.androidBannerType = AdMobAndroidAd.Banner320x50;
                AdFacadeMgr.iOSBannerType = AdMobBannerType.BANNER;
                break;
            case RuntimePlatform.IPhonePlayer:
                if (Screen.width == GConst.ScreenSize_IPad)
                {
                    AdFacadeMgr.androidBannerType = AdMobAndroidAd.Banner320x50;
                    AdFacadeMgr.iOSBannerType = AdMobBannerType.BANNER90;
                }
                else
                {
                    AdFacadeMgr.androidBannerType = AdMobAndroidAd.Banner320x50;
                    AdFacadeMgr.iOSBannerType = AdMobBannerType.BANNER;
                }
                break;
            default:
                AdFacadeMgr.androidBannerType = AdMobAndroidAd.Banner320x50;
                AdFacadeMgr.iOSBannerType = AdMobBannerType.BANNER;
                break;
        }


        // Puts the banner in the top-right corner; for example, a 1024-pixel-wide screen and a
        // 320-wide banner give X = 704.
        AdFacadeMgr.X = (int)(Screen.width - AdFacadeMgr.Width);
        AdFacadeMgr.Y = 0;
    }

    public void AppearAd()
    {
        if (!AdFacadeMgr)
        {
            return;
        }

        AdFacadeMgr.ShowAd(true);
    }

    public void DisappearAd()
    {
        if (!AdFacadeMgr)
        {
            return;
        }

        AdFacadeMgr.ShowAd(false);
    }

    public void RegisterStore()
    {
        if (!StroeMgr)
        {
            return;
        }


        Debug.Log("Add Event To Store");

        StroeMgr.PurchaseSucceededEvent += new StoreFacade.PurchaseSucceededDelegate(OnStoreBuySuccess);
        StroeMgr.PurchaseCanceledEvent += new StoreFacade.PurchaseCanceledDelegate(OnStoreBuyCancel);
        StroeMgr.PurchaseFailedEvent += new StoreFacade.PurchaseFailedDelegate(OnStoreBuyFailed);
    }

    public void UnregisterStore()
    {
        if (!StroeMgr)
        {
            return;
        }


        Debug.Log("Del Event To Store");

        StroeMgr.PurchaseSucceededEvent -= new StoreFacade.PurchaseSucceededDelegate(OnStoreBuySuccess);
        StroeMgr.PurchaseCanceledEvent -= new StoreFacade.PurchaseCanceledDelegate(OnStoreBuyCancel);
        StroeMgr.PurchaseFailedEvent -= new StoreFacade.PurchaseFailedDelegate(OnStoreBuyFailed);
    }

    public IEnumerator UnloadUnusedAssets()
    {
        Debug.Log("Begin UnloadUnusedAssets");

        // The handle is stored in ResAsync, and the loop yields it until isDone is set.
        ResAsync = Resources.UnloadUnusedAssets();

        while (!ResAsync.isDone)
        {
            yield return ResAsync;
        }

        Debug.Log("End UnloadUnusedAssets");
    }

    public void QuitGame()
    {
        FIsWaitQuitGame = false;

        Application.Quit();
    }

    public void CancelQuitGame()
    {
        FIsWaitQuitGame = false;
    }

    private IEnumerator WaitAndPlay(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
    }

    public void BackToMenu()
    {
        // Ignored while another level is loading; the menu music is switched in the same call that
        // starts the load.
        if (!Application.isLoadingLevel)
        {
            LastSelectClass = 0;

            Application.LoadLevel("MainMenu");

            SetSceneMusicAndPlay("MainMenu");
        }
    }

    // Function for MainMenu
    public void DoChangeToStageScnen()
    {
        // Shows the loading UI and marks that no temporary StageInfo is used; the overload below
        // stores the info instead.
        AppearLoading();

        UsedTempStageInfo = false;

        StartCoroutine(ToStageScene());
    }

    // Function for MainMenu
    public void DoChangeToStageScnen(StageInfo aInfo)
    {
        UsedTempStageInfo = true;
        TempStageInfo = aInfo;

        StartCoroutine(ToStageSceneUesTempStageInfo());
    }

    // Function for MainMenu
    private IEnumerator ToStageScene()
    {
        // Skipped completely if a load is already in progress; the stage music is set only after
        // the async load has finished.
        if (!Application.isLoadingLevel)
        {
            MainAsync = Application.LoadLevelAsync("Stage");

            while (!MainAsync.isDone)
            {
                yield return MainAsync;
            }

            SetSceneMusicAndPlay("Stage");
        }
    }

    // Function for MainMenu
    private IEnumerator ToStageSceneUesTempStageInfo()
    {
        if (!Application.isLoadingLevel)
        {
            MainAsync = Application.LoadLevelAsync("Stage");

            while (!MainAsync.isDone)
            {
                yield return MainAsync;
            }

            // Waits 0.1 seconds before and after switching to the stage music.
            yield return new WaitForSeconds(0.1f);
            SetSceneMusicAndPlay("Stage");
            yield return new WaitForSeconds(0.1f);
        }
    }

    // Function for Stage
    public void DoSelectStageEnterGame(int stageID)
    {
        AppearLoading();

        StartCoroutine(WaitAndPlay(1.0f));

        // Stays true until InGameOnLevelWasLoaded runs in the new scene.
        WaitingGameStart = true;

        
        StartCoroutine(ToGameScene(stageID));
    }

    // Function for Stage
    private IEnumerator ToGameScene(int aStageID)
    {
        if (!Application.isLoadingLevel)
        {
            FCurrentStageID = aStageID;

            // The stage's scene index picks a name from GConst.Scene_GameAry, and its class
            // chooses the music variant; an index outside the array ends the coroutine without
            // loading anything.
            int sceneIdx = FDataMgr.GetSceneIndex(FCurrentStageID);
            int classID = FDataMgr.GetClass(FCurrentStageID);


            if (sceneIdx < 0 || sceneIdx >= GConst.Scene_GameAry.Length)
            {
                yield break;
            }


            LoadAsync = Application.LoadLevelAsync(GConst.Scene_GameAry[sceneIdx]);

            while (!LoadAsync.isDone)
            {
                yield return LoadAsync;
            }

            // The scene name and class together choose the track; see SetSceneMusicAndPlay.
            SetSceneMusicAndPlay(GConst.Scene_GameAry[sceneIdx], classID);
        }
    }


    // Sound

    private void InitLoginSceneAudio()
    {
        SetSceneMusicAndPlay("MainMenu");
    }

    /// <summary>
    /// Start playing background music
    /// </summary>
    public void PlayMusic()
    {
        FAudioMgr.PlayMusic();
    }

    /// <summary>
    /// Mute or unmute the audio
    /// </summary>
    public void MusicSwitch(bool useSound)
    {
        // Only mutes or unmutes through the audio manager; the track choice is left unchanged.
        if (useSound)
        {
            FAudioMgr.UnMute();
        }
        else
        {
            FAudioMgr.Mute();
        }
    }

    /// <summary>
    /// Music rotation In the game
    /// </summary>
    public void SetMusicAndPlay(string musicName)
    {
        // Plays only when SetMainMusic reports that the track was set.
        if (!FAudioMgr.SetMainMusic(musicName))
        {
            return;
        }

        PlayMusic();
    }

    /// <summary>
    /// Music rotation In the game
    /// </summary>
    public void SetSceneMusicAndPlay(string sceneName)
    {
        // Class 0 matches no variant, so each game scene gets its default track.
        SetSceneMusicAndPlay(sceneName, 0);
    }

    /// <summary>
    /// Music rotation In the game
    /// </summary>
    public void SetSceneMusicAndPlay(string sceneName, int classID)
    {
        // The track is chosen by scene name and, for game scenes, by class; for example, "Cliff"
        // with class 4 picks its second variant and any other class its default. Unknown scene
        // names fall back to the menu track. Nothing plays if SetMainMusic fails.
        bool hasSetMusic = false;

        switch (sceneName)
        {
            case "MainMenu":
                hasSetMusic = FAudioMgr.SetMainMusic("6007");
                break;
            case "Stage":
                hasSetMusic = FAudioMgr.SetMainMusic("6008");

                break;
            case "WaterWorld":
                if (classID == 1)
                {
                    hasSetMusic = FAudioMgr.SetMainMusic("6058_1133_2");
                }
                else if (classID == 2)
                {
                    hasSetMusic = FAudioMgr.SetMainMusic("6058_1514_1");
                    
                }
                else
                {
                    hasSetMusic = FAudioMgr.SetMainMusic("6058");
                }
                break;
            case "Cliff":
                if (classID == 3)
                {
                    hasSetMusic = FAudioMgr.SetMainMusic("6009_1508_1");
                }
                else if (classID == 4)
                {
                    hasSetMusic = FAudioMgr.SetMainMusic("6009_1113_1");
                }
                else
                {
                    hasSetMusic = FAudioMgr.SetMainMusic("6009");
                }
                break;
            case "Cave":
                if (classID == 5)
                {
                    hasSetMusic = FAudioMgr.SetMainMusic("6010_1101_1");
                }
                else if (classID == 6)
                {
                    hasSetMusic = FAudioMgr.SetMainMusic("6010_1509_1");
                }
                else
                {
                    hasSetMusic = FAudioMgr.SetMainMusic("6010");
                }
                break;
            default:
                hasSetMusic = FAudioMgr.SetMainMusic("6007");
                break;
        }

        if (!hasSetMusic)
        {
            return;
        }

        PlayMusic();
    }

    /// <summary>
    /// PlaySoundOneShot
    /// </summary>
    public int PlaySoundOneShot(string soundName)
    {
        // Returns the audio manager's value; StopSound takes an index of the same kind.
        return FAudioMgr.PlaySoundOneShot(soundName);
    }

    /// <summary>
    /// PlaySound
    /// </summary>
    public int PlaySound(string soundName)
    {
        return FAudioMgr.PlaySound(soundName);
    }

    /// <summary>
    /// StopSound
    /// </summary>
    public void StopSound(int aIdx)
    {
        FAudioMgr.StopSound(aIdx);
    }

    /// <summary>
    /// StopAllSound
    /// </summary>
    public void StopAllSound()
    {
        FAudioMgr.StopAllSound();
    }


    public bool IsLoading
    {
        get
        {
            // Reports false when there is no loading manager.
            if (FLoadingMgr)
            {
                return FLoadingMgr.IsLoading;
            }

            return false;
        }
    }

    /// <summary>
    /// Appear Loading the ui element
    /// </summary>
    public void AppearLoading()
    {
        if (!FLoadingMgr)
        {
            return;
        }

        FLoadingMgr.AppearLoading();
    }

    /// <summary>
    /// Disappear Loading the ui element
    /// </summary>
    public void DisappearLoading()
    {
        if (!FLoadingMgr)
        {
            return;
        }

        FLoadingMgr.DisappearLoading();
    }

    // Start things about Store
    // ---------
 
    // Function for Stage
    public void DoBuyProduct(string productId)
    {


        // Compares productId, ignoring case, with the first three GConst.StoreProductID entries.
        // For a match, it starts the purchase only if CheckAddPlayerBonus accepts that product's
        // bonus; otherwise it shows a limit message and stops. The bonus itself is added later, in
        // OnStoreBuySuccess.
        for (int cIdx = 0; cIdx < 3; cIdx++)
        {
            if (string.Compare(GConst.StoreProductID[cIdx], productId, true) != 0)
            {
                continue;
            }

            if (!DataMgr.CheckAddPlayerBonus(GConst.StoreProductBonus[cIdx]))
            {
                EtceteraFacade.ShowMessageBox("Pirate Quest",
                                              "The maximum bonus limit is " + 9999.ToString());
                break;
            }


            StroeMgr.PurchaseProduct(GConst.StoreProductID[cIdx]);
        }
    }

    private void OnStoreBuySuccess(string productId, string receipt, int quantity)
    {
        Debug.Log("OnStoreBuySuccesse A");

        // Unknown product IDs are ignored. The bonus added is the per-product bonus times
        // quantity; for example, 2 units of a product worth 500 add 1000, while the message shows
        // only the per-unit 500.
        int idx = GConst.GetStoreProductIDIndex(productId);
        if (idx < 0)
        {
            return;
        }


        Debug.Log("OnStoreBuySuccess B");

        DataMgr.AddPlayerBonus(GConst.StoreProductBonus[idx] * quantity);

        if (BuyCoinsSucceededEvent != null)
        {
            BuyCoinsSucceededEvent();
        }


        // Saved after listeners have been notified, so the written save includes the new bonus.
        DataMgr.SavePlayerSave();

        EtceteraFacade.ShowMessageBox("Pirate Quest", "Buy bonus successsed." + GConst.StoreProductBonus[idx].ToString());
    }

    private void OnStoreBuyCancel(string error)
    {
        Debug.LogWarning(error);
    }

    private void OnStoreBuyFailed(string error)
    {
        Debug.LogWarning(error);
    }

    // end things about Store
    // ---------



    /// <summary>
    /// Gets the string form table.
    /// </summary>
    /// <returns>The string form table.</returns>
    public string GetStrFormTable(int aID)
    {
        // Returns an empty string when the string manager is missing or the ID is negative; other
        // IDs are converted to uint and looked up.
        if (!ResStringMgr)
        {
            return string.Empty;
        }

        if (aID < 0)
        {
            return string.Empty;
        }

        return ResStringMgr.GetString((uint)aID);
    }

    public string GetStrFormTable(uint aID)
    {
        // Unsigned variant of the lookup; it returns an empty string when no string manager was
        // found.
        if (!ResStringMgr)
        {
            return string.Empty;
        }

        if (aID < 0)
        {
            return string.Empty;
        }

        return ResStringMgr.GetString(aID);
    }
}
