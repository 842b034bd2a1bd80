/*
 * Creates one loading-screen object for the current device, hidden at first, and shows or hides it
 * on request; IsLoading reports whether it is shown. Start runs LoadUI, which picks the prefab
 * suffix and camera size by platform and screen width, then parents the object under
 * Main.MainMgr.Self. The two position methods move it between fixed spots.
 */
using UnityEngine;
using System;
using System.Collections;
using Com.CG.PirateQuest;

public class LoadingUIMgr : MonoBehaviour
{
    GameObject  FLoadingObj;
    bool        FIsLoading;

    public bool IsLoading
    {
        get { return FIsLoading; }
    }

    void Start()
    {
        // Init variable
        FIsLoading = false;

        // Load UI
        StartCoroutine(LoadUI());

        // Set object parent
        if (FLoadingObj == null) {
            return;
        }
        // StartCoroutine runs LoadUI up to its first yield before it returns, so the object
        // already exists here. If Resources.Load found nothing, FLoadingObj stays null, Start
        // returns above, and every other method does nothing.
        FLoadingObj.transform.parent = Main.MainMgr.Self.transform;
    }

    IEnumerator LoadUI()
    {
        // Load loading UI
        string aLoadName;
        // Only iOS tells iPad from iPhone, by an exact width of 1024; the editor and other
        // platforms get the iPad prefab and camera size.
        switch (Application.platform)
        {
        case RuntimePlatform.Android:
            aLoadName           = GConst.Res_Loading + GConst.Pf_Android;
            Camera.mainCamera.orthographicSize = GConst.CameraSize_Android;
            break;
        case RuntimePlatform.IPhonePlayer:
            if (Screen.width == GConst.ScreenSize_IPad) {
                aLoadName       = GConst.Res_Loading + GConst.Pf_IPad;
                Camera.mainCamera.orthographicSize = GConst.CameraSize_IPad;
            }
            else {
                aLoadName       = GConst.Res_Loading + GConst.Pf_IPhone;
                Camera.mainCamera.orthographicSize = GConst.CameraSize_IPhone;
            }
            break;
        default:
            aLoadName           = GConst.Res_Loading + GConst.Pf_IPad;
            Camera.mainCamera.orthographicSize = GConst.CameraSize_IPad;
            break;
        }

        UnityEngine.Object aObject = Resources.Load(GConst.Path_ResUI + aLoadName);
        
        if (aObject != null) {
            FLoadingObj = Instantiate(aObject, new Vector3(0, 0, -50), Quaternion.identity) as GameObject;
            FLoadingObj.name = aLoadName;

            FLoadingObj.SetActiveRecursively(false);
        }

        yield return new WaitForSeconds(0);
    }

    /// <summary>
    /// Move to origin position.
    /// </summary>
    public void GoToOriginPosition()
    {
        if (FLoadingObj == null) {
            return;
        }

        FLoadingObj.transform.position = new Vector3(0, 0, -50);
    }

    /// <summary>
    /// Move to game scene position.
    /// </summary>
    public void GoToGameScenePosition()
    {
        if (FLoadingObj == null) {
            return;
        }

        FLoadingObj.transform.position = new Vector3(0, 100, -50);
    }

    public void AppearLoading()
    {
        if (FLoadingObj == null) {
            return;
        }
        // This check stops a repeat call from toggling again or logging twice; DisappearLoading
        // has the matching check.
        if (FLoadingObj.active == true) {
            return;
        }

        FIsLoading = true;
        FLoadingObj.SetActiveRecursively(true);
        
        Debug.Log("LoadingUIMgr - AppearLoading");
    }

    public void DisappearLoading()
    {
        if (FLoadingObj == null) {
            return;
        }
        if (FLoadingObj.active == false) {
            return;
        }

        FIsLoading = false;
        FLoadingObj.SetActiveRecursively(false);
        
        Debug.Log("LoadingUIMgr - DisappearLoading");
    }
}
