/*
 * Builds the title screen. After InitLogin is called, a coroutine picks a per-platform set of
 * prefabs (login, options and the first story page), creates each one hidden under the "UIObject"
 * root, and wires its buttons by method name to this component's private handlers. Awake must run
 * first, because it caches the UI root, the SystemMgr on "LoginObject" and the sibling UIManager
 * that LoadUI and the handlers use. The play button shows the story page and waits for its
 * animation to end, or for a tap on its background, before asking Main.MainMgr to load the stage
 * scene. The options panel switches the UI camera mask and mirrors the sound and effect flags kept
 * in Main.MainMgr.DataMgr.
 */
using UnityEngine;
using System.Collections;
using Com.CG.Library;
using Com.CG.PirateQuest;

/// <summary>
/// LoginUIController
/// </summary>
public class LoginUIController : MonoBehaviour
{
    // **************************************
    // Implements of MonoBehaviour
    // **************************************
    /// <summary>
    /// This function is called when the script instance is being loaded.
    /// </summary>
    private void Awake()
    {
        // GameObject.Find returns null when no such object exists; LoadUI checks FUIObject before
        // parenting, so the panels then stay at the scene root.
        FUIObject = GameObject.Find("UIObject");
        FSystem = ObjectController.GetScriptFormObject<SystemMgr>("LoginObject");
        FUIManager = gameObject.GetComponent<UIManager>();

        // The camera starts on the main UI layer; AppearOption and DisappearOption switch it
        // between this mask and GConst.SubUILayer.
        FUIManager.uiCameras[0].mask = GConst.MainUILayer;
    }

    // **************************************
    // Implements of LoginUIController
    // **************************************
    public void InitLogin()
    {
        // Panels are created over several frames, so each panel field stays null until its step
        // has run; the show and click handlers check for that.
        StartCoroutine(LoadUI());
    }

