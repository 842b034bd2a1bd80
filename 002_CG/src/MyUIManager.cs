/*
 * Runs the in-game screens through EZ GUI: the HUD, pause, options, win and lose panels, the
 * reward chest picker, the item stock room, the coin store and a closing story scroll. LoadUI,
 * started from Awake, instantiates one platform-specific prefab per panel, renames it so child
 * paths resolve, wires its buttons back to methods here, then sets IsInited and raises OnUILoaded.
 * Panels are shown and hidden by activating their roots, and each switch sets the input camera
 * mask to the main, sub or third UI layer so that only that group takes clicks. Game actions leave
 * through the public Do* delegates, game data comes from Main.MainMgr, and Update steps the win
 * tally once SetStageWinInfo has armed it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Com.CG.Library;
using Com.CG.PirateQuest;

public class MyUIManager : MonoBehaviour 
{
    /// <summary>
    /// Chest slots on the reward panel. It sizes the FNewAtricle* arrays and NewArticleChestName,
    /// and each chest has two digit sprites.
    /// </summary>
    private const int MaxNewArticleChest = 3;
    /// <summary>
    /// Stock room button count. Slots below MaxStockShopItem show the current shop page, and slots
    /// 6, 7 and 8 mirror the player's bag slots 0, 1 and 2.
    /// </summary>
    private const int MaxStockButton = 9;
    /// <summary>
    /// Shop items per page. It is also the offset where bag slots begin in FCurItemInfo and in the
    /// stock button arrays.
    /// </summary>
    private const int MaxStockShopItem = 6;

    private GameObject FFontObjTitle = null;
    /// <summary>
    /// Item name text in the stock room. InitTextObject builds it from a font prefab, and
    /// AppearStockRoom positions and shows it.
    /// </summary>
    private SpriteText FItemTitle = null;

    private GameObject FFontObjDescant = null;
    /// <summary>
    /// Item description text, built and placed the same way as the title text.
    /// </summary>
    private SpriteText FItemDescant = null;

    private GameObject FUIPause = null;
    private GameObject FUIWin = null;
    private GameObject FUILose = null;
    private GameObject FUIOption = null;

    /// <summary>
    /// Paired switch buttons on the options panel, where A is sound and B is effects. SwitchSound
    /// and SwitchEffect keep the active flags of each pair opposite.
    /// </summary>
    private GameObject FOpBtnOnA = null;
    private GameObject FOpBtnOffA = null;
    private GameObject FOpBtnOnB = null;
    private GameObject FOpBtnOffB = null;

    /// <summary>
    /// Win panel parts. Stars and their sparks are revealed one per star earned. Key, time and
    /// score slots show a digit by playing the frame with that digit's value.
    /// </summary>
    private PackedSprite[] FUIWinStar = new PackedSprite[GConst.MaxStageStar];
    private GameObject[] FUIWinStarEft = new GameObject[GConst.MaxStageStar];
    private PackedSprite[] FUIWinKey = new PackedSprite[2];
    private PackedSprite[] FUIWinTime = new PackedSprite[4];
    private PackedSprite[] FUIWinScore = new PackedSprite[4];

    private GameObject FUINewArticle = null;
    private PackedSprite[] FNewAtricleItem = new PackedSprite[MaxNewArticleChest];
    private PackedSprite[] FNewAtriclePlus = new PackedSprite[MaxNewArticleChest];
    /// <summary>
    /// Two digit sprites per chest: index i*2 holds the tens and i*2+1 the ones of the item count.
    /// </summary>
    private PackedSprite[] FNewAtricleItemNum = new PackedSprite[MaxNewArticleChest * 2];
    private PackedSprite[] FNewAtricleBox = new PackedSprite[MaxNewArticleChest];
    private PackedSprite[] FNewAtricleLight = new PackedSprite[MaxNewArticleChest];
    private UIButton[] FNewAtricleBtn = new UIButton[MaxNewArticleChest];
    /// <summary>
    /// Letter suffixes for child object names, indexed by slot. Every index used with it must stay
    /// below its 12 entries; the largest loop here covers the 9 stock buttons.
    /// </summary>
    private static string[] LetterAry = new string[] { "A", "B", "C", 
                                                       "D", "E", "F",
                                                       "G", "H", "I",
                                                       "J", "K", "L" };

    private GameObject FUIInGame = null;
    private PackedSprite FInGameGO = null;
    private PackedSprite FInGameReady = null;
    private UIButton FInGameBtnPause = null;
    private UIButton FInGameBtnRotate = null;
    private UIButton FInGameBtnRotate2 = null;
    /// <summary>
    /// HUD digit slots. Key, time and stage use slots 0, 1 and 3, 4 for two two-digit groups, and
    /// LoadUI sets slot 2 once to a fixed frame. Bonus uses all four of its slots.
    /// </summary>
    private PackedSprite[] FInGameKey = new PackedSprite[5];
    private PackedSprite[] FInGameBouns = new PackedSprite[4];
    private PackedSprite[] FInGameTime = new PackedSprite[5];
    private PackedSprite[] FInGameStage = new PackedSprite[5];
    /// <summary>
    /// HUD parts per bag slot, indexed like the bag. The CntW/CntR pair shows the count either in
    /// white or as a red zero.
    /// </summary>
    private PackedSprite[] FInGameItemBox = new PackedSprite[GConst.MaxPlayerBagItem];
    private PackedSprite[] FInGameItem = new PackedSprite[GConst.MaxPlayerBagItem];
    private UIButton[] FInGameBtnItem = new UIButton[GConst.MaxPlayerBagItem];
    private PackedSprite[] FInGameItemSelect = new PackedSprite[GConst.MaxPlayerBagItem];
    private PackedSprite[] FInGameItemCntW = new PackedSprite[GConst.MaxPlayerBagItem];
    private PackedSprite[] FInGameItemCntR = new PackedSprite[GConst.MaxPlayerBagItem];
    private PackedSprite[] FInGameItemGrow = new PackedSprite[GConst.MaxPlayerBagItem];
    private PackedSprite FInGameKeyGrow = null;
    private PackedSprite FInGameBonusGrow = null;
    private PackedSprite FInGameTimeGrow = null;
    private PackedSprite FInGameTimeUpGrow = null;
    private GameObject FInGameTimeUpClock = null;
    private GameObject FInGameDragTimeObj = null;
    private GameObject FInGameDragTipObj = null;
    /// <summary>
    /// Names of the three HUD item buttons. ClickItemBtn maps a clicked name to its bag index with
    /// a case-insensitive match.
    /// </summary>
    private static string[] BTN_Item = new string[] { "BTN_Item_A", "BTN_Item_B", "BTN_Item_C" };
    private PackedSprite[] FInGameDragTime = new PackedSprite[2] { null, null };
    /// <summary>
    /// World position of BTN_ROTATE, captured once in LoadUI after instantiation.
    /// </summary>
    public Vector3 RotateBtnPos;

    /// <summary>
    /// One guide finger per bag slot. ReflashTeachItemFinger shows at most one of them.
    /// </summary>
    private GameObject[] FInGameTeachItemFinger = new GameObject[GConst.MaxPlayerBagItem];  
    /// <summary>
    /// Tutorial step counter. InitInGameSetting resets it to 0, DecInGameTeachItemStep keeps it at
    /// 0 or above, and only step 0 can show a finger.
    /// </summary>
    private int FInGameTeachStep = 0;
    public int InGameTeachStep {get{return FInGameTeachStep;}}

    /// <summary>
    /// Digit buffers and running totals of the win tally. CurrentKey and CurrentTime grow by one
    /// per step while FWinGoal and FWinTime shrink by one.
    /// </summary>
    private CalculateInfo FCalculateInfo = CalculateInfo.zero;
    private bool FClockwise = true;

    #region Fields
    private GameObject FUIObject = null;

    /// <summary>
    /// EZ GUI manager found on UIObject. The mask of its first UI camera picks which layer takes
    /// input.
    /// </summary>
    private UIManager FUIManager = null;
    public Camera UICamera = null;

    /// <summary>
    /// Seconds of remaining time still to tally, rounded up from milliseconds in SetStageWinInfo.
    /// </summary>
    private int FWinTime = 0;
    /// <summary>
    /// Keys still to tally. They are counted down before any time is counted.
    /// </summary>
    private byte FWinGoal = 0;
    /// <summary>
    /// Stage being tallied. An ID of 0 makes CalculateWinInfo return false at once.
    /// </summary>
    private StageInfo FCurStageInfo;

    /// <summary>
    /// Arms UpdateWinInfo. SetStageWinInfo sets it, and Start and ShowWinUI clear it.
    /// </summary>
    private bool FReadyToShow = false;

    /// <summary>
    /// Tally phase counter. CalculateWinInfo stops changing anything once it reaches
    /// GConst.CalculateDoneState.
    /// </summary>
    private byte FCalculateState = 0;
    /// <summary>
    /// Time gathered since the last tally step. The delay starts at 0.1 s and drops to 0 when time
    /// counting begins.
    /// </summary>
    private float FUpdateTime = 0.0f;
    private float FWaitForUpdateTime = 0.0f;
    #endregion

    /// <summary>
    /// LoadUI sets this once all panels are built. Most HUD setters return early while it is false.
    /// </summary>
    public  bool IsInited = false;
    /// <summary>
    /// Outgoing hooks that the game assigns. OnUILoaded fires at the end of LoadUI, and the others
    /// fire from the button handlers here.
    /// </summary>
    public  DDoGUIButton OnUILoaded;
    public  DDoGUIButton DoPause;
    public DDoGUIButton DoBackToGame;
    public  DDoGUIButton DoBackToMenu;
    public DDoGUIButton DoRestartGame;
    public DDoGUIButton DoNextStage;
    public DDoGUIButton DoOptions;
    public  DDoGUIButton DoSwitchRotate;
    public  DDoGUIButton DoItemA;
    public  DDoGUIButton DoItemB;
    public  DDoGUIButton DoItemC;
    /// <summary>
    /// Stock button names, also used for the matching ITEM_SELECT_FRAME children.
    /// GetCurrentSelectStockButton maps a clicked name back to its slot.
    /// </summary>
    private static readonly string[] StockButtonName = new string[MaxStockButton] 
                                                        { "BTN_Item_A", "BTN_Item_B", "BTN_Item_C", 
                                                          "BTN_Item_D", "BTN_Item_E", "BTN_Item_F",
                                                          "BTN_Item_G", "BTN_Item_H", "BTN_Item_I"  };

    /// <summary>
    /// Chest parent names. ClickSelectChest matches the parent of the clicked button against these.
    /// </summary>
    private static string[] NewArticleChestName = new string[MaxNewArticleChest]
                                                            { "Chest_A", "Chest_B", "Chest_C"};
    /// <summary>
    /// Coin pack button names. The index of the clicked name picks GConst.StoreProductID[index].
    /// </summary>
    private static readonly string[] BuyCoinsButtonName = new string[]
                                                            { "BTN_Blue_A", "BTN_Blue_B", "BTN_Blue_C"};
                                                            
    private GameObject FStockRoomUI = null;
    /// <summary>
    /// Stock room sprite and button arrays, allocated in Awake: nine slots each for buttons, icons,
    /// frames and counts, plus digit sprites for the price and the player's coins.
    /// </summary>
    private UIButton[] FBtnItem = null;
    private PackedSprite[] FItemIcon = null;
    private PackedSprite[] FItemFrame = null;
    private PackedSprite[] FItemStack = null;
    private PackedSprite[] FItemStackRed = null;
    private PackedSprite[] FItemPrice = null;
    private PackedSprite[] FStockRoomPlayerBouns = null;
    private UIButton FStockBtnUp = null;
    private UIButton FStockBtnDown = null;

    /// <summary>
    /// Current shop page and the page count. InitStockRoomUI sets the count to 2, and the arrow
    /// handlers clamp the page into 0 to count-1.
    /// </summary>
    private int FCurItemPage = 0;
    private int FMaxItemPage = 0;
    /// <summary>
    /// Shop item last picked in the stock room. ClickStockBuy buys this ID, and 0 means nothing is
    /// picked.
    /// </summary>
    private int FCurrentSelectItemID = 0;
    /// <summary>
    /// Item data shown in the nine stock slots. Entries 0-5 come from the shop page, 6-8 come from
    /// the bag, and ID 0 marks an empty slot.
    /// </summary>
    private ItemInfo[] FCurItemInfo = null;

    private GameObject FStoryP2UI = null;
    private GameObject FStoryP2Ani = null;

    /// <summary>
    /// Items priced above 0, keyed by item ID. Start builds it, and it serves as the shop list.
    /// </summary>
    public Dictionary<int, ItemInfo> ItemDic = new Dictionary<int, ItemInfo>();

    private GameObject FStoreUI = null;
    private UIButton FStockBtnPlus = null;


    #region Unity callback methods
    void Awake() 
    {
        // If several cameras carry the tag Tag_GUICamera, the last one wins. LoadUI sets its
        // orthographic size, so at least one must exist.
        foreach (Camera obj in Camera.allCameras)
        {
            if (obj.tag != "Tag_GUICamera")
            {
                continue;
            }
            UICamera = obj;
        }
        
        // Needs an object named UIObject that carries a UIManager. Every panel and text object is
        // parented under it.
        FUIObject = GameObject.Find("UIObject");
        FUIManager = FUIObject.GetComponent<UIManager>();
        
        // Input starts on the main UI layer only, the same as ChangeLayerToMain.
        FUIManager.uiCameras[0].mask = (1 << (int)PhysicsLayer.LAYER_MyUI);
        
        FBtnItem = new UIButton[MaxStockButton];
        FItemIcon = new PackedSprite[MaxStockButton];
        FItemFrame = new PackedSprite[MaxStockButton];
        FItemStack = new PackedSprite[MaxStockButton];
        FItemStackRed = new PackedSprite[MaxStockButton];
        FItemPrice = new PackedSprite[GConst.MaxNumber3];
        FStockRoomPlayerBouns = new PackedSprite[GConst.MaxNumber4];
        FCurItemInfo = new ItemInfo[MaxStockButton];
        FCurItemInfo.Initialize();

        // Creates the two stock room text objects, with empty text, before any panel loads.
        InitTextObject();

        // The coroutine runs up to its first wait inside Awake. The rest of loading spreads over
        // the next second or so.
        StartCoroutine(LoadUI());
    }

    void Start()
    {
        FReadyToShow = false;

        // Builds the shop list after Awake, reading item data from DataMgr.
        SettingShopItem();
    }

    void Update()
    {
        // Only the win tally needs per-frame work here.
        UpdateWinInfo();
    }
    #endregion

    void OnDestroy()
    {
        //注销事件
        Main.MainMgr.BuyCoinsSucceededEvent -= OnBuyCoinsSucceeded;
    }

    
    /// <summary>
    /// Advances the win tally one step each time FUpdateTime reaches FWaitForUpdateTime: one key
    /// every 0.1 s, then one second per frame once the delay drops to 0. Runs only at the end of a
    /// won round, after SetStageWinInfo has armed it.
    /// </summary>
    void UpdateWinInfo()
    {
        if (Main.MainMgr.GameMgr.State != EGameState.GState_End)
        {
            return;
        }

        if (Main.MainMgr.GameMgr.GameOutcome != EGameOutcome.GOutcome_Win)
        {
            return;
        }

        if (FReadyToShow == false)
        {
            return;
        }

        FUpdateTime += Time.deltaTime;
        if (FUpdateTime < FWaitForUpdateTime)
        {
            return;
        }

        // The timer resets before the step, so a long frame still yields one step rather than
        // several.
        FUpdateTime = 0.0f;
        // False means the tally is finished or no stage is set. The panel then keeps the last
        // digits drawn.
        if (CalculateWinInfo(true) == false)
        {
            return;
        }
        ShowStageWinInfoToUI();
    }

    #region MyUIManager internal methods


    /// <summary>
    /// Builds the panels in order, with a 0.2 s wait between most of them, while the loading screen
    /// stays up. Each prefab is instantiated and renamed to its prefab name, so that paths like
    /// name + "/BTN_MENU" resolve instead of the default clone name. It is then wired and parented
    /// to UIObject. A prefab that fails to load leaves its fields null, and the show methods check
    /// for that.
    /// </summary>
    IEnumerator LoadUI()
    {
        Main.MainMgr.AppearLoading();

        IsInited = false;

        string pauseName;
        string winName;
        string loseName;
        string opName;
        string artName;
        string igName;
        string stockName;
        string sP2Name;
        string buycoinsName;
        

        #region Platform prefab names
        // Picks the prefab set and camera zoom by platform. Android uses the _Android prefabs, iOS
        // uses _IPAD at 1024 px wide and _IPHONE otherwise, and every other platform, the editor
        // included, uses _IPAD.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                {
                    pauseName = "Pause_Android";
                    winName = "Success_Android";
                    loseName = "Fail_Android";
                    opName = "Options_Android";
                    artName = "NewArticle_Android";
                    igName = "Sence_GamePlay_Android";
                    stockName = "StockRoom_Android";
                    sP2Name = "Story_P2_Android";
                    buycoinsName = "BuyCoins_Android";
                    UICamera.orthographicSize = GConst.CameraSize_Android;
                }
                break;
            case RuntimePlatform.IPhonePlayer:
                {
                    if (Screen.width == GConst.ScreenSize_IPad)
                    {
                        pauseName = "Pause_IPAD";
                        winName = "Success_IPAD";
                        loseName = "Fail_IPAD";
                        opName = "Options_IPAD";
                        artName = "NewArticle_IPAD";
                        igName = "Sence_GamePlay_IPAD";
                        stockName = "StockRoom_IPAD";
                        sP2Name = "Story_P2_IPAD";
                        buycoinsName = "BuyCoins_IPAD";
                        UICamera.orthographicSize = GConst.CameraSize_IPad;
                    }
                    else
                    {
                        pauseName = "Pause_IPHONE";
                        winName = "Success_IPHONE";
                        loseName = "Fail_IPHONE";
                        opName = "Options_IPHONE";
                        artName = "NewArticle_IPHONE";
                        igName = "Sence_GamePlay_IPHONE";
                        stockName = "StockRoom_IPHONE";
                        sP2Name = "Story_P2_IPHONE";
                        buycoinsName = "BuyCoins_IPHONE";
                        UICamera.orthographicSize = GConst.CameraSize_IPhone;
                    }
                }
                break;
                
            default:
                {
                    pauseName = "Pause_IPAD";
                    winName = "Success_IPAD";
                    loseName = "Fail_IPAD";
                    opName = "Options_IPAD";
                    artName = "NewArticle_IPAD";
                    igName = "Sence_GamePlay_IPAD";
                    stockName = "StockRoom_IPAD";
                    sP2Name = "Story_P2_IPAD";
                    buycoinsName = "BuyCoins_IPAD";
                    UICamera.orthographicSize = GConst.CameraSize_IPad;
                }
                break;
        }
        #endregion

        // Depth per panel group: win and lose at z 50, HUD and story at 0, pause-level panels at
        // -10 and the coin store at -50.
        Vector3 aMainPos = new Vector3(0,100,50);
        Vector3 aGamePos = new Vector3(0,100,0);
        Vector3 aPausePos = new Vector3(0,100,-10);
        Vector3 aThirdPos = new Vector3(0,100,-50);
        const float waitTime = 0.2f;

        UnityEngine.Object psObj = Resources.Load("01.Art/UI/" + pauseName);
        if (psObj)
        {
            FUIPause = Instantiate(psObj, aPausePos, Quaternion.identity) as GameObject;
            FUIPause.name = pauseName;
            EZGUIUtil.SetUIButtonInvokeMethod(pauseName + "/BTN_RESTART", this, "ClickRestartGame");
            EZGUIUtil.SetUIButtonInvokeMethod(pauseName + "/BTN_MENU", this, "ClickBackToMenu");
            EZGUIUtil.SetUIButtonInvokeMethod(pauseName + "/BTN_OPTION", this, "AppearOption");
            EZGUIUtil.SetUIButtonInvokeMethod(pauseName + "/BTN_BACKtoGAME", this, "ClickBackToGame");
            EZGUIUtil.SetUIButtonInvokeMethod(pauseName + "/BTN_STOCKROOM", this, "InitStockRoomUI");
            // All path lookups for this panel happen above, while it is still active, because
            // GameObject.Find skips inactive objects.
            FUIPause.SetActiveRecursively(false);
            if (FUIObject)
            {
                FUIPause.transform.parent = FUIObject.transform;
            }
        }
        yield return new WaitForSeconds(waitTime);

        UnityEngine.Object winObj = Resources.Load("01.Art/UI/" + winName);
        if (winObj)
        {
            FUIWin = Instantiate(winObj, aMainPos, Quaternion.identity) as GameObject;
            FUIWin.name = winName;
            EZGUIUtil.SetUIButtonInvokeMethod(winName + "/BTN_MENU", this, "ClickWinMenu");
            
            FUIWinStar[0] = ObjectController.GetScriptFormObject<PackedSprite>(winName + "/BigStar_A");
            FUIWinStar[1] = ObjectController.GetScriptFormObject<PackedSprite>(winName + "/BigStar_B");
            FUIWinStar[2] = ObjectController.GetScriptFormObject<PackedSprite>(winName + "/BigStar_C");
            FUIWinStarEft[0] = GameObject.Find(winName + "/STAR_SparkA");
            FUIWinStarEft[1] = GameObject.Find(winName + "/STAR_SparkB");
            FUIWinStarEft[2] = GameObject.Find(winName + "/STAR_SparkC");

            FUIWinKey[0] = ObjectController.GetScriptFormObject<PackedSprite>(winName + "/NUMBERS_KEY/KeyA");
            FUIWinKey[1] = ObjectController.GetScriptFormObject<PackedSprite>(winName + "/NUMBERS_KEY/KeyB");
            FUIWinTime[0] = ObjectController.GetScriptFormObject<PackedSprite>(winName + "/NUMBERS_TIME/TimeA");
            FUIWinTime[1] = ObjectController.GetScriptFormObject<PackedSprite>(winName + "/NUMBERS_TIME/TimeB");
            FUIWinTime[2] = ObjectController.GetScriptFormObject<PackedSprite>(winName + "/NUMBERS_TIME/TimeD");
            FUIWinTime[3] = ObjectController.GetScriptFormObject<PackedSprite>(winName + "/NUMBERS_TIME/TimeE");
            FUIWinScore[0] = ObjectController.GetScriptFormObject<PackedSprite>(winName + "/NUMBERS_SCORE/ScoreA");
            FUIWinScore[1] = ObjectController.GetScriptFormObject<PackedSprite>(winName + "/NUMBERS_SCORE/ScoreB");
            FUIWinScore[2] = ObjectController.GetScriptFormObject<PackedSprite>(winName + "/NUMBERS_SCORE/ScoreC");
            FUIWinScore[3] = ObjectController.GetScriptFormObject<PackedSprite>(winName + "/NUMBERS_SCORE/ScoreD");
            EZGUIUtil.SetUIButtonInvokeMethod(winName + "/BTN_AGAIN", this, "ClickWinAgain");
            EZGUIUtil.SetUIButtonInvokeMethod(winName + "/BTN_NEXT", this, "ClickWinNext");
            FUIWin.SetActiveRecursively(false);
            if (FUIWin)
            {
                FUIWin.transform.parent = FUIObject.transform;
            }
        }
        yield return new WaitForSeconds(waitTime);

        UnityEngine.Object loseObj = Resources.Load("01.Art/UI/" + loseName);
        if (loseObj)
        {
            FUILose = Instantiate(loseObj, aMainPos, Quaternion.identity) as GameObject;
            FUILose.name = loseName;
            EZGUIUtil.SetUIButtonInvokeMethod(loseName + "/BTN_AGAIN", this, "ClickLoseAgain");
            EZGUIUtil.SetUIButtonInvokeMethod(loseName + "/BTN_STAGE", this, "ClickLoseStage");
            FUILose.SetActiveRecursively(false);
            if (FUILose)
            {
                FUILose.transform.parent = FUIObject.transform;
            }
        }
        yield return new WaitForSeconds(waitTime);

        UnityEngine.Object opsObj = Resources.Load("01.Art/UI/" + opName);
        if (opsObj)
        {
            FUIOption = Instantiate(opsObj, aPausePos, Quaternion.identity) as GameObject;
            FUIOption.name = opName;
            FOpBtnOnA = GameObject.Find(opName + "/BTN_ON_A");
            FOpBtnOffA = GameObject.Find(opName + "/BTN_OFF_A");
            FOpBtnOnB = GameObject.Find(opName + "/BTN_ON_B");
            FOpBtnOffB = GameObject.Find(opName + "/BTN_OFF_B");

            EZGUIUtil.SetUIButtonInvokeMethod(opName + "/BTN_ON_A", this, "SwitchSound");
            EZGUIUtil.SetUIButtonInvokeMethod(opName + "/BTN_OFF_A", this, "SwitchSound");
            EZGUIUtil.SetUIButtonInvokeMethod(opName + "/BTN_ON_B", this, "SwitchEffect");
            EZGUIUtil.SetUIButtonInvokeMethod(opName + "/BTN_OFF_B", this, "SwitchEffect");
            EZGUIUtil.SetUIButtonInvokeMethod(opName + "/BTN_RETURN", this, "DisappearOption");
            FUIOption.SetActiveRecursively(false);
            if (FUIOption)
            {
                FUIOption.transform.parent = FUIObject.transform;
            }
        }

        
        UnityEngine.Object naObj = Resources.Load("01.Art/UI/" + artName);
        if (naObj)
        {
            FUINewArticle = Instantiate(naObj, aPausePos, Quaternion.identity) as GameObject;
            FUINewArticle.name = artName;

            // Each chest child path is artName/Chest_<letter>/..., with letters A-C taken from
            // LetterAry.
            for (int i = 0; i < MaxNewArticleChest; ++i)
            {
                FNewAtricleItem[i] = ObjectController.GetScriptFormObject<PackedSprite>(artName + "/Chest_" + 
                                                                                            LetterAry[i] + "/Items");
                FNewAtriclePlus[i] = ObjectController.GetScriptFormObject<PackedSprite>(artName + "/Chest_" + 
                                                                                            LetterAry[i] + "/Plus");
                FNewAtricleBox[i] = ObjectController.GetScriptFormObject<PackedSprite>(artName + "/Chest_" +
                                                                                            LetterAry[i] + "/Chest");
                FNewAtricleLight[i] = ObjectController.GetScriptFormObject<PackedSprite>(artName + "/Chest_" +
                                                                                            LetterAry[i] + "/GreenLight");
                FNewAtricleBtn[i] = EZGUIUtil.SetUIButtonValueChangedDelegate(artName + "/Chest_" + LetterAry[i] 
                                                                                + "/BTN_ItemSelect", ClickSelectChest);

                // Count digits for chest i go into slots i*2 and i*2+1; chest 2 uses slots 4 and
                // 5.
                int aIdx = i * 2;
                FNewAtricleItemNum[aIdx] = ObjectController.GetScriptFormObject<PackedSprite>(artName + "/Chest_" + 
                                                                                                LetterAry[i] + "/Numbers_White_A");
                FNewAtricleItemNum[aIdx+1] = ObjectController.GetScriptFormObject<PackedSprite>(artName + "/Chest_" + 
                                                                                                LetterAry[i] + "/Numbers_White_B");
            }
            FUINewArticle.SetActiveRecursively(false);
            if (FUIObject)
            {
                FUINewArticle.transform.parent = FUIObject.transform;
            }
        }
        yield return new WaitForSeconds(waitTime);

        UnityEngine.Object igObj = Resources.Load("01.Art/UI/" + igName);
        if (igObj)
        {
            FUIInGame = Instantiate(igObj, aGamePos, Quaternion.identity) as GameObject;
            FUIInGame.name = igName;

            for (int i = 0; i < FInGameKey.Length; ++i)
            {
                FInGameKey[i] = ObjectController.GetScriptFormObject<PackedSprite>(igName + "/KEY_GROUP/Numbers_White_" 
                                                                                        + LetterAry[i]);
                if (!FInGameKey[i])
                {
                    Debug.LogError("FInGameKey" + i);
                }
            }
            // Slot 2 sits between the current and goal key digits and is given a fixed frame here.
            // SetGoal never writes it.
            FInGameKey[2].PlayAnim(11);

            for (int i = 0; i < FInGameBouns.Length; ++i)
            {
                FInGameBouns[i] = ObjectController.GetScriptFormObject<PackedSprite>(igName + "/COIN_GROUP/Numbers_White_" 
                                                                                        + LetterAry[i]);
            }

            for (int i = 0; i < FInGameTime.Length; ++i)
            {
                FInGameTime[i] = ObjectController.GetScriptFormObject<PackedSprite>(igName + "/TIME_GROUP/Numbers_Red_" 
                                                                                        + LetterAry[i]);
            }
            // Fixed frame for the slot between minutes and seconds. SetRemainTime writes only
            // slots 0, 1, 3 and 4.
            FInGameTime[2].PlayAnim(10);

            for (int i = 0; i < FInGameStage.Length; ++i)
            {
                FInGameStage[i] = ObjectController.GetScriptFormObject<PackedSprite>(igName + "/STAGE_GROUP/Numbers_White_" 
                                                                                        + LetterAry[i]);
            } 
            // Fixed frame between the stage and sub-stage digits, which SetStage leaves untouched.
            FInGameStage[2].PlayAnim(10);
            FInGameGO = ObjectController.GetScriptFormObject<PackedSprite>(igName + "/GO");
            FInGameReady = ObjectController.GetScriptFormObject<PackedSprite>(igName + "/READY");
            
            for (int i = 0; i < GConst.MaxPlayerBagItem; ++i)
            {
                FInGameItemBox[i] = ObjectController.GetScriptFormObject<PackedSprite>(igName + "/ITEM_STASH_" + LetterAry[i]);
                FInGameItem[i] = ObjectController.GetScriptFormObject<PackedSprite>(igName + "/Items_" + LetterAry[i]);
                FInGameBtnItem[i] = EZGUIUtil.SetUIButtonValueChangedDelegate(igName + "/BTN_ITEM_SELECT/BTN_Item_" 
                                                                                + LetterAry[i], ClickItemBtn);
                FInGameItemSelect[i] = ObjectController.GetScriptFormObject<PackedSprite>(igName + 
                                                                            "/BTN_ITEM_SELECT/Item_Select_Small_" + LetterAry[i]);
                FInGameItemCntW[i] = ObjectController.GetScriptFormObject<PackedSprite>(igName + "/ITEM_Number_" + 
                                                                                LetterAry[i] + "/Numbers_White");
                FInGameItemCntR[i] = ObjectController.GetScriptFormObject<PackedSprite>(igName + "/ITEM_Number_" + 
                                                                                LetterAry[i] + "/Numbers_Red");
                FInGameItemGrow[i] = ObjectController.GetScriptFormObject<PackedSprite>(igName + 
                                                                            "/BTN_ITEM_SELECT/Item_Select_Grow_" + LetterAry[i]);
                // Finger names count from 1, so bag slot 0 uses GuideFinger_B_1.
                FInGameTeachItemFinger[i] = GameObject.Find(igName + "/GuideFinger_B_" + (i + 1).ToString());
            }

            FInGameBtnPause = EZGUIUtil.SetUIButtonInvokeMethod(igName + "/BTN_PAUSE", this, "ClickPause");
            FInGameBtnRotate = EZGUIUtil.SetUIButtonInvokeMethod(igName + "/BTN_ROTATE", this, "ClickRotate");
            FInGameBtnRotate2 = EZGUIUtil.SetUIButtonInvokeMethod(igName + "/BTN_ROTATE2", this, "ClickRotate");
            RotateBtnPos = FInGameBtnRotate.gameObject.transform.position;

            FInGameKeyGrow = ObjectController.GetScriptFormObject<PackedSprite>(igName + "/Spark_toKey");
            FInGameBonusGrow = ObjectController.GetScriptFormObject<PackedSprite>(igName + "/Spark_toCoin");
            FInGameTimeGrow = ObjectController.GetScriptFormObject<PackedSprite>(igName + "/Spark_toTime");
            FInGameTimeUpGrow = ObjectController.GetScriptFormObject<PackedSprite>(igName + "/TIME_GROUP/Red_Grow");
            // The clock animation stays disabled until PlayEffect_TimeUp turns it on.
            FInGameTimeUpClock = GameObject.Find(igName + "/TIME_GROUP/CLOCK");
            if (FInGameTimeUpClock)
            {
                if (FInGameTimeUpClock.animation)
                {
                    FInGameTimeUpClock.animation.enabled = false;
                }
            }
            FInGameDragTimeObj = GameObject.Find(igName + "/TimeUp_ObjectGroup");
            FInGameDragTime[0] = ObjectController.GetScriptFormObject<PackedSprite>(igName + 
                                                                                    "/TimeUp_ObjectGroup/Numbers_Red_F");
            FInGameDragTime[1] = ObjectController.GetScriptFormObject<PackedSprite>(igName + 
                                                                                    "/TimeUp_ObjectGroup/Numbers_Red_G");
            FInGameDragTipObj = GameObject.Find(igName + "/GuideFinger_C");
			
            // Unlike the other panels, the HUD stays active after loading. The sprites that must
            // start hidden are hidden below, because this recursive activation has just turned
            // them on.
            FUIInGame.SetActiveRecursively(true);

            for (int i = 0; i < GConst.MaxPlayerBagItem; ++i)
            {
                if (FInGameItemSelect[i])
                {
                    FInGameItemSelect[i].Hide(true);
                }
                if (FInGameItemGrow[i])
                {
                    FInGameItemGrow[i].Hide(true);
                }
            }


            if (FInGameBtnRotate2)
            {
                FInGameBtnRotate2.Hide(true);
            }
            if (FInGameKeyGrow)
            {
                FInGameKeyGrow.Hide(true);
            }
            if (FInGameBonusGrow)
            {
                FInGameBonusGrow.Hide(true);
            }
            if (FInGameTimeGrow)
            {
                FInGameTimeGrow.Hide(true);
            }
            if (FInGameTimeUpGrow)
            {
                FInGameTimeUpGrow.Hide(true);
            }
            // The drop-time group and its tip finger start inactive, and AppearDropTime shows
            // them.
            FInGameDragTimeObj.SetActiveRecursively(false);
            FInGameDragTipObj.SetActiveRecursively(false);
            if (FUIObject)
            {
                FUIInGame.transform.parent = FUIObject.transform;
            }
        }

        yield return new WaitForSeconds(waitTime);

        UnityEngine.Object stockObj = Resources.Load("01.Art/UI/" + stockName);
        if (stockObj)
        {
            FStockRoomUI = Instantiate(stockObj, aPausePos, Quaternion.identity) as GameObject;
            if (FStockRoomUI)
            {
                FStockRoomUI.name = stockName;
                // Each stock room control is moved to LAYER_StockRoomUI one at a time, because
                // setting a GameObject's layer does not change its children.
                FStockRoomUI.layer = (int)PhysicsLayer.LAYER_StockRoomUI;
                for (int i = 0; i < MaxStockButton; ++i)
                {
                    FBtnItem[i] = EZGUIUtil.SetUIButtonValueChangedDelegate(stockName + "/BTN_ITEM_SELECT/" 
                                                                                + StockButtonName[i], ClickStockItemButton);
                    FBtnItem[i].gameObject.layer = (int)PhysicsLayer.LAYER_StockRoomUI;
                    FItemIcon[i] = ObjectController.GetScriptFormObject<PackedSprite>(stockName + "/StockRoom_Items/Items_" 
                                                                                + LetterAry[i]);
                    FItemIcon[i].gameObject.layer = (int)PhysicsLayer.LAYER_StockRoomUI;
                    if (!FItemIcon[i])
                    {
                        Debug.LogError("FItemIcon[i]" + i);
                    }
                    FItemFrame[i] = ObjectController.GetScriptFormObject<PackedSprite>(stockName + "/ITEM_SELECT_FRAME/" 
                                                                                       + StockButtonName[i]);
                    FItemFrame[i].gameObject.layer = (int)PhysicsLayer.LAYER_StockRoomUI;
                    if (!FItemFrame[i])
                    {
                        Debug.LogError("FItemFrame[i]" + i);
                    }
                    // Count children are numbered from 1, so slot 0 reads Numbers_A1.
                    FItemStack[i] = ObjectController.GetScriptFormObject<PackedSprite>(stockName + "/Numbers_A" + 
                                                                                       (i + 1).ToString() + "/Numbers_White");
                    FItemStack[i].gameObject.layer = (int)PhysicsLayer.LAYER_StockRoomUI;
                    if (!FItemStack[i])
                    {
                        Debug.LogError("FItemStack[i]" + i);
                    }
                    FItemStackRed[i] = ObjectController.GetScriptFormObject<PackedSprite>(stockName + "/Numbers_A" + 
                                                                                       (i + 1).ToString() + "/Numbers_Red");
                    FItemStackRed[i].gameObject.layer = (int)PhysicsLayer.LAYER_StockRoomUI;
                    if (!FItemStackRed[i])
                    {
                        Debug.LogError("FItemStackRed" + i);
                    }
                }



                // BTN_ToRight moves to the next page through ClickStockItemDown, and BTN_ToLeft
                // moves to the previous page.
                FStockBtnDown = EZGUIUtil.SetUIButtonInvokeMethod(stockName + "/BTN_ToRight", this, "ClickStockItemDown");
                FStockBtnDown.gameObject.layer = (int)PhysicsLayer.LAYER_StockRoomUI;
                FStockBtnUp = EZGUIUtil.SetUIButtonInvokeMethod(stockName + "/BTN_ToLeft", this, "ClickStockItemUp");
                FStockBtnUp.gameObject.layer = (int)PhysicsLayer.LAYER_StockRoomUI;
                UIButton tmp = EZGUIUtil.SetUIButtonInvokeMethod(stockName + "/BTN_Buy", this, "ClickStockBuy");
                tmp.gameObject.layer = (int)PhysicsLayer.LAYER_StockRoomUI;
                tmp = EZGUIUtil.SetUIButtonInvokeMethod(stockName + "/BTN_RETURN", this, "ClickStockReturn");
                tmp.gameObject.layer = (int)PhysicsLayer.LAYER_StockRoomUI;
                
                for (int i = 0; i < FStockRoomPlayerBouns.Length; ++i)
                {
                    FStockRoomPlayerBouns[i] = ObjectController.GetScriptFormObject<PackedSprite>(stockName + 
                                                                                                  "/Numbers_Bouns/Numbers_" + 
                                                                                                  LetterAry[i]);
                    FStockRoomPlayerBouns[i].gameObject.layer = (int)PhysicsLayer.LAYER_StockRoomUI;
                    if (!FStockRoomPlayerBouns[i])
                    {
                        Debug.LogError("FPlayerBouns[i]" + i);
                    }
                }

                for (int i = 0; i < FItemPrice.Length; ++i)
                {
                    FItemPrice[i] = ObjectController.GetScriptFormObject<PackedSprite>(stockName + "/Numbers_Price/Numbers_" 
                                                                                       + LetterAry[i]);
                    FItemPrice[i].gameObject.layer = (int)PhysicsLayer.LAYER_StockRoomUI;
                    if (!FItemPrice[i])
                    {
                        Debug.LogError("FItemPrice[i]" + i);
                    }
                }
                FStockBtnPlus = EZGUIUtil.SetUIButtonInvokeMethod(stockName + "/BTN_Plus", this, "AppearStoreUI");
                FStockBtnPlus.gameObject.layer = (int)PhysicsLayer.LAYER_StockRoomUI;
                
                // The panel is parented and only then deactivated, once all the lookups by path
                // are done.
                FStockRoomUI.transform.parent = FUIObject.transform;
                FStockRoomUI.SetActiveRecursively(false);
            }
        }

        yield return new WaitForSeconds(waitTime);

        UnityEngine.Object sP2Obj = Resources.Load("01.Art/UI/" + sP2Name);
        if (sP2Obj)
        {
            FStoryP2UI = Instantiate(sP2Obj, aGamePos, Quaternion.identity) as GameObject;
            FStoryP2UI.name = sP2Name;
            // Only the scroll animation is tracked. When it ends, the player is sent back to the
            // menu.
            FStoryP2Ani = GameObject.Find(sP2Name + "/Story_P2/Story_P2_10_Scroll");
            GameObject aBGObj = GameObject.Find(sP2Name + "/Black_BG");
            // Tapping the black background skips the story.
            EZGUIUtil.SetupButtonEventUse3DButton(aBGObj, this, "SkipPlayStoryP2Ani");
            FStoryP2UI.SetActiveRecursively(false);
            if (FUIObject)
            {
                FStoryP2UI.transform.parent = FUIObject.transform;
            }
        }

        yield return new WaitForSeconds(waitTime);

        UnityEngine.Object storeObj = Resources.Load("01.Art/UI/" + buycoinsName);
        if (storeObj)
        {
            FStoreUI = Instantiate(storeObj, aThirdPos, Quaternion.identity) as GameObject;
            FStoreUI.name = buycoinsName;
            UIButton tmp;

            for (int i = 0; i < BuyCoinsButtonName.Length; ++i)
            {
                // All three coin buttons share one handler, which tells them apart by name.
                tmp = EZGUIUtil.SetUIButtonValueChangedDelegate(buycoinsName + "/" + BuyCoinsButtonName[i], ClickStockRoomBuyCoin);
                tmp.gameObject.layer = (int)PhysicsLayer.LAYER_StoreUI;
            }
            tmp = EZGUIUtil.SetUIButtonInvokeMethod(buycoinsName + "/BTN_BACKtoGAME", this, "DisappearStoreUI");
            tmp.gameObject.layer = (int)PhysicsLayer.LAYER_StoreUI;

            if (FUIObject)
            {
                FStoreUI.transform.parent = FUIObject.transform;
            }
            FStoreUI.SetActiveRecursively(false);

            //添加到监听的事件
            // Subscribes only when the store prefab exists. OnDestroy unsubscribes either way,
            // which is harmless.
            Main.MainMgr.BuyCoinsSucceededEvent += new Main.BuyCoinsSuccessDelegate(OnBuyCoinsSucceeded);
        }

        yield return new WaitForSeconds(waitTime);

        // Applies the rotate icon and tutorial finger now that the HUD exists, then hides loading
        // and hands over to the game.
        InitInGameSetting();
        Main.MainMgr.DisappearLoading();
        IsInited = true;
        if (OnUILoaded != null)
        {
            OnUILoaded();
        }
    }
    #endregion

    #region Check Game Win Info.
    /// <summary>
    /// Arms the win tally. aTime is the remaining time in milliseconds, rounded up to whole
    /// seconds: 61500 gives 61 + 1 = 62, while 61000 gives 61. It resets the totals, draws the
    /// starting digits once without counting, then sets FReadyToShow. ShowWinUI clears that flag,
    /// so this call must follow ShowWinUI for the tally to run.
    /// </summary>
    public void SetStageWinInfo(float aTime, byte aGoal, StageInfo stageInfo)
    {
        float tmp = aTime % 1000.0f;
        FWinTime = (int)(aTime / 1000.0f);
        if (tmp > 0)
        {
            FWinTime++;
        }
        FWinGoal = aGoal;
        Debug.Log("FWinTime: " + FWinTime + "FWinGoal: " + FWinGoal);

        FUpdateTime = 0.0f;
        FWaitForUpdateTime = 0.1f;

        FCurStageInfo = stageInfo;

        FCalculateInfo = CalculateInfo.zero;
        FCalculateState = 0;
        CalculateWinInfo(false);
        ShowStageWinInfoToUI();

        FReadyToShow = true;
    }

    public bool CalculateWinInfo(bool todoSub)
    {
        if (FCurStageInfo.ID == 0)
        {
            return false;
        }

        if (FCalculateState >= GConst.CalculateDoneState)
        {
            return false;
        }

        // Remaining keys as two digits; 12 gives 1 and 2.
        FCalculateInfo.Key[0] = (byte)(FWinGoal / 10);
        FCalculateInfo.Key[1] = (byte)(FWinGoal % 10);

        // Remaining seconds as mm:ss. 75 s is 1 min 15 s, which gives digits 0, 1, 1 and 5.
        int tmp1 = FWinTime;
        int tmp2 = tmp1 / 60;
        int tmp3 = tmp1 % 60;

        int tmp4 = tmp2 / 10;
        FCalculateInfo.RemainderTime[0] = (byte)tmp4;
        tmp4 = tmp2 % 10;
        FCalculateInfo.RemainderTime[1] = (byte)tmp4;
        tmp4 = tmp3 / 10;
        FCalculateInfo.RemainderTime[2] = (byte)tmp4;
        tmp4 = tmp3 % 10;
        FCalculateInfo.RemainderTime[3] = (byte)tmp4;

        // The score is 100 per counted key plus 10 per counted second. With 12 keys and 75 s fully
        // counted, it reaches 1200 + 750 = 1950.
        int tmpScore = FCalculateInfo.CurrentKey * 100 +
                        FCalculateInfo.CurrentTime * 10;
        FCalculateInfo.CurrentScore = tmpScore;
        FCalculateInfo.GetStar = 0;
        for (int i = 0; i < GConst.MaxStageStar; ++i)
        {
            // A star needs a score at or above its threshold, as TDataMgr.CalculateStage saves it.
            if (tmpScore >= FCurStageInfo.StarScore[i])
            {
                FCalculateInfo.GetStar++;
            }
        }


        // Splits the score into thousands, hundreds, tens and ones; 1950 becomes 1, 9, 5 and 0.
        tmp4 = tmpScore / 1000;
        tmpScore %= 1000;
        FCalculateInfo.Score[0] = (byte)tmp4;
        tmp4 = tmpScore / 100;
        tmpScore %= 100;
        FCalculateInfo.Score[1] = (byte)tmp4;
        tmp4 = tmpScore / 10;
        tmpScore %= 10;
        FCalculateInfo.Score[2] = (byte)tmp4;
        tmp4 = tmpScore;
        FCalculateInfo.Score[3] = (byte)tmp4;

        if (todoSub == false)
        {
            return true;
        }

        // Counts one key per call. The phase counter steps when the last key is counted.
        if (FWinGoal > 0)
        {
            FWinGoal--;
            FCalculateInfo.CurrentKey++;
            if (FWinGoal == 0)
            {
                FCalculateState++;
            }
            return true;
        }

        if (FWinTime > 0)
        {
            // When time counting starts, the step delay drops to 0, so seconds then tick once per
            // frame.
            if (FCalculateInfo.CurrentTime == 0)
            {
                FWaitForUpdateTime = 0.0f;
            }

            FWinTime--;
            FCalculateInfo.CurrentTime++;
            if (FWinTime == 0)
            {
                FCalculateState++;
            }
        }
        else
        {
            // No time is left, or there was none to begin with, so the phase simply advances.
            FCalculateState++;
        }

        return true;
    }

    /// <summary>
    /// Pushes the buffered digits to the win panel sprites and reveals the newest star.
    /// </summary>
    void ShowStageWinInfoToUI()
    {
        FUIWinKey[0].PlayAnim(FCalculateInfo.Key[0]);
        FUIWinKey[1].PlayAnim(FCalculateInfo.Key[1]);

        FUIWinTime[0].PlayAnim(FCalculateInfo.RemainderTime[0]);
        FUIWinTime[1].PlayAnim(FCalculateInfo.RemainderTime[1]);
        FUIWinTime[2].PlayAnim(FCalculateInfo.RemainderTime[2]);
        FUIWinTime[3].PlayAnim(FCalculateInfo.RemainderTime[3]);

        FUIWinScore[0].PlayAnim(FCalculateInfo.Score[0]);
        FUIWinScore[1].PlayAnim(FCalculateInfo.Score[1]);
        FUIWinScore[2].PlayAnim(FCalculateInfo.Score[2]);
        FUIWinScore[3].PlayAnim(FCalculateInfo.Score[3]);

        SetUIWinStar(FCalculateInfo.GetStar);
    }

    /// <summary>
    /// Hides all stars and sparks. ShowWinUI calls this after activating the panel, because that
    /// activation turns them back on.
    /// </summary>
    void InitStar()
    {
        for (int i = 0; i < GConst.MaxStageStar; ++i)
        {
            FUIWinStar[i].Hide(true);
            FUIWinStarEft[i].SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Reveals only the star at starCnt - 1; with two stars earned, index 1 (BigStar_B) appears.
    /// Earlier stars were revealed on earlier steps as the score rose. Does nothing while the win
    /// panel is inactive or when the count is 0.
    /// </summary>
    void SetUIWinStar(byte starCnt)
    {
        if (!FUIWin.active)
        {
            return;
        }

        int tmpIdx = starCnt - 1;
        if (tmpIdx < 0)
        {
            return;
        }
        if (tmpIdx >= FUIWinStarEft.Length)
        {
            return;
        }
        // The spark is activated on every call. The pop animation and sound play only the first
        // time, because IsHidden guards them.
        FUIWinStarEft[tmpIdx].SetActiveRecursively(true);

        if (tmpIdx >= FUIWinStar.Length)
        {
            return;
        }
        if (!FUIWinStar[tmpIdx].IsHidden())
        {
            return;
        }
        FUIWinStar[tmpIdx].Hide(false);
        FUIWinStar[tmpIdx].gameObject.animation.Play();
        Main.MainMgr.PlaySoundOneShot("0122");
    }
    #endregion

    #region Methods
    /// <summary>
    /// Plays the shared click sound, and skips quietly when there is no MainMgr.
    /// </summary>
    void PlayClickSound()
    {
        if (!Main.MainMgr)
        {
            return;
        }
        Main.MainMgr.PlaySoundOneShot("6011");
    }
    #endregion

    #region Camera Change Layer
    /// <summary>
    /// Each layer switch sets the first UI camera's mask to one layer and hands UICamera to the
    /// manager as camera 0, so only controls on that layer take input. Main serves the HUD and
    /// result panels, Sub the pause-level panels, and Third the coin store.
    /// </summary>
    void ChangeLayerToMain()
    {
        if (!FUIManager)
        {
            return;
        }
        FUIManager.uiCameras[0].mask = 1 << (int)PhysicsLayer.LAYER_MyUI;
        FUIManager.ReplaceCamera(0, UICamera);
    }

    void ChangeLayerToSub()
    {
        if (!FUIManager)
        {
            return;
        }
        FUIManager.uiCameras[0].mask = 1 << (int)PhysicsLayer.LAYER_MyUI_Subset;
        FUIManager.ReplaceCamera(0, UICamera);
    }

    void ChangeLayerToThird()
    {
        if (!FUIManager)
        {
            return;
        }
        FUIManager.uiCameras[0].mask = 1 << (int)PhysicsLayer.LAYER_MyUI_ThirdSubSet;
        FUIManager.ReplaceCamera(0, UICamera);
    }

    #endregion

    #region Interface info calls.
    /// <summary>
    /// Reactivates the HUD, which turns every child back on. It then hides the selection frames and
    /// glows again, shows only the rotate button for the current direction, and resets the tutorial
    /// state.
    /// </summary>
    public void AppearInGameUI()
    {
        if (!FUIInGame)
        {
            return;
        }
        ChangeLayerToMain();

        SetRotateIcon(Main.MainMgr.GameMgr.RotateClockwise);

        FUIInGame.SetActiveRecursively(true);

        for (int i = 0; i < GConst.MaxPlayerBagItem; ++i)
        {
            if (FInGameItemSelect[i])
            {
                FInGameItemSelect[i].Hide(true);
            }
            if (FInGameItemGrow[i])
            {
                FInGameItemGrow[i].Hide(true);
            }
        }

        if (Main.MainMgr.GameMgr.RotateClockwise)
        {
            if (FInGameBtnRotate)
            {
                FInGameBtnRotate.Hide(false);
            }
            if (FInGameBtnRotate2)
            {
                FInGameBtnRotate2.Hide(true);
            }
        }
        else
        {
            if (FInGameBtnRotate)
            {
                FInGameBtnRotate.Hide(true);
            }
            if (FInGameBtnRotate2)
            {
                FInGameBtnRotate2.Hide(false);
            }
        }
        if (FInGameKeyGrow)
        {
            FInGameKeyGrow.Hide(true);
        }
        if (FInGameBonusGrow)
        {
            FInGameBonusGrow.Hide(true);
        }
        if (FInGameTimeGrow)
        {
            FInGameTimeGrow.Hide(true);
        }
        if (FInGameTimeUpGrow)
        {
            FInGameTimeUpGrow.Hide(true);
        }

        //teach
        InitInGameSetting();
        // Must run after the recursive activation above, which turned the drop-time group back on.
        DisAppearDropTime();
        
    }

    public void DisappearInGameUI()
    {
        if (!FUIInGame)
        {
            return;
        }
        FUIInGame.SetActiveRecursively(false);
    }

    /// <summary>
    /// Replaces the pause panel with the options panel on the sub layer and syncs the switches from
    /// the saved settings.
    /// </summary>
    public void AppearOption()
    {
        if (!FUIOption)
        {
            return;
        }

        PlayClickSound();

        if (FUIPause)
        {
            FUIPause.SetActiveRecursively(false);
        }
        ChangeLayerToSub();
        FUIOption.SetActiveRecursively(true);
        SettingOptionSwitch();
    }

    public void DisappearOption()
    {
        // The pause panel comes back first, even when no options panel was loaded.
        AppearPauseUI();
        if (!FUIOption)
        {
            return;
        }

        PlayClickSound();

        FUIOption.SetActiveRecursively(false);
    }

    public void AppearPauseUI()
    {
        if (!FUIPause)
        {
            return;
        }
        ChangeLayerToSub();
        FUIPause.SetActiveRecursively(true);
    }

    public void DisappearPauseUI()
    {
        if (!FUIPause)
        {
            return;
        }
        FUIPause.SetActiveRecursively(false);
    }

    /// <summary>
    /// Shows the win panel only at the end of a won round. It clears FReadyToShow, so the tally
    /// stays still until SetStageWinInfo arms it again.
    /// </summary>
    public void ShowWinUI()
    {
        if (Main.MainMgr.GameMgr.State != EGameState.GState_End)
        {
            return;
        }

        if (Main.MainMgr.GameMgr.GameOutcome != EGameOutcome.GOutcome_Win)
        {
            return;
        }
        DisappearInGameUI();
        DisappearNewArticle();
        FReadyToShow = false;
        ChangeLayerToMain();
        // At stage ID 10, and only until DataMgr records it, a review prompt appears on Android or
        // iOS. On other platforms the flag is set without a prompt.
        if (Main.MainMgr.CurrentStageID == 10 &&  Main.MainMgr.DataMgr.CheckAppraised() == false)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    EtceteraFacade.AskForReview("Rate Pirate Quest", 
                                            "If you like Pirate Quest then Please take a minute and rate it.", 
                                            "com.lorletix.piratequest");
                    break;
                case RuntimePlatform.IPhonePlayer:
                    EtceteraFacade.AskForReview("Rate Pirate Quest", 
                                                "If you like Pirate Quest then Please take a minute and rate it.", 
                                                "http://itunes.apple.com/us/app/pirate-quest/idYOUR_APP_ID?ls=1&mt=8");
                    break;
            }
            Main.MainMgr.DataMgr.MakeAppraised();
        }

        if (FUIWin)
        {
            FUIWin.SetActiveRecursively(true);
        }
        // Hides the stars that activation turned on, so SetUIWinStar can reveal them as the score
        // rises.
        InitStar();
        Main.MainMgr.PlaySoundOneShot("6018");
    }

    /// <summary>
    /// Shows the lose panel only at the end of a lost round, with input back on the main layer.
    /// </summary>
    public void ShowLoseUI()
    {
        if (Main.MainMgr.GameMgr.State != EGameState.GState_End)
        {
            return;
        }

        if (Main.MainMgr.GameMgr.GameOutcome != EGameOutcome.GOutcome_Lose)
        {
            return;
        }
        DisappearInGameUI();
        ChangeLayerToMain();
        if (FUILose)
        {
            FUILose.SetActiveRecursively(true);
        }
        Main.MainMgr.PlaySoundOneShot("6017_0848");
    }
    #endregion

    #region UI event click call.
    /// <summary>
    /// Opens the reward chest picker after a win, on the sub layer, with all three chests closed
    /// and playing their idle animation.
    /// </summary>
    public void AppearNewArticle()
    {
        if (Main.MainMgr.GameMgr.GameOutcome != EGameOutcome.GOutcome_Win)
        {
            return;
        }

        if (!FUINewArticle)
        {
            return;
        }
        ChangeLayerToSub();
        Main.MainMgr.PlaySoundOneShot("1903");

        FUINewArticle.SetActiveRecursively(true);
        InitNewArticleSelectBox();
    }

    public void DisappearNewArticle()
    {
        if (!FUINewArticle)
        {
            return;
        }

        if (!FUINewArticle.active)
        {
            return;
        }
        FUINewArticle.SetActiveRecursively(false);
    }

    /// <summary>
    /// Hides every part of each chest, then shows only the closed box (frame 0) and starts its
    /// Item_Box animation.
    /// </summary>
    void InitNewArticleSelectBox()
    {
        for (int i = 0; i < MaxNewArticleChest; ++i)
        {
            NewArticleHideChest(i, true);
            FNewAtricleBox[i].Hide(false);
            FNewAtricleBox[i].PlayAnim(0);
            FNewAtricleBox[i].transform.animation.Play("Item_Box");
        }
    }

    /// <summary>
    /// Lets the player open one chest, and GameMgr.ItemSelected blocks any further pick. The slot
    /// comes from the name of the button's parent (Chest_A to Chest_C), and GameMgr.SelectChest
    /// decides the item kind and count.
    /// </summary>
    void ClickSelectChest(IUIObject uiObj)
    {
        if (Main.MainMgr.GameMgr.ItemSelected)
        {
            return;
        }
        string tmpName = ((uiObj as UIButton).transform.parent).name;
        int tmpIdx = GetNewArticleChestIndex(tmpName);
        if (tmpIdx == -1)
        {
            return;
        }

        EItemKind tmpItemKind;
        int tmpItemCount;

        Main.MainMgr.GameMgr.SelectChest(out tmpItemKind, out tmpItemCount);
        NewArticleSelectChest(tmpIdx, tmpItemKind, tmpItemCount);
    }

    /// <summary>
    /// Shows an opened chest: box frame 1, the light and the item icon. A count of 0 leaves the
    /// plus sign and digits hidden. Otherwise the count appears as two digits, so 12 shows as 1 and
    /// 2.
    /// </summary>
    void NewArticleSelectChest(int aIdx, EItemKind aKind, int aCount)
    {
        if (aIdx < 0)
        {
            return;
        }
        if (aIdx >= MaxNewArticleChest)
        {
            return;
        }
        
        Main.MainMgr.PlaySoundOneShot("3041");

        FNewAtricleBox[aIdx].PlayAnim(1);
        FNewAtricleLight[aIdx].Hide(false);
        FNewAtricleItem[aIdx].Hide(false);
        
        int tmpIdx = GConst.GetItemIconFormItemID(aKind);
        FNewAtricleItem[aIdx].PlayAnim(tmpIdx);
        
        if (aCount == 0)
        {
            return;
        }
        FNewAtriclePlus[aIdx].Hide(false);
        tmpIdx = aIdx * 2;
        FNewAtricleItemNum[tmpIdx].Hide(false);
        FNewAtricleItemNum[tmpIdx + 1].Hide(false);
        int tmp5 = aCount / 10;
        FNewAtricleItemNum[tmpIdx].PlayAnim(tmp5);
        tmp5 = aCount % 10;
        FNewAtricleItemNum[tmpIdx + 1].PlayAnim(tmp5);
    }

    /// <summary>
    /// Shows or hides every part of one chest slot. Indexes outside 0-2 are ignored.
    /// </summary>
    void NewArticleHideChest(int aIdx, bool isHide)
    {
        if (aIdx < 0)
        {
            return;
        }
        if (aIdx >= MaxNewArticleChest)
        {
            return;
        }
        
        FNewAtricleBox[aIdx].Hide(isHide);
        FNewAtricleItem[aIdx].Hide(isHide);
        FNewAtricleLight[aIdx].Hide(isHide);
        FNewAtriclePlus[aIdx].Hide(isHide);
        int tmpIdx = aIdx * 2;
        FNewAtricleItemNum[tmpIdx].Hide(isHide);
        FNewAtricleItemNum[tmpIdx + 1].Hide(isHide);
    }

    /// <summary>
    /// Case-insensitive lookup of a chest name, returning -1 when it is not found.
    /// </summary>
    int GetNewArticleChestIndex(string btnName)
    {
        for (int i = 0; i < NewArticleChestName.Length; ++i)
        {
            if (String.Compare(NewArticleChestName[i], btnName, true) == 0)
            {
                return i;
            }
        }

        return -1;
    }

    #endregion

    #region InGam UI Method

    /// <summary>
    /// Resets the per-round HUD state: the rotate icon from GameMgr, tutorial step 0, and the guide
    /// finger.
    /// </summary>
    public void InitInGameSetting()
    {
        SetRotateIcon(Main.MainMgr.GameMgr.RotateClockwise);
        FInGameTeachStep = 0;
        ReflashTeachItemFinger();
    }

    int GetItemSelectButtonIndex(string btnName)
    {
        for (int i = 0; i < BTN_Item.Length; ++i)
        {
            if (String.Compare(BTN_Item[i], btnName, true) == 0)
            {
                return i;
            }
        }
        return -1;
    }

    public void ClickPause()
    {
        // Pausing needs a running round: a state other than GState_Pause and an undecided outcome.
        if (Main.MainMgr.GameMgr.State == EGameState.GState_Pause)
        {
            return;
        }

        if (Main.MainMgr.GameMgr.GameOutcome != EGameOutcome.GOutcome_None)
        {
            return;
        }

        PlayClickSound();

        AppearPauseUI();
        if (DoPause != null)
        {
            DoPause();
        }
    }

    /// <summary>
    /// DoSwitchRotate must update GameMgr.RotateClockwise before it returns, because the icon is
    /// redrawn from that value straight after.
    /// </summary>
    public void ClickRotate()
    {
        PlayClickSound();

        if (DoSwitchRotate != null)
        {
            DoSwitchRotate();
        }
        
        SetRotateIcon(Main.MainMgr.GameMgr.RotateClockwise);
    }

    /// <summary>
    /// Exactly one of the two rotate buttons is visible, and both call ClickRotate, so the visible
    /// one shows the current direction. Does nothing unless both buttons exist.
    /// </summary>
    public void SetRotateIcon(bool aClockwise)
    {
        if (!FInGameBtnRotate)
        {
            return;
        }

        if (!FInGameBtnRotate2)
        {
            return;
        }

        FClockwise = aClockwise;
        if (FClockwise == true)
        {
            FInGameBtnRotate.Hide(false);
            FInGameBtnRotate2.Hide(true);
        }
        else
        {
            FInGameBtnRotate.Hide(true);
            FInGameBtnRotate2.Hide(false);
        }
    }

    /// <summary>
    /// Hides the select frame and glow on every bag slot before a new item is highlighted.
    /// </summary>
    public void ClearSelectButtonBox()
    {
        for (int i = 0; i < FInGameItemSelect.Length; ++i)
        {
            if (FInGameItemSelect[i])
            {
                FInGameItemSelect[i].Hide(true);
            }
            if (FInGameItemGrow[i])
            {
                FInGameItemGrow[i].Hide(true);
            }
        }
    }

    /// <summary>
    /// Item buttons work only while the round runs (GState_Start with no outcome) and the slot
    /// holds at least one item. The slot index comes from the button name, and the matching
    /// ClickItem method then highlights the slot and fires its delegate.
    /// </summary>
    void ClickItemBtn(IUIObject uiObj)
    {
        if (Main.MainMgr.GameMgr.State != EGameState.GState_Start)
        {
            return;
        }

        if (Main.MainMgr.GameMgr.GameOutcome != EGameOutcome.GOutcome_None)
        {
            return;
        }

        string tmpName = ((uiObj as UIButton).transform).name;
        int tmpIdx = GetItemSelectButtonIndex(tmpName);
        if (tmpIdx == -1)
        {
            return;
        }
        int tmpItemCount = Main.MainMgr.GameMgr.GetItemCount(tmpIdx);
        if (tmpItemCount <= 0)
        {
            return;
        }
        ClearSelectButtonBox();

        switch(tmpIdx)
        {
            case 0:
                ClickItemA();
                break;
            case 1:
                ClickItemB();
                break;
            case 2:
                ClickItemC();
                break;
        }
    }

    /// <summary>
    /// With no DoItemA handler the click does nothing more, not even the highlight. B and C below
    /// work the same way for slots 1 and 2.
    /// </summary>
    void ClickItemA()
    {
        if (DoItemA == null)
        {
            return;
        }
        PlayClickSound();

        FInGameItemSelect[0].Hide(false);
        FInGameItemGrow[0].Hide(false);
        DoItemA();
    }

    void ClickItemB()
    {
        if (DoItemB == null)
        {
            return;
        }
        PlayClickSound();

        FInGameItemSelect[1].Hide(false);
        FInGameItemGrow[1].Hide(false);
        DoItemB();
    }

    void ClickItemC()
    {
        if (DoItemC == null)
        {
            return;
        }
        PlayClickSound();

        FInGameItemSelect[2].Hide(false);
        FInGameItemGrow[2].Hide(false);
        DoItemC();
    }

    /// <summary>
    /// Shows or hides the select frame and glow of the first three bag slots together.
    /// </summary>
    public void SwitchAllItemFrame(bool isShow)
    {
        if (FInGameItemSelect[0])
        {
            FInGameItemSelect[0].Hide(!isShow);
            
        }
        if (FInGameItemGrow[0])
        {
            FInGameItemGrow[0].Hide(!isShow);
        }

        if (FInGameItemSelect[1])
        {
            FInGameItemSelect[1].Hide(!isShow);
        }
        if (FInGameItemGrow[1])
        {
            FInGameItemGrow[1].Hide(!isShow);
        }

        if (FInGameItemSelect[2])
        {
            FInGameItemSelect[2].Hide(!isShow);
        }
        if (FInGameItemGrow[2])
        {
            FInGameItemGrow[2].Hide(!isShow);
        }
    }

    /// <summary>
    /// Plays the READY and GO animations together; any timing between them lives in the animation
    /// clips.
    /// </summary>
    public void PlayReadyGo()
    {
        if (FInGameReady)
        {
            FInGameReady.gameObject.animation.Play("READY");
        }
        if (FInGameGO)
        {
            FInGameGO.gameObject.animation.Play("GO");
        }
    }
    public void PlayEffect_Key()
    {
        if (!FInGameKeyGrow)
        {
            return;
        }
        FInGameKeyGrow.Hide(false);
        FInGameKeyGrow.gameObject.animation.Play();
    }

    public void PlayEffect_Bonus()
    {
        if (!FInGameBonusGrow)
        {
            return;
        }
        FInGameBonusGrow.Hide(false);
        FInGameBonusGrow.gameObject.animation.Play();
    }

    public void PlayEffect_Time()
    {
        if (FInGameTimeGrow)
        {
            FInGameTimeGrow.Hide(false);
            FInGameTimeGrow.gameObject.animation.Play();
        }
    }

    /// <summary>
    /// The clock animation is enabled only while the time-up warning runs. StopEffect_TimeUp
    /// disables it again.
    /// </summary>
    public void PlayEffect_TimeUp()
    {
        if (FInGameTimeUpGrow)
        {
            FInGameTimeUpGrow.Hide(false);
            FInGameTimeUpGrow.gameObject.animation.Play("Red_Grow");
        }
        if (FInGameTimeUpClock)
        {
            if (FInGameTimeUpClock.animation)
            {
                FInGameTimeUpClock.animation.enabled = true;
                FInGameTimeUpClock.animation.Play();
            }
        }
    }

    public void StopEffect_TimeUp()
    {
        if (FInGameTimeUpGrow)
        {
            FInGameTimeUpGrow.Hide(true);
            FInGameTimeUpGrow.gameObject.animation.Stop();
        }
        if (FInGameTimeUpClock)
        {
            if (FInGameTimeUpClock.animation)
            {
                FInGameTimeUpClock.animation.enabled = false;
            }
        }
    }

    public void SetStandbyTime(float milliSec)
    {
        if (!IsInited)
        {
            return;
        }

        int tmp1 = 0;
        if (milliSec % 1000.0f > 0)
        {
            tmp1++;
        }
        milliSec /= 1000.0f;
        milliSec += tmp1;
    }

    /// <summary>
    /// Two two-digit numbers. Stage 3, sub-stage 12 fills slots 0 and 1 with 0 and 3, and slots 3
    /// and 4 with 1 and 2.
    /// </summary>
    public void SetStage(int stgIdx, int subIdx)
    {
        if (!IsInited)
        {
            return;
        }

        int tmp1 = stgIdx / 10;
        FInGameStage[0].PlayAnim(tmp1);
        tmp1 = stgIdx % 10;
        FInGameStage[1].PlayAnim(tmp1);
        
        tmp1 = subIdx / 10;
        FInGameStage[3].PlayAnim(tmp1);
        tmp1 = subIdx % 10;
        FInGameStage[4].PlayAnim(tmp1);
    }

    /// <summary>
    /// Keys collected and keys needed, each as two digits in slots 0, 1 and 3, 4; 5 of 12 shows 0,
    /// 5 and 1, 2.
    /// </summary>
    public void SetGoal(int aVal, int aGoal)
    {
        if (!IsInited)
        {
            return;
        }

        int tmp1 = aVal / 10;
        int tmp2 = aVal % 10;
        FInGameKey[0].PlayAnim(tmp1);
        FInGameKey[1].PlayAnim(tmp2);

        tmp1 = aGoal / 10;
        tmp2 = aGoal % 10;
        FInGameKey[3].PlayAnim(tmp1);
        FInGameKey[4].PlayAnim(tmp2);
    }

    /// <summary>
    /// Rounds milliseconds up to whole seconds and shows mm:ss. 125300 ms has a remainder, so it
    /// becomes 125.3 + 1, truncated to 126 s and drawn as 0, 2 and 0, 6. 125000 ms stays at 125 s.
    /// </summary>
    public void SetRemainTime(float milliSec)
    {
        if (!IsInited)
        {
            return;
        }

        int tmp1 = 0;
        if (milliSec % 1000.0f > 0)
        {
            tmp1++;
        }
        milliSec /= 1000.0f;
        milliSec += tmp1;

        int tmp2 = (int)milliSec / 60;
        int tmp3 = (int)milliSec % 60;

        int tmp4 = tmp2 / 10;
        FInGameTime[0].PlayAnim(tmp4);
        tmp4 = tmp2 % 10;
        FInGameTime[1].PlayAnim(tmp4);
        tmp4 = tmp3 / 10;
        FInGameTime[3].PlayAnim(tmp4);
        tmp4 = tmp3 % 10;
        FInGameTime[4].PlayAnim(tmp4);
    }

    /// <summary>
    /// Clamps the value to 9999 so that four digits can hold it. 12000 shows 9, 9, 9, 9 and 1234
    /// shows 1, 2, 3, 4.
    /// </summary>
    public void SetBonus(int aVal)
    {
        if (!IsInited)
        {
            return;
        }

        if (aVal > 9999)
        {
            aVal = 9999;
        }

        int tmpBonus = aVal / 1000;
        FInGameBouns[0].PlayAnim(tmpBonus);
        aVal %= 1000;
        tmpBonus = aVal / 100;
        FInGameBouns[1].PlayAnim(tmpBonus);
        aVal %= 100;
        tmpBonus = aVal / 10;
        FInGameBouns[2].PlayAnim(tmpBonus);
        aVal %= 10;
        tmpBonus = aVal;
        FInGameBouns[3].PlayAnim(tmpBonus);
    }

    /// <summary>
    /// Activates the drop-time number and its tip finger, and plays their animations when they have
    /// them.
    /// </summary>
    public void AppearDropTime()
    {
        if (FInGameDragTimeObj)
        {
            FInGameDragTimeObj.SetActiveRecursively(true);
            if (FInGameDragTimeObj.animation)
            {
                FInGameDragTimeObj.animation.Play();
            }
            
        }
        if (FInGameDragTipObj)
        {
            FInGameDragTipObj.SetActiveRecursively(true);
            if (FInGameDragTipObj.animation)
            {
                FInGameDragTipObj.animation.Play();
            }
        }
    }

    public void DisAppearDropTime()
    {
        if (FInGameDragTimeObj)
        {
            FInGameDragTimeObj.SetActiveRecursively(false);
        }
        if (FInGameDragTipObj)
        {
            FInGameDragTipObj.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Checks the two sprites rather than IsInited. A value of 7 shows 0 and 7.
    /// </summary>
    public void SetDropTime(int aVal)
    {
        if (!FInGameDragTime[0])
        {
            return;
        }

        if (!FInGameDragTime[1])
        {
            return;
        }

        int tmp1 = aVal / 10;
        FInGameDragTime[0].PlayAnim(tmp1);
        aVal %= 10;
        tmp1 = aVal;
        FInGameDragTime[1].PlayAnim(tmp1);
    }

    /// <summary>
    /// Redraws the three HUD bag slots from the given items, in order A, B, C.
    /// </summary>
    public void SetItemIcon(PlayerItem aItemA, PlayerItem aItemB, PlayerItem aItemC)
    {
        if (!IsInited)
        {
            return;
        }
        SetItemIcon_ItemA(aItemA);
        SetItemIcon_ItemB(aItemB);
        SetItemIcon_ItemC(aItemC);
    }

    /// <summary>
    /// An icon index of 0 from GConst means an empty slot: the icon is hidden, the box shows frame
    /// 0 and a red 0 appears. Otherwise the icon shows and the box shows frame 1. The count shows a
    /// red 0 when used up, or a white sprite with Count as its frame.
    /// </summary>
    void SetItemIcon_ItemA(PlayerItem aItem)
    {
        if (!IsInited)
        {
            return;
        }
        int tmpIcon = GConst.GetItemIconFormItemID((EItemKind)aItem.ID);

        if (tmpIcon == 0)
        {
            FInGameItem[0].Hide(true);
            FInGameItemBox[0].PlayAnim(0);
            FInGameItemCntR[0].Hide(false);
            FInGameItemCntR[0].PlayAnim(0);
            FInGameItemCntW[0].Hide(true);
        }
        else
        {
            FInGameItem[0].Hide(false);
            FInGameItem[0].PlayAnim(tmpIcon);
            FInGameItemBox[0].PlayAnim(1);

            if (aItem.Count == 0)
            {
                FInGameItemCntR[0].Hide(false);
                FInGameItemCntR[0].PlayAnim(0);
                FInGameItemCntW[0].Hide(true);
            }
            else
            {
                FInGameItemCntR[0].Hide(true);
                FInGameItemCntW[0].Hide(false);
                FInGameItemCntW[0].PlayAnim(aItem.Count);
            }
        }
    }

    /// <summary>
    /// Same drawing as SetItemIcon_ItemA, for bag slot 1.
    /// </summary>
    void SetItemIcon_ItemB(PlayerItem aItem)
    {
        if (!IsInited)
        {
            return;
        }

        int tmpIcon = GConst.GetItemIconFormItemID((EItemKind)aItem.ID);
        

        if (tmpIcon == 0)
        {
            FInGameItem[1].Hide(true);
            FInGameItemBox[1].PlayAnim(0);
            FInGameItemCntR[1].Hide(false);
            FInGameItemCntR[1].PlayAnim(0);
            FInGameItemCntW[1].Hide(true);
        }
        else
        {
            FInGameItem[1].Hide(false);
            FInGameItem[1].PlayAnim(tmpIcon);
            FInGameItemBox[1].PlayAnim(1);

            if (aItem.Count == 0)
            {
                FInGameItemCntR[1].Hide(false);
                FInGameItemCntR[1].PlayAnim(0);
                FInGameItemCntW[1].Hide(true);
            }
            else
            {
                FInGameItemCntR[1].Hide(true);
                FInGameItemCntW[1].Hide(false);
                FInGameItemCntW[1].PlayAnim(aItem.Count);
            }
        }
    }

    /// <summary>
    /// Same drawing as SetItemIcon_ItemA, for bag slot 2.
    /// </summary>
    void SetItemIcon_ItemC(PlayerItem aItem)
    {
        if (!IsInited)
        {
            return;
        }

        int tmpIcon = GConst.GetItemIconFormItemID((EItemKind)aItem.ID);

        if (tmpIcon == 0)
        {
            FInGameItem[2].Hide(true);
            FInGameItemBox[2].PlayAnim(0);
            FInGameItemCntR[2].Hide(false);
            FInGameItemCntR[2].PlayAnim(0);
            FInGameItemCntW[2].Hide(true);
        }
        else
        {
            FInGameItem[2].Hide(false);
            FInGameItem[2].PlayAnim(tmpIcon);
            FInGameItemBox[2].PlayAnim(1);

            if (aItem.Count == 0)
            {
                FInGameItemCntR[2].Hide(false);
                FInGameItemCntR[2].PlayAnim(0);
                FInGameItemCntW[2].Hide(true);
            }
            else
            {
                FInGameItemCntR[2].Hide(true);
                FInGameItemCntW[2].Hide(false);
                FInGameItemCntW[2].PlayAnim(aItem.Count);
            }
        }
    }

    void HideAllTeachItemFinger()
    {
        for (int i = 0; i < GConst.MaxPlayerBagItem; ++i)
        {
            HideTeachItemFinger(i);
        }
    }

    void HideTeachItemFinger(int aIdx)
    {
        if (!FInGameTeachItemFinger[aIdx])
        {
            return;
        }

        FInGameTeachItemFinger[aIdx].SetActiveRecursively(false);
    }

    /// <summary>
    /// Hides all fingers, then shows at most one. A finger appears only at stage ID 4, step 0, on
    /// the bag slot holding the bomb. It stays hidden if the player has none, or if that slot is
    /// already in use while UseItemRaycast is on. Every other case leaves the index at -1, which
    /// SwitchInGameTeachItemFinger ignores.
    /// </summary>
    public void ReflashTeachItemFinger()
    {
        HideAllTeachItemFinger();

        int tmpBagIdx = -1;
        int tmpItemCount;
        
        switch (Main.MainMgr.CurrentStageID)
        {
            case 4:
                if (FInGameTeachStep == 0)
                {
                    tmpBagIdx = Main.MainMgr.DataMgr.FindItemFormPlayerBag((int)EItemKind.IK_Bomb);
                    tmpItemCount = Main.MainMgr.DataMgr.GetPlayerBagItemCount(tmpBagIdx);
                    if (tmpItemCount == 0)
                    {
                        return;
                    }
                    int tmpIdxInBag = Main.MainMgr.GameMgr.GetCurrentUseItemInBagIndex();
                    if (Main.MainMgr.GameMgr.UseItemRaycast)
                    {
                        if (tmpIdxInBag == tmpBagIdx)
                        {
                            return;
                        }
                    }
                }
                break;
        }
        SwitchInGameTeachItemFinger(tmpBagIdx, true);
    }

    void SwitchInGameTeachItemFinger(int aIdx, bool isShow)
    {
        if (aIdx < 0)
        {
            return;
        }
        if (!FInGameTeachItemFinger[aIdx])
        {
            return;
        }
        FInGameTeachItemFinger[aIdx].SetActiveRecursively(isShow);
    }

    /// <summary>
    /// Changing the step does not redraw the finger. A follow-up call to ReflashTeachItemFinger
    /// does that.
    /// </summary>
    public void AddInGameTeachItemStep()
    {
        FInGameTeachStep++;
    }

    public void DecInGameTeachItemStep()
    {
        FInGameTeachStep--;
        if (FInGameTeachStep < 0)
        {
            FInGameTeachStep = 0;
        }
    }
    #endregion

    #region PauseUI Button method.
    void ClickBackToGame()
    {
        // Resuming is allowed only from GState_Pause with an undecided outcome.
        // PauseUIForceReturnGame skips these checks.
        if (Main.MainMgr.GameMgr.State != EGameState.GState_Pause)
        {
            return;
        }

        if (Main.MainMgr.GameMgr.GameOutcome != EGameOutcome.GOutcome_None)
        {
            return;
        }

        PlayClickSound();
        ChangeLayerToMain();
        if (DoBackToGame != null)
        {
            DoBackToGame();
        }

        DisappearPauseUI();
    }

    public void PauseUIForceReturnGame()
    {
        Debug.Log("PauseUIForceReturnGame");
        ChangeLayerToMain();
        if (DoBackToGame != null)
        {
            DoBackToGame();
        }
        DisappearPauseUI();
    }

    /// <summary>
    /// Switches input back to the main layer before DoBackToMenu runs, then hides the pause panel.
    /// </summary>
    void ClickBackToMenu()
    {
        PlayClickSound();
        ChangeLayerToMain();
        if (DoBackToMenu != null)
        {
            DoBackToMenu();
        }

        DisappearPauseUI();
    }

    /// <summary>
    /// Same order as ClickBackToMenu, but calls DoRestartGame.
    /// </summary>
    void ClickRestartGame()
    {
        PlayClickSound();
        ChangeLayerToMain();
        if (DoRestartGame != null)
        {
            DoRestartGame();
        }

        DisappearPauseUI();
    }

    #endregion

    #region WinUI Button event methods.

    void ClickOptions()
    {
        PlayClickSound();
        if (DoOptions != null)
        {
            DoOptions();
        }
    }

    /// <summary>
    /// Restores the HUD before DoRestartGame runs, then closes the win panel.
    /// </summary>
    void ClickWinAgain()
    {
        PlayClickSound();

        AppearInGameUI();

        if (DoRestartGame != null)
        {
            DoRestartGame();
        }
        if (FUIWin)
        {
            FUIWin.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Sub-stage 10 ends the run: the temporary stage data, the current stage and the last class
    /// are cleared. The last class then plays the story scroll, which ends at the menu, and earlier
    /// classes go straight to the menu. Any other stage hides the panel, shows loading and calls
    /// DoNextStage.
    /// </summary>
    void ClickWinNext()
    {
        PlayClickSound();
        if (FCurStageInfo.Stage == 10)
        {
            Main.MainMgr.UsedTempStageInfo = false;
            Main.MainMgr.TempStageInfo = StageInfo.zero;
            Main.MainMgr.CurrentStageID = 0;
            Main.MainMgr.LastSelectClass = 0;


            if (FCurStageInfo.Class == GConst.MaxClass)
            {
                if (FUIWin)
                {
                    FUIWin.SetActiveRecursively(false);
                }
                AppearStoryP2();
                return;
            }
            else
            {
                if (DoBackToMenu != null)
                {
                    DoBackToMenu();
                }
            }
            
            return;
        }

        if (FUIWin)
        {
            FUIWin.SetActiveRecursively(false);
        }
        Main.MainMgr.AppearLoading();
        if (DoNextStage != null)
        {
            DoNextStage();
        }
    }

    void ClickWinMenu()
    {
        PlayClickSound();
        if (DoBackToMenu != null)
        {
            DoBackToMenu();
        }

        if (FUIWin)
        {
            FUIWin.SetActiveRecursively(false);
        }
    }

    #endregion

    #region LoseUI Button event methods.

    /// <summary>
    /// Same flow as ClickWinAgain, closing the lose panel.
    /// </summary>
    void ClickLoseAgain()
    {
        PlayClickSound();
        AppearInGameUI();

        if (DoRestartGame != null)
        {
            DoRestartGame();
        }
        if (FUILose)
        {
            FUILose.SetActiveRecursively(false);
        }
    }

    void ClickLoseStage()
    {
        PlayClickSound();
        if (DoBackToMenu != null)
        {
            DoBackToMenu();
        }

        if (FUILose)
        {
            FUILose.SetActiveRecursively(false);
        }
    }

    #endregion

    #region Option Button method.
    /// <summary>
    /// Flips the on button, sets the off button to the opposite, and saves the on state as the
    /// sound setting.
    /// </summary>
    void SwitchSound()
    {
        PlayClickSound();

        FOpBtnOnA.active = !FOpBtnOnA.active;
        FOpBtnOffA.active = !FOpBtnOnA.active;
        Main.MainMgr.DataMgr.PlayerUseSound = FOpBtnOnA.active;
    }

    void SwitchEffect()
    {
        PlayClickSound();

        FOpBtnOnB.active = !FOpBtnOnB.active;
        FOpBtnOffB.active = !FOpBtnOnB.active;
        Main.MainMgr.DataMgr.PlayerUseEffect = FOpBtnOnB.active;
    }

    /// <summary>
    /// Syncs both switch pairs from the saved settings each time the options panel opens.
    /// </summary>
    void SettingOptionSwitch()
    {
        FOpBtnOnA.active = Main.MainMgr.DataMgr.PlayerUseSound;
        FOpBtnOffA.active = !FOpBtnOnA.active;

        FOpBtnOnB.active = Main.MainMgr.DataMgr.PlayerUseEffect;
        FOpBtnOffB.active = !FOpBtnOnB.active;
    }

    /// <summary>
    /// Shows the story panel and waits for its scroll animation to end. Without an animation, the
    /// panel stays up until the background is tapped.
    /// </summary>
    void AppearStoryP2()
    {
        if (!FStoryP2UI)
        {
            return;
        }
        if (!FStoryP2Ani)
        {
            return;
        }
        FStoryP2UI.SetActiveRecursively(true);

        if (FStoryP2Ani.animation == null)
        {
            return;
        }
        StartCoroutine(PlayStoryP2AniAndChangeScene(FStoryP2Ani.animation));
    }
    
    void SkipPlayStoryP2Ani()
    {
        if (!FStoryP2UI)
        {
            return;
        }
        Debug.Log("SkipPlayStoryP2Ani");
        // StopAllCoroutines also ends the wait in PlayStoryP2AniAndChangeScene, so DoBackToMenu
        // runs only once, from here.
        StopAllCoroutines();
        FStoryP2UI.SetActiveRecursively(false);
        DoBackToMenu();
    }
    
    /// <summary>
    /// Yields once before the first isPlaying check, then polls every frame until the animation
    /// stops.
    /// </summary>
    IEnumerator PlayStoryP2AniAndChangeScene(Animation ani)
    {
        do
        {
            yield return null;
        }
        while ( ani.isPlaying );
        
        Debug.Log("Done Story P2 Ani");
        FStoryP2UI.SetActiveRecursively(false);
        DoBackToMenu();
    }
    #endregion

    #region Stock Room Method.
    /// <summary>
    /// Opened from the pause panel. Resets to page 0 of 2, swaps the pause panel for the stock
    /// room, fills all slots and clears the highlights.
    /// </summary>
    void InitStockRoomUI()
    {
        FCurItemPage = 0;
        FMaxItemPage = 2;

        DisappearPauseUI();
        AppearStockRoom();
        ReflashAllStockRoomInfo();
        ClearAllButtonFrame();
    }

    /// <summary>
    /// Places the two text objects at GConst positions, with z set to the stock room's z minus 0.1,
    /// and wraps them at width 3.2. Text and price stay blank until an item is picked.
    /// </summary>
    void AppearStockRoom()
    {
        if (!FStockRoomUI)
        {
            return;
        }
        Vector3 tmpV;
        if (FItemTitle)
        {
            FItemTitle.Hide(false);
            tmpV = GConst.GetStockItemTitlePos();
            FItemTitle.gameObject.transform.localPosition = new Vector3(tmpV.x, tmpV.y, FStockRoomUI.transform.position.z - 0.1f);
            FItemTitle.maxWidth = 3.2f;
        }
        if (FItemDescant)
        {
            FItemDescant.Hide(false);
            tmpV = GConst.GetStockItemDescantPos();
            FItemDescant.gameObject.transform.localPosition = new Vector3(tmpV.x, tmpV.y, FStockRoomUI.transform.position.z - 0.1f);
            FItemDescant.maxWidth = 3.2f;
        }

        FStockRoomUI.SetActiveRecursively(true);
        FItemTitle.Text = string.Empty;
        FItemDescant.Text = string.Empty;

        SetStockRoomItemPrice(0);
    }

    /// <summary>
    /// The texts are hidden even when the panel itself is missing.
    /// </summary>
    void DisappearStockRoom()
    {
        if (FItemTitle)
        {
            FItemTitle.Hide(true);
        }
        if (FItemDescant)
        {
            FItemDescant.Hide(true);
        }

        if (!FStockRoomUI)
        {
            return;
        }

        if (!FStockRoomUI.active)
        {
            return;
        }
        FStockRoomUI.SetActiveRecursively(false);
    }

    /// <summary>
    /// GConst.TransformNumber splits the value into digits, and each price sprite shows one of
    /// them.
    /// </summary>
    void SetStockRoomItemPrice(int val)
    {
        BitNumber3 tmpBitNumber = BitNumber3.zero;

        GConst.TransformNumber(val, out tmpBitNumber);
        for (int i = 0; i < GConst.MaxNumber3; ++i)
        {
            if (FItemPrice[i])
            {
                FItemPrice[i].PlayAnim(tmpBitNumber.Num[i]);
            }
        }
    }

    void SetStockRoomPlayerBouns(int val)
    {
        BitNumber4 tmpBitNumber = BitNumber4.zero;

        GConst.TransformNumber(val, out tmpBitNumber);
        for (int i = 0; i < GConst.MaxNumber4; ++i)
        {
            if (FStockRoomPlayerBouns[i])
            {
                FStockRoomPlayerBouns[i].PlayAnim(tmpBitNumber.Num[i]);
            }
        }
    }

    /// <summary>
    /// Rebuilds ItemDic from DataMgr, keeping only priced items. A repeated ID would make
    /// Dictionary.Add throw.
    /// </summary>
    void SettingShopItem()
    {
        ItemDic.Clear();
        int tmpMax = Main.MainMgr.DataMgr.GetItemCount();
        for (int i = 0; i < tmpMax; ++i)
        {
            ItemInfo tmpItemInfo = Main.MainMgr.DataMgr.GetItemInfo(i);
            if (tmpItemInfo.Price <= 0)
            {
                continue;
            }

            ItemDic.Add(tmpItemInfo.ID, tmpItemInfo);
        }
        Debug.Log("ItemDicCount: " + ItemDic.Count);
    }

    /// <summary>
    /// Shows a slot's count: hidden for an empty slot, red and clamped at MaxStack when full, white
    /// otherwise. With a MaxStack of 5, a count of 7 shows red 5 and a count of 3 shows white 3.
    /// </summary>
    void SetItemStack(int aIdx, int val)
    {
        if (aIdx < 0)
        {
            return;
        }
        if (aIdx >= MaxStockButton)
        {
            return;
        }


        if (FCurItemInfo[aIdx].ID == 0)
        {
            FItemStack[aIdx].Hide(true);
            FItemStackRed[aIdx].Hide(true);
            return;
        }

        if (val >= FCurItemInfo[aIdx].MaxStack)
        {
            val = FCurItemInfo[aIdx].MaxStack;
            FItemStack[aIdx].Hide(true);
            FItemStackRed[aIdx].Hide(false);
            FItemStackRed[aIdx].PlayAnim(val);
        }
        else
        {
            FItemStack[aIdx].Hide(false);
            FItemStackRed[aIdx].Hide(true);
            FItemStack[aIdx].PlayAnim(val);
        }
    }

    /// <summary>
    /// Full refresh: coins, shop page and bag slots, then icons and counts, which need both halves
    /// of FCurItemInfo filled.
    /// </summary>
    void ReflashAllStockRoomInfo()
    {
        SetStockRoomPlayerBouns(Main.MainMgr.DataMgr.PlayerBonus);
        ReflashStockItemInfo();
        ReflashBagItemInfo();
        ReflashItemIconAndStack();
    }

    /// <summary>
    /// A purchase leaves the shop page unchanged, so only the coins, bag and icons are redrawn.
    /// </summary>
    void ReflashAfterBuyItem()
    {
        SetStockRoomPlayerBouns(Main.MainMgr.DataMgr.PlayerBonus);
        ReflashBagItemInfo();
        ReflashItemIconAndStack();
    }

    /// <summary>
    /// Fills shop slots 0-5 with the current page's items, in ItemDic's enumeration order. Page 1
    /// skips the first 6 values and takes up to the next 6, and unused slots stay zero from
    /// ClearAllStockItem. The left arrow is then hidden on the first page and the right arrow on
    /// the last.
    /// </summary>
    void ReflashStockItemInfo()
    { 
        ClearAllStockItem();
        int i = 0;
        int j = 0;
        int tmpMin = FCurItemPage * MaxStockShopItem;
        int tmpMax = tmpMin + MaxStockShopItem;



        foreach (ItemInfo info in ItemDic.Values)
        {
            if (j < tmpMin)
            {
                ++j;
                continue;
            }
            if (j >= tmpMax)
            {
                break;
            }

            ++j;
            if (i >= MaxStockShopItem)
            {
                break;
            }
            FCurItemInfo[i] = info;
            i++;
        }


        FStockBtnUp.Hide(false);
        FStockBtnDown.Hide(false);

        if (FCurItemPage == 0)
        {
            FStockBtnUp.Hide(true);
        }
        if (FCurItemPage == (FMaxItemPage - 1))
        {
            FStockBtnDown.Hide(true);
        }
        
    }

    /// <summary>
    /// Bag slots 6-8 take their item data from bag indexes 0-2.
    /// </summary>
    void ReflashBagItemInfo()
    {
        ClearAllBagItem();
        for (int i = MaxStockShopItem; i < MaxStockButton; ++i)
        {
            int inStockIdx = i - MaxStockShopItem;
            int tmpItemID = Main.MainMgr.DataMgr.GetPlayerBagItemIDFormIndex(inStockIdx);
            FCurItemInfo[i] = Main.MainMgr.DataMgr.FindItemDataInfo(tmpItemID);
        }
    }

    /// <summary>
    /// Locked items show icon frame 0 instead of their own icon. Counts come from the player's item
    /// data for each ID.
    /// </summary>
    void ReflashItemIconAndStack()
    {
        int tmpIconIdx;
        PlayerItem tmpItemInfo;
        for (int i = 0; i < MaxStockButton; ++i)
        {
            if (FCurItemInfo[i].ID == 0)
            {
                FItemIcon[i].Hide(true);
                SetItemStack(i, 0);
                continue;
            }
            FItemIcon[i].Hide(false);
            tmpItemInfo = Main.MainMgr.DataMgr.FindPlayerItemInfo(FCurItemInfo[i].ID);
            if (tmpItemInfo.Unlock == false)
            {
                tmpIconIdx = 0;
            }
            else
            {
                tmpIconIdx = GConst.GetItemIconFormItemID((EItemKind)tmpItemInfo.ID);
            }
            FItemIcon[i].PlayAnim(tmpIconIdx);
            SetItemStack(i, tmpItemInfo.Count);
        }
    }

    /// <summary>
    /// Clears only the shop half of FCurItemInfo, slots 0-5.
    /// </summary>
    void ClearAllStockItem()
    {
        for (int i = 0; i < FCurItemInfo.Length; ++i)
        {
            if (i >= MaxStockShopItem)
            {
                break;
            }
            FCurItemInfo[i] = ItemInfo.zero;
        }
    }
    
    /// <summary>
    /// Clears one bag slot. Indexes outside 6-8 are ignored.
    /// </summary>
    void ClearOneBagItem(int aIdx)
    {
        if (aIdx < MaxStockShopItem)
        {
            return;
        }
        if (aIdx >= FCurItemInfo.Length)
        {
            return;
        }

        FCurItemInfo[aIdx] = ItemInfo.zero;
    }

    void ClearAllBagItem()
    {
        for (int i = MaxStockShopItem; i < MaxStockButton; ++i)
        {
            ClearOneBagItem(i);
        }
    }

    void ClearAllButtonFrame()
    {
        for (int i = 0; i < FItemFrame.Length; ++i)
        {
            FItemFrame[i].Hide(true);
        }
    }

    /// <summary>
    /// Shop slots 0-5 select an item. A locked item shows blank text and price 0. An unlocked item
    /// shows its name, description and price, and is also put in the bag if the player already owns
    /// one. An empty shop slot clears the selection and highlights. Bag slots 6-8 take their item
    /// out of the bag. Only a non-empty click plays the sound and highlights its frame.
    /// </summary>
    void ClickStockItemButton(IUIObject uiObj)
    {
        if (Main.MainMgr.IsLoading)
        {
            return;
        }
        string tmpName = ((uiObj as UIButton).transform).name;
        int tmpIdx = GetCurrentSelectStockButton(tmpName);
        if (tmpIdx < 0)
        {
            return;
        }

        if (tmpIdx < MaxStockShopItem)
        {
            ClearAllButtonFrame();
            FCurrentSelectItemID = FCurItemInfo[tmpIdx].ID;
            if (FCurrentSelectItemID != 0)
            {
                PlayerItem tmpItemInfo = Main.MainMgr.DataMgr.FindPlayerItemInfo(FCurrentSelectItemID);
                if (tmpItemInfo.Unlock == false)
                {
                    FItemTitle.Text = string.Empty;
                    FItemDescant.Text = string.Empty;
                    SetStockRoomItemPrice(0);
                }
                else
                {
                    FItemTitle.Text = Main.MainMgr.GetStrFormTable(FCurItemInfo[tmpIdx].Name); 
                    FItemDescant.Text = Main.MainMgr.GetStrFormTable(FCurItemInfo[tmpIdx].Direction);
                    SetStockRoomItemPrice(FCurItemInfo[tmpIdx].Price);

                    //bag has >=1
                    tmpItemInfo = Main.MainMgr.DataMgr.FindPlayerItemInfo(FCurItemInfo[tmpIdx].ID);
                    if (tmpItemInfo.Count != 0)
                    {
                        bool bRes = Main.MainMgr.DataMgr.AddItemToPlayerBag(FCurItemInfo[tmpIdx].ID);
                        if (bRes == true)
                        {
                            ReflashBagItemInfo();
                            ReflashItemIconAndStack();
                        }
                    }
                }
            }
            else
            {
                FItemTitle.Text = string.Empty;
                FItemDescant.Text = string.Empty;
                SetStockRoomItemPrice(0);
                return;

            }
        }
        else
        {
            if (FCurItemInfo[tmpIdx].ID != 0)
            {
                bool bRes = Main.MainMgr.DataMgr.DelItemFormPlayerBag(FCurItemInfo[tmpIdx].ID);
                if (bRes == true)
                {
                    ReflashBagItemInfo();
                    ReflashItemIconAndStack();
                }
            }
            else
            {
                return;
            }
        }
        PlayClickSound();

        FItemFrame[tmpIdx].Hide(false);
        FItemFrame[tmpIdx].PlayAnim(0);
    }

    /// <summary>
    /// Next page, clamped at the last one. Redraws everything and clears the highlights.
    /// </summary>
    void ClickStockItemDown()
    {
        if (Main.MainMgr.IsLoading)
        {
            return;
        }
        PlayClickSound();
        
        FCurItemPage++;
        if (FCurItemPage >= FMaxItemPage)
        {
            FCurItemPage = FMaxItemPage - 1;
        }

        ReflashAllStockRoomInfo(); 
        ClearAllButtonFrame(); 
    }

    /// <summary>
    /// Previous page, clamped at 0. Redraws everything and clears the highlights.
    /// </summary>
    void ClickStockItemUp()
    {
        if (Main.MainMgr.IsLoading)
        {
            return;
        }
        PlayClickSound();

        FCurItemPage--;
        if (FCurItemPage < 0)
        {
            FCurItemPage = 0;
        }

        ReflashAllStockRoomInfo();
        ClearAllButtonFrame(); 
    }

    /// <summary>
    /// Buys one of the selected item after these checks in order: not loading, something selected,
    /// listed in the shop, has data and a price, unlocked, below MaxStack, enough coins (otherwise
    /// a message box). Coins are taken first and the item added next. The save and redraw follow
    /// only when both succeed, and the HUD coin counter is updated too.
    /// </summary>
    void ClickStockBuy()
    {
        if (Main.MainMgr.IsLoading)
        {
            return;
        }
        PlayClickSound();

        if (FCurrentSelectItemID == 0)
        {
            return;
        }

        if (!ItemDic.ContainsKey(FCurrentSelectItemID))
        {
            return;
        }

        ItemInfo tmpItemInfo = Main.MainMgr.DataMgr.FindItemDataInfo(FCurrentSelectItemID); //shop item info
        if (tmpItemInfo.ID == 0)
        {
            return;
        }
        if (tmpItemInfo.Price == 0)
        {
            return;
        }

        PlayerItem tmpPlayerInfo = Main.MainMgr.DataMgr.FindPlayerItemInfo(FCurrentSelectItemID); //Player item info
        if (tmpPlayerInfo.Unlock == false)
        {
            return;
        }

        if (tmpPlayerInfo.Count >= tmpItemInfo.MaxStack)
        {
            return;
        }

        if (Main.MainMgr.DataMgr.PlayerBonus < tmpItemInfo.Price)
        {
            EtceteraFacade.ShowMessageBox("PirateQuest", "Not Enough Coins.");
            return;
        }

        bool bRes = Main.MainMgr.DataMgr.DecPlayerBonus(tmpItemInfo.Price);
        if (bRes == false)
        {
            return;
        }

        bRes = Main.MainMgr.DataMgr.AddPlayerItem(tmpItemInfo.ID, 1);
        if (bRes == false)
        {
            return;
        }
        Main.MainMgr.DataMgr.SavePlayerSave();
        ReflashAfterBuyItem();
        SetBonus(Main.MainMgr.DataMgr.PlayerBonus);
    }

    /// <summary>
    /// GameMgr tidies the bag and its state before the pause panel returns.
    /// </summary>
    void ClickStockReturn()
    {
        PlayClickSound();
        if (Main.MainMgr)
        {
            Main.MainMgr.GameMgr.SortoutBagItemAndState();
        }
        DisappearStockRoom();
        AppearPauseUI();
    }

    int GetCurrentSelectStockButton(string btnName)
    {
        for (int i = 0; i < StockButtonName.Length; ++i)
        {
            if (String.Compare(StockButtonName[i], btnName, true) == 0)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns ItemInfo.zero for IDs that are not in the shop list.
    /// </summary>
    public ItemInfo FindShopItem(int aID)
    {
        if (!ItemDic.ContainsKey(aID))
        {
            return ItemInfo.zero;
        }
        return ItemDic[aID];
    }
    #endregion


    /// <summary>
    /// Opens the coin store over the stock room and moves input to the third layer.
    /// DisappearStoreUI moves input back to the sub layer.
    /// </summary>
    void AppearStoreUI()
    {
        if (!FStoreUI)
        {
            return;
        }
        ChangeLayerToThird();
        FStoreUI.SetActiveRecursively(true);
    }
    void DisappearStoreUI()
    {
        if (!FStoreUI)
        {
            return;
        }
        if (!FStoreUI.active)
        {
            return;
        }
        ChangeLayerToSub();
        FStoreUI.SetActiveRecursively(false);
    }

    int GetBuyCoinsButtonIndex(string aName)
    {
        for (int i = 0; i < BuyCoinsButtonName.Length; ++i)
        {
            if (String.Compare(BuyCoinsButtonName[i], aName, true) != 0)
            {
                continue;
            }
            return i;
        }
        return -1;
    }

    /// <summary>
    /// Maps the pressed coin button to a product ID and starts the purchase. The coins arrive later
    /// through OnBuyCoinsSucceeded.
    /// </summary>
    void ClickStockRoomBuyCoin(IUIObject uiObj)
    {
        if (Main.MainMgr.IsLoading)
        {
            return;
        }
        string tmpName = ((uiObj as UIButton).transform).name;
        int tmpIdx = GetBuyCoinsButtonIndex(tmpName);
        if (tmpIdx < 0)
        {
            return;
        }
        if (tmpIdx >= GConst.StoreProductID.Length)
        {
            return;
        }

        Debug.Log("ClickStockRoomBuyCoin - MyUI");
        Main.MainMgr.DoBuyProduct(GConst.StoreProductID[tmpIdx]);
    }

    /// <summary>
    /// Refreshes the stock room coins when that panel is open, and always refreshes the HUD coin
    /// counter.
    /// </summary>
    void OnBuyCoinsSucceeded()
    {
        Debug.Log("OnBuyCoinsSucceeded - MyUI");
        if (FStockRoomUI.active)
        {
            SetStockRoomPlayerBouns(Main.MainMgr.DataMgr.PlayerBonus);
        }
        SetBonus(Main.MainMgr.DataMgr.PlayerBonus);
    }

    /// <summary>
    /// Picks a font prefab by system language. English, traditional Chinese and any other language
    /// share one font. Two text objects are made from it under UIObject and coloured as title and
    /// description, with the title anchored at its upper centre.
    /// </summary>
    void InitTextObject()
    {
        string tmpPath = "04.Font/" + "Font_en_tw";
        switch (Main.MainMgr.EtceteraMgr.CurrentLanguage)
        {
            case EtceteraFacade.SysLanguage.English:
                tmpPath = "04.Font/" + "Font_en_tw";
                break;
            case EtceteraFacade.SysLanguage.Zh_hant:
                tmpPath = "04.Font/" + "Font_en_tw";
                break;
            case EtceteraFacade.SysLanguage.Zh_hans:
                tmpPath = "04.Font/" + "Font_cn";
                break;
            case EtceteraFacade.SysLanguage.Japan:
                tmpPath = "04.Font/" + "Font_ja";
                break;
            case EtceteraFacade.SysLanguage.Korea:
                tmpPath = "04.Font/" + "Font_ko";
                break;
            default:
                tmpPath = "04.Font/" + "Font_en_tw";
                break;
        }
        MeshRenderer tmpMeshRenderer = null;

        UnityEngine.Object fontObj = Resources.Load(tmpPath);
        FFontObjTitle = Instantiate(fontObj, Vector3.zero, Quaternion.identity) as GameObject;
        if (FFontObjTitle)
        {
            FFontObjTitle.transform.parent = FUIObject.transform;
            FFontObjTitle.transform.localPosition = Vector3.zero;
            tmpMeshRenderer = FFontObjTitle.GetComponent<MeshRenderer>();
            tmpMeshRenderer.material.color = GConst.StockItemTitleClr;

            FItemTitle = FFontObjTitle.GetComponent<SpriteText>();
            FItemTitle.anchor = SpriteText.Anchor_Pos.Upper_Center;
            FItemTitle.Text = string.Empty;
        }

        FFontObjDescant = Instantiate(fontObj, Vector3.zero, Quaternion.identity) as GameObject;
        if (FFontObjDescant)
        {
            FFontObjDescant.transform.parent = FUIObject.transform;
            FFontObjDescant.transform.localPosition = Vector3.zero;
            tmpMeshRenderer = FFontObjDescant.GetComponent<MeshRenderer>();
            tmpMeshRenderer.material.color = GConst.StockItemDescantClr;

            FItemDescant = FFontObjDescant.GetComponent<SpriteText>();
            FItemDescant.Text = string.Empty;
        }

        // Moves both texts up by 0.03 on iPad-width screens and on Windows, and down by 0.03 on
        // other iPhone screens. Other platforms leave them at the UIObject origin.
        Vector3 tmpV1 = new Vector3(0.0f, 0.03f, 0.0f);
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                {
                    if (Screen.width == GConst.ScreenSize_IPad)
                    {
                        FFontObjTitle.transform.position += tmpV1;
                        FFontObjDescant.transform.position += tmpV1;
                    }
                    else
                    {
                        FFontObjTitle.transform.position -= tmpV1;
                        FFontObjDescant.transform.position -= tmpV1;
                    }
                }
                break;
            case RuntimePlatform.WindowsPlayer:
                FFontObjTitle.transform.position += tmpV1;
                FFontObjDescant.transform.position += tmpV1;
                break;
        }
    }
}
