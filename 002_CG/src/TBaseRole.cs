/*
 * Moves, rotates and animates a role object each frame while the game state is GState_Start.
 * MoveTo starts a timed straight move at the object's current height, optionally chained to a
 * second point, and OnGetGoal fires only when the last leg ends; RotateTo runs a series of equal
 * rotation steps. The role starts as a gravity-free trigger; TeleportToScene makes it a falling
 * solid body until it hits a tile, where FreezeGravity locks it. Tile triggers entered while
 * airborne record CurrentTile, which UpdateFollowTile uses to snap the role's x and z to that tile
 * when it is not moving.
 */
using UnityEngine;
using Com.CG.PirateQuest;
using Com.CG.Library;

public class TBaseRole : MonoBehaviour 
{
    public ERoleAni AniState;
    public bool IsOnFloor;
    public bool FollowTile;

    //The Object which be controlled.
    public GameObject Self;

    //Some attribute
    private float FUpdateWaitTime;
    public float UpdateWaitTime
    {
        set{ FUpdateWaitTime = value; }
        get{ return FUpdateWaitTime; }
    }

    //The data which be used to move the Object.
    private SMoveObjSet FMoveSet = SMoveObjSet.zero;
    private Vector3 FNextPos = Vector3.zero;
    private bool FUseNextPos;
    private float FMovePassTime;
    private bool FMoveToGoal = true;
    /// <summary>
    /// True from the moment MoveTo accepts a move until ObjectController.MoveObject reports the
    /// goal reached.
    /// </summary>
    public  bool Moving { get {  return !FMoveToGoal; } }

    //The data which be used to rotate the Object.
    private SRotateSet FRotateSet = SRotateSet.zero;
    private float FRotatePassTime;
    private bool FRotateToGoal = true;
    public  bool Rotating { get {  return !FRotateToGoal; } }

    private int FRotatCnt;
    private Vector3 FEulerAngle;

    //Current Tile Index
    public int CurrentTile = -1;
    public ETriggerDir CurEnterDir = ETriggerDir.TD_None;
    public ETriggerDir CurExpDir = ETriggerDir.TD_None;

    //Some Events
    public DOnGetGoal OnGetGoal;

    public Vector3 Position
    {
        set
        {
            Self.transform.position = value;
        }
        get
        {
            return Self.transform.position;
        }
    }

    public virtual void Awake()
    {
        Init();
    }

    // Use this for initialization
    void Start() 
    {
        
    }
	
	// Update is called once per frame
	public virtual void Update() 
    {
        if(Main.MainMgr.GameMgr.State != EGameState.GState_Start)
        {
            return;
        }
        UpdateAll();
	}


    void OnDestroy()
    {
        Self = null;
        OnGetGoal = null;
    }

    public virtual void OnCollisionEnter(Collision other)
    {
        // Only tile collisions end a fall; collision events only arrive after GiveGravity turns
        // the trigger off.
        if(other.collider.gameObject.tag != "Tag_Tile")
        {
            return;
        }
        FreezeGravity();
    }

    void OnTriggerEnter(Collider other)
    {
        
        if(IsOnFloor)
        {
            //In tile, do not show tile
            return;
        }

        switch(other.tag)
        {
            case "Tag_TileGoal":
            case "Tag_Tile":
                // The Tile component sits on the trigger's parent; if it is missing, CurrentTile
                // goes back to -1.
                Tile aTile = other.transform.parent.gameObject.GetComponent<Tile>();
                if(aTile != null)
                {
                    CurrentTile = aTile.Index;
                }
                else
                {
                    CurrentTile = -1;
                    Debug.LogError("OnTriggerEnter Error");
                }
            break;
        }
    }

    public virtual void Init()
    {
        Self = gameObject;
        // Starts as a gravity-free trigger so it passes through scenery and still reports tile
        // triggers until GiveGravity switches it to a solid falling body.
        Self.collider.isTrigger = true;
        Self.rigidbody.useGravity = false;
        Self.rigidbody.constraints = GConst.Freeze_UseGarvity;
        InitMoveSetting();
        AniState = ERoleAni.RS_None;
    }

    public void InitMoveSetting()
    {
        FUpdateWaitTime = 0f;
        FMoveSet = SMoveObjSet.zero;
        FNextPos = Vector3.zero;
        FUseNextPos = false;
        FMoveToGoal = true;
    }

    

    void UpdateAll()
    {
        // Order matters: UpdateFollowTile skips while Moving, so when a move finishes this frame
        // the snap to the tile happens in the same frame.
        UpdateWalkPosition();
        UpdateFollowTile();
        UpdateRotation();
    }

    void UpdateWalkPosition()
    {
        if(!Moving)
        {
            return;
        }

        // MoveObject advances FMovePassTime through ref and returns true when the move is
        // complete; the role keeps facing the end point every frame.
        FMoveToGoal = ObjectController.MoveObject(ref Self, FMoveSet, ref FMovePassTime);
        Self.transform.LookAt(FMoveSet.End);
        if(FMoveToGoal)
        {
            FMoveSet = SMoveObjSet.zero;
            if(FUseNextPos)
            {
                // Second leg of a two-point move, always at a fixed 0.3 s; returning here keeps
                // OnGetGoal from firing until this leg ends.
                MoveTo(FNextPos, 0.3F);
                FUseNextPos = false;
                FNextPos = Vector3.zero;
                return;
            }

            if(OnGetGoal != null)
            {
                OnGetGoal();
            }
            return;
        }
    }

