/*
 * Builds the stage-select scene and handles its taps. Start runs LoadUI as a coroutine. LoadUI
 * picks a layout suffix and camera size for the platform, instantiates the class list, stage list
 * and notice prefabs under the UI root, wires their buttons and hides them. It then opens one
 * screen, chosen from the state Main keeps. AppearStageUI records a stage ID for each slot, which
 * ClickStage reads to enter a stage through Main. The return buttons lead from stages to classes,
 * and from classes to the menu.
 */
using UnityEngine;
using System.Collections;
using Com.CG.Library;
using Com.CG.PirateQuest;

/// <summary>
/// StageUIController: the stage-select scene. Shows the class list, a class's stage list and the
/// WatchOut notice, and enters a stage through Main.
/// </summary>
public class StageUIController : MonoBehaviour
{
    /// <summary>
    /// The stage screen has slots Stage_1 to Stage_10. This sizes the slot arrays and bounds both
    /// slot loops, so a class shows at most ten stages.
    /// </summary>
    private const int MaxStageSlot = 10;

    // **************************************
    // Implements of MonoBehaviour
    // **************************************
    /// <summary>
    /// This function is called when the script instance is being loaded.
    /// </summary>
    private void Awake()
    {
        FUIObject = GameObject.Find(GConst.ObjNM_UIObject);
        FUIManager = gameObject.GetComponent<UIManager>();

        FUIManager.uiCameras[0].mask = GConst.MainUILayer;
    }

    /// <summary>
    /// This function is called just once by Unity before the first frame update.
    /// </summary>
    private void Start()
    {
        StartCoroutine(LoadUI());
    }

    // **************************************
    // Implements of StageUIController
    // **************************************
    private IEnumerator LoadUI()
    {
        string pf;

        // Load UI Prefab
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                pf = GConst.Pf_Android;
                Camera.mainCamera.orthographicSize = GConst.CameraSize_Android;
                break;
            case RuntimePlatform.IPhonePlayer:
                // An iOS screen exactly ScreenSize_IPad wide gets the iPad layout and camera; any
                // other width gets the iPhone ones.
                if (Screen.width == GConst.ScreenSize_IPad)
                {
                    pf = GConst.Pf_IPad;
                    Camera.mainCamera.orthographicSize = GConst.CameraSize_IPad;
                }
                else
                {
                    pf = GConst.Pf_IPhone;
                    Camera.mainCamera.orthographicSize = GConst.CameraSize_IPhone;
                }
                break;
            // Every other platform, the editor included, uses the iPad layout.
            default:
                pf = GConst.Pf_IPad;
                Camera.mainCamera.orthographicSize = GConst.CameraSize_IPad;
                break;
        }

        // LoadScreen names each instance after its resource name, so button paths built from these
        // names resolve under it.
        string className = GConst.Res_Class + pf;
        string stageName = GConst.Res_Stage + pf;
        string watchName = GConst.Res_WatchOut + pf;

        FClassUI = LoadScreen(className, Vector3.zero);
        if (FClassUI)
        {
            for (int i = 0; i < GConst.MaxClass; i++)
            {
                EZGUIUtil.SetUIButtonValueChangedDelegate(className + "/BTN_Class_" + (i + 1), ClickClass);
                FClassLock[i] = ObjectController.GetScriptFormObject<PackedSprite>(className + "/Lock_" + (i + 1));
            }
            // The handler is bound by a name string, so renaming ClickClassReturn,
            // ClickStageReturn or ClickWatchOutOK needs the string changed too.
            EZGUIUtil.SetUIButtonInvokeMethod(className + "/BTN_RETURN", this, "ClickClassReturn");
            FClassUI.SetActiveRecursively(false);
        }

        // Each wait lets at least one frame pass, so the three prefabs are instantiated in
        // different frames.
        yield return new WaitForSeconds(0.05f);

        FStageUI = LoadScreen(stageName, Vector3.zero);
        if (FStageUI)
        {
            for (int i = 0; i < MaxStageSlot; i++)
            {
                string slotName = stageName + "/Stage_" + (i + 1);
                // GameObject.Find sees only active objects, so the slots are looked up while the
                // new screen is still active, before it is hidden.
                FStageSlot[i] = GameObject.Find(slotName);
                EZGUIUtil.SetUIButtonValueChangedDelegate(slotName + "/BTN_Stage", ClickStage);
                FStageStar[i] = ObjectController.GetScriptFormObject<PackedSprite>(slotName + "/Star");
                FStageLock[i] = ObjectController.GetScriptFormObject<PackedSprite>(slotName + "/Lock");
            }
            EZGUIUtil.SetUIButtonInvokeMethod(stageName + "/BTN_RETURN", this, "ClickStageReturn");
            FStageUI.SetActiveRecursively(false);
        }

