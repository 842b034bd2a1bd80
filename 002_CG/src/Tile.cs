/*
 * Represents one rotatable path tile on a board. Its kind decides which of its four side triggers
 * stay active and how an entrance side maps to an exit side. The side triggers report contacts
 * with neighbouring tiles, filling the linked list and the per-side neighbour references. Attach
 * follows those references, spreading a state from tile to tile by recursion until a side is
 * already used, a neighbour refuses passage or the shared counter runs out. Rotations are animated
 * in Update over several steps and end by calling OnFinishRotate. Init must run first, since it
 * sets the GameObject reference and fills the trigger and position arrays.
 */
using UnityEngine;
using System.Collections;
using Com.CG.PirateQuest;
using Com.CG.Library;

public class Tile : MonoBehaviour {

    //-----Warning-----
    //. 避免循环依赖
    //
    public static int SafeCount = 0;


    private int                 FIndex;
    private ETileKind           FKind;
    private ETileEffect         FEffect;
    public bool                 Checked;
    private ETileState          FState;

    private byte FTriggerNum;
    /// <summary>
    /// How many more times this tile may take part in Attach. It starts at the count of visible
    /// triggers and drops by GConst.DecLinkedNumber on each visit.
    /// </summary>
    private int FCanLinkedTriggerNum;
    private SRotateSet          FRotateSet = SRotateSet.zero;
    private float               FRotatePassTime;
    /// <summary>
    /// True when no animated rotation is running; RotateTo and SetRotateTo refuse while it is
    /// false.
    /// </summary>
    private bool                FRotateToGoal = true;
    /// <summary>
    /// Set when the last rotation step lands, then consumed on the next Update so that
    /// OnFinishRotate is called once.
    /// </summary>
    private bool                FIsFinishRotate;
    /// <summary>
    /// Number of steps left in the rotation now running; RotateTo starts it at 2.
    /// </summary>
    private int                 FRotatCnt;
    /// <summary>
    /// Angle added by each step of the current RotateTo.
    /// </summary>
    private Vector3             FEulerAngle;

    private GameObject          FSelf;
    public  GameObject          AttachItem;
    private PackedSprite        FLight;
    private ELightAni           FLightAni;

    /// <summary>
    /// Indexed by side as Init assigns them: 0 Up, 1 Right, 2 Bottom, 3 Left. InitTriggerState and
    /// InitStateAndChecked read every entry.
    /// </summary>
    private TileTrigger[]       FTriggerChild = new TileTrigger[GConst.MaxTileTrigger];
    private GameObject[]        FDirPosition  = new GameObject[GConst.MaxTileTrigger];
    /// <summary>
    /// Neighbour tiles, added and removed by TileTrigger contact events.
    /// </summary>
    private ArrayList           FLinkedTile   = new ArrayList();
    public DFinishRotateProcess OnFinishRotate;

    #region Properties
    public int  Index
    {
        get {return FIndex;}
    }

    public ETileKind Kind
    {
        get {return FKind;}
    }

    public ETileEffect Effect
    {
        get {return FEffect;}
    }

    public ETileState State
    {
        get {return FState;}

        set {
            FState = value;
        }
    }

    public Vector3 Position
    {
        get
        {
            if (FSelf) {
                return FSelf.transform.position;
            }
            return Vector3.zero;
        }

        set {
            if (FSelf) {
                FSelf.transform.position = value;
            }
        }
    }

    public GameObject Self
    {
        get {return FSelf;}
    }

    public int LinkedCount
    {
        get
        {
            if (FLinkedTile != null) {
                return FLinkedTile.Count;
            }
            return 0;
        }
    }
    #endregion


    #region Unity Default Function
    void Awake()
    {
        if (FLinkedTile == null) {
            FLinkedTile = new ArrayList();
        }

        FTriggerChild.Initialize();
        FRotateToGoal = true;
        FIsFinishRotate = false;
    }

    void Start()
    {
    }

    void Update()
    {
        // Lights and rotation only advance while the game is in its started state, so a rotation
        // in progress pauses with the game.
        if (Main.MainMgr.GameMgr.State != EGameState.GState_Start) {return;}
        UpdateLight();
        UpdateRotate();
    }

    void OnDrawGizmos()
    {        
        GizmosState();
    }

