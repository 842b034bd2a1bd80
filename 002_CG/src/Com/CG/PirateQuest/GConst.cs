/*
 * Holds the game's shared constants and a few stateless helpers, all static so any script reads
 * them without an instance. The string constants are resource paths and names of prefabs, objects,
 * tags, scenes and sounds, which other code joins together: for example Path_ResUI, then a Res_
 * base name, then a Pf_ platform suffix. The numeric constants set the lengths of the DataInfo
 * arrays, bound map and item counts, set speeds and timings, and give Unity layer masks. The
 * helpers pick platform-specific UI positions from Application.platform and Screen.width, split
 * numbers into display digits, and map enum values to directions, icons or flags.
 */
using UnityEngine;

namespace Com.CG.PirateQuest
{
    /// <summary>
    /// Static class, so every member is reached as GConst.Name. The const members are compiled into
    /// the calling code, while the static fields and arrays are read at run time.
    /// </summary>
    public static class GConst
    {
        // Review 路徑
        public const string     ReviewStr_Andorid               = "com.lorletix.piratequest";
        public const string     ReviewStr_iOS                   = "http://itunes.apple.com/us/app/pirate-quest/id000000000?ls=1&mt=8";

        // Data
        public const string     Data_Stage                      = "StageData";      // 關卡表
        public const string     Data_Item                       = "ItemData";       // 道具表
        public const string     Data_Achievement                = "AchData";        // 成就表

        // Save file
        public const string     Save_Player                     = "PS.xml";         // Player save

        // Resources
        public const string     Path_ResData                    = "Data/";          // 資源檔路徑
        public const string     Path_ResUI                      = "01.Art/UI/";     // 介面UI的路徑
        public const string     Path_ResFont                    = "04.Font/";       // 放字型檔案的路徑
        public const string     Path_ResTile                    = "Tile/";          // 地圖道路名稱的表格
        /// <summary>
        /// Platform suffixes added to a UI base name. LoadingUIMgr also uses the iPad suffix as the
        /// fallback for the editor and other platforms, so it loads Loading_IPAD there.
        /// </summary>
        public const string     Pf_Android                      = "_Android";
        public const string     Pf_IPad                         = "_IPAD";
        public const string     Pf_IPhone                       = "_IPHONE";

        /// <summary>
        /// UI prefab base names; a name such as Res_Loading gets one of the Pf_ suffixes above
        /// before it is loaded.
        /// </summary>
        public const string     Res_Login                       = "LoginUI";
        public const string     Res_Loading                     = "Loading";
        public const string     Res_Options                     = "Options";
        public const string     Res_StoryP1                     = "Story_P1";       // 劇情動畫(一)
        public const string     Res_StoryP2                     = "Story_P2";       // 劇情動畫(二)
        public const string     Res_Class                       = "Class";
        public const string     Res_Stage                       = "Stage";
        public const string     Res_Stage2                      = "Stage_2";
        public const string     Res_Stage3                      = "Stage_3";
        public const string     Res_StockRoom                   = "StockRoom";
        public const string     Res_Pause                       = "Pause";
        public const string     Res_Success                     = "Success";
        public const string     Res_Fail                        = "Fail";
        public const string     Res_NewArticle                  = "NewArticle";
        public const string     Res_WatchOut                    = "WatchOut";
        public const string     Res_InGame                      = "Sence_GamePlay";
        public const string     Res_BuyCoins                    = "BuyCoins";
        public const string     Res_Shop                        = "NewShop";
        public const string     Res_NewBag                      = "New_StockRoom";
        
        public const string     Res_Tile                        = "Tile";           // 地圖道路材質
        public const string     Res_TileMesh                    = "TileMesh";       // 地圖道路實體
        
        public const string     Res_Font_en_tw                  = "Font_en_tw";
        public const string     Res_Font_cn                     = "Font_cn";
        public const string     Res_Font_ja                     = "Font_ja";
        public const string     Res_Font_ko                     = "Font_ko";

        // Object name
        public const string     ObjNM_UIObject                  = "UIObject";       // UI上設定的Object名稱
        public const string     ObjNM_LoginObject               = "LoginObject";    // Login上設定的Object名稱
        public const string     ObjNM_MainObject                = "MainObject";     // Main上設定的Object名稱
        public const string     ObjNM_DataObject                = "DataObject";     // Device上設定的Object名稱

