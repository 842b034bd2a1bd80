namespace Com.CG.PirateQuest
{
    #region Struct.
    // struct BitNumer
    [System.Serializable]
    public struct BitNumber3    // 0 ~ 999
    {
        /// <summary>
        /// Three decimal digits, most significant first, as GConst.TransformNumber fills them (0 to
        /// 999). The constructor argument is ignored and every digit starts at zero.
        /// </summary>
        public int[]    Num;
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name='val'>Value.</param>
        public BitNumber3(int val)
        {
            // Each instance gets its own array. Copying the struct copies only the array
            // reference, so copies share their digits.
            Num     = new int[GConst.MaxNumber3];

            for (int i = 0; i < Num.Length; i++) {
                Num[i] = 0;
            }
        }

        /// <summary>
        /// Gets the zero.
        /// </summary>
        /// <value>The zero.</value>
        static public BitNumber3 zero
        {
            get { return new BitNumber3(0); }
        }
    }

    [System.Serializable]
    public struct BitNumber4    // 0 ~ 9999
    {
        /// <summary>
        /// Four decimal digits, most significant first (0 to 9999), filled by the BitNumber4
        /// overload of GConst.TransformNumber. The argument is ignored here too.
        /// </summary>
        public int[]    Num;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name='val'>Value.</param>
        public BitNumber4(int val)
        {
            Num     = new int[GConst.MaxNumber4];
            
            for (int i = 0; i < Num.Length; i++) {
                Num[i] = 0;
            }
        }

        /// <summary>
        /// Gets the zero.
        /// </summary>
        /// <value>The zero.</value>
        static public BitNumber4 zero
        {
            get { return new BitNumber4(0); }
        }
    }

    /// <summary>
    /// Stage data.
    /// </summary>
    [System.Serializable]
    public struct StageInfo
    {
        // Primary Key
        public int      ID;                 // 1 (ID:場景 場景:關級別 關級別:2位數)
        /// <summary>
        /// Scene and Class are bytes. Their noted ranges, 1 to 2 scenes and 1 to 6 classes, sit
        /// within GConst.MaxScene and GConst.MaxClass.
        /// </summary>
        public byte     Scene;              // 1 (1 ~ 2)關卡場景        
        public byte     Class;              // 1 (1 ~ 6)關卡種類
        public byte     Stage;              // 1 (關卡難度)
        // 地圖大小
        public byte     SizeRow;            // 1 (地圖橫向大小)
        /// <summary>
        /// SizeRow and SizeColumn are meant to stay within GConst.MinRowTile/MaxRowTile and
        /// MinColTile/MaxColTile, which are 3 to 20.
        /// </summary>
        public byte     SizeColumn;         // 1 (地圖縱向大小)
        // 地圖種類數量
        public byte     NumCross;           // 1 (十字路口)
        public byte     NumStraight;        // 1 (直線道路)
        public byte     NumCurve;           // 1 (彎曲道路)
        // 目標數量
        public byte     Goal;               // 1 (目標數量)
        // 時間
        public int      StageTime;          // 1 (場級總時間，單位秒)
        // 關卡場景上的角色
        public byte     MGhost;             // 1 (鬼的數量)
        public byte     MWingDragon;        // 1 (翼龍的數量)
        public byte     MZombie;            // 1 (殭屍的數量)
        // 攜帶道具
        public int[]    ItemNum;            // 15 (共有15項道具，依序為 第1~15道具的數量)
        // 關卡分數
        public int[]    StarScore;          // 3 (星級基本分數)
        // 解鎖道具
        public int      UnLockItem;         // 1 (道具解鎖栏位1,若有解鎖道具ID1~道具ID5,無道具解鎖:填入0)
        public int      UnLockProb;         // 1 (道具解鎖栏位2,若有解鎖道具機率1~道具機率5,無道具解鎖:填入0)
        // 劇情
        public int      NextStageID;        // 1 (下一關卡,若無下關關卡填入0)
        public int      UnlockStar;         // 1 (解開下一關所需總星星數)
        public int      WatchOutID;         // 1 (注意事項自訂編碼,依樣式教學ID:2005~2007)
        public int      ExtraID;            // 1 (striptless:請留空, with strip:請填入自訂編碼1004)

        /// <summary>
        /// Initializes a new instance of the <see cref="StageInfo"/> struct.
        /// </summary>
        /// <param name='val'>Value.</param>
        public StageInfo(int val)
        {
            ID              = 0;
            Scene           = 0;
            Class           = 0;
            Stage           = 0;
            SizeRow         = 0;
            SizeColumn      = 0;
            NumCross        = 0;
            NumStraight     = 0;
            NumCurve        = 0;
            Goal            = 0;
            StageTime       = 0;
            MGhost          = 0;
            MWingDragon     = 0;
            MZombie         = 0;
            // The 15 slots match GConst.MaxStageItem and the 3 star scores match
            // GConst.MaxStageStar. The constructor argument is ignored.
            ItemNum         = new int[GConst.MaxStageItem];
            for (int i = 0; i < ItemNum.Length; i++) {
                ItemNum[i]  = 0;
            }
            StarScore       = new int[GConst.MaxStageStar];
            for (int i = 0; i < StarScore.Length; i++) {
                StarScore[i] = 0;
            }
            UnLockItem      = 0;
            // A value of 0 in UnLockItem and UnLockProb means the stage unlocks no item.
            UnLockProb      = 0;
            NextStageID     = 0;
            UnlockStar      = 0;
            WatchOutID      = 0;
            ExtraID         = 0;
        }

        /// <summary>
        /// Gets the zero.
        /// </summary>
        /// <value>The zero.</value>
        static public StageInfo zero
        {
            get { return new StageInfo(0); }
        }
    }

    [System.Serializable]
    public struct StageInfoAry
    {
        public StageInfo[]  Data;

        /// <summary>
        /// Initializes a new instance of the <see cref="Com.CG.PirateQuest.StageInfoAry"/> struct.
        /// </summary>
        /// <param name='val'>Value.</param>
        public StageInfoAry(int val)
        {
            // The 300 slots match GConst.MaxAllStage. Each slot comes from StageInfo.zero, so no
            // two stages share the same ItemNum or StarScore arrays.
            Data        = new StageInfo[GConst.MaxAllStage];

            for (int i = 0; i < Data.Length; i++) {
                Data[i] = StageInfo.zero;
            }
        }

        /// <summary>
        /// Gets the zero.
        /// </summary>
        /// <value>The zero.</value>
        static public StageInfoAry zero
        {
            get { return new StageInfoAry(0); }
        }
    }

    /// <summary>
    /// Item info.
    /// </summary>
    [System.Serializable]
    public struct ItemInfo
    {
        public int      ID;             // 道具編號(後台取代)
        /// <summary>
        /// Name and Direction are ints, so they hold text keys rather than the text itself.
        /// </summary>
        public int      Name;           // (道具名子:NM10#)
        public int      Direction;      // (道具說明:Desc10#)
        public int      Price;          // (道具價格)
        /// <summary>
        /// MaxStack is a byte. GConst.MaxItemStack is 9.
        /// </summary>
        public byte     MaxStack;       // (道具堆疊上限)
        public int      Enemy;          // (對戰書)
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ItemInfo"/> struct.
        /// </summary>
        /// <param name='val'>Value.</param>
        public ItemInfo(int val)
        {
            ID          = 0;
            Name        = 0;
            Direction   = 0;
            Price       = 0;
            MaxStack    = 0;
            Enemy       = 0;
        }

        /// <summary>
        /// Gets the zero.
        /// </summary>
        /// <value>The zero.</value>
        static public ItemInfo zero
        {
            get { return new ItemInfo(0); }
        }
    }

    [System.Serializable]
    public struct ItemInfoAry
    {
        public ItemInfo[]   Data;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Com.CG.PirateQuest.ItemInfoAry"/> struct.
        /// </summary>
        /// <param name='val'>Value.</param>
        public ItemInfoAry(int val)
        {
            // The 30 slots match GConst.MaxItemData.
            Data        = new ItemInfo[GConst.MaxItemData];
            
            for (int i = 0; i < Data.Length; i++) {
                Data[i] = ItemInfo.zero;
            }
        }
        
        /// <summary>
        /// Gets the zero.
        /// </summary>
        /// <value>The zero.</value>
        static public ItemInfoAry zero
        {
            get { return new ItemInfoAry(0); }
        }
    }

    /// <summary>
    /// Achievement goal.
    /// </summary>
    [System.Serializable]
    public struct AchievementGoal
    {
        public int      Kind;
        public int      Goal;
        public string   ID;

        /// <summary>
        /// Initializes a new instance of the <see cref="Com.CG.PirateQuest.AchievementGoal"/> struct.
        /// </summary>
        /// <param name='val'>Value.</param>
        public AchievementGoal(int val)
        {
            Kind    = 0;
            Goal    = 0;
            // ID starts as the string "0", not as null.
            ID      = "0";
        }

        /// <summary>
        /// Gets the zero.
        /// </summary>
        /// <value>The zero.</value>
        static public AchievementGoal zero
        {
            get { return new AchievementGoal(0); }
        }
    }

    [System.Serializable]
    public struct AchievementGoalAry
    {
        public AchievementGoal[]    Data;
    }
    #endregion

    #region Player save info.
    /// <summary>
    /// Player item.
    /// </summary>
    [System.Serializable]
    public struct PlayerItem
    {
        public int      ID;     // Item index
        /// <summary>
        /// Count is a byte, so any value above 255 wraps around.
        /// </summary>
        public byte     Count;  // Item count
        public bool     Unlock; // Unlock

        /// <summary>
        /// Initializes a new instance of the <see cref="Com.CG.PirateQuest.PlayerItem"/> struct.
        /// </summary>
        /// <param name='aID'>A ID.</param>
        /// <param name='aCnt'>A cnt.</param>
        /// <param name='isUnlock'>Is unlock.</param>
        public PlayerItem(int aID, byte aCnt, bool isUnlock)
        {
            ID          = aID;
            Count       = aCnt;
            Unlock      = isUnlock;
        }

        /// <summary>
        /// Gets the zero.
        /// </summary>
        /// <value>The zero.</value>
        static public PlayerItem zero
        {
            get { return new PlayerItem(0, 0, false); }
        }

        /// <summary>
        /// Unlocks the item.
        /// </summary>
        /// <returns>The item.</returns>
        /// <param name='aID'>A ID.</param>
        static public PlayerItem UnlockItem(int aID)
        {
            // An unlocked item still starts with a count of zero.
            return new PlayerItem(aID, 0, true);
        }
    }

    /// <summary>
    /// Player stage.
    /// </summary>
    [System.Serializable]
    public struct PlayerStage
    {
        /// <summary>
        /// Star is a byte and at most GConst.MaxStageStar (3) in normal play.
        /// </summary>
        public byte     Star;
        public int      Score;
        public bool     Unlock;

        /// <summary>
        /// Initializes a new instance of the <see cref="Com.CG.PirateQuest.PlayerStage"/> struct.
        /// </summary>
        /// <param name='aStar'>A star.</param>
        /// <param name='aScore'>A score.</param>
        /// <param name='isUnlock'>Is unlock.</param>
        public PlayerStage(byte aStar, int aScore, bool isUnlock)
        {
            Star        = aStar;
            Score       = aScore;
            Unlock      = isUnlock;
        }

        /// <summary>
        /// Gets the zero.
        /// </summary>
        /// <value>The zero.</value>
        static public PlayerStage zero
        {
            get { return new PlayerStage(0, 0, false); }
        }

        /// <summary>
        /// Unlocks the stage.
        /// </summary>
        /// <value>The unlock stage.</value>
        static public PlayerStage UnlockStage
        {
            // The stage is open but has no stars or score yet.
            get { return new PlayerStage(0, 0, true); }
        }
    }

    [System.Serializable]
    public struct PlayerAchievement
    {
        public int      KillGhost;
        public int      KillPterodactyl;
        public int      KillZombie;
        public int      BurstRock;
        public int      UseTeleport;
        public int      HighScore;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Com.CG.PirateQuest.PlayerAchievement"/> struct.
        /// </summary>
        /// <param name='val'>Value.</param>
        public PlayerAchievement(int val)
        {
            KillGhost           = 0;
            KillPterodactyl     = 0;
            KillZombie          = 0;
            BurstRock           = 0;
            UseTeleport         = 0;
            HighScore           = 0;
        }
        
        /// <summary>
        /// Gets the zero.
        /// </summary>
        /// <value>The zero.</value>
        static public PlayerAchievement zero
        {
            get { return new PlayerAchievement(0); }
        }
    }

    [System.Serializable]
    public struct PlayerSaveInfo
    {
        public bool                 UseSound;
        public bool                 UseEffect;
        /// <summary>
        /// Bonus starts at GConst.SaveBounsCode (159), not at zero, and is capped elsewhere at
        /// GConst.MaxBonusPoint.
        /// </summary>
        public int                  Bonus;
        public PlayerStage[]        Stage;
        public PlayerItem[]         Item;
        public int[]                UseItem;
        public PlayerAchievement    Achievement;    
        // 遊戲訊息
        public bool                 IsAppraised;    // 好評
        public bool                 IsTeachedEquip; // 教學
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Com.CG.PirateQuest.PlayerSaveInfo"/> struct.
        /// </summary>
        /// <param name='val'>Value.</param>
        public PlayerSaveInfo(int val)
        {
            UseSound            = true;
            UseEffect           = true;
            Bonus               = GConst.SaveBounsCode;
            // Sized to GConst.MaxAllStage. In a fresh save only stage index 0 is unlocked.
            Stage               = new PlayerStage[GConst.MaxAllStage];
            for (int i = 0; i < Stage.Length; i++) {
                Stage[i] = PlayerStage.zero;
                
                if (i == 0) {
                    Stage[i]    = PlayerStage.UnlockStage;
                }
            }
            // The 15 items match GConst.MaxPlayerItem, and the 3 UseItem slots below match
            // GConst.MaxPlayerBagItem.
            Item                = new PlayerItem[GConst.MaxPlayerItem];
            for (int i = 0; i < Item.Length; i++) {
                Item[i]         = PlayerItem.zero;
            }
            UseItem             = new int[GConst.MaxPlayerBagItem];
            for (int i = 0; i < UseItem.Length; i++) {
                UseItem[i]      = 0;
            }
            Achievement         = PlayerAchievement.zero;

            IsAppraised         = false;
            IsTeachedEquip      = false;
        }

        /// <summary>
        /// Gets the zero.
        /// </summary>
        /// <value>The zero.</value>
        static public PlayerSaveInfo zero
        {
            get { return new PlayerSaveInfo(0); }
        }
    }
    #endregion
    
    #region Calculate
    [System.Serializable]
    public struct CalculateInfo
    {
        /// <summary>
        /// Sizes: 4 digits each for RemainderTime and Score, 2 digits for Key. They must stay in
        /// step with whatever displays them.
        /// </summary>
        public byte[]   RemainderTime;
        public byte[]   Key;
        public byte[]   Score;
        public int      CurrentScore;
        public byte     CurrentKey;
        public int      CurrentTime;
        /// <summary>
        /// GetStar is a byte, so it holds the 0 to 3 stars of a stage.
        /// </summary>
        public byte     GetStar;            // Calculate Star

        public CalculateInfo(int val)
        {
            RemainderTime   = new byte[GConst.MaxNumber4];
            for (int i = 0; i < RemainderTime.Length; i++) {
                RemainderTime[i] = 0;
            }
            Key             = new byte[2];
            for (int i = 0; i < Key.Length; i++) {
                Key[i]      = 0;
            }
            Score           = new byte[GConst.MaxNumber4];
            for (int i = 0; i < Score.Length; i++) {
                Score[i]    = 0;
            }
            CurrentScore    = 0;
            CurrentKey      = 0;
            CurrentTime     = 0;
            GetStar         = 0;
        }

        /// <summary>
        /// Gets the zero.
        /// </summary>
        /// <value>The zero.</value>
        static public CalculateInfo zero
        {
            get { return new CalculateInfo(0); }
        }
    }
    #endregion

    #region Class.
    [System.Serializable]
    public struct ClassInfoEx
    {
        public int      StageCount;     // 難度場數
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name='val'>Value.</param>
        public ClassInfoEx(int val)
        {
            StageCount  = 0;
        }

        /// <summary>
        /// Gets the zero.
        /// </summary>
        /// <value>The zero.</value>
        static public ClassInfoEx zero
        {
            get { return new ClassInfoEx(0); }
        }
    }
    #endregion
}