    private IEnumerator LoadUI()
    {
        string loginName = string.Empty;
        string opName = string.Empty;
        string sP1Name = string.Empty;

        // Load UI Prefab
        switch (Application.platform)
        {
            // Each branch chooses three prefab names with a shared suffix and a matching
            // orthographic camera size; for example, an iPhone whose Screen.width differs from
            // GConst.ScreenSize_IPad gets the "_IPHONE" set.
            case RuntimePlatform.Android:
                loginName = "LoginUI_Android";
                opName = "Options_Android";
                sP1Name = "Story_P1_Android";

                Camera.mainCamera.orthographicSize = GConst.CameraSize_Android;
                break;
            case RuntimePlatform.IPhonePlayer:
                if (Screen.width == GConst.ScreenSize_IPad)
                {
                    loginName = "LoginUI_IPAD";
                    opName = "Options_IPAD";
                    sP1Name = "Story_P1_IPAD";

                    Camera.mainCamera.orthographicSize = GConst.CameraSize_IPad;
                }
                else
                {
                    loginName = "LoginUI_IPHONE";
                    opName = "Options_IPHONE";
                    sP1Name = "Story_P1_IPHONE";

                    Camera.mainCamera.orthographicSize = GConst.CameraSize_IPhone;
                }
                break;
            // Every other platform, such as the editor, falls back to the iPad prefabs and camera
            // size.
            default:
                loginName = "LoginUI_IPAD";
                opName = "Options_IPAD";
                sP1Name = "Story_P1_IPAD";

                Camera.mainCamera.orthographicSize = GConst.CameraSize_IPad;
                break;
        }

        // Resources.Load returns null when no asset exists at this path; the panel and all its
        // button bindings are then skipped.
        Object uiObj = Resources.Load("01.Art/UI/" + loginName);

        if (uiObj)
        {
            FLoginUI = Instantiate(uiObj, Vector3.zero, Quaternion.identity) as GameObject;
            // Instantiate names the copy with a "(Clone)" suffix, so the name is reset to the
            // prefab name so that "name/child" paths can find it.
            FLoginUI.name = loginName;

            // Handlers are passed as method-name strings, so renaming any of these private methods
            // requires updating the matching string.
            EZGUIUtil.SetUIButtonInvokeMethod(loginName + "/BTN_PLAY", this, "ClickPlay");
            EZGUIUtil.SetUIButtonInvokeMethod(loginName + "/BTN_OPTION", this, "AppearOption");

            EZGUIUtil.SetUIButtonInvokeMethod(loginName + "/BTN_MOREGAMES", this, "ClickMoreGame");
            EZGUIUtil.SetUIButtonInvokeMethod(loginName + "/BTN_Facebook", this, "ClickFacebook");

            EZGUIUtil.SetUIButtonInvokeMethod(loginName + "/BTN_OpenFeint", this, "ClickDashboard");

            // Kept hidden until AppearLoginUI is called.
            FLoginUI.SetActiveRecursively(false);

            if (FUIObject)
            {
                FLoginUI.transform.parent = FUIObject.transform;
            }
        }



        // Short pauses spread the three prefab loads over separate frames.
        yield return new WaitForSeconds(0.05f);

        Object opObj = Resources.Load("01.Art/UI/" + opName);

        if (opObj)
        {
            // Placed at z -10, in front of the login panel, which sits at the origin.
            FOptionUI = Instantiate(opObj, new Vector3(0, 0, -10), Quaternion.identity) as GameObject;
            FOptionUI.name = opName;

            // These lookups run before the panel is deactivated, because GameObject.Find does not
            // return inactive objects; the cached references are used later to flip visibility.
            FOpBtnOnA = GameObject.Find(opName + "/BTN_ON_A");
            FOpBtnOffA = GameObject.Find(opName + "/BTN_OFF_A");
            FOpBtnOnB = GameObject.Find(opName + "/BTN_ON_B");
            FOpBtnOffB = GameObject.Find(opName + "/BTN_OFF_B");

            // Both buttons of a pair call the same toggle, so whichever one is showing flips the
            // setting.
            EZGUIUtil.SetUIButtonInvokeMethod(opName + "/BTN_ON_A", this, "SwitchSound");
            EZGUIUtil.SetUIButtonInvokeMethod(opName + "/BTN_OFF_A", this, "SwitchSound");

            EZGUIUtil.SetUIButtonInvokeMethod(opName + "/BTN_ON_B", this, "SwitchEffect");
            EZGUIUtil.SetUIButtonInvokeMethod(opName + "/BTN_OFF_B", this, "SwitchEffect");

            EZGUIUtil.SetUIButtonInvokeMethod(opName + "/BTN_RETURN", this, "DisappearOption");
            

            FOptionUI.SetActiveRecursively(false);

            if (FUIObject)
            {
                FOptionUI.transform.parent = FUIObject.transform;
            }
        }

        yield return new WaitForSeconds(0.05f);

        Object sP1Obj = Resources.Load("01.Art/UI/" + sP1Name);

        if (sP1Obj)
        {
            FStoryP1UI = Instantiate(sP1Obj, new Vector3(0, 0, -10), Quaternion.identity) as GameObject;
            FStoryP1UI.name = sP1Name;

            // The Animation on this child decides when PlayStoryP1AniAndChangeScene moves on.
            FStoryAni = GameObject.Find(sP1Name + "/Story_P1/Story_P1_9");

            GameObject aBGObj = GameObject.Find(sP1Name + "/Black_BG");
            // A tap on the black background calls SkipPlayStoryP1Ani and cuts the story short.
            EZGUIUtil.SetupButtonEventUse3DButton(aBGObj, this, "SkipPlayStoryP1Ani");
            

            FStoryP1UI.SetActiveRecursively(false);

            if (FUIObject)
            {
                FStoryP1UI.transform.parent = FUIObject.transform;
            }
        }


        yield return new WaitForSeconds(0.05f);


        yield return new WaitForSeconds(0.5f);

        // Frees loaded assets that nothing references any more, now that the instances exist.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Does nothing until LoadUI has created the login panel.
    /// </summary>
    public void AppearLoginUI()
    {
        if (!FLoginUI)
        {
            return;
        }

        FLoginUI.SetActiveRecursively(true);
    }

    public void DisappearLoginUI()
    {
        if (!FLoginUI)
        {
            return;
        }

        FLoginUI.SetActiveRecursively(false);
    }

    /// <summary>
    /// Returns early when FSystem from Awake or the global Main.MainMgr is missing; otherwise it
    /// plays a one-shot sound and has Main load the stage scene.
    /// </summary>
    private void ChangeToStageScene()
    {
        if (!FSystem)
        {
            return;
        }

        if (!Main.MainMgr)
        {
            return;
        }

        Main.MainMgr.PlaySoundOneShot("6011");

        Main.MainMgr.DoChangeToStageScnen();
    }


    private void ClickDashboard()
    {
        if (!Main.MainMgr)
        {
            return;
        }

        if (!Main.MainMgr.SocilMgr)
        {
            return;
        }

        Main.MainMgr.SocilMgr.OpenDashboard();
    }

    private void ClickMoreGame()
    {
        Application.OpenURL("http://www.examplestudio.example/");
    }

    private void ClickFacebook()
    {
        Application.OpenURL("https://www.facebook.com/examplestudio");
    }

    /// <summary>
    /// Play goes through the story page first; the scene change happens when the story ends or is
    /// skipped.
    /// </summary>
    private void ClickPlay()
    {
        PlayStoryP1();
    }

    private void AppearOption()
    {
        if (!FOptionUI)
        {
            return;
        }

        if (!Main.MainMgr)
        {
            return;
        }

        Main.MainMgr.PlaySoundOneShot("6011");

        // While options are open, camera 0 uses the sub-UI layer, and the change is then reapplied
        // through ReplaceCamera with the main camera.
        FUIManager.uiCameras[0].mask = GConst.SubUILayer;

        FUIManager.ReplaceCamera(0, Camera.mainCamera);


        FOptionUI.SetActiveRecursively(true);
        // Re-syncs the toggle buttons with the saved flags each time the panel opens.
        SettingOptionSwitch();
    }

    private void DisappearOption()
    {
        // The main layer mask is restored before the null checks, so the camera returns to normal
        // even when the panel or Main.MainMgr is missing.
        FUIManager.uiCameras[0].mask = GConst.MainUILayer;

        FUIManager.ReplaceCamera(0, Camera.mainCamera);

        if (!FOptionUI)
        {
            return;
        }

        if (!Main.MainMgr)
        {
            return;
        }

        Main.MainMgr.PlaySoundOneShot("6011");

        FOptionUI.SetActiveRecursively(false);
    }

    private void SwitchSound()
    {
        if (!Main.MainMgr)
        {
            return;
        }
        Main.MainMgr.PlaySoundOneShot("6011");

        // The on button flips first and the off button takes its opposite, so one button of the
        // pair is active; for example, with sound on, a tap hides ON_A, shows OFF_A and stores
        // PlayerUseSound as false.
        FOpBtnOnA.active = !FOpBtnOnA.active;
        FOpBtnOffA.active = !FOpBtnOnA.active;

        Main.MainMgr.DataMgr.PlayerUseSound = FOpBtnOnA.active;
    }

    private void SwitchEffect()
    {
        if (!Main.MainMgr)
        {
            return;
        }
        Main.MainMgr.PlaySoundOneShot("6011");

        // Same pattern as SwitchSound, applied to the B pair and PlayerUseEffect.
        FOpBtnOnB.active = !FOpBtnOnB.active;
        FOpBtnOffB.active = !FOpBtnOnB.active;

        Main.MainMgr.DataMgr.PlayerUseEffect = FOpBtnOnB.active;
    }

    private void SettingOptionSwitch()
    {
        if (!Main.MainMgr)
        {
            return;
        }

        // The on buttons follow the saved flags and each off button is set to the inverse.
        FOpBtnOnA.active = Main.MainMgr.DataMgr.PlayerUseSound;
        FOpBtnOffA.active = !FOpBtnOnA.active;

        FOpBtnOnB.active = Main.MainMgr.DataMgr.PlayerUseEffect;
        FOpBtnOffB.active = !FOpBtnOnB.active;
    }


    /// <summary>
    /// Needs both the story panel and its animated child. It shows the story and hides the login
    /// panel; when the child has no Animation, only the background tap leads on to the next scene.
    /// </summary>
    private void PlayStoryP1()
    {
        if (!FStoryP1UI)
        {
            return;
        }

        if (!FStoryAni)
        {
            return;
        }

        FStoryP1UI.SetActiveRecursively(true);
        FLoginUI.SetActiveRecursively(false);

        if (FStoryAni.animation == null)
        {
            return;
        }


        StartCoroutine(PlayStoryP1AniAndChangeScene(FStoryAni.animation));
    }

    private void SkipPlayStoryP1Ani()
    {
        Debug.Log("SkipPlayStoryP1Ani");
        // StopAllCoroutines cancels the wait in PlayStoryP1AniAndChangeScene, so the scene change
        // is not requested a second time; it also stops LoadUI if that coroutine is still running.
        StopAllCoroutines();

        FLoginUI.SetActiveRecursively(true);
        FStoryP1UI.SetActiveRecursively(false);

        ChangeToStageScene();
    }

    /// <summary>
    /// Yields once before the first isPlaying check so the animation gets a frame to start, then
    /// polls every frame until it stops, restores the login panel, hides the story and changes
    /// scene.
    /// </summary>
    private IEnumerator PlayStoryP1AniAndChangeScene(Animation ani)
    {
        do
        {
            yield return null;
        }
        while (ani.isPlaying);

        Debug.Log("Done Story P1 Ani");

        FLoginUI.SetActiveRecursively(true);
        FStoryP1UI.SetActiveRecursively(false);

        ChangeToStageScene();
    }


    // ///////////////
    // Variables

    private GameObject FUIObject;

    /// <summary>
    /// Panel instances created by LoadUI; each stays null until its step has run or when its prefab
    /// is missing.
    /// </summary>
    private GameObject FLoginUI;
    private GameObject FOptionUI;

    /// <summary>
    /// On/off button pairs in the options panel: A is for sound and B is for effects.
    /// </summary>
    private GameObject FOpBtnOnA;
    private GameObject FOpBtnOffA;
    private GameObject FOpBtnOnB;
    private GameObject FOpBtnOffB;

    private GameObject FStoryP1UI;
    private GameObject FStoryAni;


    /// <summary>
    /// Only checked for presence, in ChangeToStageScene.
    /// </summary>
    private SystemMgr FSystem;
    private UIManager FUIManager;
}