        public const string     ObjNM_Player                    = "Player";         // 玩家
        public const string     ObjNM_PlayerEfLeft              = "Eat efL";
        public const string     ObjNM_PlayerEfRight             = "Eat efR";
        public const string     ObjNM_Ghost                     = "OriginGost";
        public const string     ObjNM_Pterodactyl               = "OriginPterodactyl";
        public const string     ObjNM_Zombie                    = "OriginZombie";
        public const string     ObjNM_Plane                     = "BGPlane";
        public const string     ObjNM_UpTrigger                 = "Up";
        public const string     ObjNM_BotTrigger                = "Bottom";
        public const string     ObjNM_LeftTrigger               = "Left";
        public const string     ObjNM_RightTrigger              = "Right";
        public const string     ObjNM_UpPos                     = "UpPos";
        public const string     ObjNM_BotPos                    = "BottomPos";
        public const string     ObjNM_LeftPos                   = "LeftPos";
        public const string     ObjNM_RightPos                  = "RightPos";
        public const string     ObjNM_FireEffect                = "FireEffect";
        public const string     ObjNM_IceAni                    = "IceAni";
        public const string     ObjNM_IceEffect                 = "IceEffect";
        public const string     ObjNM_Cross                     = "Cross";
        public const string     ObjNM_Curve                     = "Curve";
        public const string     ObjNM_Fork                      = "Fork";
        public const string     ObjNM_Straight                  = "Straight";
        
        // Class name
        public const string     CS_Player                       = "TPlayer";        // 玩家身上的Class名稱
        public const string     CS_Tile                         = "Tile";           // 地圖道路上的Class名稱       
        public const string     CS_TileTrigger                  = "TileTrigger";    // 地圖道路上的四方向觸發器的Class名稱

        /// <summary>
        /// Custom tags must be defined in the project's tag settings, because Unity throws when
        /// code looks up a tag that is not defined.
        /// </summary>
        public const string     Tag_GameMgr                     = "Tag_GameMgr";    // 遊戲管理器GameObject的Tag名稱
        public const string     Tag_UIMgr                       = "Tag_UIMgr";      // UI管理器GameObject的Tag名稱
        public const string     Tag_NpcMgr                      = "Tag_NpcMgr";     // NPC管理器GameObject的Tag名稱
        public const string     Tag_Touch                       = "Tag_Touch";      // 觸控方塊GameObject的Tag名稱
        public const string     Tag_Bun                         = "Tag_Bun";
        public const string     Tag_LowEffect                   = "Tag_LowEffect";
        public const string     Tag_KeyFlag                     = "Tag_KeyFlag";

        /// <summary>
        /// Camera.main returns the enabled camera tagged MainCamera, so this value must stay the
        /// tag of the main camera object.
        /// </summary>
        public const string     Tag_MainCam                     = "MainCamera";     // 主要攝影機GameObject的Tag名稱
        public const string     Tag_GUICamera                   = "Tag_GUICamera";  // UI攝影機GameObject的Tag名稱
        public const string     Tag_CamPos                      = "Tag_CamPos";     // 攝影機遊戲起始位置的GameObject名稱
        public const string     Tag_PosObj                      = "Tag_PosObj";     // 特殊物件(會自動移動到道路旁邊的)的Tag名稱

        public const string     Tag_StageUI                     = "Tag_StageUI";    // 關卡UI上物件的Tag名稱

        /// <summary>
        /// Player is one of Unity's built-in tags, so it needs no entry of its own in the tag
        /// settings.
        /// </summary>
        public const string     Tag_Player                      = "Player";         // 玩家GameObject的Tag名稱
        public const string     Tag_Monster                     = "Tag_Monster";    // 怪物GameObject的Tag名稱
        public const string     Tag_Zombie                      = "Tag_Zombie";     // 殭屍GameObject的Tag名稱
        
        public const string     Tag_Tile                        = "Tag_Tile";           // 地圖道路的Tag名稱
        public const string     Tag_TileMesh                    = "Tag_TileMesh";       // 地圖道路上實體的Tag名稱
        public const string     Tag_TileTrigger                 = "Tag_TileTrigger";    // 地圖道路上四方向觸發器的Tag名稱
        public const string     Tag_TileGoal                    = "Tag_TileGoal";       // 地圖道路上的目標的Tag名稱
        public const string     Tag_TileObject                  = "Tag_TileObject";     // 地圖道路物件
        public const string     Tag_TilePos                     = "Tag_TilePos";        // 點位物件名稱
        public const string     Tag_TileSignpost                = "Tag_TileSignpost";   // 分岔路物件名稱
        