    void UpdateLight()
    {
        if (!FLight) {return;}

        // PlayAnim is called only when the shown animation differs, so the light is not restarted
        // every frame.
        switch (FState) {
            case ETileState.TiSt_Barrier:
                if (FLight.CurAnimIndex == 0) {break;} //0: default anim
                FLight.PlayAnim(0);
                break;
            case ETileState.TiSt_Through:
                if (FLight.CurAnimIndex == (byte)FLightAni) {break;}
                FLight.PlayAnim((byte)FLightAni);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Each step turns from the current angles by FEulerAngle over NeedTime. When RotateObject
    /// reports the goal reached, the step count drops; if steps remain, a new step starts. With a
    /// count of 2 and 90 degrees on Y, the tile turns 180 degrees in two timed halves. After the
    /// last step FRotateToGoal stays true, and the else branch fires the finish callback on the
    /// following frame.
    /// </summary>
    void UpdateRotate()
    {
        if (!FRotateToGoal) {
            FRotateToGoal = ObjectController.RotateObject(ref FSelf, FRotateSet, ref FRotatePassTime);
            if (FRotateToGoal) {
                FRotatCnt--;
                if (FRotatCnt <= 0) {
                    FIsFinishRotate = FRotateToGoal;
                    return;
                }
                // The next step starts from the actual angles, so each step adds FEulerAngle to
                // wherever the last one stopped.
                FRotateSet.Start  = FSelf.transform.eulerAngles;
                FRotateSet.End    = FSelf.transform.eulerAngles + FEulerAngle;
                FRotatePassTime   = 0.0f;
                FRotateToGoal     = false;
            }
        }
        else {
            if (!FIsFinishRotate) {return;}
            FIsFinishRotate = false;
            OnFinishRotateProcess();
        }
    }
    #endregion


    #region Public
    public void Init(int idx, ETileKind aTKind, Mesh aMesh)
    {
        FSelf = gameObject;
        // The base angle is set before the children are scanned.
        FSelf.transform.rotation = Quaternion.Euler(GConst.BaseTileAngle);

        FIndex = idx;
        FKind  = aTKind;

        SetKind(aTKind, aMesh);
        ClearEffect();
        ClearLinked();
        ClearLight();

        //Assign Local Var
        for (int i=0, k=FSelf.transform.childCount; i<k; i++) {
            GameObject objChild = FSelf.transform.GetChild(i).gameObject;
            // Side triggers and position markers go into the side-indexed arrays by name, and the
            // signpost sprite picks its light animation from the kind. Children with unrecognised
            // names leave their slot untouched.
            switch (objChild.tag) {
                case "Tag_TileTrigger":
                    TileTrigger pTriggerScript = objChild.GetComponent<TileTrigger>();
                    pTriggerScript.Init(this);
                    
                    int n = -1;
                    switch (objChild.name) {
                        case "Up":      n = 0;   break; //触发器
                        case "Bottom":  n = 2;   break;
                        case "Left":    n = 3;   break;
                        case "Right":   n = 1;   break;
                        default:                break;
                    }

                    if (n >= 0 && n < GConst.MaxTileTrigger) {
                        FTriggerChild[n] = pTriggerScript;
                    }
                    
                    continue; //以下内部不执行
                    

                case "Tag_TilePos":
                    int j = -1;
                    switch (objChild.name) {
                        case "UpPos":      j = 0;   break; //坐标位置
                        case "BottomPos":  j = 2;   break;
                        case "LeftPos":    j = 3;   break;
                        case "RightPos":   j = 1;   break;
                        default:            break;
                    }

                    if (j >= 0 && j < GConst.MaxTileTrigger) {
                        FDirPosition[j] = objChild;
                    }

                    continue; //以下内部不执行
                
                case "Tag_TileSignpost":
                    FLight = objChild.GetComponent<PackedSprite>();
                    if (!FLight) {Debug.LogError("FLight");break;}
                    FLight.PlayAnim(0);
                    // Fork and any other kind get ELightAni.LAni_None.
                    switch (aTKind) {
                        case ETileKind.TiKd_Cross:
                            FLightAni = ELightAni.LAni_Cross;
                            break;
                        case ETileKind.TiKd_Straight:
                            FLightAni = ELightAni.LAni_Straight;
                            break;
                        case ETileKind.TiKd_Curve:
                            FLightAni = ELightAni.LAni_Curve;
                            break;
                        default:
                            FLightAni = ELightAni.LAni_None;
                            break;
                    }
                    continue; //以下内部不执行
                

                default:                break;
            }
        }

        // Trigger state must come first, because it counts the visible triggers that
        // InitStateAndChecked copies into the remaining-visit count.
        InitTriggerState(false);
        InitStateAndChecked(false);
    }

    /// <summary>
    /// Angles, effect, links and light go back to their base values. The visit count is copied from
    /// the trigger count left by the last InitTriggerState before that count is recomputed for the
    /// same kind.
    /// </summary>
    public void ResetData()
    {
        Self.transform.eulerAngles = GConst.BaseTileAngle;
        ClearEffect();
        ClearLinked();
        ClearLight();

        InitStateAndChecked(true);
        InitTriggerState(true);
    }

    public void ChangeTileKindProcess(ETileKind aTKind, Mesh aMesh)
    {
        ChangeTileKind(aTKind, aMesh);
        // A kind change has no animation, so the finish callback fires at once, as it would after
        // a rotation.
        OnFinishRotate(true);
    }

    /// <summary>
    /// Normal and unlisted effects let any entrance pass and NonPass blocks all. Each one-way
    /// effect lets through only the direction that GConst.GetDirFormOneWayEffect gives for it.
    /// </summary>
    public bool CheckPass(ETriggerDir enterDir) //这枚块能不能通过
    {
        ETriggerDir dir = GConst.GetDirFormOneWayEffect(FEffect);

        switch (FEffect) {
            case ETileEffect.TiEf_Normal:
                return true;
            case ETileEffect.TiEf_NonPass:
                return false;
            case ETileEffect.TiEf_OnewayBot:
                if (enterDir != dir) {return false;}
                break;
            case ETileEffect.TiEf_OnewayUp:
                if (enterDir != dir) {return false;}
                break;
            case ETileEffect.TiEf_OnewayLeft:
                if (enterDir != dir) {return false;}
                break;
            case ETileEffect.TiEf_OnewayRight:
                if (enterDir != dir) {return false;}
                break;
        }
        return true;
    }

    public void ClearLinked()
    {
        FLinkedTile.Clear();
    }

    public void AddLinked(Tile aLinked)
    {
        FLinkedTile.Add(aLinked);
    }

    public void DelLinked(Tile aLinked)
    {
        FLinkedTile.Remove(aLinked);
    }

    public void Attach(ETileState aSta, ETriggerDir aEntrance)
    {
        if (Checked) { return; }

        // A tile can be passed more than once while visits remain. With four visible triggers and
        // a decrement of 2, the first visit leaves 2; the second leaves 0 and marks the tile
        // checked.
        FCanLinkedTriggerNum -= GConst.DecLinkedNumber;
        if ((FCanLinkedTriggerNum <= 0) || (FCanLinkedTriggerNum < 2)) { Checked = true; }

        FState = aSta;
        // SafeCount is shared by every tile. It is raised before the limit check, so the call that
        // reaches GConst.MaxSafeLinkCount still sets the state but neither records a point nor
        // spreads further.
        ++SafeCount;

        if (SafeCount >= GConst.MaxSafeLinkCount) {
            Debug.LogError("SafeCount overflow.");
            return;
        }

        TTileMgr.AddPoint(Self.transform.position);

        // The exit side comes from the kind's entrance mapping; undefined or out-of-range sides
        // stop the spread.
        ETriggerDir dir = GetExportTriggerDir(aEntrance);

        if (!System.Enum.IsDefined(typeof(ETriggerDir), dir))           {return;}
        if (dir == ETriggerDir.TD_None)                                 {return;}

        int k = (int)dir;
        if (k < 0)        {return;}
        if (k >= 4)       {return;}

        if (FTriggerChild[k].Chekced)                                   {return;}
        Tile aTile = FTriggerChild[k].LinkedTile;
        TileTrigger aTrigger = FTriggerChild[k].LinkedTrigger;

        if (!aTile)                                                     {return;}
        if (!aTrigger)                                                  {return;}

        // The exit is marked before recursing, so a path that loops back to this side finds it
        // used and stops.
        FTriggerChild[k].Chekced = true;

        // The neighbour is tested with the side of its own trigger that touches this one, and that
        // side is also the entrance passed on in the recursive call.
        if (!aTile.CheckPass(aTrigger.TriDir))                          {return;}

        ETriggerDir dir2 = aTrigger.TriDir;
        if (dir2 == ETriggerDir.TD_None)                                {return;}

        aTile.Attach(FState, dir2);
    }

    /// <summary>
    /// Maps an entrance side index to an exit side index. Cross and Straight go to the opposite
    /// side (1 gives 3), Curve uses 5 - entrance (2 gives 3, 3 gives 2), and Fork swaps 0 with 1
    /// and 2 with 3. An unknown kind returns -1 cast to ETriggerDir. An entrance a kind does not
    /// use can give values such as 5 for a Curve entered at 0, which Attach rejects.
    /// </summary>
    public ETriggerDir GetExportTriggerDir(ETriggerDir aEntrance)
    {
        int val = -1;
        int entrance = (int)aEntrance;

        switch (FKind) {
            case  ETileKind.TiKd_Curve:
                val = 5 - entrance;
                break;
            case  ETileKind.TiKd_Cross:
                val = (entrance + 2) % 4;
                break;
            case  ETileKind.TiKd_Fork:
                if (entrance < 2) {
                    val = 1 - entrance;
                } else {
                    val = 5 - entrance;
                }
                break;
            case  ETileKind.TiKd_Straight:
                val = (entrance + 2) % 4;
                break;
            default:
                break;
        }

        return ((ETriggerDir)val);
    }
    
    public void GetDirPosition(ETriggerDir aDir, Vector3 OriPos, out Vector3 aOutPos)
    {
        byte d = (byte)aDir;
        if (d >= 0 && d < GConst.MaxTileTrigger) {
            aOutPos = FDirPosition[d].transform.position;
        }
        else {
            Debug.LogError("Error: GetDirPosition");
            aOutPos = OriPos;
        }
    }

    /// <summary>
    /// Applies the same mappings as GetExportTriggerDir and returns the neighbour recorded on the
    /// exit trigger. An exit outside the trigger array gives null, as does a side with no contact.
    /// </summary>
    public Tile GetExportTile(ETriggerDir aEntrance)
    {
        int val = -1;
        byte entrance = (byte)aEntrance;

        switch (FKind) {
            case ETileKind.TiKd_Curve:
                val = 5 - entrance;
                break;
            case ETileKind.TiKd_Cross:
                val = (entrance + 2) % 4;
                break;
            case ETileKind.TiKd_Fork:
                val = (int)GetExportTriggerDir(aEntrance);
                break;
            case ETileKind.TiKd_Straight:
                val = (entrance + 2) % 4;
                break;
            default:
                break;
        }

        if (val >= 0 && val < GConst.MaxTileTrigger) {
            return FTriggerChild[val].LinkedTile;
        }
        return null;
    }

    /// <summary>
    /// Returns this tile's own trigger on the exit side for the given entrance, or null when the
    /// exit is TD_None or outside the array.
    /// </summary>
    public TileTrigger GetEnterTriggerFormExportTile(ETriggerDir aEntrance)
    {
        ETriggerDir val = GetExportTriggerDir(aEntrance);

        if (val == ETriggerDir.TD_None) {return null;}

        byte k = (byte)val;
        if (k >= 0 && k < GConst.MaxTileTrigger) {
                return FTriggerChild[k];
        }
        return null;
    }

    public void ClearEffect()
    {
        FEffect = ETileEffect.TiEf_Normal;
    }

    public void ChangeEffect(ETileEffect aEffect)
    {
        FEffect = aEffect;
    }

    /// <summary>
    /// Turns instantly by twice the given angle, with no sound, no steps and no finish callback.
    /// The cleared links come back only through later trigger contacts.
    /// </summary>
    public bool SetRotateTo(Vector3 eulerAngle)
    {
        if (!FRotateToGoal) {return false;}

        ClearLinked();

        FSelf.transform.eulerAngles = FSelf.transform.eulerAngles + eulerAngle * 2;
        return true;
    }

    /// <summary>
    /// NonPass tiles and tiles already rotating refuse and return false.
    /// </summary>
    public bool RotateTo(Vector3 eulerAngle, float spendTime)
    {
        switch (FEffect) {
            case ETileEffect.TiEf_NonPass:
                return false; //禁转
            default:
                break;
        }

        if (!FRotateToGoal) {return false;}

        ClearLinked();

        FRotatCnt       = GConst.RotateCount;
        FEulerAngle = eulerAngle;

        FRotateSet.Start = FSelf.transform.eulerAngles;
        FRotateSet.End   = FSelf.transform.eulerAngles + eulerAngle;
        FRotateSet.NeedTime = spendTime;
        FRotatePassTime  = 0.0f;
        FRotateToGoal    = false;
        FIsFinishRotate  = false;
        Main.MainMgr.PlaySoundOneShot("5411");
        return true;
    }

    /// <summary>
    /// With forceActive every trigger is reactivated first, so sides hidden for a previous kind
    /// come back. Curve then keeps Bottom and Left, Straight keeps Up and Bottom, Cross and Fork
    /// keep whatever is active, and unknown kinds hide all. Visible triggers are then counted into
    /// FTriggerNum.
    /// </summary>
    public void InitTriggerState(bool forceActive)
    {
        if (forceActive) {
            SetAllTrigger(true);
        }
        switch (FKind) {
            case ETileKind.TiKd_Curve:                     // Curve
                SetTriggerActive(ETriggerDir.TD_Up, false);
                SetTriggerActive(ETriggerDir.TD_Right, false);
                break;
            case ETileKind.TiKd_Cross:                     // Cross
                break;
            case ETileKind.TiKd_Fork:                      // Fork
                break;
            case ETileKind.TiKd_Straight:                  // Staight
                SetTriggerActive(ETriggerDir.TD_Left, false);
                SetTriggerActive(ETriggerDir.TD_Right, false);
                break;
            default:
                SetAllTrigger(false);
                break;
        }


        FTriggerNum = 0;
        for (int i=0; i<GConst.MaxTileTrigger; i++) {
            if (FTriggerChild[i].Visible) {
                ++FTriggerNum;
            }
        }
    }

    /// <summary>
    /// Collects the indices of visible triggers and picks one uniformly; the int form of
    /// Random.Range excludes its upper bound.
    /// </summary>
    public ETriggerDir GetRandTileTriggerDir()
    {
        int[] idx = new int[GConst.MaxTileTrigger];
        idx.Initialize();

        int k = 0;
        for (int i=0; i<GConst.MaxTileTrigger; i++) {
            if (FTriggerChild[i].Visible) {
                idx[k] = i;
                k++;
            }
        }

        if (k != 0) {
            return FTriggerChild[idx[Random.Range(0, k)]].TriDir;
        }
        return ETriggerDir.TD_None;
    }
    #endregion

    #region Private
    /// <summary>
    /// The tile first removes itself from each neighbour's list, so no neighbour keeps a link to
    /// its old shape. It then hides all triggers, applies the new kind and mesh, and reactivates
    /// triggers for the new kind.
    /// </summary>
    private void ChangeTileKind(ETileKind aTKind, Mesh aMesh)
    {
        for (int i=0, k=FLinkedTile.ToArray().Length; i<k; i++) {
            Tile aTile = (Tile)FLinkedTile.ToArray()[i];
            aTile.DelLinked(this);
        }
        ClearLight();
        ClearLinked();
        SetAllTrigger(false);

        SetKind(aTKind, aMesh);
        InitTriggerState(true);
    }

    private void SetKind(ETileKind aTKind, Mesh aMesh)
    {
        FKind          = aTKind;
        // Names the GameObject from index and kind, for example 12_TiKd_Cross; a MeshFilter must
        // be on the same object.
        FSelf.name     = Index.ToString() + "_" + aTKind.ToString();

        FSelf.GetComponent<MeshFilter>().mesh = aMesh;
    }

    /// <summary>
    /// With IsNullLinked each trigger also drops its recorded neighbour; otherwise only its Chekced
    /// flag is cleared and neighbour references survive.
    /// </summary>
    public void InitStateAndChecked(bool IsNullLinked)
    {
        Checked = false;
        FState = ETileState.TiSt_Barrier;
        FCanLinkedTriggerNum = FTriggerNum;
        foreach (TileTrigger aTrigger in FTriggerChild) {
            if (IsNullLinked) {
                aTrigger.ResetData();
            }
            else {
                aTrigger.Chekced = false;
            }
        }
    }

    /// <summary>
    /// Writes only when the state differs, which avoids an extra SetActiveRecursively call.
    /// </summary>
    void SetAllTrigger(bool aActive)
    {
        foreach (TileTrigger aTrigger in FTriggerChild) {
            if (aTrigger.Visible != aActive) {
                aTrigger.Visible = aActive;
            }
        }
    }

    void SetTriggerActive(ETriggerDir aDir, bool aActive)
    {
        byte i = (byte)aDir;
        if (i >= 0 && i < GConst.MaxTileTrigger) {
            if (FTriggerChild[i].Visible != aActive) {
                FTriggerChild[i].Visible = aActive;
            }
        }
    }

    void OnFinishRotateProcess()
    {
        OnFinishRotate(true);
    }

    void ClearLight()
    {
        if (!FLight) {return;}
        FLight.PlayAnim(0);
    }

    void ShowLinkedNumber()
    {
    }

    void GizmosState()
    {
    }
    #endregion
}
