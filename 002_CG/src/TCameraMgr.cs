/*
 * Controls the scene's main camera: on Awake it picks the camera tagged MainCamera and puts it at
 * a fixed start position and tilt. Each MoveUpdate call eases the camera's x and z toward a goal
 * while following is on, and, only in the GState_Standby state, turns it to look at the player.
 * Turning following off sends the camera straight back to its start position. SetCameraMoveRange
 * stores x/z bounds derived from a plane and the view corners, which the bound checks and
 * GetMovePosition use to clamp a position.
 */
using UnityEngine;
using Com.CG.PirateQuest;

public class TCameraMgr : MonoBehaviour 
{
    private Camera FMainCamera;
    /// <summary>
    /// Start position and tilt that Init and the MainCamFollowed setter restore.
    /// </summary>
    private Vector3 FMainCamOriVec3 = new Vector3(0f, 5f, 0f);
    private Vector3 FCamOriEulerAngles = new Vector3(45f, 0f, 0f);
    private Vector3 FMoveLeftTop = Vector3.zero;
    private Vector3 FMoveRightBottom = Vector3.zero;
    private bool FMainCamFollowed = true;

    public Vector3 MainCamOriVec3 
    {
        get{ return FMainCamOriVec3; }
    }
    public Vector3 CamOriEulerAngles 
    {
        get{ return FCamOriEulerAngles; }
    }
    public Vector3 MoveLeftTop 
    {
        get{ return FMoveLeftTop; }
    }
    public Vector3 MoveRightBottom 
    {
        get{ return FMoveRightBottom; }
    }
    public Camera MainCamera
    {
        get{ return FMainCamera; }
    }
    public bool MainCamFollowed
    {
        set
        {
            FMainCamFollowed = value;
            if(!FMainCamFollowed)
            {
                OriginMainCamPos();
            }
        }
        get{ return FMainCamFollowed; }
    }

    void Awake()
    {
        Init();
    }

    public void Init()
    {
        GetAllCamera();
        OriginMainCamPos();
        OriginMainCamRotate();
    }

    public void MoveUpdate(GameObject thePlayer, Vector3 goalPos)
    {
        if(FMainCamFollowed)
        {
            UpdateMinaCamPos(goalPos);
        }
        // Position easing runs in any state; only the look-at turn is limited to standby.
        if(Main.MainMgr.GameMgr.State != EGameState.GState_Standby)
        {
            return;
        }
        UpdateMinaCamRotation(thePlayer);
    }

    void UpdateMinaCamPos(Vector3 goalPos)
    {
        // Lerp factor is deltaTime * 1.5, so at 60 fps the camera closes about 2.5% of the gap
        // each frame; above about 0.67 s per frame the factor passes 1 and Lerp, which clamps,
        // puts the camera on the goal.
        FMainCamera.transform.position = GetLerpPosition(FMainCamera.transform.position, goalPos, Time.deltaTime * 1.5F);
    }

    void UpdateMinaCamRotation(GameObject thePlayer)
    {
        FMainCamera.transform.LookAt(thePlayer.transform.position);
    }

    //Get all camera
    void GetAllCamera()
    {
        // Camera.allCameras lists only enabled cameras; if several are tagged MainCamera the last
        // one wins, and if none is, FMainCamera stays null.
        Camera[] AllCamera = Camera.allCameras;
        foreach(Camera aItem in AllCamera)
        {
            switch(aItem.tag)
            {
                case "MainCamera"://MainCamera
                    FMainCamera = aItem;
                break;
                default:
                break;
            }
        }
    }

    public void SetCameraMoveRange(Vector3 aPlaneLeftTop, Vector3 aPlaneRightBottom)
    {
        // Only runs for a plane whose left edge is left of its right edge and whose top is at a
        // larger z than its bottom; otherwise the old range is kept.
        if((aPlaneLeftTop.x < aPlaneRightBottom.x) && (aPlaneLeftTop.z > aPlaneRightBottom.z))
        {
            
            //1, get the corner points from camera.
            Vector3 topLeftPoint = FMainCamera.ViewportToWorldPoint(new Vector3(0f, 1f, 0f));
            // A viewport z of 0 means zero distance from the camera, so these corner points lie in
            // the camera's own plane.
            Vector3 bottomRightPoint = FMainCamera.ViewportToWorldPoint(new Vector3(1f, 0f, 0f));

            //2, compare with the plane.
            float x = aPlaneLeftTop.x - topLeftPoint.x;
            // Each bound is the gap between a plane corner and the matching view corner; a plane
            // left edge at x = -10 with the view's left corner at x = -4 gives a left bound of -6.
            float z = aPlaneLeftTop.z - topLeftPoint.z;
            Vector3 leftTop = new Vector3(x, 0f, z);

            x = aPlaneRightBottom.x - bottomRightPoint.x;
            z = aPlaneRightBottom.z - bottomRightPoint.z;
            Vector3 rightBottom = new Vector3(x, 0f, z);

            FMoveLeftTop = leftTop;
            FMoveRightBottom = rightBottom;
        }
    }