        public const string     Tag_ItemMgr                     = "Tag_ItemMgr";    // 道具管理系統
        public const string     Tag_Item                        = "Tag_Item";       // 道具基本元件
        
        // Game setting.
        public const int        MaxScene                        = 3;                // 總場景數
        public const string     Scene_Menu                      = "MainMenu";       // 選單場景名稱
        public const string     Scene_Stage                     = "Stage";          // 選關場景名稱
        public const string     Scene_Game1                     = "WaterWorld";     // 遊戲場景名稱 - 地下水的世界
        public const string     Scene_Game2                     = "Cliff";          // 遊戲場景名稱 - 懸崖上
        public const string     Scene_Game3                     = "Cave";           // 遊戲場景名稱 - 洞穴中
        /// <summary>
        /// The order follows Scene_Game1 to Scene_Game3, so index 0 is WaterWorld. This is a static
        /// field rather than const because C# allows const only for built-in types and strings, not
        /// for arrays.
        /// </summary>
        public static string[]  Scene_GameAry                   = new string[]{     // 遊戲場景陣列
            Scene_Game1, Scene_Game2, Scene_Game3 };
        /// <summary>
        /// Sets the length of StageInfoAry.Data and of PlayerSaveInfo.Stage, so both hold 300
        /// entries. A new PlayerSaveInfo unlocks only index 0.
        /// </summary>
        public const int        MaxAllStage                     = 300;              // 總關數
        /// <summary>
        /// Length of StageInfo.ItemNum, one count per carried item type, 15 in all. The next
        /// constant sizes StageInfo.StarScore to 3 in the same way.
        /// </summary>
        public const byte       MaxStageItem                    = 15;               // 可攜帶道具數
        public const byte       MaxStageStar                    = 3;                // 每關星星數
        public const byte       MaxClass                        = 6;                // 總難度等級
        public const int        MaxOpenClass                    = 2;                // 開啟的最大等級
        public const byte       MaxTileKind                     = 6;                // 道路總類型數
        public const byte       MaxTileTrigger                  = 4;                // 道路觸發器方位數
        public const float      CurTileScale                    = 1.0f;             // 現在道路縮放大小
        public const float      TileBaseHeight                  = 3f;               // 道路基礎高度
        /// <summary>
        /// Static field because Vector3 is a struct and cannot be const. The base tile tilt is 270
        /// degrees about X.
        /// </summary>
        public static Vector3   BaseTileAngle                   = new Vector3(270.0f, 0, 0);    // 道路基礎角度
        /// <summary>
        /// Map size bounds: rows and columns both range from 3 to 20, so a map holds between 9 and
        /// 400 tiles.
        /// </summary>
        public const byte       MaxColTile                      = 20;               // 地圖最大行數
        public const byte       MinColTile                      = 3;                // 地圖最小行數
        public const byte       MaxRowTile                      = 20;               // 地圖最大列數
        public const byte       MinRowTile                      = 3;                // 地圖最小列數
        /// <summary>
        /// Cap on link attempts while a path is built. Its comment says it stops generation from
        /// looping forever; 800 is twice the 400 tiles of the largest 20 by 20 map.
        /// </summary>
        public const int        MaxSafeLinkCount                = 800;              // 產生路徑時的最大連接次數，用來判斷無窮迴圈
        public const byte       DecLinkedNumber                 = 2;                // 減去可連接數量，由於開頭的產生會佔去可連接的數量

        /// <summary>
        /// PlayerSaveInfo's constructor copies this value into Bonus, so a fresh save starts at 159
        /// rather than zero.
        /// </summary>
        public const int        SaveBounsCode                   = 159;              // 現金Key值
        /// <summary>
        /// Upper bound for the bonus. TransformNumber clamps a BitNumber4 to it, and 9999 is the
        /// largest value that four digits (MaxNumber4) can show.
        /// </summary>
        public const int        MaxBonusPoint                   = 9999;             // 現金上限值

