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

    public void Dispose()
    {
        Player.Reset();
        Player.Out = Console.Out;
        if (Directory.Exists(DataDir)) {
            Directory.Delete(DataDir, true);
        }
    }
}