    //2,check a position
    bool CheckHorizontalMove(Vector3 aPos)
    {
        // A position is in range when FMoveLeftTop.x <= x <= FMoveRightBottom.x; vertically the
        // top bound is the larger z.
        if(aPos.x < FMoveLeftTop.x)
        {
            return false;
        }
        if(aPos.x > FMoveRightBottom.x)
        {
            return false;
        }
        return true;
    }

    bool CheckVerticalMove(Vector3 aPos)
    {
        if(aPos.z > FMoveLeftTop.z)
        {
            return false;
        }
        if(aPos.z < FMoveRightBottom.z)
        {
            return false;
        }
        return true;
    }

    Vector3 GetMovePosition(Vector3 currentPos, Vector3 aPos)
    {
        Vector3 movePos = Vector3.zero;
        
        // An out-of-range x goes to the bound on its side of zero: with bounds -6 and 6, x = 9
        // gives 6 and x = -9 gives -6; z works the same, taking the bottom bound for negative z
        // and the top bound for positive z.
        if(CheckHorizontalMove(aPos))
        {
            movePos = new Vector3(aPos.x, movePos.y, movePos.z);
        }
        else if(aPos.x < 0)
        {
            movePos = new Vector3(FMoveLeftTop.x, movePos.y, movePos.z);
        }
        else if(aPos.x > 0)
        {
            movePos = new Vector3(FMoveRightBottom.x, movePos.y, movePos.z);
        }
        else
        {
            movePos = new Vector3(0, movePos.y, movePos.z);
        }

        if(CheckVerticalMove(aPos))
        {
            movePos = new Vector3(movePos.x, movePos.y, aPos.z);
        }
        else if(aPos.z < 0)
        {
            movePos = new Vector3(movePos.x, movePos.y, FMoveRightBottom.z);
        }
        else if(aPos.z > 0)
        {
            movePos = new Vector3(movePos.x, movePos.y, FMoveLeftTop.z);
        }
        else
        {
            movePos = new Vector3(movePos.x, movePos.y, 0);
        }
        
        // Height always comes from currentPos, not from aPos.
        return new Vector3(movePos.x, currentPos.y, movePos.z);
    }

    Vector3 GetLerpPosition(Vector3 fromPos, Vector3 toPos, float deltaTime)
    {
        float x = Mathf.Lerp(fromPos.x, toPos.x, deltaTime);
        float z = Mathf.Lerp(fromPos.z, toPos.z, deltaTime);
        
        // The result takes its height straight from toPos; only x and z are eased.
        return new Vector3(x, toPos.y, z);
    }


    void SetCameraPosition(ECameraKind aCam, Vector3 aPos)
    {
        switch(aCam)
        {
            case ECameraKind.CamKind_Main: 
                FMainCamera.transform.position = aPos;
            break;
            default: 
                // Any camera kind moves the main camera.
                FMainCamera.transform.position = aPos;
            break;
        }
    }

    public void SetMainCamPos(Vector3 aPos)
    {
        SetCameraPosition(ECameraKind.CamKind_Main, aPos);
    }

    public void OriginMainCamPos()
    {
        SetMainCamPos(FMainCamOriVec3);
    }

    void SetCameraRotate(ECameraKind aCam, Vector3 aPos)
    {
        switch(aCam)
        {
            case ECameraKind.CamKind_Main: 
                FMainCamera.transform.eulerAngles = aPos;
            break;
            default: 
                FMainCamera.transform.eulerAngles = aPos;
            break;
        }
    }

    public void SetMainCamRotate(Vector3 aPos)
    {
        SetCameraRotate(ECameraKind.CamKind_Main, aPos);
    }

    public void OriginMainCamRotate()
    {
        SetMainCamRotate(FCamOriEulerAngles);
    }
}
