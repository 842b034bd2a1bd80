// The program that does Unity's part for the game: it sets the platform and screen, loads the
// first scene from host/Scenes, drives the engine stand-in's frame loop and reads one command per
// line from standard input.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class HostShell
{
    public const string FirstScene = "MainMenu";

    /// <summary>Every game scene (WaterWorld, Cliff, Cave) uses the one game scene file.</summary>
    public static string SceneFile(string level)
    {
        string name = Array.IndexOf(Com.CG.PirateQuest.GConst.Scene_GameAry, level) >= 0 ? "Game" : level;
        return Path.Combine(AppContext.BaseDirectory, "Scenes", name + ".xml");
    }

    public static void Start(string dataDir, int? seed)
    {
        Player.Reset();
        Player.Platform = RuntimePlatform.Android;
        Screen.SetResolution(800, 480, true);
        Directory.CreateDirectory(dataDir);
        Player.PersistentDataPath = dataDir;
        Player.SceneFile = SceneFile;
        if (seed.HasValue) {
            UnityEngine.Random.seed = seed.Value;
        }
        Player.LoadFirstLevel(FirstScene);
        Player.Frame();
    }

    /// <summary>Runs one command; false once the game or the command quits.</summary>
    public static bool Execute(string line)
    {
        string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) {
            return true;
        }
        string why = null;
        float x, y;
        int n;
        switch (w[0]) {
            case "wait":
                if (w.Length != 2 || !float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)) {
                    why = "usage: wait SECONDS";
                    break;
                }
                Player.Run(x);
                break;
            case "tap":
                if (w.Length != 2) {
                    why = "usage: tap PATH";
                    break;
                }
                GameObject obj = GameObject.Find(w[1]);
                why = obj == null ? "no active object '" + w[1] + "'" : EZGUITap.Tap(obj);
                if (why == null) {
                    Player.Frame();
                }
                break;
            case "touch":
                if (!TwoNumbers(w, out x, out y)) {
                    why = "usage: touch X Y";
                    break;
                }
                Touch(x, y);
                break;
            case "drag":
                if (!TwoNumbers(w, out x, out y)) {
                    why = "usage: drag DX DY";
                    break;
                }
                Drag(x, y);
                break;
            case "tile":
                if (w.Length != 2 || !int.TryParse(w[1], out n)) {
                    why = "usage: tile N";
                    break;
                }
                why = TouchTile(n);
                break;
            case "key":
                if (w.Length != 2 || w[1] != "escape") {
                    why = "usage: key escape";
                    break;
                }
                // Android's back key closes a native dialog first; only without one the game sees it.
                if (!EtceteraAndroid.BackKey()) {
                    Player.KeyDown(KeyCode.Escape);
                }
                Player.Frame();
                break;
            case "answer":
                if (w.Length < 2) {
                    why = "usage: answer BUTTON";
                    break;
                }
                why = EtceteraAndroid.Answer(string.Join(" ", w, 1, w.Length - 1));
                if (why == null) {
                    Player.Frame();
                }
                break;
            case "show":
                // The path is the rest of the line; quotes around it are dropped ("Main Camera").
                Player.Out.Write(Player.Show(w.Length > 1 ? string.Join(" ", w, 1, w.Length - 1).Trim('"') : null));
                break;
            case "quit":
                return false;
            default:
                why = "unknown command '" + w[0] + "' (wait, tap, touch, drag, tile, key, answer, show, quit)";
                break;
        }
        if (why != null) {
            Player.Out.WriteLine("! " + why);
        }
        return !Player.QuitRequested;
    }

    /// <summary>The command's two numbers, as in "touch X Y".</summary>
    static bool TwoNumbers(string[] w, out float x, out float y)
    {
        x = y = 0f;
        return w.Length == 3 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
            && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
    }

    static void Touch(float x, float y)
    {
        Player.Touch(x, y);
        Player.Frame();
    }

    /// <summary>
    /// Two fingers go down 80 pixels apart at the screen's centre, move together by (dx, dy) at up
    /// to 20 pixels a frame, then lift. Each moving frame sets "Mouse X" and "Mouse Y" to that
    /// frame's pixel delta times 0.1, the default axis sensitivity.
    /// </summary>
    static void Drag(float dx, float dy)
    {
        const float MaxStep = 20f, Sensitivity = 0.1f;
        int steps = Math.Max(1, (int)Math.Ceiling(Math.Max(Math.Abs(dx), Math.Abs(dy)) / MaxStep));
        float sx = dx / steps, sy = dy / steps;
        float x = Screen.width / 2f, y = Screen.height / 2f;
        Fingers(x, y, TouchPhase.Began);
        Player.Frame();
        for (int i = 0; i < steps; i++) {
            x += sx;
            y += sy;
            Fingers(x, y, TouchPhase.Moved);
            Player.Axis("Mouse X", sx * Sensitivity);
            Player.Axis("Mouse Y", sy * Sensitivity);
            Player.Frame();
        }
        Fingers(x, y, TouchPhase.Ended);
        Player.Frame();
        Player.Frame();     // no finger left: the game sees the count drop
    }

    static void Fingers(float x, float y, TouchPhase phase)
    {
        Player.Touch(x - 40f, y, phase);
        Player.Touch(x + 40f, y, phase);
    }

    /// <summary>Touches the screen point of board tile n, as seen by the main camera.</summary>
    static string TouchTile(int n)
    {
        GameObject mgr = GameObject.FindGameObjectWithTag(Com.CG.PirateQuest.GConst.Tag_GameMgr);
        TTileMgr tiles = mgr == null ? null : mgr.GetComponent<TTileMgr>();
        if (tiles == null) {
            return "no board in this scene";
        }
        if (n < 0 || n >= tiles.TileCount) {
            return "no tile " + n + " (the board has " + tiles.TileCount + ")";
        }
        if (Camera.main == null) {
            return "no main camera on screen";
        }
        Vector3 p = Camera.main.WorldToScreenPoint(tiles.GetOnePosition(n));
        Touch(p.x, p.y);
        return null;
    }

    public static int Main(string[] args)
    {
        string dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TileGameHost");
        int? seed = null;
        for (int i = 0; i + 1 < args.Length; i += 2) {
            if (args[i] == "--data") {
                dataDir = args[i + 1];
            }
            else if (args[i] == "--seed") {
                seed = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
            }
        }
        Start(dataDir, seed);
        string line;
        while ((line = Console.In.ReadLine()) != null) {
            Player.Out.WriteLine("> " + line);
            if (!Execute(line)) {
                break;
            }
        }
        Player.Shutdown();
        return 0;
    }
}