    void UpdateRotation()
    {
        if(!Rotating)
        {
            return;
        }

        FRotateToGoal = ObjectController.RotateObject(ref Self, FRotateSet, ref FRotatePassTime);
        if(FRotateToGoal)
        {
            // Each finished step lowers the count; while steps remain, a new one starts from the
            // current angles. With a count of 2 and an angle of (0,90,0), the role turns 90
            // degrees, then 90 more, and stops with Rotating false.
            FRotatCnt--;
            if(FRotatCnt <= 0)
            {
                return;
            }
            FRotateSet.Start = Self.transform.eulerAngles;
            FRotateSet.End = Self.transform.eulerAngles + FEulerAngle;
            FRotatePassTime = 0f;
            FRotateToGoal = false;
        }
    }

    public void FreezeGravity()
    {
        if(IsOnFloor)
        {
            return;
        }
        // Set before the rigidbody check so the role counts as landed even without a rigidbody,
        // and later trigger entries are ignored.
        IsOnFloor = true;
        
        if(rigidbody == null)
        {
            return;
        }
        rigidbody.useGravity = false;
        rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        rigidbody.Sleep(); 
    }

    public void GiveGravity()
    {
        Self.collider.isTrigger = false;
        Self.rigidbody.useGravity = true;  
        rigidbody.constraints = GConst.Freeze_UseGarvity;
    }

    public void UpdateFollowTile()
    {
        if(!FollowTile)
        {
            return;
        }

        if(Moving)
        {
            return;
        }

        Tile aTile = Main.MainMgr.GameMgr.TileMgr.GetOne(CurrentTile);
        if(aTile == null)
        {
            return;
        }
        Vector3 currPos = Self.transform.position;
        aTile.GetDirPosition(CurExpDir, currPos, out currPos);
        // Takes x and z from the tile's position for the exit direction but keeps the current
        // height.
        Self.transform.position = new Vector3(currPos.x, Self.transform.position.y, currPos.z);
    }

    public virtual void PlayAni(ERoleAni aAni)
    {
        if(animation == null)
        {
            return;   
        }
        // Asking for the state already playing does nothing, so calling this each frame does not
        // restart the clip.
        if(AniState == aAni)
        {
            return;
        }
        AniState = aAni;
        try
        {
            switch(AniState)
            {
                case ERoleAni.RS_Idle:
                    animation.Play("idle");
                break;
                case ERoleAni.RS_Walk:
                    animation.Play("walk");
                break;
                case ERoleAni.RS_Victory:
                    animation.Play("victory");
                break;
                case ERoleAni.RS_Dead:
                    animation.Play("dead");
                break;
                case ERoleAni.RS_Atk:
                    animation.Play("atk");
                break;
                default:
                    AniState = ERoleAni.RS_Walk;
                    animation.Play("walk");
                break;
            }
        }
        catch
        {
            AniState = ERoleAni.RS_Walk;
            animation.Play("walk");
        }
        
    }

    public void TeleportToScene(Vector3 aPos)
    {
        IsOnFloor = false;
        Self.transform.position = aPos;
        GiveGravity();
    }

    public void MoveTo(Vector3 aPos, float spendTime)
    {
        // A move requested while another is running is dropped, not queued.
        if(!FMoveToGoal)
        {
            return;
        }
        FNextPos = Vector3.zero;
        FUseNextPos = false;
        Vector3 tempPos = new Vector3(aPos.x, Self.transform.position.y, aPos.z);
        FMoveSet.Start = Position;
        FMoveSet.End = tempPos;
        FMoveSet.NeedTime = spendTime;
        FMovePassTime = 0f;
        PlayAni(ERoleAni.RS_Walk);
        FMoveToGoal = false;
    }

    public void MoveTo(Vector3 aPos, Vector3 aPos2, float spendTime)
    {
        if(!FMoveToGoal)
        {
            return;
        }
        MoveTo(aPos, spendTime);
        // Must be set after the inner MoveTo, which clears the pending point.
        FNextPos = aPos2;
        FUseNextPos = true;
    }

    public void RotateTo(Vector3 eulerAngle, float spendTime)
    {
        if(!FRotateToGoal)
        {
            return;
        }
        // The step count comes from GConst.RotateCount; each step adds eulerAngle and takes
        // spendTime, since NeedTime is kept for later steps.
        FRotatCnt = GConst.RotateCount;
        FEulerAngle = eulerAngle;
        FRotateSet.Start = Self.transform.eulerAngles;
        FRotateSet.End = Self.transform.eulerAngles + eulerAngle;
        FRotateSet.NeedTime = spendTime;
        FRotatePassTime = 0f;
        FRotateToGoal = false;
    }
}
