/*
 * Checks navigation among the menu, the story, the class list and the stage list using taps on UI
 * paths, the loaded scene name and the audio log. ToClassList is the common start: a fresh save,
 * Play, and the story left to run until the Stage scene loads.
 */
using Com.CG.PirateQuest;
using UnityEngine;
using Xunit;

public class StageTests : World
{
    /// <summary>From a fresh save: Play, wait out the story, and arrive at the class list.</summary>
    Main ToClassList()
    {
        Main main = StartGame();
        Run("tap LoginUI_Android/BTN_PLAY", "wait 4");
        Assert.Equal("Stage", Application.loadedLevelName);
        return main;
    }

    [Fact]
    public void SkippingTheStoryChangesSceneOnce()
    {
        StartGame();
        // The story background is tapped half a second in; the later wait 4 lets any timed
        // transition fire as well.
        Run("tap LoginUI_Android/BTN_PLAY", "wait 0.5", "tap Story_P1_Android/Black_BG", "wait 4");

        Assert.Equal("Stage", Application.loadedLevelName);
        // Exactly one log line starts with that audio ID after both the skip and the timer.
        Assert.Single(Log.ToString().Split('\n'), line => line.StartsWith("Audio: 6011"));
    }

    [Fact]
    public void LockedClassAndStageDoNotEnter()
    {
        Main main = ToClassList();

        Run("tap Class_Android/BTN_Class_3");
        // Class 3 is locked on a fresh save, so no class is selected.
        Assert.Equal(0, main.LastSelectClass);

        Run("tap Class_Android/BTN_Class_1", "tap Stage_Android/Stage_2/BTN_Stage", "wait 2");
        Assert.Equal(1, main.LastSelectClass);
        Assert.Equal("Stage", Application.loadedLevelName);
        // Stage 2 is locked, so the scene stays and no game start is pending.
        Assert.False(main.WaitingGameStart);
    }

    [Fact]
    public void UnlockedStageLoadsGameSceneForItsID()
    {
        Main main = ToClassList();

        Run("tap Class_Android/BTN_Class_1", "tap Stage_Android/Stage_1/BTN_Stage", "wait 2");

        Assert.Equal(GConst.Scene_Game1, Application.loadedLevelName);
        Assert.Equal(1, main.CurrentStageID);
    }

    [Fact]
    public void ReturnGoesToClassListThenMenu()
    {
        ToClassList();

        Run("tap Class_Android/BTN_Class_1");
        // Clears the log so that only the return's audio is checked.
        Log.GetStringBuilder().Clear();
        Run("tap Stage_Android/BTN_RETURN");
        Assert.Null(GameObject.Find("Stage_Android"));
        Assert.NotNull(GameObject.Find("Class_Android"));
        Assert.Contains("Audio: 6008 (loop)", Log.ToString());   // the scene's music, not the class's

        Run("tap Class_Android/BTN_RETURN", "wait 1");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void ArrivalWithTempStageInfoOpensItsClassAfterWatchOut()
    {
        Main main = StartGame();
        StageInfo info;
        main.DataMgr.GetOneStageInfo(12, out info);
        // Stage 12 carries a warning text.
        Assert.NotEqual(0, info.WatchOutID);

        main.DoChangeToStageScnen(info);
        Player.Run(1.5f);
        Assert.NotNull(GameObject.Find("WatchOut_Android"));
        // The panel shows the string-table text for the stage's WatchOutID.
        Assert.Contains(main.GetStrFormTable(info.WatchOutID), Player.Show("WatchOut_Android"));

        Run("tap WatchOut_Android/BTN_OK");
        // OK opens the class list for the stage's class.
        Assert.Equal(2, main.LastSelectClass);
        Assert.NotNull(GameObject.Find("Stage_Android"));
    }
}