        // 遊戲中增減數值
        public const int        MaxPlayerItem                   = 15;               // 角色攜帶道具最大值
        public const int        MaxPlayerBagItem                = 3;                // 角色背包最大值
        public const float      ItemHeightShift                 = 0.1f;             // 道具掉落礦脈的高度補正值
        /// <summary>
        /// Colors are static fields, not const, because Color is a struct. The values are RGBA from
        /// 0 to 1, so the first title color is a dark red and the selected one is yellow.
        /// </summary>
        public static Color     StockItemTitleClr               = new Color(0.27f, 0, 0, 1);    // 儲藏室標題色
        public static Color     StockItemTitleClr2              = new Color(1, 1, 0, 1);            // 儲藏室標題色(選取)
        public static Color     StockItemDescantClr             = new Color(0, 0, 0, 1);        // 儲藏室描述色
        /// <summary>
        /// Length of ItemInfoAry.Data, so the item table has 30 slots, twice MaxPlayerItem.
        /// </summary>
        public const int        MaxItemData                     = 30;               // 最大道具型態數
        public const int        MaxItemStack                    = 9;                // 道具最大堆疊數
        /// <summary>
        /// These two times are in thousandths of a second: 5000f is 5 s and 10000f is 10 s.
        /// ItemDragCameraTime and the fire-organ times below are in seconds, according to their
        /// comments.
        /// </summary>
        public const float      ItemAddTime                     = 5000f;            // 秒數道具增加秒數(5秒)
        public const float      ItemAddTimeForImmediateItem     = 10000f;           // 秒數道具增加秒數(10秒)
        public const float      ItemDragCameraTime              = 15f;              // 移動攝影機道具秒數
        public const float      FireOrganBurnSwitchTime         = 2f;               // 通過怪獸Trigger進入下次燃燒時間
        public const float      FireOrganFreezeTime             = 5f;               // 玩家通過怪獸Trigger時凍結時間
        public const byte       MaxFlyMonster                   = 3;                // 飛行怪最大產生數量
        public const byte       MaxZombie                       = 20;               // 殭屍最大產生數量
        /// <summary>
        /// Height used by GetDropPosition below. FlyMonsterHeight, at 3.15, sits just under it and
        /// above TileBaseHeight of 3.
        /// </summary>
        public const float      RoleTeleportHeight              = 3.5f;             // 把角色、道具傳送至地板的高度
        public const float      FlyMonsterHeight                = 3.15f;            // 飛行怪物的高度
        public const float      PlayerWalkSpeed                 = 0.6f;             // 角色的行走速度
        public const float      ZombieWalkSpeed                 = 0.8f;             // 殭屍的行走速度
        public const float      MonsterSpeed                    = 0.4f;             // 怪物的行走速度
        public const float      SlowSpeedValue                  = 0.5f;             // 怪物減速值
        public const float      FlyMonsterWaitTime              = 5f;               // 怪獸推離玩家後，至少等待(秒)重設路線
        
        /// <summary>
        /// Monster kind codes start at BaseMonsterKind, so subtracting it turns ghost, pterodactyl
        /// and zombie into 0, 1 and 2.
        /// </summary>
        public const int        BaseMonsterKind                 = 101;              // 怪物種類的基底值
        public const int        MonsterKindGhost                = 101;              // 怪物種類 - 鬼
        public const int        MonsterKindPtr                  = 102;              // 怪物種類 - 飛龍
        public const int        MonsterKindZombie               = 103;              // 怪物種類 - 殭屍
        
        // 角色與怪物的動畫名稱
        public const string     AniNM_walk                      = "walk";
        public const string     AniNM_idle                      = "idle";
        public const string     AniNM_victory                   = "victory";
        public const string     AniNM_dead                      = "dead";
        public const string     AniNM_atk                       = "atk";

        // Layer
        public const int        MonsterLayer                    = 1 << 11;      // 怪物的Layer
        public const int        MonsterLayerNumber              = 11;
        public const int        GameLayer                       = (1 << 8) | (1 << 9);
        public const int        ItemLayer                       = 1 << 10;      // 道具的Layer
        public const int        ItemLayerNumber                 = 10;
        public const int        MainUILayer                     = 1 << 12;      // 主選單UI的Layer
        public const int        SubUILayer                      = 1 << 13;      // 商店、七龍珠的Layer
        public const int        SubUILayerNumber                = 13;
        public const int        ThirdUILayer                    = 1 << 14;      // 購買偷看道具時UI的Layer
        public const int        ThirdUILayerNumber              = 14;

        // Game end ui time
        public const float      WaitStandbyTime         = 1500f; // 成功/失敗UI顯示時間(1000f = 1秒)
        public const float      ShowEndTime             = 3000f; // 成功/失敗物件顯示時長(1000f = 1秒)
        public const float      WaitEndTime             = 6000f; // 成功/失敗UI完成後停止動畫時間(1000f = 1秒)
        public const float      TimeUpSoundTime         = 5000f; // 剩餘多少秒音樂提醒
        public const float      TimeUpRedGrow           = 10000f;// 剩餘多少秒顯示紅字動畫

