/*
 * Checks the game's data layer after StartGame. The stage, item and achievement tables must load
 * with their expected counts, and stage IDs must chain in order across two classes. Every stage
 * must build a board of its stated size, and a fresh save must grant its starting items. The bonus
 * must survive a save and reload in its XOR-masked form, string IDs must resolve to text, and
 * every Android resource path must load. Each test starts from StartGame, inherited from World,
 * and reads results from TDataMgr, Log or files under DataDir.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Com.CG.PirateQuest;
using UnityEngine;
using Xunit;

/// <summary>
/// The resources' jobs as TDataMgr, the save and the loaders use them.
/// </summary>
public class DataTests : World
{
    [Fact]
    public void TablesLoadAndClassesOneAndTwoHoldTenStagesEach()
    {
        TDataMgr data = StartGame().DataMgr;

        // The loaders report only through the log, so success is checked against the captured
        // text; the item table must report exactly 8 entries.
        Assert.Contains("Load StageData Success", Log.ToString());
        Assert.Contains("Load Item Success.Count: 8", Log.ToString());
        Assert.Contains("Load Achievement Success", Log.ToString());
        Assert.Equal(10, data.GetStageCountFormClass(1));
        Assert.Equal(10, data.GetStageCountFormClass(2));
        // Two classes of 10 stages each give the total of 20.
        Assert.Equal(20, data.GetAllStageCount());
    }

    [Fact]
    public void StagesRunInOrderChainToTheEndAndFitTheTutorialBoards()
    {
        TDataMgr data = StartGame().DataMgr;
        // The save keeps stage ID n at slot n - 1; NextStage follows NextStageID; stages 1-4 are
        // the boards TTileMgr lays out by hand (columns x rows).
        string[] tutorial = { "4x3", "4x3", "3x3", "4x4" };
        // IDs 1-10 belong to class 1 and 11-20 to class 2. Each ID must round-trip through its
        // class and stage number, and ID 20 ends the chain with NextStageID 0.
        for (int id = 1; id <= 20; id++) {
            StageInfo s;
            Assert.True(data.GetOneStageInfo(id, out s));
            Assert.Equal(id <= 10 ? 1 : 2, (int)s.Class);
            Assert.Equal(id, data.FindStageIDFormClassAndStage(s.Class, s.Stage));
            Assert.Equal(id < 20 ? id + 1 : 0, s.NextStageID);
            if (id <= 4) {
                // Compared as one "columns x rows" string, so a failure names the wrong dimension;
                // stage 3, for example, expects "3x3".
                Assert.Equal(tutorial[id - 1], s.SizeColumn + "x" + s.SizeRow);
                Assert.Equal(1, (int)s.Goal);
            }
        }
        // Class 2 stays shut until enough stars are earned.
        Assert.False(data.UnlockPlayerStage(11));
    }

    [Fact]
    public void EveryStageBuildsItsBoardAndStartsPlay()
    {
        Main main = StartGame();
        for (int id = 1; id <= 20; id++) {
            // Each stage is entered straight from the previous one, then 4 seconds of player time
            // run before the board is read.
            main.DoSelectStageEnterGame(id);
            Player.Run(4);
            TGameMgr game = main.GameMgr;
            // Expected and actual are built as one string each, with the stage ID first, so a
            // failure names its stage. The tile count must be columns times rows, for example 12
            // for a 4x3 board.
            StageInfo s = game.CurStageInfo;
            // Play starts once the dropped player has landed.
            Assert.Equal(id + ": " + s.SizeColumn * s.SizeRow + " GState_Start", id + ": " + game.TileMgr.TileCount + " " + game.State);
        }
        // Exceptions thrown by any message during all 20 stages gather in Player.Exceptions, so
        // one check after the loop covers them.
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void FreshSaveUnlocksStageOneAndOneEachOfItems19_22_23()
    {
        TDataMgr data = StartGame().DataMgr;

        // Items 19, 22 and 23 each start unlocked with a count of 1; the total of 3 below shows no
        // other item is unlocked.
        foreach (int id in new[] { 19, 22, 23 }) {
            PlayerItem item = data.FindPlayerItemInfo(id);
            Assert.True(item.Unlock);
            Assert.Equal(1, (int)item.Count);
        }
        Assert.Equal(3, data.GetPlayerUnlockItemCount());
        Assert.True(data.GetPlayerStage(1).Unlock);
        // Only stage 1 starts unlocked.
        Assert.False(data.GetPlayerStage(2).Unlock);
        Assert.Equal(0, data.PlayerBonus);
    }

    [Fact]
    public void SaveAndReloadKeepTheMaskedBonusAndTheStars()
    {
        TDataMgr data = StartGame().DataMgr;
        data.AddPlayerBonus(200);
        data.SaveCurrentRecord(1, new PlayerStage(3, 500, true));
        string file = Path.Combine(DataDir, GConst.Save_Player);
        // The file must hold the bonus XORed with GConst.SaveBounsCode, not the plain 200.
        Assert.Contains("<Bonus>" + (200 ^ GConst.SaveBounsCode) + "</Bonus>", File.ReadAllText(file));

        // TDataMgr keeps the save in a static field; a new process starts without it.
        typeof(TDataMgr).GetField("PSave", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, PlayerSaveInfo.zero);
        data = StartGame().DataMgr;

        Assert.Contains("Load PlayerSave Success", Log.ToString());
        Assert.Equal(200, data.PlayerBonus);
        Assert.Equal(3, (int)data.GetPlayerStage(1).Star);
        // A star sum of 3 shows stage 1 is the only stage with stars.
        Assert.Equal(3, data.GetPlayerStarSum());

        // A stage entry past the save's 300 slots is left out; the rest still loads.
        string extra = "<PlayerStage><Star>0</Star><Score>0</Score><Unlock>false</Unlock></PlayerStage>";
        // The extra PlayerStage goes just before the closing Stage tag, so it becomes the last
        // entry in the list.
        File.WriteAllText(file, File.ReadAllText(file).Replace("</Stage>", extra + "</Stage>"));
        typeof(TDataMgr).GetField("PSave", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, PlayerSaveInfo.zero);
        // Stage 1's 3 stars still loading shows the surplus entry did not abort the read.
        Assert.Equal(3, (int)StartGame().DataMgr.GetPlayerStage(1).Star);

        // An unreadable file starts over as a new save does, with the three required items.
        File.WriteAllText(file, "<PlayerSaveInfo><Bonus>");
        // The truncated XML cannot be parsed, so the reload falls back to the fresh-save defaults.
        data = StartGame().DataMgr;
        Assert.Equal(1, (int)data.FindPlayerItemInfo(19).Count);
        Assert.Equal(3, data.GetPlayerUnlockItemCount());
    }

    [Fact]
    public void EveryStringTheDataAsksForHasEnglishText()
    {
        Main main = StartGame();
        TDataMgr data = main.DataMgr;
        List<int> ids = new List<int>();
        // Each item adds its Name and Direction IDs. Each stage with a WatchOut adds its ID and
        // the ID 1000 below it, for example 2005 and 1005.
        for (int i = 0; i < data.GetItemCount(); i++) {
            ids.Add(data.GetItemInfo(i).Name);
            ids.Add(data.GetItemInfo(i).Direction);
        }
        for (int id = 1; id <= data.GetAllStageCount(); id++) {
            StageInfo s;
            data.GetOneStageInfo(id, out s);
            if (s.WatchOutID != 0) {
                ids.Add(s.WatchOutID - 1000);   // StageUIController's WatchOut title
                ids.Add(s.WatchOutID);
            }
        }

        // Both "No Value" and an empty string count as missing; FindAll keeps the failing IDs so
        // the assertion lists them.
        Assert.Empty(ids.FindAll(id => main.GetStrFormTable(id) == "No Value" || main.GetStrFormTable(id) == ""));
    }

    // Every path the code hands to Resources.Load (or LoadAll) when the platform is Android.
    static readonly string[] Prefabs = {
        "MainObject", "Tile/Tile", "Tile/TileMesh", "04.Font/Font_en_tw",
        "01.Art/UI/LoginUI_Android", "01.Art/UI/Options_Android", "01.Art/UI/Story_P1_Android",
        "01.Art/UI/Loading_Android", "01.Art/UI/Class_Android", "01.Art/UI/Stage_Android",
        "01.Art/UI/WatchOut_Android", "01.Art/UI/Pause_Android", "01.Art/UI/Success_Android",
        "01.Art/UI/Fail_Android", "01.Art/UI/NewArticle_Android", "01.Art/UI/Sence_GamePlay_Android",
        "01.Art/UI/StockRoom_Android", "01.Art/UI/Story_P2_Android", "01.Art/UI/BuyCoins_Android" };
    static readonly string[] Tables = { "Data/StageData", "Data/ItemData", "Data/AchData" };
    // Main.SetSceneMusicAndPlay and StageUIController (GConst.MS_StageUI*), under 02.Music.
    static readonly string[] Music = {
        "6007", "6008", "6058", "6058_1133_2", "6058_1514_1", "6009", "6009_1508_1", "6009_1113_1",
        "6010", "6010_1101_1", "6010_1509_1", GConst.MS_StageUI12, GConst.MS_StageUI34, GConst.MS_StageUI56 };
    // Every PlaySound / PlaySoundOneShot ID, looked up in AudioManager's LoadAll of 03.Sounds.
    static readonly string[] Sounds = {
        "0122", "0762", "0773", "0796", "0805", "1394_1", "1756", "1903", "3041", "5411", "6011", "6014",
        "6015", "6017_0848", "6018", "6021", "6022", "6024", "6059", "6060", "6061", "6062", "6063",
        "6064", "6065", "6066", "6067_1" };

    [Fact]
    public void EveryAndroidResourcePathFindsItsAsset()
    {
        List<string> missing = new List<string>();
        foreach (string path in Prefabs) {
            // A path that loads nothing and a path that loads another type are both recorded as
            // missing.
            if (!(Resources.Load(path) is GameObject)) missing.Add(path);
        }
        foreach (string path in Tables) {
            if (!(Resources.Load(path) is TextAsset)) missing.Add(path);
        }
        foreach (string name in Music) {
            if (Resources.Load("02.Music/" + name, typeof(AudioClip)) == null) missing.Add("02.Music/" + name);
        }
        List<string> sounds = new List<string>();
        // Clip names are collected from one LoadAll of the folder, and each expected ID is then
        // looked up in that list.
        foreach (Object clip in Resources.LoadAll("03.Sounds", typeof(AudioClip))) {
            sounds.Add(clip.name);
        }
        foreach (string name in Sounds) {
            if (!sounds.Contains(name)) missing.Add("03.Sounds/" + name);
        }

        // Every absent asset is gathered before this single assertion, so one run reports all of
        // them.
        Assert.Empty(missing);
    }
}
