/*
 * Runs one stage of a tile-rotating puzzle. Awake collects the sibling managers and the tagged
 * scene objects, builds the map, and connects the UI buttons and the item-touch callbacks to
 * methods here. Start and RestartGame then reset the state for each attempt. Once the UI reports
 * it is ready, Update drives a state machine. It waits for the player to land, counts down a
 * standby period, then runs the timed Start phase, where taps either rotate tiles or apply the
 * selected bag item through a raycast mask. Reaching the goal count wins and an empty timer loses.
 * The outcome is recorded once, End cannot be left through ChangeState, and the end UI and saved
 * records follow after a delay.
 */
using UnityEngine;
using System;
using Com.CG.PirateQuest;

public class TGameMgr : MonoBehaviour {
    /// <summary>
    /// When true, UpdateTimeRemaining returns before calling GameLose once the timer reaches zero,
    /// so the stage keeps running. GUI_TEST flips it.
    /// </summary>
    public bool SW_TimeUp = false;
    public bool SW_FlyMonster = false;
    public bool SW_Zombie = false;
    public bool SW_Button = false;
    /// <summary>
    /// When true, SubTempPlayerBagItem reports success without removing anything from the bag, so
    /// items can be used without limit. GUI_TEST flips it.
    /// </summary>
    public bool SW_LimitItem = false;
    /// <summary>
    /// Layer mask for TestTouch's main-camera raycast. ChangRaycastMode and ReturnClickMode switch
    /// it between GameLayer for tile taps and ItemLayer|MonsterLayer while an item is being aimed.
    /// </summary>
    private int FRaycastMask = GConst.GameLayer;
    private MyUIManager FUIMgr;         //UIMgr.
    private PackedSprite FTouch;        //Touch
    private PackedSprite FBun;          //Bun.
    private GameObject FKeyTip;         //KeyTip 
    private KeyFlag FKeyFlag;           //key flag.
    /// <summary>
    /// Set by EnableKeyTip to the key item nearest the player and cleared by DisableKeyTip, which
    /// SettingPlayer calls on every attempt.
    /// </summary>
    public TItem CurKey;
    private GameObject[] FLowEffectObject;  //LowEffectObject.
    /// <summary>
    /// Placeholder until InitSceneSetting overwrites it from the data manager for the current stage
    /// ID.
    /// </summary>
    private StageInfo FCurtStageInfo = new StageInfo(0); //StageInfo
    private Camera FGUICamera ;         //GUI Camara.
    private GameObject FGuideFinger;    //GuideFinger.
    private GameObject FGuideFingerB;   //GuideFingerB.
    private GameObject FGuideFingerUD;  //GuideFingerUD
    private GameObject FGuideFingerLR;  //GuideFingerLR
    private int FGuideFingerStep;       //GuideFingerstep.
    private TTileMgr FTileMgr;          //TileMgr.
    private TItemMgr FItemMgr;          //TItemMgr.
    private TCameraMgr FCameraMgr;      //TCameraMgr.
    private TRoleMgr FRoleMgr;          //TRoleMgr.
    public Material LightMat;
    private LineRenderer FLightPoint; 
    /// <summary>
    /// While true, CameraUpdate stops following the player outside Standby, and DragCamera is
    /// allowed to move the camera.
    /// </summary>
    private bool IsDragCamera;              //拖曳攝影機道具使用中.
    /// <summary>
    /// Counted in seconds, unlike the millisecond timers below. SwitchDragCamera(true) loads it
    /// from GConst.ItemDragCameraTime.
    /// </summary>
    private float FDragCameraUpdateTime;    //拖曳攝影機剩餘時間.
    private bool FIsDrag;                   //拖曳中.
    /// <summary>
    /// False means taps rotate tiles. True means taps are passed to DoUseItem for the item held in
    /// FCurUseItem.
    /// </summary>
    private bool FUseItemRaycast;           //使用道具的raycast模式.
    private int FStageID;                   //StageID.
    private EGameOutcome FGameOutcome;      //遊戲結果.
    /// <summary>
    /// Becomes true once SelectChest has granted a reward. It stops further rewards and lets
    /// UpdateSelectItem start its countdown.
    /// </summary>
    private bool FItemSelected;             //道具已被選取.
    private PlayerStage FCurSavePlayerStage;
    /// <summary>
    /// An ID of 0 means no targeted item is selected. ReturnClickMode resets it to ItemInfo.zero.
    /// </summary>
    private ItemInfo FCurUseItem = ItemInfo.zero;                 //目前使用的道具.
    /// <summary>
    /// Cache of the bag slots filled by ReflashBagItem. An empty slot holds PlayerItem.zero, and
    /// only the first three entries are passed to the UI.
    /// </summary>
    private PlayerItem[] FTempPlayerItem = new PlayerItem[GConst.MaxPlayerBagItem];     //道具欄道具.
    public TTileMgr TileMgr {
        get { return FTileMgr; }
    }
    public TItemMgr ItemMgr {
        get { return FItemMgr; }
    }
    public TCameraMgr CameraMgr {
        get { return FCameraMgr; }
    }
    public TRoleMgr RoleMgr {
        get { return FRoleMgr; }
    }
    public float PixelHeight {
        get { return Camera.main.pixelHeight; }
    }
    public float PixelWidth {
        get { return Camera.main.pixelWidth; }
    }
    public bool UseItemRaycast {
        get { return FUseItemRaycast; }
    }
    public StageInfo CurStageInfo {
        get { return FCurtStageInfo; }
    }
    public EGameState State {
        get { return FState; }
    }
    public EGameState LastState {
        get { return FLastState; }
    }
    public EGameOutcome GameOutcome {
        get { return FGameOutcome; }
    }
    /// <summary>
    /// Returns -1 when the role manager or its player is missing, so callers comparing tile indices
    /// never match in that case.
    /// </summary>
    public int PlayerCurrentTile {
        get {
            if(FRoleMgr != null && FRoleMgr.Player){
                return FRoleMgr.Player.CurrentTile;
            }
            return -1;
        }
    }
    /// <summary>
    /// Reads and writes pass through to the player. Without a player, reads give TD_None and writes
    /// are dropped.
    /// </summary>
    public ETriggerDir PlayerCurEnterDir {
        get {
            if(FRoleMgr != null && FRoleMgr.Player){
                return FRoleMgr.Player.CurEnterDir;
            }
            return ETriggerDir.TD_None;
        }
        set {
            if(FRoleMgr != null && FRoleMgr.Player){
                FRoleMgr.Player.CurEnterDir = value;
            }
        }
    }
    public ETriggerDir PlayerCurExpDir {
        get {
            if(FRoleMgr != null && FRoleMgr.Player){
                return FRoleMgr.Player.CurExpDir;
            }
            return ETriggerDir.TD_None;
        }
        set {
            if(FRoleMgr != null && FRoleMgr.Player){
                FRoleMgr.Player.CurExpDir = value;
            }
        }
    }
    public bool ItemSelected {
        get { return FItemSelected; }
    }
    /// <summary>
    /// Lookups by tag and by name only find what is in the scene at this point. Anything missing
    /// stays null, and later code uses several of these fields without checking.
    /// </summary>
    void Awake(){
        GameObject _tmpGO1 = GameObject.FindGameObjectWithTag("Tag_GUICamera");
        if (_tmpGO1){
            FGUICamera = _tmpGO1.camera;
        }
        // The existing LineRenderer is reused or a new one is added. It starts with zero vertices,
        // so no line is drawn until SetLightPoint supplies points.
        FLightPoint = this.gameObject.GetComponent<LineRenderer>();
        if (!FLightPoint){
            FLightPoint = this.gameObject.AddComponent<LineRenderer>();
        }
        FLightPoint.SetVertexCount(0);
        FLightPoint.SetWidth(0.1f, 0.1f);
        FLightPoint.sharedMaterial = LightMat;
        //Effect.
        FLowEffectObject = GameObject.FindGameObjectsWithTag("Tag_LowEffect");
        // Must run after FLowEffectObject is filled, because EffectSwitch reads that array.
        EffectSwitch(Main.MainMgr.DataMgr.PlayerUseEffect);
        // A missing manager is only logged, and Awake continues with a null field.
        FCameraMgr = this.gameObject.GetComponent<TCameraMgr>();
        if (!FCameraMgr){
            Debug.LogError("FCameraMgr not find.");
        }
        FRoleMgr = this.gameObject.GetComponent<TRoleMgr>();
        if (!FRoleMgr){
            Debug.LogError("FRoleMgr not find.");
        }
        FTileMgr = this.gameObject.GetComponent<TTileMgr>();
        if (!FTileMgr){
            Debug.LogError("FTileMgr not find.");
        }
        GameObject _tmpGO2 = GameObject.FindGameObjectWithTag("Tag_ItemMgr");
        if (_tmpGO2){
            FItemMgr = _tmpGO2.GetComponent<TItemMgr>();
        }
        GameObject _tmpGO3 = GameObject.FindGameObjectWithTag("Tag_UIMgr");
        if (_tmpGO3){
            FUIMgr = _tmpGO3.GetComponent<MyUIManager>();
        }
        GameObject _tmpGO4 = GameObject.FindGameObjectWithTag("Tag_Touch");
        if (_tmpGO4){
            FTouch = _tmpGO4.GetComponent<PackedSprite>();
        }
        GameObject _tmpGO5 = GameObject.FindGameObjectWithTag("Tag_Bun");
        if (_tmpGO5){
            FBun = _tmpGO5.GetComponent<PackedSprite>();
        }
        FGuideFinger = GameObject.Find("GuideFinger");
        if(FGuideFinger){
            FGuideFinger.SetActiveRecursively(false);  
        }
        // The two child fingers are found before their parent is deactivated, because
        // GameObject.Find does not return inactive objects.
        FGuideFingerUD = GameObject.Find("GuideFinger_B/Finger_UpDown");  
        FGuideFingerLR = GameObject.Find("GuideFinger_B/Finger_LR");  
        FGuideFingerB = GameObject.Find("GuideFinger_B");
        if (FGuideFingerB){
            FGuideFingerB.SetActiveRecursively(false);  
        }
        FKeyTip = GameObject.FindGameObjectWithTag("Tag_KeyFlag");
        CurKey = null;
        if (FKeyTip){
            // FKeyFlag is added as a component here, so each Awake attaches a new KeyFlag to the
            // tagged object.
            FKeyTip.transform.localScale = new Vector3(1f,1f,1f);
            FKeyFlag = FKeyTip.AddComponent<KeyFlag>(); 
        }
        // Builds the map before the UI delegates are assigned. It needs FUIMgr, FTileMgr and
        // FRoleMgr from the lookups above.
        InitSceneSetting();
        // OnUILoaded lets the UI manager call InitUISetting once its UI exists, pushing the goal,
        // bonus, time and stage values set up so far.
        FUIMgr.OnUILoaded = new DDoGUIButton(InitUISetting);
        FUIMgr.DoPause = new DDoGUIButton(DoPauseGame);
        FUIMgr.DoBackToGame = new DDoGUIButton(DoBackToGame);
        FUIMgr.DoSwitchRotate = new DDoGUIButton(SwitchRotateDir);
        FUIMgr.DoBackToMenu = new DDoGUIButton(BackToStageScene);    
        FUIMgr.DoNextStage = new DDoGUIButton(NextStage);
        FUIMgr.DoRestartGame = new DDoGUIButton(RestartGame);
        FUIMgr.DoItemA = new DDoGUIButton(ClickButtonA);
        FUIMgr.DoItemB = new DDoGUIButton(ClickButtonB);
        FUIMgr.DoItemC = new DDoGUIButton(ClickButtonC);
        // The item manager calls these when the player touches an item of the matching kind. That
        // is how goals, time, coins, teleports and fire organs reach the game state.
        FItemMgr.OnGem = new DOnPlayerTouchItem(OnPlayerAddGoal);
        FItemMgr.OnTime = new DOnPlayerTouchItem(OnPlayerAddTime);
        FItemMgr.OnCoin = new DOnPlayerTouchItem(OnPlayerAddCoin);
        FItemMgr.OnTeleport = new DOnPlayerTouchItem(OnPlayerTeleport);
        FItemMgr.OnFireOrgan = new DOnPlayerTouchItem(OnPlayerFireOrgan);
    }
    /// <summary>
    /// Start runs after every Awake, so all managers and the map already exist before
    /// InitGameSetting resets the per-attempt state.
    /// </summary>
    void Start(){
        StartCoroutine(Main.MainMgr.UnloadUnusedAssets());
        InitGameSetting();
        Main.MainMgr.DisappearAd();
    }
    #region Main Logic.
    /// <summary>
    /// Nothing moves, neither the game nor the camera, until the UI manager reports it is
    /// initialized.
    /// </summary>
    void Update(){
        if(!FUIMgr.IsInited){
            return;
        }
        MainGameUpdate();
        CameraUpdate();
    }
    /// <summary>
    /// Sends an application pause through the UI manager's pause click instead of changing the
    /// state directly.
    /// </summary>
    private void OnApplicationPause (){
        FUIMgr.ClickPause();
    }    
    #region Main Game Update.
    /// <summary>
    /// Starts at StageTime*1000. AddRemainTime caps it there, and UpdateTimeRemaining floors it at
    /// 0.
    /// </summary>
    private float FRemainTime = 0f;         //剩餘的時間(ms).
    /// <summary>
    /// Length of the ready countdown. InitGameSetting restores it to 1500 ms on every attempt.
    /// </summary>
    private float FStandbyTime = 1500f;      //Stadby 多少ms.
    private float FUpdateGUITime = 0;        //update gui time.
    /// <summary>
    /// Delay before the end UI appears. GameLose sets it to 3000 ms, and GameWin sets 3000 ms or
    /// 6000 ms when a chest reward is offered.
    /// </summary>
    private float FShowEndTime = 6000f;      //關卡結束GUI要多久才顯示.    
    /// <summary>
    /// Stays true after SettingPlayer drops the player and is cleared when the player lands. That
    /// landing is the point where Standby begins.
    /// </summary>
    bool IsWaitForPlayer = true;
    /// <summary>
    /// Direction used for left clicks and single taps. Right clicks use the opposite, and
    /// SwitchRotateDir flips it.
    /// </summary>
    public bool RotateClockwise = true;
    /// <summary>
    /// Counted in seconds and reset to 1 by InitGameSetting, so the first countdown tick sounds on
    /// the first standby frame.
    /// </summary>
    float FReadyGoSoundTime;            //GO sound time.
    /// <summary>
    /// Latch that plays the low-time warning once per crossing of GConst.TimeUpSoundTime.
    /// </summary>
    bool FTimeUpSoundPlayed;
    bool FIsNewArticleItemShowed = false;   //Is New Article Item Showed.
    bool FIsEndGUIShowed;
    public bool IsUnlockItem = false;
    /// <summary>
    /// While waiting for the player, every other per-frame update is skipped. On landing the state
    /// goes from Pause (set by InitGameSetting) to Standby, and the player and monsters are
    /// activated.
    /// </summary>
    private void MainGameUpdate(){
        if(IsWaitForPlayer){
            if(FRoleMgr.Player.IsOnFloor){
                IsWaitForPlayer = false;
                StandbyForGame();
                FRoleMgr.ActivePlayer();
                FRoleMgr.TemporaryPlayerToIdle();
                FRoleMgr.ActiveMonster();
            }
            return ;
        }

        UpdateUIMgrGUI();
        UpdateGuideFinger();
        switch(FState){
            case EGameState.GState_Pause:
                break;
            case EGameState.GState_Standby:
                UpdateStandbyTime();
                break;
            // Only the Start state advances the game clock, the drag-camera timer, the roles and
            // touch input. Pause, End and SelectItem freeze them.
            case EGameState.GState_Start:
                UpdateTimeRemaining();
                UpdateDragCameraTime();
                FRoleMgr.UpdateAll();
                UpdateDetectionTouch();
                break;
            case EGameState.GState_End:
                UpdateEndTime();
                break;
            case EGameState.GState_SelectItem:
                UpdateSelectItem();
                break;
            default:
                break;
        }
    }
    //Camera Update
    private void CameraUpdate(){
        if(!IsDragCamera){      //不使用拖曳攝影機的道具時.
            //Camera.
            FCameraMgr.MoveUpdate(FRoleMgr.Player.Self,FRoleMgr.Player.CamPos);
        }
        else {
            //拖曳道具使用中..
            if(FState != EGameState.GState_Standby){
                return ;
            }
            FCameraMgr.MoveUpdate(FRoleMgr.Player.Self,FRoleMgr.Player.CamPos);
        }
    }
    //更新UIMgr的GUI資訊.
    private void UpdateUIMgrGUI(){
        if(!FUIMgr.IsInited){
            return ;
        }
        // Throttles the time label to one refresh every half second of accumulated frame time.
        FUpdateGUITime += Time.deltaTime;
        if(FUpdateGUITime < 0.5f){  //多久更新一次.
            return;
        }
        FUpdateGUITime = 0;     
        //設定時間.
        FUIMgr.SetRemainTime(FRemainTime);
    }
    //更新關卡指標.
    private void UpdateGuideFinger(){
        SetGuideFingerPosition();
    }
    