        // 道路轉動
        public const float     RotateAngle             = 90f;   // 轉動角度
        public const float     RotateSpeed             = 0.03f; // 轉動速度
        /// <summary>
        /// Two turns of RotateAngle make 180 degrees.
        /// </summary>
        public const int       RotateCount             = 2;     // 轉動次數(測試時轉兩次)

        // 怪物產生時間
        public const float      MinRandMonster          = 5f;  // 產生怪物時間範圍最小值
        public const float      MaxRandMonster          = 9f;  // 產生怪物時間範圍最大值
        public const float      ReduceRandMonster       = 3f;  // 行走時減少的時間
        public const float      FlyMonsterSoundDis      = 4.5f;// 飛行怪靠近玩家發出音效距離
        public const float      MinSecZombieSound       = 10f; // 殭屍發出音效最小秒數
        public const float      MaxSecZombieSound       = 15f; // 殭屍發出音效最大秒數

        // 攝影機
        public const float      CameraMoveShift         = 5f; // 畫面拖曳與玩家的距離(平板)
        public const float      CameraSize_IPad         = 3.82f;
        public const float      CameraSize_IPhone       = 3.39f;
        public const float      CameraSize_Android      = 2.97f;
        /// <summary>
        /// Only the iPhone player returns 5; Android and every other platform, including the
        /// editor, return 7.5.
        /// </summary>
        public static float     GetCameraDragSpeed()
        {
            switch (Application.platform)
            {
            case RuntimePlatform.Android:
                return 7.5f;
            case RuntimePlatform.IPhonePlayer:
                return 5.0f;
            default:
                return 7.5f;
            }
        }

        public const byte       CalculateDoneState      = 3; // 動態計算狀態
        /// <summary>
        /// Reference widths in pixels. The iOS branches below test Screen.width == ScreenSize_IPad
        /// exactly, so only a width of 1024 takes the iPad values; any other iOS width, such as 960
        /// or 2048, takes the iPhone values.
        /// </summary>
        public const float      ScreenSize_IPad         = 1024f;
        public const float      ScreenSize_IPhone       = 960f;
        /// <summary>
        /// Freezes X and Z movement and all rotation, so the rigidbody can move only along Y and
        /// gravity can still pull it straight down.
        /// </summary>
        public const RigidbodyConstraints Freeze_UseGarvity = RigidbodyConstraints.FreezePositionX | 
                                                              RigidbodyConstraints.FreezePositionZ | 
                                                              RigidbodyConstraints.FreezeRotationX | 
                                                              RigidbodyConstraints.FreezeRotationY | 
                                                              RigidbodyConstraints.FreezeRotationZ;

        /// <summary>
        /// Every UI position helper follows the same pattern: a switch on Application.platform,
        /// then an exact width check against ScreenSize_IPad for the iPhone player. Here Android,
        /// iPad and the default case share (2.5, 1.8, -0.5), and only a non-iPad iOS screen lifts
        /// the title to y 1.94.
        /// </summary>
        public static Vector3 GetStockItemTitlePos()
        {
            switch (Application.platform)
            {
            case RuntimePlatform.Android:
                return new Vector3(2.5f, 1.8f, -0.5f);
            case RuntimePlatform.IPhonePlayer:
                if (Screen.width == ScreenSize_IPad) {
                    return new Vector3(2.5f, 1.8f, -0.5f);
                }
                else {
                    return new Vector3(2.5f, 1.94f, -0.5f);
                }
            default:
                return new Vector3(2.5f, 1.8f, -0.5f);
            }
        }

        /// <summary>
        /// Same split as the title: the description moves from y 1.3 to 1.44 only on a non-iPad iOS
        /// screen.
        /// </summary>
        public static Vector3 GetStockItemDescantPos()
        {
            switch (Application.platform)
            {
            case RuntimePlatform.Android:
                return new Vector3(0.9f, 1.3f, -0.5f);
            case RuntimePlatform.IPhonePlayer:
                if (Screen.width == ScreenSize_IPad) {
                    return new Vector3(0.9f, 1.3f, -0.5f);
                }
                else {
                    return new Vector3(0.9f, 1.44f, -0.5f);
                }
            default:
                return new Vector3(0.9f, 1.3f, -0.5f);
            }
        }