        yield return new WaitForSeconds(0.05f);

        FWatchOutUI = LoadScreen(watchName, new Vector3(0, 0, -10));
        if (FWatchOutUI)
        {
            EZGUIUtil.SetUIButtonInvokeMethod(watchName + "/BTN_OK", this, "ClickWatchOutOK");
            // MakeText parents to FWatchOutUI, so it needs that screen assigned first.
            FWatchOutTitle = MakeText(GConst.GetWatchOutItemTilePos());
            FWatchOutTitle.anchor = SpriteText.Anchor_Pos.Upper_Center;
            FWatchOutDescant = MakeText(GConst.GetWatchOutItemDescantPos());
            FWatchOutUI.SetActiveRecursively(false);
        }

        yield return new WaitForSeconds(0.5f);

        // Runs once all three screens are built, freeing loaded assets that nothing references any
        // more.
        Resources.UnloadUnusedAssets();

        Main.MainMgr.DisappearLoading();

        // A pending stage in TempStageInfo comes first: its notice if it has one, else its class's
        // stage list. Without one, the last class picked reopens, and the class list shows only
        // when LastSelectClass is 0.
        if (Main.MainMgr.UsedTempStageInfo)
        {
            StageInfo aInfo = Main.MainMgr.TempStageInfo;
            if (aInfo.WatchOutID != 0)
            {
                AppearWatchOutUI(aInfo.WatchOutID);
            }
            else
            {
                AppearStageUI(aInfo.Class);
            }
        }
        else if (Main.MainMgr.LastSelectClass > 0)
        {
            AppearStageUI(Main.MainMgr.LastSelectClass);
        }
        else
        {
            AppearClassUI();
        }
    }

    private GameObject LoadScreen(string aName, Vector3 aPos)
    {
        // A missing prefab gives null, and LoadUI then skips wiring that screen.
        Object uiObj = Resources.Load(GConst.Path_ResUI + aName);
        if (!uiObj)
        {
            return null;
        }

        GameObject aUI = Instantiate(uiObj, aPos, Quaternion.identity) as GameObject;
        // Instantiate adds a "(Clone)" suffix to the copy's name; renaming it back lets LoadUI's
        // path strings find it.
        aUI.name = aName;
        if (FUIObject)
        {
            aUI.transform.parent = FUIObject.transform;
        }
        return aUI;
    }

    // A text from the language's font prefab, on the WatchOut screen at a local position.
    private SpriteText MakeText(Vector3 aPos)
    {
        string aFont;
        // Simplified Chinese, Japanese and Korean each get their own font prefab; every other
        // language uses Res_Font_en_tw.
        switch (Main.MainMgr.EtceteraMgr.CurrentLanguage)
        {
            case EtceteraFacade.SysLanguage.Zh_hans: aFont = GConst.Res_Font_cn; break;
            case EtceteraFacade.SysLanguage.Japan: aFont = GConst.Res_Font_ja; break;
            case EtceteraFacade.SysLanguage.Korea: aFont = GConst.Res_Font_ko; break;
            default: aFont = GConst.Res_Font_en_tw; break;
        }

        GameObject aObj = Instantiate(Resources.Load(GConst.Path_ResFont + aFont), Vector3.zero, Quaternion.identity) as GameObject;
        aObj.transform.parent = FWatchOutUI.transform;
        aObj.transform.localPosition = aPos;

        SpriteText aText = aObj.GetComponent<SpriteText>();
        aText.Text = string.Empty;
        return aText;
    }

    private void AppearClassUI()
    {
        if (!FClassUI)
        {
            return;
        }

        Main.MainMgr.SetSceneMusicAndPlay("Stage");

        FStageUI.SetActiveRecursively(false);
        FClassUI.SetActiveRecursively(true);

        for (int i = 0; i < GConst.MaxClass; i++)
        {
            // An unlocked class hides its lock, so only locked classes show one; index i is class
            // i + 1.
            FClassLock[i].Hide(Main.MainMgr.DataMgr.CheckClassUnlock(i + 1));
        }
    }

    private void AppearStageUI(int aClass)
    {
        if (!FStageUI)
        {
            return;
        }

        TDataMgr aData = Main.MainMgr.DataMgr;

        // Stored in Main, so returning to this scene without a pending stage reopens this class.
        Main.MainMgr.LastSelectClass = aClass;
        // Classes 1–2, 3–4 and 5 up each share a track; for example, class 3 plays MS_StageUI34.
        Main.MainMgr.SetMusicAndPlay(aClass <= 2 ? GConst.MS_StageUI12 : (aClass <= 4 ? GConst.MS_StageUI34 : GConst.MS_StageUI56));

        FClassUI.SetActiveRecursively(false);
        // Turning the whole screen on also restores slots hidden for an earlier class, so the loop
        // below only has to hide the unused ones.
        FStageUI.SetActiveRecursively(true);

        int aCount = aData.GetStageCountFormClass(aClass);
        for (int i = 0; i < MaxStageSlot; i++)
        {
            int aID = aData.FindStageIDFormClassAndStage(aClass, i + 1);
            FStageID[i] = aID;
            // A slot past the class's stage count, or one with a stage ID of 0 or below, is
            // hidden; a class of 7 stages hides slots 8 to 10.
            if (i >= aCount || aID <= 0)
            {
                FStageSlot[i].SetActiveRecursively(false);
                continue;
            }

            PlayerStage aStage = aData.GetPlayerStage(aID);
            // An unlocked stage hides its lock and shows the star sprite on the animation indexed
            // by its star count; a locked stage shows the lock and hides the star.
            FStageLock[i].Hide(aStage.Unlock);
            FStageStar[i].Hide(!aStage.Unlock);
            FStageStar[i].PlayAnim(aStage.Star);
        }
    }

    private void AppearWatchOutUI(int aWatchOutID)
    {
        FWatchOutUI.SetActiveRecursively(true);

        // String table: 1xxx names, 2xxx descriptions (see GConst's Str_ pairs).
        FWatchOutTitle.Text = Main.MainMgr.GetStrFormTable(aWatchOutID - 1000);
        // For example, WatchOutID 2003 gives title string 1003 and description string 2003.
        FWatchOutDescant.Text = Main.MainMgr.GetStrFormTable(aWatchOutID);
    }

    private void ClickWatchOutOK()
    {
        Main.MainMgr.PlaySoundOneShot(GConst.MS_Click);

        FWatchOutUI.SetActiveRecursively(false);

        AppearStageUI(Main.MainMgr.TempStageInfo.Class);
    }

    private void ClickClass(IUIObject uiObj)
    {
        string tmpName = (uiObj as UIButton).name;
        // The class number is the text after the last underscore, so BTN_Class_3 gives 3. A tap on
        // a locked class does nothing, not even the click sound.
        int aClass = int.Parse(tmpName.Substring(tmpName.LastIndexOf('_') + 1));

        if (!Main.MainMgr.DataMgr.CheckClassUnlock(aClass))
        {
            return;
        }

        Main.MainMgr.PlaySoundOneShot(GConst.MS_Click);

        AppearStageUI(aClass);
    }

    private void ClickStage(IUIObject uiObj)
    {
        // The slot index comes from the button's parent name (Stage_1..10).
        string tmpName = (uiObj as UIButton).transform.parent.name;
        // For example, parent Stage_4 reads FStageID[3], the ID that AppearStageUI stored for that
        // slot.
        int aID = FStageID[int.Parse(tmpName.Substring(tmpName.LastIndexOf('_') + 1)) - 1];

        if (!Main.MainMgr.DataMgr.GetPlayerStage(aID).Unlock)
        {
            return;
        }

        Main.MainMgr.PlaySoundOneShot(GConst.MS_Click);

        Main.MainMgr.DoSelectStageEnterGame(aID);
    }

    private void ClickStageReturn()
    {
        Main.MainMgr.PlaySoundOneShot(GConst.MS_Click);

        AppearClassUI();
    }

    private void ClickClassReturn()
    {
        Main.MainMgr.PlaySoundOneShot(GConst.MS_Click);

        Main.MainMgr.BackToMenu();
    }


    // ///////////////
    // Variables

    private GameObject FUIObject;
    private UIManager FUIManager;

    private GameObject FClassUI;
    private GameObject FStageUI;
    private GameObject FWatchOutUI;

    private PackedSprite[] FClassLock = new PackedSprite[GConst.MaxClass];

    private GameObject[] FStageSlot = new GameObject[MaxStageSlot];
    private PackedSprite[] FStageStar = new PackedSprite[MaxStageSlot];
    private PackedSprite[] FStageLock = new PackedSprite[MaxStageSlot];
    /// <summary>
    /// Holds the stage ID for each slot. AppearStageUI refills it for the class shown, and
    /// ClickStage reads it.
    /// </summary>
    private int[] FStageID = new int[MaxStageSlot];

    private SpriteText FWatchOutTitle;
    private SpriteText FWatchOutDescant;
}