    #endregion 
    /// <summary>
    /// Debug buttons for the test switches, the drag-camera item and a 10000 ms time bonus, which
    /// AddRemainTime caps at the stage limit.
    /// </summary>
    void GUI_TEST(){
        if (GUI.Button(new Rect(20f, 100f, 100f, 100f), "NoTime: " + SW_TimeUp.ToString())){
            SW_TimeUp = ! SW_TimeUp;
        }
        if (GUI.Button(new Rect(120f, 100f, 100f, 100f), "LimitItem: " + SW_LimitItem.ToString())){
            SW_LimitItem = ! SW_LimitItem;
        }
        if (GUI.Button(new Rect(20f, 200f, 100f, 100f), "DrawCamera: " + FDragCameraUpdateTime)){
            UseItemDropCamera();
        }
        if (GUI.Button(new Rect(120f, 200f, 100f, 100f), "AddTime")){
            AddRemainTime(10000f);
        }
    }
    //Effect.
    public void EffectSwitch(bool useEffect){
        if (FLowEffectObject.Length == 0){
            return;
        }
        foreach (GameObject _tmpGO in FLowEffectObject){
            _tmpGO.SetActiveRecursively(useEffect);
        }
    }
    //TileRotate.
    public void PlayTileRotateAni(Vector3 aPos){
        if (!FTouch){
            return ;
        }
        FTouch.gameObject.transform.position = new Vector3(aPos.x, aPos.y + 0.15f, aPos.z);
        FTouch.Hide(false);
        FTouch.PlayAnim(0);
    }
    //Bun 粉泡泡效果
    public void PlayBunEffect(Vector3 aPos){
        if (!FBun){
            return ;
        }
        FBun.gameObject.transform.position = new Vector3(aPos.x, aPos.y + 0.15f, aPos.z);
        FBun.Hide(false);
        FBun.PlayAnim(0);
    }
    #region 各種Setting.
    /// <summary>
    /// 初始化UI.
    /// </summary>
    public void InitUISetting(){
        if(!FUIMgr){
            return ;         
        }
        FUIMgr.ClearSelectButtonBox();
        FUIMgr.SetGoal(FRoleMgr.Player.GoalCount, FCurtStageInfo.Goal);
        FUIMgr.SetBonus(Main.MainMgr.DataMgr.PlayerBonus);
        FUIMgr.SetRemainTime(FRemainTime);
        FUIMgr.SetStage(FCurtStageInfo.Class, FCurtStageInfo.Stage);
        ReflashBagItem();
    }
    /// <summary>
    /// 初始化場景設定.
    /// </summary>
    void InitSceneSetting(){
        FStageID = Main.MainMgr.CurrentStageID;
        if(!Main.MainMgr.DataMgr.GetOneStageInfo(FStageID,out FCurtStageInfo)){
            Debug.LogError("FCurtStageInfo Error");
        }
        // Stage 3 always gets one zombie, whatever the stage data says.
        switch(FStageID){
            case 3:
                FCurtStageInfo.MZombie = 1;
                break;
        }
        // The tile manager is initialized for the scene before the roles, and the map is built
        // last from the stage's size and tile-type counts.
        int _tmpSceneIdx = Main.MainMgr.DataMgr.GetSceneIndex(FStageID);
        FTileMgr.Init(_tmpSceneIdx);
        FTileMgr.CurrentStageID = FStageID;
        //Init Role.
        FRoleMgr.Init();
        //Make Map.
        FTileMgr.CreateNewMap(FCurtStageInfo.SizeColumn,FCurtStageInfo.SizeRow,
                          FCurtStageInfo.NumCross,FCurtStageInfo.NumStraight,FCurtStageInfo.NumCurve);
        FUIMgr.SetStage(FCurtStageInfo.Class, FCurtStageInfo.Stage);
    }
    /// <summary>
    /// 關卡初始化.
    /// </summary>
    void InitGameSetting(){
        FCameraMgr.MainCamera.enabled = true;
        ReturnClickMode();
        IsUnlockItem = false;
        FItemSelected = false;
        RotateClockwise = true;
        FUIMgr.SetRotateIcon(RotateClockwise);
        DisappearGuideFinger(0,true);
        FGuideFingerStep = 0;
        FState = EGameState.GState_Pause;
        FGameOutcome = EGameOutcome.GOutcome_None;
        // Tiles must be reset before the player and items are placed, because each placement marks
        // tiles as used in the tile manager.
        FTileMgr.ResetAllData();
        // The player is placed before the monsters and items so that its start tile and nearby
        // tiles are marked used before random items pick tiles.
        SettingPlayer();
        SettingFlyMonster();
        SettingZombie();
        SettingItem();
        DisappearDropTime();
        InitSelectTip();
        // Preset rotations are applied after the items are placed, to the same fixed tile indices
        // on each attempt.
        TeachModeRotateTile();
        FStandbyTime = 1500f;
        FReadyGoSoundTime = 1f;
        // For example, a StageTime of 45 gives 45000 ms on the clock.
        FRemainTime = FCurtStageInfo.StageTime * 1000f;
        FUpdateGUITime = 0f;
        FShowEndTime = 6000f;
        FTimeUpSoundPlayed = false;
        FIsEndGUIShowed = false;
        FIsNewArticleItemShowed = false;
        FUIMgr.StopEffect_TimeUp();
        FUIMgr.ClearSelectButtonBox();
        FUIMgr.SetGoal(FRoleMgr.Player.GoalCount, FCurtStageInfo.Goal);
        FUIMgr.InitInGameSetting();
    }
    /// <summary>
    /// 初始化select提示.
    /// </summary>
    void InitSelectTip(){
        FItemMgr.DisappearAllSelectTip();
        FRoleMgr.DisappearAllSelectTipForRole();
    }
    /// <summary>
    /// 重新開始遊戲.
    /// </summary>
    void RestartGame(){
        //紀錄失敗紀錄.
        SaveLoseRecord();
        //開始.
        InitGameSetting();
        FUIMgr.PlayReadyGo();
    }
    /// <summary>
    /// 下個關卡遊戲.
    /// </summary>
    void NextStage(){
        // ShowEndUI turned the main camera off, so it is turned back on before the scene changes.
        if(!FCameraMgr.MainCamera.enabled){
            FCameraMgr.MainCamera.enabled = true;
        }
        StageInfo _tmpInfo;
        Main.MainMgr.DataMgr.GetOneStageInfo(FCurtStageInfo.NextStageID, out _tmpInfo);
        if(_tmpInfo.ID == 0){
            BackToStageScene();         //沒有. 回選關畫面.
            return ;
        }
        if (_tmpInfo.WatchOutID == 0){
            if (_tmpInfo.Class == 1){
                Main.MainMgr.DoSelectStageEnterGame(FCurtStageInfo.NextStageID);
            }
            else{
                Main.MainMgr.DoChangeToStageScnen(_tmpInfo);
            }
        }
        else{
            Main.MainMgr.DoChangeToStageScnen(_tmpInfo);
        }
    }
    /// <summary>
    /// 回選關卡.
    /// </summary>
    void BackToStageScene(){
        //關卡失敗.
        SaveLoseRecord();
        if(!FCameraMgr.MainCamera.enabled){
            FCameraMgr.MainCamera.enabled = true;
        }
        Main.MainMgr.DoChangeToStageScnen();
    }
    #endregion
    #region 遊戲進程.   
    //準備中
    void StandbyForGame(){
        ChangeState(EGameState.GState_Standby);
        ChangeGameOutcome(EGameOutcome.GOutcome_None);
    }
    //開始遊戲.
    void GameBegining(){
        ChangeGameOutcome(EGameOutcome.GOutcome_None);      //將遊戲結果換回[GStart]
        ChangeState(EGameState.GState_Start);
    }
    //贏的畫面
    void GameWin(){
        FShowEndTime = 3000;
        ChangeGameOutcome(EGameOutcome.GOutcome_Win);       //設定遊戲結果.
        if(FState == EGameState.GState_Pause){
            FUIMgr.PauseUIForceReturnGame();
        }
        // When the stage has an unlock item, the player first picks a chest in SelectItem with a
        // 6000 ms delay. Otherwise the game goes straight to End with the 3000 ms delay.
        if(FCurtStageInfo.UnLockItem != 0){
            FShowEndTime = 6000;
            ShowNewArticleItemUI();             //新增Unlock提示.
            FItemSelected = false;
            ChangeState(EGameState.GState_SelectItem);
        }
        else{
            ChangeState(EGameState.GState_End);     //遊戲結束了!.
        }
    }
    //輸的畫面
    public void GameLose(){
        FCameraMgr.SetMainCamPos(FRoleMgr.Player.CamPos);
        FShowEndTime = 3000;
        ChangeGameOutcome(EGameOutcome.GOutcome_Lose);    //設定遊戲結果.
        ChangeState(EGameState.GState_End);                      //遊戲結束了!.
    }
    /// <summary>
    /// Counts down in seconds and shows the whole seconds left plus one. For example, 4.3 s shows 5
    /// and 0.2 s shows 1. When the timer passes zero, the drag mode and the UI countdown are turned
    /// off.
    /// </summary>
    void UpdateDragCameraTime(){
        if(FState == EGameState.GState_Start && FGameOutcome == EGameOutcome.GOutcome_None){
            if(!IsDragCamera){
                return ;
            }
            if(FDragCameraUpdateTime <= 0f){
                return ;
            }
            FDragCameraUpdateTime -= Time.deltaTime;
            FUIMgr.SetDropTime((int)(FDragCameraUpdateTime) + 1);
            if(FDragCameraUpdateTime <= 0f){
                FDragCameraUpdateTime = 0f;
                SwitchDragCamera(false);
                StopItemDropCamera();
            }
        }
    }
    //更新剩餘時間
    void UpdateTimeRemaining(){
        // FRemainTime counts down in milliseconds. For example, StageTime 60 starts at 60000 and
        // loses deltaTime*1000 each frame. It is clamped at 0 so the lose check below fires
        // exactly once.
        if(FState == EGameState.GState_Start && FGameOutcome == EGameOutcome.GOutcome_None){
            if(FRemainTime > 0f){
                FRemainTime -= Time.deltaTime * 1000f;
                if(FRemainTime < 0){
                    FRemainTime = 0f;
                }
                // Added time can raise the clock back above the warning threshold. The effect then
                // stops and the latch resets, so the warning can replay later.
                if(FTimeUpSoundPlayed && FRemainTime > GConst.TimeUpSoundTime){
                    FTimeUpSoundPlayed = false;
                    FUIMgr.StopEffect_TimeUp();
                }
                if(!FTimeUpSoundPlayed && FRemainTime <= GConst.TimeUpSoundTime){
                    FTimeUpSoundPlayed = true;
                    Main.MainMgr.PlaySoundOneShot("6067_1");
                    FUIMgr.PlayEffect_TimeUp();
                }
            }
            //無時間可以使用or怪物撞到玩家.
            if(FRemainTime <= 0f){
                if(SW_TimeUp){
                    return ;        
                }
                FRoleMgr.Player.PlayAni(ERoleAni.RS_Idle);      //播放Idle動畫.
                GameLose();
            }
        }
    }
    //更新 Standby 時間 ,準備中的時間.
    void UpdateStandbyTime(){
        if(FState == EGameState.GState_Standby && FGameOutcome == EGameOutcome.GOutcome_None){
            if(FStandbyTime > 0f){
                FStandbyTime -= Time.deltaTime * 1000f;
                if(FStandbyTime < 0f){
                    FStandbyTime = 0f;
                }
                FReadyGoSoundTime += Time.deltaTime;                    //等待音效時間.
                if(FReadyGoSoundTime >= 1f){
                    FReadyGoSoundTime = 0f;
                    Main.MainMgr.PlaySoundOneShot("0762");
                }
            }
            //準備時間過去,遊戲開始!.
            if(FStandbyTime <= 0f){
                Main.MainMgr.PlaySoundOneShot("0805");
                GameBegining();
                ActiveGuideFinger();
                FRoleMgr.RecoverTemporaryPlayerAni();     //把player ani換回去.
            }
        }
    }
    //更新遊戲結束畫面,顯示時間
    void UpdateEndTime(){
        if(FState != EGameState.GState_End){
            return ;
        }
        if(FGameOutcome == EGameOutcome.GOutcome_None){
            return ;
        }            
        if(FShowEndTime <= 0f ){
            return ;
        }
        FShowEndTime -= Time.deltaTime * 1000f;
        if(FShowEndTime < 0){
            FShowEndTime = 0f;
        }
        if(FShowEndTime > 0f){
            return ;
        }        
        if(FIsEndGUIShowed){
            return ;
        }
        ShowEndUI();
    }
    //更新展示道具.
    void UpdateSelectItem(){
        if(FState != EGameState.GState_SelectItem){
            return ;
        }
        if(FGameOutcome == EGameOutcome.GOutcome_None){
            return ;
        }                
        if(FShowEndTime <= 0f ){
            return ;
        }
        if(!FItemSelected){     
            return ;
        }
        FShowEndTime -= Time.deltaTime * 1000f;
        if(FShowEndTime < 0){
            FShowEndTime = 0f;
        }
        if(FShowEndTime > 0f){
            return ;
        }        
        if(FIsEndGUIShowed){
            return ;
        }                
        ChangeState(EGameState.GState_End);
        ShowEndUI();
    }
    //新道具UI.
    void ShowNewArticleItemUI(){
        if(FIsNewArticleItemShowed){
            return ;
        }
        FIsNewArticleItemShowed = true;
        FUIMgr.AppearNewArticle();
    }
    //遊戲結束UI.
    void ShowEndUI(){
        if(FState != EGameState.GState_End){
            return ;
        }
        if(FGameOutcome == EGameOutcome.GOutcome_None){
            return ;
        }
        Main.MainMgr.StopAllSound();
        FIsEndGUIShowed = true;
        switch(FGameOutcome){
            case EGameOutcome.GOutcome_Win:
                Main.MainMgr.DataMgr.UnlockPlayerStage(FCurtStageInfo.NextStageID);
                SaveCurrentRecord();
                FUIMgr.ShowWinUI();
                FUIMgr.SetStageWinInfo(FRemainTime, FRoleMgr.Player.GoalCount, FCurtStageInfo);
                break;
            case EGameOutcome.GOutcome_Lose:
                //紀錄失敗紀錄.
                SaveLoseRecord();
                FUIMgr.ShowLoseUI();
                break;
        }
        FCameraMgr.MainCamera.enabled = false;
    }
    #endregion
    #region Change State.
    private EGameState FState;
    private EGameState FLastState;
    /// <summary>
    /// Once End is reached, further changes are ignored. FLastState keeps the previous state so
    /// DoBackToGame can return to it.
    /// </summary>
    void ChangeState(EGameState aSta){
        if(FState == EGameState.GState_End){
            return ;
        }
        FLastState = FState;
        FState = aSta;
    } 
    //Change Game Outcome.
    void ChangeGameOutcome(EGameOutcome gOutcome){
        if(FGameOutcome != EGameOutcome.GOutcome_None){
            return ;
        }
        FGameOutcome = gOutcome;
    }
    #endregion
    #region 暫停,重跑系統.
    /// <summary>
    /// 暫停遊戲.
    /// </summary>
    void DoPauseGame(){
        if(FState == EGameState.GState_Pause){
            return ;
        }
        ChangeState(EGameState.GState_Pause);
    }
    /// <summary>
    /// 回到遊戲.
    /// </summary>
    public void DoBackToGame(){
        if(FState == EGameState.GState_Start){
            return ;
        }
        if(FState == EGameState.GState_End){
            return ;
        }
        ChangeState(FLastState);
    }
    /// <summary>
    /// 暫停或開始.
    /// </summary>
    public void SwtichPauseAndPlay(){
        switch(FState){
            case EGameState.GState_Pause:
                ChangeState(EGameState.GState_Start);
                break;
            case EGameState.GState_Start:
                ChangeState(EGameState.GState_Pause);
                break;
            case EGameState.GState_End:
                ChangeState(EGameState.GState_Pause);
                break;
        }
    }
    /// <summary>
    /// Blocked during Standby and Pause, so the direction can only change while the game is running
    /// or finished.
    /// </summary>
    public void SwitchRotateDir(){
        if (FState == EGameState.GState_Standby){
            return ;
        }
        
        if (FState == EGameState.GState_Pause){
            return ;
        }
        RotateClockwise = ! RotateClockwise;        //變更方向.
        FRoleMgr.Player.PlayRotateEffect(RotateClockwise, true, 2);
        UpdateRotateGuideFinger();
    }
    #endregion
    #region How to use Item. 如何使用道具.
    /// <summary>
    /// 如果有按到道具按鈕, 把raycast mode切到ItemTile層.
    /// </summary>
    void ChangRaycastMode(){
        FUseItemRaycast = ! FUseItemRaycast;
        if(FUseItemRaycast){
            FRaycastMask = GConst.ItemLayer | GConst.MonsterLayer;     
        }
        else{
            FRaycastMask = GConst.GameLayer;  
            FUIMgr.ClearSelectButtonBox();
        }
        Debug.Log(FUseItemRaycast);
    }
    //使用道具後, 反回點擊模式.
    private void ReturnClickMode(){
        FUseItemRaycast = false;
        FRaycastMask = GConst.GameLayer;
        FCurUseItem = ItemInfo.zero;
        FUIMgr.ClearSelectButtonBox();
    }
    #endregion
    #region 關卡完成,選取道具.
    /// <summary>
    /// The first call picks the reward and later calls return IK_None and 0. The stage's unlock
    /// item can only be won when the player already has it unlocked and the roll succeeds. One is
    /// then added to the bag, with a count of 0. Otherwise a random coin amount is added to the
    /// bonus.
    /// </summary>
    public void SelectChest(out EItemKind aKind, out int aCount){
        if(FItemSelected){          //道具已經被選取過.
            aKind = EItemKind.IK_None;
            aCount = 0;
            return ;
        }
        if(Main.MainMgr.DataMgr.FindPlayerItemInfo(FCurtStageInfo.UnLockItem).Unlock){
            IsUnlockItem = IsGetNewArticleItem();
            if(IsUnlockItem){
                Main.MainMgr.DataMgr.AddPlayerItem(FCurtStageInfo.UnLockItem, 1);
                aKind = (EItemKind)FCurtStageInfo.UnLockItem;
                aCount = 0;
                FItemSelected = true;
                return ;
            }
        }
        aKind = EItemKind.IK_Coin;
        aCount = GetRandomCoins();
        Main.MainMgr.DataMgr.AddPlayerBonus(aCount);
        FUIMgr.SetBonus(Main.MainMgr.DataMgr.PlayerBonus);
        FItemSelected = true;
    }    
    /// <summary>
    /// UnLockProb is out of 1000, and the roll covers 1 to 1000 because the integer Random.Range
    /// excludes its maximum. For example, UnLockProb 250 succeeds on rolls 1 to 250, a 25% chance.
    /// </summary>
    bool IsGetNewArticleItem(){
        if (FCurtStageInfo.UnLockItem == 0){
            return false;
        }
        int _tmpProb = UnityEngine.Random.Range(1, 1001);
        if (_tmpProb > FCurtStageInfo.UnLockProb){
            return false;
        }
        return true;
    }
    /// <summary>
    /// Walks the cumulative probability table. With probabilities {500,300,200} and coins {1,2,5},
    /// a roll of 650 misses 1–500, falls in 501–800 and returns 2. Empty or mismatched tables, or
    /// rolls above the table's total, give 1.
    /// </summary>
    int GetRandomCoins(){
        if (Main.MainMgr.TheRewardProb.Length == 0){
            return 1;
        }
        if (Main.MainMgr.TheRewardCoin.Length == 0){
            return 1;
        }
        if (Main.MainMgr.TheRewardProb.Length != Main.MainMgr.TheRewardCoin.Length){
            return 1;
        }
        int _tmpProb = UnityEngine.Random.Range(1,1001);
        int _tmpBound = 0;
        int _tmpBonusTotol = 0;
        int _tmpIdx = 0;
        foreach(int _tmpVal in Main.MainMgr.TheRewardProb){
            _tmpBonusTotol += _tmpVal;
            if (_tmpProb>_tmpBound && _tmpProb<=_tmpBonusTotol){
                return Main.MainMgr.TheRewardCoin[_tmpIdx];
            }
            _tmpIdx++;
            _tmpBound=_tmpBonusTotol;
        }
        return 1;
    }
    #endregion
    #region Guide Finger.
    /// <summary>
    /// 顯示前進指標. 
    /// </summary>
    void ActiveGuideFinger(){
        Vector3 _tmpPos;
        switch(FStageID){
            case 3:
                _tmpPos= FUIMgr.RotateBtnPos;
                _tmpPos.x -= 1.362f;                //文字的長度.
                AppearGuideFingerB(_tmpPos, 3);
                break;
            default:
                AppearGuideFinger();
                break;
        }   
    }
    /// <summary>
    /// 更新旋轉方向指標
    /// </summary>
    void UpdateRotateGuideFinger(){
        Vector3 _tmpPos;
        switch(FStageID){
            case 3:
                if (RotateClockwise){
                    _tmpPos= FUIMgr.RotateBtnPos;
                    _tmpPos.x -= 1.362f;                //文字的長度.
                    AppearGuideFingerB(_tmpPos, 3);   
                    FGuideFingerStep = 0;
                }
                else{
                    SetGuideFingerPosition();
                    DisappearGuideFingerB();
                }
                break;
            default:
                break;
        }           
    }
    /// <summary>
    /// 關卡一,二,三顯示引導動作.
    /// </summary>
    bool CheckShowGuideFinger(){
        if(FCurtStageInfo.Class == 1 && FCurtStageInfo.Stage == 1){
            return true;
        }
        if(FCurtStageInfo.Class == 1 && FCurtStageInfo.Stage == 2){
            return true;
        }
        if(FCurtStageInfo.Class == 1 && FCurtStageInfo.Stage == 3){
            return true;
        }
        return false;
    }
    /// <summary>
    /// 更新位置.
    /// </summary>
    Vector3 SetGuideFingerPosition(){
        if(!FGuideFinger){
            return Vector3.zero;
        }
        if(!Camera.mainCamera){
            return Vector3.zero;
        }
        Vector3 _tmpPos = Vector3.zero;
        switch(FStageID){
            case 1:
                if(FGuideFingerStep == 0){
                    _tmpPos = Camera.mainCamera.WorldToScreenPoint(FRoleMgr.Player.Position);
                }
                _tmpPos = FGUICamera.ScreenToWorldPoint(_tmpPos); 
                break;
            case 2:
                if(FGuideFingerStep == 0){
                    _tmpPos = Camera.mainCamera.WorldToScreenPoint(FTileMgr.GetOnePosition(6));
                }
                else if(FGuideFingerStep == 1){
                    _tmpPos = Camera.mainCamera.WorldToScreenPoint(FTileMgr.GetOnePosition(5));
                }
                _tmpPos = FGUICamera.ScreenToWorldPoint(_tmpPos); 
                break;
            case 3:
                if(FGuideFingerStep == 1){
                    _tmpPos = Camera.mainCamera.WorldToScreenPoint(FTileMgr.GetOnePosition(4));
                    _tmpPos = FGUICamera.ScreenToWorldPoint(_tmpPos);
                }
                break;
            default:
            return _tmpPos;
        } 
        _tmpPos = new Vector3(_tmpPos.x,_tmpPos.y, 60f);
        FGuideFinger.transform.position = _tmpPos;
        return _tmpPos;
    }
    //顯示動作
    void AppearGuideFinger(){
        if(!FGuideFinger){
            return ;
        }
        if(!CheckShowGuideFinger()){
            return ;
        }
        FGuideFinger.SetActiveRecursively(true);
        SetGuideFingerPosition();
    }
    /// <summary>
    /// 如果有碰到動作指標,消失.
    /// </summary>
    /// <returns>true:進行下個關卡指標. false: 指標已經結束</returns>
    /// <param name="tileIdx">Tile index.</param>
    bool DoNextGuideFinger(int tileIdx){
        Vector3 _tmpPos = Vector3.zero;      
        switch(FStageID){
            case 1:
                if(FGuideFingerStep == 0 && tileIdx == PlayerCurrentTile){      //按下第一塊tile.
                    return false;
                }
                break;
            case 2:
                if(FGuideFingerStep == 0){
                    if(tileIdx == 6){
                        FGuideFingerStep ++;
                        SetGuideFingerPosition();
                    }
                }
                else if (FGuideFingerStep == 1){
                    if(tileIdx == 5){
                        return false;        
                    }     
                }
                break;
            case 3:
                if(FGuideFingerStep == 1 && tileIdx == 4){      //按下第一塊tile.
                    return false;
                }
                break;                
        }
        return true;
    }
    /// <summary>
    /// forceDis hides the finger without checking progress. InitGameSetting uses it with tile 0.
    /// Otherwise the tapped tile must finish the tutorial step.
    /// </summary>
    void DisappearGuideFinger(int tileIdx,bool forceDis){
        if(!FGuideFinger){
            return ;
        }
        if(!FGuideFinger.active){
            return ;
        }
        if(!forceDis && DoNextGuideFinger(tileIdx)){
            return ;
        }
        FGuideFinger.SetActiveRecursively(false); 
    }
    /// <summary>
    /// The whole pointer is deactivated and then one child is reactivated. Types 0 and 1 use the
    /// up/down sprite with animations 0 and 1, and types 2 and 3 use the left/right sprite with
    /// animations 1 and 0. Any other type leaves it all hidden.
    /// </summary>
    void AppearGuideFingerB(Vector3 aPos, int type){
        aPos = new Vector3(aPos.x, aPos.y, 60f);
        FGuideFingerB.transform.position = aPos;
        FGuideFingerB.SetActiveRecursively(false); 
        PackedSprite _tmpPackedBtn = null;
        switch(type){
            case 0:             //上
                _tmpPackedBtn = FGuideFingerUD.GetComponent<PackedSprite>();
                if(_tmpPackedBtn){
                    _tmpPackedBtn.PlayAnim(0);
                    FGuideFingerUD.SetActiveRecursively(true);        
                }
                break;
            case 1:             //下
                _tmpPackedBtn = FGuideFingerUD.GetComponent<PackedSprite>();
                if(_tmpPackedBtn){
                    _tmpPackedBtn.PlayAnim(1);
                    FGuideFingerUD.SetActiveRecursively(true);        
                }
                break;
            case 2:             //左
                _tmpPackedBtn = FGuideFingerLR.GetComponent<PackedSprite>();
                if(_tmpPackedBtn){
                    _tmpPackedBtn.PlayAnim(1);
                    FGuideFingerLR.SetActiveRecursively(true);        
                }
                break;
            case 3:             //右
                _tmpPackedBtn = FGuideFingerLR.GetComponent<PackedSprite>();
                if(_tmpPackedBtn){
                    _tmpPackedBtn.PlayAnim(0);
                    FGuideFingerLR.SetActiveRecursively(true);        
                }
                break;   
        }
    }
    /// <summary>
    /// On stage 3, hiding the button pointer moves the tutorial on to step 1 and shows the tile
    /// finger.
    /// </summary>
    void DisappearGuideFingerB(){
        switch(FStageID){
            case 3:
                FGuideFingerStep = 1;
                AppearGuideFinger();
                break;
        }
        FGuideFingerB.SetActiveRecursively(false); 
    }
    #endregion
    #region Drag Camera 拖曳視角.
    /// <summary>
    /// Turning drag mode on restarts the timer at its full length. Turning it off leaves the
    /// remaining time unchanged.
    /// </summary>
    void SwitchDragCamera(bool isDrag){
        if(isDrag){
            FDragCameraUpdateTime = GConst.ItemDragCameraTime;
        }
        IsDragCamera = isDrag;
    }
    #endregion
    /// <summary>
    /// 教學模式旋轉Tile路線.
    /// </summary>
    void TeachModeRotateTile(){
        switch(FStageID){
            //第一關.
            case 1:
                SetRotateTileByIndex(5,true);
                SetRotateTileByIndex(6,true);
                break;
            //第二關.
            case 2:
                SetRotateTileByIndex(7,true);
                break;
            //第三關.
            case 3:
                SetRotateTileByIndex(5,true);
                break;
            //第四關.
            case 4:
                SetRotateTileByIndex(2,true);
                SetRotateTileByIndex(10,true);
                SetRotateTileByIndex(11,true);
                break;
        }
    }
    /// <summary>
    /// 設定Player.
    /// </summary>
    void SettingPlayer(){
        FUIMgr.SetBonus(Main.MainMgr.DataMgr.PlayerBonus);
        FCurSavePlayerStage = PlayerStage.zero; //重置關卡資料.
        ReflashBagItem();   //更新道具欄道具.
        DisableKeyTip();    //重置鑰匙提示.
        FRoleMgr.ResetPlayerForRestartGame();
        IsWaitForPlayer = true;
        // A random start tile is drawn first, then replaced with a fixed tile on stages 1 to 4 to
        // match their preset item layouts.
        int _tmpPlayerStartTile = FTileMgr.GetRandEmptyTileFormOri();
        switch(FStageID){
            case 1:
                _tmpPlayerStartTile = 7;
                break;
            case 2:
                _tmpPlayerStartTile = 7;
                break;
            case 3:
                _tmpPlayerStartTile = 4;
                break;
            case 4:
                _tmpPlayerStartTile = 11;
                break;
        }
        // -1 means no empty tile was available. The error is logged and no player is dropped, so
        // IsWaitForPlayer stays true.
        if(_tmpPlayerStartTile != -1){
            // The start tile and tiles around it, using a value of 3, are marked in the tile
            // manager before any random item placement.
            FTileMgr.AddUseTileBoth(_tmpPlayerStartTile);
            FTileMgr.AddUseTileAround(_tmpPlayerStartTile,3);
            FTileMgr.AddUseTileExAround(_tmpPlayerStartTile,3);
            Vector3 _tmpPlayerPos = FTileMgr.GetOnePosition(_tmpPlayerStartTile);
            FRoleMgr.DropPlayerToScene(_tmpPlayerPos);
        }else{
            Debug.LogError("SettingPlayer Error");
        }
    }
    /// <summary>
    /// 設定飛行怪物
    /// </summary>
    void SettingFlyMonster(){
        FRoleMgr.ClearFlyMonster();
        FRoleMgr.DropFlyMonsterToScene(FCurtStageInfo.MGhost, FCurtStageInfo.MWingDragon);
    }
    /// <summary>
    /// 設定殭屍怪.
    /// </summary>
    void SettingZombie(){
        FRoleMgr.ClearZombie();
        FRoleMgr.DropZombieToScene(FCurtStageInfo.MZombie);
    }
    #region 關卡紀錄.
    /// <summary>
    /// 紀錄現在的遊戲資料.
    /// </summary>
    void SaveCurrentRecord(){
        //計算分數與星星.
        float _tmpBounus = FRemainTime % 1000f;
        int _tmpTime = (int)(FRemainTime / 1000f);
        if(_tmpBounus > 0f){
            _tmpTime ++;
       }
        int aScoreVal;
        byte aStarVal;
        Main.MainMgr.DataMgr.CalculateStage(FStageID, RoleMgr.Player.GoalCount, _tmpTime, out aScoreVal, out aStarVal);
        FCurSavePlayerStage.Score = aScoreVal;
        FCurSavePlayerStage.Star = aStarVal;
        FCurSavePlayerStage.Unlock = true;
        Main.MainMgr.DataMgr.SaveCurrentRecord(FStageID,FCurSavePlayerStage);
        Main.MainMgr.DataMgr.UploadLeaderboardScore();
    }
    void SaveLoseRecord(){
        Main.MainMgr.DataMgr.SaveLoseRecord();
    }
    #endregion 
    #region Item.
    /// <summary>
    /// Stages 1 to 4 use hand-placed layouts on fixed tile indices. Every other stage places counts
    /// from its ItemNum table on random tiles.
    /// </summary>
    void SettingItem(){
        FItemMgr.ClearItem();
        switch(FStageID){
            case 1:
                PutItemByID_1();
                break;
            case 2:
                PutItemByID_2();
                break;
            case 3:
                PutItemByID_3();
                break;
            case 4:
                PutItemByID_4();
                break;
            default:
                DefaultRandomItem();
                break;
        }
    } 
     /// <summary>
    /// 基於某種排列位置放道具.
    /// </summary>
    void PutItemByID_1(){
        GenerateItem(EItemKind.IK_Goal, 4);
        GenerateItem(EItemKind.IK_Iron, 1);
        GenerateItem(EItemKind.IK_Iron, 2);
        GenerateItem(EItemKind.IK_Iron, 3);
        GenerateItem(EItemKind.IK_Iron, 9);
        GenerateItem(EItemKind.IK_Iron, 10);
        GenerateItem(EItemKind.IK_Iron, 11);        
    }
    void PutItemByID_2(){
        GenerateItem(EItemKind.IK_Goal, 4);
        GenerateItem(EItemKind.IK_Iron, 1);
        GenerateItem(EItemKind.IK_Iron, 2);
        GenerateItem(EItemKind.IK_Iron, 3);
        GenerateItem(EItemKind.IK_Iron, 9);
        GenerateItem(EItemKind.IK_Iron, 10);
        GenerateItem(EItemKind.IK_Iron, 11);
    }
    void PutItemByID_3(){
        GenerateItem(EItemKind.IK_Goal, 3);
        GenerateItem(EItemKind.IK_Iron, 1);
        GenerateItem(EItemKind.IK_Iron, 2);
        GenerateItem(EItemKind.IK_Iron, 7);
        GenerateItem(EItemKind.IK_Iron, 8);
    }
    void PutItemByID_4(){
        GenerateItem(EItemKind.IK_Goal, 9);
        GenerateItem(EItemKind.IK_Rock, 10);
        GenerateItem(EItemKind.IK_Iron, 5);
        GenerateItem(EItemKind.IK_Iron, 6);
        GenerateItem(EItemKind.IK_Iron, 14);
        GenerateItem(EItemKind.IK_Iron, 15);
    }
    /// <summary>
    /// 隨機放關卡道具.
    /// </summary>
    void DefaultRandomItem(){
        if (FCurtStageInfo.ItemNum[7] != 0){
            RandomGenerateItem(FCurtStageInfo.ItemNum[7], EItemKind.IK_Goal);
        }
        for (int i = 0; i < GConst.MaxStageItem; i++){
            if(i == 7){
                continue;
            }
            if(FCurtStageInfo.ItemNum[i] == 0){
                continue;
            }
            EItemKind _tmpItemKind = (EItemKind)(i + 1);
            if(!Enum.IsDefined(typeof(EItemKind),_tmpItemKind)){
                continue;
            }
            RandomGenerateItem(FCurtStageInfo.ItemNum[i], _tmpItemKind);
        }
    }
    /// <summary>
    /// 取得一個可以放道具的tile.
    /// </summary>
    int GetRandomTileIndexForItem(){
        return GetRandomTileIndexForItem(false);
    }
    /// <summary>
    /// Tries the Ex pool first, which also marks the surrounding tiles with a value of 3, and then
    /// the Ori pool. When isTeleport is set, the chosen tile is also passed to AddUseTileTeleport.
    /// Returns -1 when both pools are empty.
    /// </summary>
    int GetRandomTileIndexForItem(bool isTeleport){
        int _tmpIdx = FTileMgr.GetRandEmptyTileFormEx();
        if (_tmpIdx != -1){
            FTileMgr.AddUseTileBoth(_tmpIdx);
            FTileMgr.AddUseTileExAround(_tmpIdx,3);
            if(isTeleport){
                FTileMgr.AddUseTileTeleport(_tmpIdx);
            }
            return _tmpIdx;
        }
        //使用之前沒用過的空格.
        int _tmpIdx2 = FTileMgr.GetRandEmptyTileFormOri();
        if (_tmpIdx2 != -1){
            FTileMgr.AddUseTileBoth(_tmpIdx2);
            if(isTeleport){
                FTileMgr.AddUseTileTeleport(_tmpIdx2);
            }
            return _tmpIdx2;
        }
        return -1;
    }
    void GenerateItem(EItemKind aKind, int tileIdx){
        Vector3 _tmpPos = FTileMgr.GetOnePosition(tileIdx);
        FItemMgr.AddItem(tileIdx, _tmpPos, aKind);
    }
    /// <summary>
    /// Rocks, iron and the listed special kinds take tiles with the teleport flag, and all other
    /// kinds without it. When no tile is left, that item is skipped rather than retried, so fewer
    /// items than aNum may appear.
    /// </summary>
    void RandomGenerateItem(int aNum,EItemKind aKind){
        for (int i = 0; i < aNum; i++){
            int _tmpTileIdx;
            switch (aKind){
                case EItemKind.IK_Rock:            //石頭.
                case EItemKind.IK_Iron:            //鐵塊.
                    _tmpTileIdx = GetRandomTileIndexForItem(true);
                    break;
                case EItemKind.IK_Teleport:        //傳送門.
                case EItemKind.IK_CurveBot:        //曲線翻轉.
                case EItemKind.IK_FireOrgan:       //地雷.
                case EItemKind.IK_CurveLeft:       //曲線翻轉向左
                case EItemKind.IK_StraightUp:      //直線往上旋轉.
                    _tmpTileIdx = GetRandomTileIndexForItem(true);
                    break;
                default:
                    _tmpTileIdx = GetRandomTileIndexForItem();
                    break;
            }
            if(_tmpTileIdx == -1){
                continue;
            }
            Vector3 _tmpPos = FTileMgr.GetOnePosition(_tmpTileIdx);
            FItemMgr.AddItem(_tmpTileIdx, _tmpPos, aKind);
        }
    }
    /// <summary>
    /// 清理道具欄
    /// </summary>
    public void SortoutBagItemAndState(){
        FItemMgr.DisappearAllSelectTip();
        ReturnClickMode();
        ReflashBagItem();   
    }
    /// <summary>
    /// Each slot is cleared before lookup, so an emptied slot does not keep its old item. Slot ID 0
    /// means empty.
    /// </summary>
    void ReflashBagItem(){
        for (int i = 0; i < GConst.MaxPlayerBagItem; i++){
            FTempPlayerItem[i] = PlayerItem.zero;
            int _tmpItemID = Main.MainMgr.DataMgr.GetPlayerBagItemIDFormIndex(i);
            if (_tmpItemID == 0){
                continue;
            }
            FTempPlayerItem[i] = Main.MainMgr.DataMgr.FindPlayerItemInfo(_tmpItemID);
        }
        FUIMgr.SetItemIcon(FTempPlayerItem[0], FTempPlayerItem[1], FTempPlayerItem[2]);
    }
    /// <summary>
    /// Indices outside 0 to MaxPlayerBagItem-1 count as 0 items.
    /// </summary>
    public int GetItemCount(int aIdx){
        if(aIdx < 0){
            return 0;
        }
        if(aIdx >= GConst.MaxPlayerBagItem){      //三個灰框.
            return 0;
        }
        return Main.MainMgr.DataMgr.GetPlayerBagItemCount(aIdx);
    }
    int FindTempPlayerItem(int itemID){
        return Main.MainMgr.DataMgr.FindItemFormPlayerBag(itemID);
    }
    /// <summary>
    /// 消耗道具. 
    /// </summary>
    /// <returns>true: 可消耗. false: 已經無該道具了.</returns>
    /// <param name="itemID">Item I.</param>
    /// <param name="aVal">A value.</param>
    bool SubTempPlayerBagItem(int itemID, byte aVal){
        if (SW_LimitItem){          //不限制道具數量.
            return true;
        }
        if(aVal <= 0){       //減掉的數值.
            return false;
        }
        int _tmpIdx = FindTempPlayerItem(itemID);       //搜尋道具.
        if(_tmpIdx == -1){      //無該道具.
            return false;
        }
        int _tmpCount = GetItemCount(_tmpIdx);      //目前個數.
        if(_tmpCount == 0){    //個數已經為0.
            return false;
        }
        if(_tmpCount < aVal){       
            return false;
        }
        if(!Main.MainMgr.DataMgr.SubPlayerItem(itemID,aVal)){   //減掉道具失敗了,代表沒有該道具了.
            return false;
        }
        return true;
    }
    #endregion
    #region 道具按鈕處理.
    /// <summary>
    /// 點擊道具按鈕.
    /// </summary>
    /// <param name='aIdx'>
    /// A index.
    /// </param>
    void ClickItemButton(int aIdx){
        if(FState != EGameState.GState_Start){      //遊戲暫停中.
            return ;
        }
        if(aIdx < 0){
            return ;
        }
        if(aIdx >= GConst.MaxPlayerBagItem){      //三個灰框.
            return ;
        }
        //道具欄的道具id.
        int _tmpItemID = Main.MainMgr.DataMgr.GetPlayerBagItemIDFormIndex(aIdx);
        if(_tmpItemID == 0){        //該道具欄沒有放任何道具.
            return ;
        }
        ItemInfo _tmpInfo = Main.MainMgr.DataMgr.FindItemDataInfo(_tmpItemID);
        if(_tmpInfo.ID == 0){       //沒有找到該道具.
            return ;
        }
        //為立即使用效果的道具.
        if(GConst.IsImmediateItem((EItemKind)_tmpInfo.ID)){
            InitSelectTip();
            DoUseImmediate(_tmpInfo.ID);     //使用道具.
            return ;
        }
        //須Click不同Tile使用的道具.
        if(FCurUseItem.ID != 0){                      //目前使用的道具ID.
            //按按鈕取消使用道具.
            if(FCurUseItem.ID == _tmpInfo.ID){
                FCurUseItem = ItemInfo.zero;
                ChangRaycastMode();
                InitSelectTip();
                FUIMgr.ReflashTeachItemFinger();
            }
            //按了不同的道具按鈕.
            else{
                FCurUseItem = _tmpInfo;
                InitSelectTip();
                FItemMgr.ShowAllSelectTip(FCurUseItem);
                FRoleMgr.ShowSelectTipForMonsterAndZombie(FCurUseItem);
                FUIMgr.ReflashTeachItemFinger();
            }
        }
        //使用道具.
        else{
            FCurUseItem = _tmpInfo;
            ChangRaycastMode();
            InitSelectTip();
            FItemMgr.ShowAllSelectTip(FCurUseItem);
            FRoleMgr.ShowSelectTipForMonsterAndZombie(FCurUseItem);
            FUIMgr.ReflashTeachItemFinger();
        }
    }
    /// <summary>
    /// 取得現在使用的道具是在哪格.
    /// </summary>
    /// <returns>使用的道具所在的格.-1 為沒在使用道具.</returns>
    public int GetCurrentUseItemInBagIndex(){
        if(FCurUseItem.ID == 0){
            return -1;
        }
        return Main.MainMgr.DataMgr.FindItemFormPlayerBag(FCurUseItem.ID);
    }
    