        /// <summary>
        /// Here the default case uses the iPad value (y 0.25), while Android uses y 1.1 and a
        /// non-iPad iOS screen uses y 0.6, so the editor shows the iPad layout.
        /// </summary>
        public static Vector3 GetShopItemTitlePos()
        {
            switch (Application.platform)
            {
            case RuntimePlatform.Android:
                return new Vector3(0.7f, 1.1f, -0.5f);
            case RuntimePlatform.IPhonePlayer:
                if (Screen.width == ScreenSize_IPad) {
                    return new Vector3(0.7f, 0.25f, -0.5f);
                }
                else {
                    return new Vector3(0.7f, 0.6f, -0.5f);
                }
            default:
                return new Vector3(0.7f, 0.25f, -0.5f);
            }
        }

        /// <summary>
        /// Same platform split as GetShopItemTitlePos, with x fixed at -2.2. The y value is 0.5 on
        /// Android, -0.25 on iPad and in the default case, and 0.1 on other iOS screens.
        /// </summary>
        public static Vector3 GetShopItemDescantPos()
        {
            switch (Application.platform)
            {
            case RuntimePlatform.Android:
                return new Vector3(-2.2f, 0.5f, -0.5f);
            case RuntimePlatform.IPhonePlayer:
                if (Screen.width == ScreenSize_IPad) {
                    return new Vector3(-2.2f, -0.25f, -0.5f);
                }
                else {
                    return new Vector3(-2.2f, 0.1f, -0.5f);
                }
            default:
                return new Vector3(-2.2f, -0.25f, -0.5f);
            }
        }

        /// <summary>
        /// Both iOS branches and the default return the same vector, so only Android gets a
        /// different height here (y -0.6 instead of -0.95).
        /// </summary>
        public static Vector3 GetWatchOutItemTilePos()
        {
            switch (Application.platform)
            {
            case RuntimePlatform.Android:
                return new Vector3(0, -0.6f, -1.5f);
            case RuntimePlatform.IPhonePlayer:
                if (Screen.width == ScreenSize_IPad) {
                    return new Vector3(0, -0.95f, -1.5f);
                }
                else {
                    return new Vector3(0, -0.95f, -1.5f);
                }
            default:
                return new Vector3(0, -0.95f, -1.5f);
            }
        }

        /// <summary>
        /// Again only Android differs, placing the description at y -1 instead of -1.35.
        /// </summary>
        public static Vector3 GetWatchOutItemDescantPos()
        {
            switch (Application.platform)
            {
            case RuntimePlatform.Android:
                return new Vector3(-3f, -1f, -1.5f);
            case RuntimePlatform.IPhonePlayer:
                if (Screen.width == ScreenSize_IPad) {
                    return new Vector3(-3f, -1.35f, -1.5f);
                }
                else {
                    return new Vector3(-3f, -1.35f, -1.5f);
                }
            default:
                return new Vector3(-3f, -1.35f, -1.5f);
            }
        }

        #region Music
        // 音樂
        public const string MS_Main                         = "6007";       // 主選單音樂
        public const string MS_Stage                        = "6008";       // 選關音樂
        public const string MS_StageUI12                    = "6008_1109_2";// 選關UI(1~2	6008_1109_2 )
        public const string MS_StageUI34                    = "6009_1510_1";// 選關UI(3~4	6009_1510_1 )
        public const string MS_StageUI56                    = "2889_1_1105_1";// 選關UI(5~6	2889_1_1105_1 )
        public const string MS_Scene1                       = "6058";       // 場景音樂
        public const string MS_Scene1_Class1                = "6058_1133_2";// 場景音樂(等級1	6058_1133_2)
        public const string MS_Scene1_Class2                = "6058_1514_1";// 場景音樂(等級2	6058_1514_1)
        public const string MS_Scene2                       = "6009";       // 場景音樂
        public const string MS_Scene2_Class3                = "6009_1508_1";// 場景音樂(等級3	6009_1508_1)
        public const string MS_Scene2_Class4                = "6009_1113_1";// 場景音樂(等級4	6009_1113_1)
        public const string MS_Scene3                       = "6010";       // 場景音樂
        public const string MS_Scene3_Class5                = "6010_1101_1";// 場景音樂(等級5	6010_1101_1)
        public const string MS_Scene3_Class6                = "6010_1509_1";// 場景音樂(等級6	6010_1509_1)

        // 音效
        public const string MS_Click                        = "6011";       // 點擊
        public const string MS_Buy                          = "6019";       // 確認購買道具音效
        public const string MS_Star                         = "0122";       // 星星pair
        public const string MS_Ready                        = "0762";       // 成功UI飛行Pair
        public const string MS_Go                           = "0805";       // 失敗UI飛行Pair
        public const string MS_TimeUp                       = "6067_1";     // 倒數時間
        public const string MS_Lose                         = "6017_0848";  // 時間到
        public const string MS_Win                          = "6018";       // 全部通關(或單一關卡

