using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from an empty world, with the host's settings and a fresh save folder.
/// </summary>
public abstract class World : IDisposable
{
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter Log = new StringWriter();

    protected World()
    {
        Player.Out = Log;
        StoreService.PayNextPurchase = false;
        SocialService.Reset();
    }

    /// <summary>Starts the host's first scene and waits until the login screen and MainObject are up.</summary>
    protected Main StartGame()
    {
        HostShell.Start(DataDir, 1);
        Player.Run(1);
        return Main.MainMgr;
    }

    protected static void Run(params string[] commands)
    {
        foreach (string c in commands) {
            HostShell.Execute(c);
        }
    }

    /// <summary>
    /// Starts the game, unlocks the stage as winning the one before does, and enters it from the
    /// stage screen; returns once the player has landed.
    /// </summary>
    protected Main EnterStage(int stageID)
    {
        Main main = StartGame();
        Com.CG.PirateQuest.StageInfo info;
        main.DataMgr.GetOneStageInfo(stageID, out info);
        main.DataMgr.UnlockPlayerStage(stageID);
        Run("tap LoginUI_Android/BTN_PLAY", "wait 4", "tap Class_Android/BTN_Class_" + info.Class,
            "tap Stage_Android/Stage_" + info.Stage + "/BTN_Stage", "wait 2");
        return main;
    }

    /// <summary>Runs frames until cond holds or maxSeconds of game time pass; returns whether it held.</summary>
    protected static bool RunUntil(Func<bool> cond, float maxSeconds)
    {
        for (int i = 0; i < maxSeconds * 30 && !cond(); i++) {
            Player.Frame();
        }
        return cond();
    }

    /// <summary>Touches the screen point where the main camera sees a world position.</summary>
    protected static void TouchAt(Vector3 world)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        Run(FormattableString.Invariant($"touch {p.x} {p.y}"));
    }

    public void Dispose()
    {
        // A dialog left open is closed as the back key does, and the game ends as on quit, so no
        // dialog, callback or static event subscription (EtceteraFacade's) reaches the next test.
        EtceteraAndroid.BackKey();
        Player.Shutdown();
        Player.Reset();
        Player.Out = Console.Out;
        if (Directory.Exists(DataDir)) {
            Directory.Delete(DataDir, true);
        }
    }
}
