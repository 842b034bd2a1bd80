namespace Com.CG.PirateQuest
{
    /// <summary>
    /// Tile trigger sides; Tile keeps one slot for each of the first four.
    /// </summary>
    public enum ETriggerDir
    {
        TD_Up       = 0,
        TD_Right    = 1,
        TD_Bottom   = 2,
        TD_Left     = 3,
        TD_None     = 4,
    }

    /// <summary>
    /// Road tile kinds; the value indexes the tile mesh array.
    /// </summary>
    public enum ETileKind
    {
        TiKd_Straight,
        TiKd_Cross,
        TiKd_Curve,
        TiKd_Fork,
    }

    public enum ETileEffect
    {
        TiEf_Normal,
        TiEf_NonPass,
        TiEf_OnewayUp,
        TiEf_OnewayRight,
        TiEf_OnewayBot,
        TiEf_OnewayLeft,
        TiEf_Burn,
    }

    public enum ETileState
    {
        TiSt_Barrier,
        TiSt_Through,
    }

    /// <summary>
    /// Signpost animation index.
    /// </summary>
    public enum ELightAni
    {
        LAni_None   = 0,
        LAni_Cross,
        LAni_Straight,
        LAni_Curve,
    }

    public enum EGameState
    {
        GState_Pause,
        GState_Standby,
        GState_Start,
        GState_End,
        GState_SelectItem,
    }

    public enum EGameOutcome
    {
        GOutcome_None,
        GOutcome_Win,
        GOutcome_Lose,
    }

    public enum ERoleAni
    {
        RS_None,
        RS_Idle,
        RS_Walk,
        RS_Victory,
        RS_Dead,
        RS_Atk,
    }

    /// <summary>
    /// Monster kinds; kind + GConst.BaseMonsterKind is the item Enemy code.
    /// </summary>
    public enum EMonsterKind
    {
        MK_Ghost    = 0,
        MK_Ptr      = 1,
    }

    public enum ECameraKind
    {
        CamKind_Main,
    }

    public enum EAchievementKind
    {
        Ach_KillGhost       = 1,
        Ach_KillPterodactyl,
        Ach_KillZombie,
        Ach_BurstRock,
        Ach_UseTeleport,
        Ach_Bouns,
        Ach_UnlockItem,
        Ach_Star,
    }

    /// <summary>
    /// Stage item kinds are StageInfo.ItemNum's index + 1; shop item kinds equal their item IDs.
    /// </summary>
    public enum EItemKind
    {
        IK_None         = 0,
        IK_Time         = 1,
        IK_Coin         = 2,
        IK_Teleport     = 3,
        IK_Iron         = 4,
        IK_Rock         = 5,
        IK_CurveBot     = 6,
        IK_CurveLeft    = 7,
        IK_Goal         = 8,
        IK_StraightUp   = 9,
        IK_FireOrgan    = 10,
        IK_Garlic       = 16,
        IK_StinkyBomb   = 17,
        IK_Ash          = 18,
        IK_Bomb         = 19,
        IK_Freeze       = 20,
        IK_AddTime      = 21,
        IK_Drag         = 22,
        IK_Tip          = 23,
    }

    /// <summary>
    /// UI layer numbers (GConst.MainUILayer, SubUILayer, ThirdUILayer).
    /// </summary>
    public enum PhysicsLayer
    {
        LAYER_MyUI              = 12,
        LAYER_MyUI_Subset       = 13,
        LAYER_MyUI_ThirdSubSet  = 14,
        LAYER_StockRoomUI       = 13,
        LAYER_StoreUI           = 14,
    }

    public delegate void DDoGUIButton();
    public delegate void DOnPlayerTouchItem();
    public delegate void DOnPlayerTracked();
    public delegate void DOnGetGoal();
    public delegate void DFinishRotateProcess(bool updatePlayerMove);
}