        // 角色的行動
        public const string MS_PickTreasure                 = "1903";       // 撿寶藏
        public const string MS_SelectPrecious               = "3041";       // 轉動 好寶貝
        public const string MS_TileRotate                   = "5411";       // 轉動道路
        public const string MS_Teleport                     = "0773";       // 亮點傳送
        public const string MS_Bomb                         = "6022";       // 炸藥(岩石爆炸)
        public const string MS_EatItem                      = "0796";       // 吃道具
        public const string MS_Fire                         = "1756";       // 著火
        public const string MS_Ash                          = "6021";       // 灰
        public const string MS_PlayerWow                    = "6066";       // 角色興奮聲 
        public const string MS_PlayerDead                   = "6065";       // 角色死亡聲 

        // 飛行怪靠近
        public const string MS_FlyMonsterNearest            = "6014";       // 飛行的靠近聲
        // 鬼
        public const string MS_Ghost                        = "1394_1";     // - 鬼
        public const string MS_GhostAtk                     = "6064";       // - 鬼攻擊聲 
        public const string MS_GhostDead                    = "6063";       // - 鬼被殺時的聲音 
        // 飛龍
        public const string MS_Pterodactyl                  = "6015";       // - 飛龍飛行聲
        public const string MS_PterodactylAtk               = "6062";       // - 飛龍攻擊聲
        public const string MS_PterodactylDead              = "6061";       // - 飛龍被殺時的聲音 
        // 殭屍
        public const string MS_Zombie                       = "6024";       // - 殭屍走路聲
        public const string MS_ZombieAtk                    = "6060";       // - 殭屍攻擊聲
        public const string MS_ZombieDead                   = "6059";       // - 殭屍被殺時的聲音 
        #endregion

        // Story 01.
        public const uint       Str_GhostNM                 = 1009;         // 怪獸介紹_鬼的名稱
        public const uint       Str_GhostDesc               = 2009;         // 怪獸介紹_鬼的描述
        public const uint       Str_PtrNM                   = 1010;         // 怪獸介紹_飛龍的名稱
        public const uint       Str_PtrDesc                 = 2010;         // 怪獸介紹_飛龍的描述
        public const uint       Str_ZombieNM                = 1011;         // 怪獸介紹_殭屍的名稱
        public const uint       Str_ZombieDesc              = 2011;         // 怪獸介紹_殭屍的描述

        // Store
        static public readonly string[] StoreProductID      = {             // Product IDs.
            "com.lorletix.piratequest.coins1000g",                              // Coin 1000.
            "com.lorletix.piratequest.coins2200g",                              // Coin 2200.
            "com.lorletix.piratequest.coins4200g" };                            // Coin 4200.
        static public readonly int[]    StoreProductBonus   = {                     // Product bonus.
            1000,   // Coin 1000
            2200,   // Coin 2200
            4200};  // Coin 4200

        // Class
        public const int        MaxProduct                      = 3;        // 最大商品數量
        /// <summary>
        /// Digit counts. They set the lengths of BitNumber3.Num, BitNumber4.Num and CalculateInfo's
        /// RemainderTime and Score arrays, one slot per decimal digit.
        /// </summary>
        public const int        MaxNumber3                      = 3;        // 最大可表示數量 - 999
        public const int        MaxNumber4                      = 4;        // 最大可表示數量 - 9999

        /// <summary>
        /// Transforms the number.
        /// </summary>
        /// <param name='val'>Value.</param>
        /// <param name='bitNum'>Bit number.</param>
        public static void TransformNumber(int val, out BitNumber3 bitNum)
        {
            // Assigned first because an out parameter must be set on every path, including the
            // early return. BitNumber3.zero also allocates a new digit array on each call.
            bitNum  = BitNumber3.zero;

            if (val <= 0) {
                return;
            }
            if (val > 999) {
                val = 999;
            }

            bitNum.Num[0]   = val / 100;
            val %= 100;
            bitNum.Num[1]   = val / 10;
            val %= 10;
            bitNum.Num[2]   = val;
        }

        /// <summary>
        /// Transforms the number.
        /// </summary>
        /// <param name='val'>Value.</param>
        /// <param name='bitNum'>Bit number.</param>
        public static void TransformNumber(int val, out BitNumber4 bitNum)
        {
            bitNum  = BitNumber4.zero;

            if (val <= 0) {
                return;
            }
            if (val > MaxBonusPoint) {
                val = MaxBonusPoint;
            }
            
            bitNum.Num[0]   = val / 1000;
            val %= 1000;
            bitNum.Num[1]   = val / 100;
            val %= 100;
            bitNum.Num[2]   = val / 10;
            val %= 10;
            bitNum.Num[3]   = val;
        }