    void ClickButtonA(){
        ClickItemButton(0);
    }
    void ClickButtonB(){
        ClickItemButton(1);
    }
    void ClickButtonC(){
        ClickItemButton(2);
    }
    #endregion
    #region 道具觸發事件.
    /// <summary>
    /// The goal display and effect update on every pickup. The win triggers only when the count
    /// equals the stage goal exactly.
    /// </summary>
    public void OnPlayerAddGoal(){
        //設定關卡目標.
        FUIMgr.SetGoal(FRoleMgr.Player.GoalCount, FCurtStageInfo.Goal);
        FUIMgr.PlayEffect_Key();
        if(FRoleMgr.Player.GoalCount != FCurtStageInfo.Goal){
            return ;
        }
        FRoleMgr.Player.PlayAni(ERoleAni.RS_Victory);           //勝利.
        FRoleMgr.PlayMonsterAni(ERoleAni.RS_Dead);          //死亡.
        //如果到達關卡目標數,遊戲結束"贏".
        GameWin();
    }
    public void OnPlayerAddTime(){
        AddRemainTime(GConst.ItemAddTime);      //可以設定加多少.
    }
    /// <summary>
    /// Added time is capped at the full stage time. For example, with a StageTime of 60, 55000 ms
    /// plus 10000 ms gives 60000 ms.
    /// </summary>
    private void AddRemainTime(float addTime){
        float _tmpRemainTime = FRemainTime + addTime;
        if (_tmpRemainTime > (FCurtStageInfo.StageTime * 1000f)){
            _tmpRemainTime = (FCurtStageInfo.StageTime * 1000f);
        }
        FRemainTime = _tmpRemainTime;  
        FUIMgr.PlayEffect_Time();       //加時間特效.
    }
    public void OnPlayerAddCoin(){
        Main.MainMgr.DataMgr.AddPlayerBonus(1);
        FUIMgr.SetBonus(Main.MainMgr.DataMgr.PlayerBonus);
        FUIMgr.PlayEffect_Bonus();
    }
    /// <summary>
    /// Moves the player to a random tile from the tile manager's teleport pool. It does nothing
    /// when that pool has no tile.
    /// </summary>
    public void OnPlayerTeleport(){
        int _tmpEmptyIdx = FTileMgr.GetRandEmptyTileFormTeleport();
        if (_tmpEmptyIdx == -1){
            return ;
        }
        Vector3 _tmpEmptyPos = FTileMgr.GetOnePosition(_tmpEmptyIdx);
        FRoleMgr.TeleportPlayerTo(_tmpEmptyPos,_tmpEmptyIdx);
    }
    public void OnPlayerFireOrgan(){
        FRoleMgr.PlayerDead();
    }
    /// <summary>
    /// These four item kinds play the Bun effect at the target when used.
    /// </summary>
    bool IsPlayBunEffect(int useItemID){
        if (useItemID == (int)EItemKind.IK_Bomb){
            return true;
        }
        if (useItemID == (int)EItemKind.IK_Ash){
            return true;
        }
        if (useItemID == (int)EItemKind.IK_Garlic){
            return true;
        }
        if (useItemID == (int)EItemKind.IK_StinkyBomb){
            return true;
        }
        return false;
    }
    #region 立即使用按鈕.
    /// <summary>
    /// Points the key flag at the key item nearest the player's current position. It does nothing
    /// if the flag or a key is missing.
    /// </summary>
    void EnableKeyTip(){
        if (!FKeyTip){
            return ;
        }
        if (!FKeyFlag){
            return ;
        }
        GameObject _tmpKeyGO = FItemMgr.GetNearestKey(FRoleMgr.Player.Position);
        if (!_tmpKeyGO){
            return ;
        }
        CurKey = _tmpKeyGO.GetComponent<TItem>();
        FKeyFlag.SetGoal(_tmpKeyGO);
        FKeyFlag.Appear();
    }
    public void DisableKeyTip(){
        if (!FKeyTip){
            return ;
        }
        if (!FKeyFlag){
            return ;
        }
        CurKey = null;
        FKeyFlag.Disappear();
    }
    /// <summary>
    /// The UI starts at 15 and is then corrected each frame by UpdateDragCameraTime from the GConst
    /// duration.
    /// </summary>
    void UseItemDropCamera(){             //使用掉落道具.
        SwitchDragCamera(true);
        FUIMgr.SetDropTime(15);
        FUIMgr.AppearDropTime();
    }
    void StopItemDropCamera(){
        SwitchDragCamera(false);
        DisappearDropTime();
    }
    void DisappearDropTime(){
        if(!FUIMgr){
            return ;
        }
        FUIMgr.SetDropTime(0);
        FUIMgr.DisAppearDropTime();
    }
    #endregion 
    #endregion
    #endregion Main Logic.
    #region Touch&Click&Drag
    /// <summary>
    /// 檢查可否旋轉Tile
    /// </summary>    
    public bool CheckRotateTile(int aTileIndex){
        if(FRoleMgr.Player.Moving && PlayerCurrentTile == aTileIndex){      //位於該tile.
            return false;
        }
        if(FRoleMgr.Player.FollowTile){                                     //正在跟隨地板.
            return false;
        }
        if(!FRoleMgr.CheckZombieOnTile(aTileIndex)){                      //有殭屍.
            return false;
        }   
        return true;
    }   
    /// <summary>
    /// Routes touch input to MoblieTouch or DesktopTouch by platform.
    /// </summary>
    public void UpdateDetectionTouch(){
        switch(Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                MoblieTouch();
                break;
        default:
                DesktopTouch();
                break;
        }
    }
    /// <summary>
    /// A ray from the UI camera within 100 units on MainUILayer takes priority, so touches on the
    /// HUD never reach the map. Otherwise the main camera casts up to 20 units using the current
    /// mode's mask.
    /// </summary>
    private bool TestTouch(Vector3 aPos,out RaycastHit aHit){
        bool _tmpTouchIsOnUI = false;
        Ray ray = FUIMgr.UICamera.ScreenPointToRay(aPos);         //按了UICamera,
        if(Physics.Raycast(ray, 100, GConst.MainUILayer)){
            _tmpTouchIsOnUI = true;
        }
        if(_tmpTouchIsOnUI){
            aHit = new RaycastHit();
            return false;
        }
        Ray ray2 = FCameraMgr.MainCamera.ScreenPointToRay(aPos);
        if(!Physics.Raycast(ray2, out aHit, 20f, FRaycastMask)){   
            return false;
        }
        return true;
    }
    /// <summary>
    /// Goal and trigger objects are children of a tile, so their parent is rotated. A hit on the
    /// player rotates the player's current tile. Other tags do nothing. The player, zombies and
    /// tutorial finger are only updated when the tile manager accepts the rotation.
    /// </summary>
    public void RotateHitTile(RaycastHit hit, bool aClockwise){
        GameObject tile = null;
        switch(hit.transform.tag){
        case "Tag_Tile":
            tile = hit.transform.gameObject;
            break;
        case "Tag_TileGoal":  //this item has place on tile
        case "Tag_TileTrigger":
            tile = hit.transform.parent.gameObject;
            break;
        case "Player":
            tile = FTileMgr.GetOne(PlayerCurrentTile).gameObject;     //玩家所在的格
            break;     
        } 
        if(tile != null){
            //旋轉Tile........
            if(!FTileMgr.RotateTile(tile,aClockwise)){
                return ;
            }
            int _tmpTileIdx = FTileMgr.GetIndex(tile);
            PlayTileRotateAni(FTileMgr.GetOnePosition(_tmpTileIdx));
            //如果使用的tile為玩家身體所在之處.
            if(_tmpTileIdx == PlayerCurrentTile){
                FRoleMgr.RotatePlayerWithTile(aClockwise);
            }
            //讓殭屍檢查.
            FRoleMgr.CheckRotateZombie(_tmpTileIdx, aClockwise);
            //如果有碰到 教學指標,則讓他消失.
            DisappearGuideFinger(_tmpTileIdx,false);
        }
    }
    /// <summary>
    /// Used by TeachModeRotateTile for preset rotations. It skips the tap effects, player rotation
    /// and zombie checks that RotateHitTile runs.
    /// </summary>
    private void SetRotateTileByIndex(int tileIdx,bool aClockwise){
        Tile _tmpTile = FTileMgr.GetOne(tileIdx);
        if(!_tmpTile){
            return ;
        }
        if(!FTileMgr.SetRotateTile(_tmpTile, aClockwise)){
            return ;
        }
    }
    /// <summary>
    /// Checks the item is still in the bag, applies it to the hit object, and only then removes it
    /// from the bag. If applying fails, aiming mode stays active so another target can be tapped.
    /// If removing fails after the effect, aiming mode ends.
    /// </summary>
    private void DoUseItem(RaycastHit hit){
        //不是要使用的道具. 
        if(! Main.MainMgr.DataMgr.IsItemInBag(FCurUseItem.ID)){
            ReturnClickMode();
            return ;
        }
        //使用道具.
        bool _tmpSuccess = FItemMgr.UseItemToItem(FCurUseItem, hit.transform.gameObject);
        if(!_tmpSuccess){
            return ;
        }
        //減掉道具欄道具.
        if(!SubTempPlayerBagItem(FCurUseItem.ID, 1)){
            ReturnClickMode();
            return ;        
        }
        FItemMgr.DisappearAllSelectTip();       //有使用道具了,消除提示.
        //播放Bun特效.
        if(IsPlayBunEffect(FCurUseItem.ID)){
            PlayBunEffect(hit.transform.position);
        }
        UpdateTeachItem(FCurUseItem.ID);
        ReturnClickMode();
        ReflashBagItem();
    }
    /// <summary>
    /// Stage 4's tutorial moves past step 0 only when a bomb is used.
    /// </summary>
    private void UpdateTeachItem(int itemID){
        switch(FCurtStageInfo.ID){
            case 4:
                int _tmpTeachStep = FUIMgr.InGameTeachStep;
                if(_tmpTeachStep == 0){
                    if(itemID == (int)EItemKind.IK_Bomb){
                        FUIMgr.AddInGameTeachItemStep();
                        FUIMgr.ReflashTeachItemFinger();
                    }                    
                }
                break;
        }   
    }
    /// <summary>
    /// 使用立刻可使用的道具.
    /// </summary>
    private void DoUseImmediate(int itemID){    
        if(! Main.MainMgr.DataMgr.IsItemInBag(itemID)){
            ReturnClickMode();
            return ;
        }        
        //減掉道具欄道具.
        if(!SubTempPlayerBagItem(itemID, 1)){
            ReturnClickMode();
            return ;        
        }
        switch((EItemKind)itemID){
            case EItemKind.IK_Drag:
                UseItemDropCamera();
                break;
            case EItemKind.IK_AddTime:
                AddRemainTime(GConst.ItemAddTimeForImmediateItem);
                break;
            case EItemKind.IK_Tip:
                EnableKeyTip();
                break;
        }
        ReturnClickMode();
        ReflashBagItem();
    }
    /// <summary>
    /// Moblies the touch.
    /// </summary>
    public void MoblieTouch(){
        if(!FCameraMgr.MainCamera){
            return ;
        }
        if(FIsDrag){
            if(Input.touchCount != 2){
                FIsDrag = false;
                return;
            }
            DragCamera();
        }
        else{
            switch(Input.touchCount){
                case 1:
                    Touch _tmpTouch = Input.touches[0];
                    if(_tmpTouch.phase != TouchPhase.Began){
                        return ;
                    }
                    RaycastHit _tmpHitObject;
                    if(!TestTouch(_tmpTouch.position, out _tmpHitObject)){
                        return ;
                    } 
                    if(FUseItemRaycast){    //使用道具.
                        DoUseItem(_tmpHitObject);
                    }
                    else{
                        RotateHitTile(_tmpHitObject, RotateClockwise);      //旋轉tile.
                    }
                    break;
                case 2:
                    FIsDrag = true;
                    break;
            }
        }
    }
    /// <summary>
    /// Left click rotates in the current direction and right click in the opposite direction. Both
    /// use the item instead in aiming mode. A middle press starts dragging until the middle button
    /// is released.
    /// </summary>
    public void DesktopTouch(){     
        if(!FCameraMgr.MainCamera){
            return; 
        }
        if(FIsDrag){
            if(Input.GetMouseButtonUp(2) && FIsDrag){    // middle button. drag
                FIsDrag = false;
                return;
            }
            DragCamera();
        }else if(Input.GetMouseButtonDown(0)){          
            RaycastHit _tmpHitObject;
            if(!TestTouch(Input.mousePosition, out _tmpHitObject)){
                return ;
            }
            if(FUseItemRaycast){
                DoUseItem(_tmpHitObject);
            }else{
                RotateHitTile(_tmpHitObject, RotateClockwise);    
            }   
        }else if(Input.GetMouseButtonDown(1)){          // right button.
            RaycastHit _tmpHitObject;
            if(!TestTouch(Input.mousePosition, out _tmpHitObject)){
                return ;
            }
            if(FUseItemRaycast){
                DoUseItem(_tmpHitObject);
            }else{
                RotateHitTile(_tmpHitObject, !RotateClockwise);   
            }   
        }else if(Input.GetMouseButtonDown(2)){          // middle button
            if(FIsDrag){
                return;
            }
            FIsDrag = true;
        }
    }
    /// <summary>
    /// Drags the camera.
    /// </summary>
    public void DragCamera(){
        if(!IsDragCamera){         //開啟拖曳地圖模式.
            return ;
        }
        if(!FCameraMgr.MainCamera){
            return ;
        }
        float _tmpMouseX=0;
        float _tmpMouseY=0;
        
        _tmpMouseX = Input.GetAxis("Mouse X");
        _tmpMouseY = Input.GetAxis("Mouse Y");
    
        Vector3 _tmpMoveVec = new Vector3(_tmpMouseX,_tmpMouseY,0);
        _tmpMoveVec = FCameraMgr.MainCamera.transform.TransformDirection(_tmpMoveVec);
        _tmpMoveVec.Normalize();
        _tmpMoveVec *=  GConst.GetCameraDragSpeed();      //拖曳速度.
        _tmpMoveVec = new Vector3(-_tmpMoveVec.x, 0f, -_tmpMoveVec.z);
        
        CharacterController _tmpController =  FCameraMgr.MainCamera.GetComponent<CharacterController>();
        if(!_tmpController){
            return ;
        }
        Vector3 _tmpCurCamPos = FCameraMgr.MainCamera.transform.position;
        _tmpController.Move(_tmpMoveVec * Time.deltaTime);
        if(IsCameraOutOfRange()){
            FCameraMgr.MainCamera.transform.position = _tmpCurCamPos;
        }
    }
    /// <summary>
    /// True when the dragged camera has left the allowed range.
    /// </summary>
    private bool IsCameraOutOfRange(){
        if(!FCameraMgr.MainCamera){
            return false;
        }
        //最大允許範圍 為0,0 +5.
        Vector3 _tmpAllowPos = TileMgr.GetOnePosition(0);
        Vector2 _tmpAllowPlan = new Vector2(_tmpAllowPos.x, _tmpAllowPos.z);
        float _tmpAllowMagnitude = _tmpAllowPlan.magnitude + 5f;
        //目前拖曳範圍
        Vector3 _tmpCurPos = FCameraMgr.MainCamera.transform.position;
        Vector2 _tmpCurPlan = new Vector2(_tmpCurPos.x, _tmpCurPos.z);
        float _tmpCurMagnitude = _tmpCurPlan.magnitude;
        //檢查拖曳是否超過限制.
        if(_tmpCurMagnitude <= _tmpAllowMagnitude){
            return false;
        }
        return true;
    }
    #region light point.     
    /// <summary>
    /// Setting zero vertices hides the line without removing the renderer.
    /// </summary>
    public void CleaerLightPoint(){
        if(!FLightPoint){
            return ;
        }
        FLightPoint.SetVertexCount(0);
    }
    /// <summary>
    /// Draws the line by point.
    /// </summary>
    /// <param name='aPosObj'>
    /// A position object.
    /// </param>
    public void SetLightPoint(object[] aPosObj){
        if(aPosObj.Length < 0){
            return ;
        }
        FLightPoint.SetVertexCount(aPosObj.Length);
        for(int i = 0; i< aPosObj.Length;i++){  
            Vector3 _tmpPos = (Vector3)aPosObj[i];
            FLightPoint.SetPosition(i, _tmpPos);
        }
    }
    #endregion
    #endregion Touch&Click&Drag
}