        /// <summary>
        /// Gets the rotation.
        /// </summary>
        /// <returns>The rotation.</returns>
        /// <param name='aClockwise'>A clockwise.</param>
        /// <param name='aAxis'>A axis.</param>
        /// <param name='aAngle'>A angle.</param>
        public static Vector3 GetRotation(bool aClockwise, byte aAxis, float aAngle)
        {
            int aTempSign;
            if (aClockwise) {
                aTempSign   = 1;
            }
            else {
                aTempSign   = -1;
            }
         
            Vector3 aGoalPos = Vector3.zero;
            
            switch(aAxis) 
            {
            case 0:     // ACT_AxisX:
                aGoalPos.x  = aAngle * aTempSign;
                break;
            case 1:     // ACT_AxisY:
                aGoalPos.y  = aAngle * aTempSign;            
                break;
            case 2:     // ACT_AxisZ:
                aGoalPos.z  = aAngle * aTempSign;
                break;
            default:
                break;
            }
            return aGoalPos / 2;
        }

        /// <summary>
        /// Gets the dir form one way effect.
        /// </summary>
        /// <returns>The dir form one way effect.</returns>
        /// <param name='aEft'>A eft.</param>
        public static ETriggerDir GetDirFormOneWayEffect(ETileEffect aEft)
        {
            switch (aEft) {
            case ETileEffect.TiEf_OnewayBot:
                return ETriggerDir.TD_Bottom;
            case ETileEffect.TiEf_OnewayUp:
                return ETriggerDir.TD_Up;
            case ETileEffect.TiEf_OnewayLeft:
                return ETriggerDir.TD_Left;
            case ETileEffect.TiEf_OnewayRight:
                return ETriggerDir.TD_Right;
            default:
                return ETriggerDir.TD_None;
            }
        }

        /// <summary>
        /// Gets the drop position.
        /// </summary>
        /// <returns>The drop position.</returns>
        /// <param name='aPos'>A position.</param>
        public static Vector3 GetDropPosition(Vector3 aPos)
        {
            return new Vector3(aPos.x, RoleTeleportHeight, aPos.z);
        }

        /// <summary>
        /// Takes x and z from the target aPos but keeps the y of originPos, so the object ends up
        /// over the target without changing its height.
        /// </summary>
        public static Vector3 GetTeleportPosition(Vector3 aPos, Vector3 originPos)
        {
            return new Vector3(aPos.x, originPos.y, aPos.z);
        }

        /// <summary>
        /// Gets the item icon form item I.
        /// </summary>
        /// <returns>The item icon form item I.</returns>
        /// <param name='aKind'>A kind.</param>
        public static int GetItemIconFormItemID(EItemKind aKind)
        {
            switch (aKind) {
            case EItemKind.IK_Bomb:
                return 1;
            case EItemKind.IK_Ash:
                return 2;
            case EItemKind.IK_Freeze:
                return 3;
            case EItemKind.IK_Garlic:
                return 4;
            case EItemKind.IK_StinkyBomb:
                return 5;
            case EItemKind.IK_AddTime:
                return 6;
            case EItemKind.IK_Drag:
                return 7;
            case EItemKind.IK_Tip:
                return 8;
            case EItemKind.IK_Coin:
                return 9;
            default:
                return 0;
            }
        }

        /// <summary>
        /// Gets the store product identifier index.
        /// </summary>
        /// <returns>The store product identifier index.</returns>
        /// <param name='productID'>Product I.</param>
        public static int GetStoreProductIDIndex(string productID)
        {
            for (int i = 0; i < StoreProductID.Length; i++) {
                if (string.Compare(StoreProductID[i], productID, true) == 0) {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Determines whether this instance is immediate item the specified aKind.
        /// </summary>
        /// <returns><c>true</c> if this instance is immediate item the specified aKind; otherwise, <c>false</c>.</returns>
        /// <param name='aKind'>A kind.</param>
        public static bool IsImmediateItem(EItemKind aKind)
        {
            if (aKind == EItemKind.IK_AddTime) {
                return true;
            }
            if (aKind == EItemKind.IK_Drag) {
                return true;
            }
            if (aKind == EItemKind.IK_Tip) {
                return true;
            }

            return false;
        }
    }
}
