/*
 * Drives whole play sessions on top of the World harness. Each test starts the game, enters a
 * stage through the menus or through Enter, advances frames with Run and RunUntil, and then checks
 * game state, the player, HUD sprite frames, saved records and the audio log. Game and Hero read
 * through Main.MainMgr on every access, so they follow whichever manager the current stage has.
 * Frame and Hud read PackedSprite animation indexes as displayed digits, Items lists ItemManager's
 * children by kind, and Shown tests whether a path exists. Some tests call the managers directly
 * to force pickups, chest states and records.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Com.CG.PirateQuest;
using UnityEngine;
using Xunit;

/// <summary>Playing a stage: entering, turning tiles, keys and the win, the chest, losing, pickups, music.</summary>
public class PlayTests : World
{
    /// <summary>
    /// Not cached, because entering or retrying a stage can give Main a new game manager.
    /// </summary>
    static TGameMgr Game { get { return Main.MainMgr.GameMgr; } }
    static TPlayer Hero { get { return Game.RoleMgr.Player; } }

    /// <summary>Starts the game and enters the stage as the stage screen does; returns at GO.</summary>
    Main Enter(int stageID)
    {
        Main main = StartGame();
        // Enters by stage ID directly, so no class or stage screen is tapped.
        main.DoSelectStageEnterGame(stageID);
        // The null check covers the frames before the game scene has built its manager; the wait
        // is bounded at 8 s of game time.
        Assert.True(RunUntil(() => main.GameMgr != null && main.GameMgr.State == EGameState.GState_Start, 8));
        return main;
    }

    static int Frame(string path)
    {
        // Throws if the path is absent, because GameObject.Find then returns null.
        return GameObject.Find(path).GetComponent<PackedSprite>().CurAnimIndex;
    }

    /// <summary>The frames of a HUD group's digits, e.g. STAGE_GROUP 0,1,10,0,8 for stage 1-8.</summary>
    static int[] Hud(string group)
    {
        // Only children named Numbers_ count, read in child order, so other sprites in the group
        // are skipped.
        Transform g = GameObject.Find("Sence_GamePlay_Android/" + group).transform;
        return Enumerable.Range(0, g.childCount).Select(i => g.GetChild(i).GetComponent<PackedSprite>())
            .Where(d => d != null && d.name.StartsWith("Numbers_")).Select(d => d.CurAnimIndex).ToArray();
    }

    static List<TItem> Items(EItemKind kind)
    {
        // Children without a TItem are skipped; the order is ItemManager's child order.
        Transform mgr = GameObject.Find("ItemManager").transform;
        return Enumerable.Range(0, mgr.childCount).Select(i => mgr.GetChild(i).GetComponent<TItem>())
            .Where(i => i != null && i.Kind == kind).ToList();
    }

    static bool Shown(string path)
    {
        // GameObject.Find returns only active objects, so an inactive screen counts as not shown.
        return GameObject.Find(path) != null;
    }

    [Fact]
    public void EnteringAStageShowsItsHudAndDropsThePlayerOntoItsRoad()
    {
        Main main = StartGame();
        Run("tap LoginUI_Android/BTN_PLAY", "wait 4", "tap Class_Android/BTN_Class_1",
            "tap Stage_Android/Stage_1/BTN_Stage", "wait 1");
        // One second after the tap the scene is still loading and READY is animating, yet the
        // player already stands on tile 7.
        Assert.True(main.IsLoading);
        Assert.True(GameObject.Find("Sence_GamePlay_Android/READY").animation.isPlaying);
        Assert.True(Hero.IsOnFloor);
        Assert.Equal(7, Hero.CurrentTile);
        Assert.True(RunUntil(() => Game.State == EGameState.GState_Start, 4));

        Assert.False(main.IsLoading);
        // The stage's looping music must have been logged at full volume by GO.
        Assert.Contains("Audio: 6058_1133_2 (loop) volume 1", Log.ToString());
        Assert.Equal(new[] { 0, 1, 10, 0, 1 }, Hud("STAGE_GROUP"));
        Assert.Equal(new[] { 0, 0, 11, 0, 1 }, Hud("KEY_GROUP"));
        Assert.Equal(new[] { 0, 0, 0, 0 }, Hud("COIN_GROUP"));
        Assert.Equal(new[] { 0, 1, 10, 0, 0 }, Hud("TIME_GROUP"));
        // Tile 7's road runs south into the iron on tile 3: the player waits at that end.
        Run("wait 1");
        Tile seven = Game.TileMgr.GetOne(7);
        // The resting spot is 0.45 units south of tile 7's centre, within 0.01.
        Assert.True(Vector3.Distance(seven.Position + new Vector3(0f, 0f, -0.45f), Hero.Position) < 0.01f);
        Assert.Equal(ERoleAni.RS_Idle, Hero.AniState);
    }

    [Fact]
    public void TappedTileTurnsAndRelinksButNotUnderAWalkingPlayer()
    {
        Enter(2);
        Tile six = Game.TileMgr.GetOne(6);

        // Tapping tile 6 turns it, and the player walks onto it; the Up child lying more than 0.4
        // right of the centre shows the turn.
        Run("tile 6");
        Assert.True(RunUntil(() => Hero.CurrentTile == 6 && Hero.Moving, 1));
        Assert.True(six.transform.Find("Up").position.x > six.Position.x + 0.4f);
        Vector3 turned = six.transform.eulerAngles;
        // A tap while the player walks on the tile must leave its rotation unchanged once the walk
        // ends.
        Run("tile 6");
        Assert.True(RunUntil(() => !Hero.Moving, 2));
        Assert.Equal(turned, six.transform.eulerAngles);

        // Counter-clockwise now; the idle player turns with its tile and faces the iron on tile 1.
        Run("tap Sence_GamePlay_Android/BTN_ROTATE", "tile 6", "wait 0.5");
        Assert.False(Game.RotateClockwise);
        Assert.Equal(6, Hero.CurrentTile);
        Assert.True(Vector3.Distance(six.Position + new Vector3(0f, 0f, -0.45f), Hero.Position) < 0.01f);
    }

    [Fact]
    public void LastKeyWinsScoresSavesUnlocksAndNextEntersTheNextStage()
    {
        Main main = Enter(1);   // stars from 100, 280, 400

        Run("wait 28", "tile 7");   // wins with 30 s left: 400, right on the third star
        // One key plus 30 s left scores 100 + 10 × 30 = 400.
        Assert.True(RunUntil(() => Game.GameOutcome == EGameOutcome.GOutcome_Win, 8));
        // Compared with the HUD at entry, only the second digit changes, from 0 to 1.
        Assert.Equal(new[] { 0, 1, 11, 0, 1 }, Hud("KEY_GROUP"));
        Assert.True(RunUntil(() => Shown("Success_Android/BTN_NEXT"), 4));
        PlayerStage record = main.DataMgr.GetPlayerStage(1);
        Assert.Equal(3, record.Star);
        Assert.True(main.DataMgr.GetPlayerStage(2).Unlock);
        // The win writes the record file into the test's own DataDir.
        Assert.True(File.Exists(Path.Combine(DataDir, "PS.xml")));
        // Gives the success screen 3 s before its digits are read.
        Run("wait 3");
        // ScoreA to ScoreD each show one digit as a frame index; for example, frames 0,4,0,0 join
        // to "0400" and parse to 400.
        int shown = int.Parse(string.Concat("ABCD".Select(c => Frame("Success_Android/NUMBERS_SCORE/Score" + c))));
        Assert.Equal(record.Score, shown);
        Assert.Equal(400, record.Score);
        // The third big star is visible for a three-star result.
        Assert.False(GameObject.Find("Success_Android/BigStar_C").GetComponent<PackedSprite>().IsHidden());

        Run("tap Success_Android/BTN_NEXT");
        Assert.True(RunUntil(() => main.CurrentStageID == 2 && Game.State == EGameState.GState_Start, 8));
    }

    [Theory]
    [InlineData(1, true)]    // rolls 249 of 1000: within stage 5's 500, item 19
    [InlineData(2, false)]   // rolls 772: reward coins
    public void ChestAfterAnUnlockItemStageGivesTheItemOnItsRollElseCoinsOnce(int seed, bool gotItem)
    {
        Main main = Enter(5);
        // Touching every goal item directly collects all keys without walking, which must open the
        // chest selection.
        foreach (TItem key in Items(EItemKind.IK_Goal)) {
            Game.ItemMgr.TouchItemProcess(key);
        }
        Assert.Equal(EGameState.GState_SelectItem, Game.State);

        int before = main.DataMgr.PlayerBonus;
        // Seeding Unity's Random fixes the chest roll, so each InlineData seed gives a known
        // outcome.
        UnityEngine.Random.seed = seed;
        Run("tap NewArticle_Android/Chest_B/BTN_ItemSelect");
        // The count of item 19 goes from 1 to 2 only when the roll wins it.
        Assert.Equal(gotItem ? 2 : 1, (int)main.DataMgr.FindPlayerItemInfo(19).Count);
        if (gotItem) {
            Assert.Equal(before, main.DataMgr.PlayerBonus);
        } else {
            // Otherwise the coins gained must be one of the values in TheRewardCoin.
            Assert.Contains(main.DataMgr.PlayerBonus - before, main.TheRewardCoin);
        }
        int after = main.DataMgr.PlayerBonus;
        // Tapping the second chest adds nothing to the bonus.
        Run("tap NewArticle_Android/Chest_A/BTN_ItemSelect");
        Assert.Equal(after, main.DataMgr.PlayerBonus);
        Assert.True(RunUntil(() => Shown("Success_Android/BTN_NEXT"), 7));
    }

    [Fact]
    public void RunningOutOfTimeWarnsAtFiveSecondsLosesAndTheLoseScreenButtonsWork()
    {
        Main main = Enter(1);
        float go = Time.time;

        // Polls for up to 60 s until the warning sound's log line appears.
        Assert.True(RunUntil(() => Log.ToString().Contains("Audio: 6067_1"), 60));
        // 55 s after GO means the warning comes with 5 of the stage's 60 s left.
        Assert.InRange(Time.time - go, 54.9f, 55.1f);
        Assert.False(GameObject.Find("Sence_GamePlay_Android/TIME_GROUP/Red_Grow").GetComponent<PackedSprite>().IsHidden());
        Assert.True(RunUntil(() => Shown("Fail_Android/BTN_AGAIN"), 9));
        Assert.Equal(EGameOutcome.GOutcome_Lose, Game.GameOutcome);

        Run("tap Fail_Android/BTN_AGAIN");
        Assert.True(RunUntil(() => Game.State == EGameState.GState_Start, 5));
        // After a retry the timer shows the same digits as at the first entry.
        Assert.Equal(new[] { 0, 1, 10, 0, 0 }, Hud("TIME_GROUP"));
        // Waits out the retried stage, up to 64 s, until the lose screen returns.
        Assert.True(RunUntil(() => Shown("Fail_Android/BTN_STAGE"), 64));
        Run("tap Fail_Android/BTN_STAGE", "wait 1");
        Assert.Equal("Stage", Application.loadedLevelName);
    }

    [Theory]
    [InlineData(7, null)]       // the ghost tracks the player down
    [InlineData(3, "tile 4")]   // turned toward tile 5, the player walks into the zombie
    public void MonstersCatchingThePlayerLoseTheStage(int stageID, string command)
    {
        Enter(stageID);
        // Stage 7 needs no input; stage 3 needs one tile turned.
        if (command != null) {
            Run(command);
        }
        Assert.True(RunUntil(() => Game.GameOutcome == EGameOutcome.GOutcome_Lose, 30));
        Assert.Equal(ERoleAni.RS_Dead, Hero.AniState);
    }

    [Fact]
    public void FireOrganBurnsAPlayerWalkingBesideIt()
    {
        Enter(9);
        // Stage 9 has exactly one fire organ; Single throws otherwise.
        TItemFireOrgan fire = Items(EItemKind.IK_FireOrgan).OfType<TItemFireOrgan>().Single();
        // Seed-1 board: the player stops on tile 2 facing tile 1, which the organ on tile 0 burns.
        Assert.Equal(2, Hero.CurrentTile);
        Assert.Equal(ETileEffect.TiEf_Burn, Game.TileMgr.GetOne(1).Effect);

        Assert.True(RunUntil(() => fire.IsBurn, 8));
        // Walking onto the burning tile loses within 1 s.
        Run("tile 1");
        Assert.True(RunUntil(() => Game.GameOutcome == EGameOutcome.GOutcome_Lose, 1));
        Assert.Equal(ERoleAni.RS_Dead, Hero.AniState);
    }

    [Fact]
    public void FireOrganIgnitionKillsAPlayerStandingAtTheEdgeOfABurntTile()
    {
        Enter(9);
        TItemFireOrgan fire = Items(EItemKind.IK_FireOrgan).OfType<TItemFireOrgan>().Single();
        Assert.True(RunUntil(() => fire.IsBurn, 8));
        // Waiting through a full burn and its end gives the player time to walk in before the next
        // ignition.
        Assert.True(RunUntil(() => !fire.IsBurn, 3));

        Run("tile 1");      // walks in while the fire is out and stops at the edge facing the organ
        // Within 1.8 s the player is idle at tile 1's edge while the organ is still out.
        Assert.True(RunUntil(() => Hero.CurrentTile == 1 && Hero.AniState == ERoleAni.RS_Idle, 1.8f));
        Assert.False(fire.IsBurn);
        Assert.True(RunUntil(() => Game.GameOutcome == EGameOutcome.GOutcome_Lose, 1));
        // The organ igniting is what ends the stage here.
        Assert.True(fire.IsBurn);
        Assert.Equal(ERoleAni.RS_Dead, Hero.AniState);
    }

    [Fact]
    public void PickupsAddCappedTimeCoinsAndTeleport()
    {
        Main main = Enter(6);
        float go = Time.time;
        TItem coin = Items(EItemKind.IK_Coin)[0], teleport = Items(EItemKind.IK_Teleport).Single();

        Game.ItemMgr.TouchItemProcess(Items(EItemKind.IK_Time).Single());   // at full time: capped
        Game.ItemMgr.TouchItemProcess(coin);
        // Gives the coin pickup 0.6 s to finish.
        Run("wait 0.6");
        Assert.Equal(1, main.DataMgr.PlayerBonus);
        Assert.Equal(new[] { 0, 0, 0, 1 }, Hud("COIN_GROUP"));
        // Unity's overloaded == reports a destroyed object as null, so the coin is gone.
        Assert.True(coin == null);

        int from = Hero.CurrentTile;
        Game.ItemMgr.TouchItemProcess(teleport);
        Assert.Equal(1, main.DataMgr.PlayerAch(EAchievementKind.Ach_UseTeleport));
        Assert.NotEqual(from, Hero.CurrentTile);
        // The teleport sends the player to a tile that is neither the starting tile nor the
        // teleport's own tile.
        Assert.NotEqual(teleport.TileIndex, Hero.CurrentTile);
        // Unlike the coin, the teleport is not destroyed by use.
        Assert.True(teleport != null);

        Run("wait 10");
        // Chooses a free tile for a second time pickup.
        int free = Game.TileMgr.GetRandEmptyTileFormOri();
        Game.ItemMgr.AddItem(free, Game.TileMgr.GetOnePosition(free), EItemKind.IK_Time);
        Run("wait 0.5");
        Game.ItemMgr.TouchItemProcess(Items(EItemKind.IK_Time).Single());   // +5 s
        Assert.True(RunUntil(() => Game.GameOutcome == EGameOutcome.GOutcome_Lose, 70));
        // A loss between 74.9 and 75.2 s after GO counts this pickup's 5 s and nothing from the
        // capped one.
        Assert.InRange(Time.time - go, 74.9f, 75.2f);
    }

    [Fact]
    public void StraightPieceLetsThePlayerInOnlyThroughItsUpSide()
    {
        Enter(2);
        Tile six = Game.TileMgr.GetOne(6);
        Game.ItemMgr.AddItem(6, six.Position, EItemKind.IK_StraightUp);
        // Adding the item sets tile 6's one-way effect within 2 s.
        Assert.True(RunUntil(() => six.Effect == ETileEffect.TiEf_OnewayUp, 2));

        Run("tap Sence_GamePlay_Android/BTN_ROTATE", "tile 6", "wait 0.5");   // its Bottom side faces the player
        // Entry through the Bottom side is refused, so the player stays on tile 7.
        Assert.Equal(7, Hero.CurrentTile);
        Run("tile 6", "wait 0.2", "tile 6");                                  // and now its Up side
        Assert.True(RunUntil(() => Hero.CurrentTile == 6, 1));
    }

    [Fact]
    public void TileKindsMapEntriesToExits()
    {
        Enter(2);
        Tile curve = Game.TileMgr.GetOne(0), cross = Game.TileMgr.GetOne(4), straight = Game.TileMgr.GetOne(5);

        // A curve joins Bottom and Left in both directions.
        Assert.Equal(ETriggerDir.TD_Left, curve.GetExportTriggerDir(ETriggerDir.TD_Bottom));
        Assert.Equal(ETriggerDir.TD_Bottom, curve.GetExportTriggerDir(ETriggerDir.TD_Left));
        // Entering a curve from Up yields a value outside ETriggerDir, so there is no exit.
        Assert.False(System.Enum.IsDefined(typeof(ETriggerDir), curve.GetExportTriggerDir(ETriggerDir.TD_Up)));
        // A cross passes straight through.
        Assert.Equal(ETriggerDir.TD_Right, cross.GetExportTriggerDir(ETriggerDir.TD_Left));
        Assert.Equal(ETriggerDir.TD_Up, straight.GetExportTriggerDir(ETriggerDir.TD_Bottom));
    }

    [Fact]
    public void ScoreIsHundredPerKeyAndTenPerSecondAndTheBestRecordStays()
    {
        Main main = StartGame();
        int score;
        byte star;

        // One key and 18 s left give 100 + 10 × 18 = 280, which reaches the second star but not
        // the 400 of the third.
        main.DataMgr.CalculateStage(1, 1, 18, out score, out star);   // stars from 100, 280, 400
        Assert.Equal(280, score);
        Assert.Equal(2, star);
        main.DataMgr.SaveCurrentRecord(1, new PlayerStage(3, 670, true));
        // A worse later record must not replace the stored 3 stars and 670.
        main.DataMgr.SaveCurrentRecord(1, new PlayerStage(1, 100, true));
        Assert.Equal(3, main.DataMgr.GetPlayerStage(1).Star);
        Assert.Equal(670, main.DataMgr.GetPlayerStage(1).Score);
        main.DataMgr.SaveCurrentRecord(300, new PlayerStage(2, 300, true));   // the last of 300 slots
        Assert.Equal(300, main.DataMgr.GetPlayerStage(300).Score);
    }

    [Fact]
    public void StageUnlocksOnlyPastItsStarGate()
    {
        Main main = StartGame();

        Assert.False(main.DataMgr.UnlockPlayerStage(11));   // class 2 needs 15 stars
        // Three stars on each of stages 1 to 5 make the 15 stars required.
        for (int id = 1; id <= 5; id++) {
            main.DataMgr.SaveCurrentRecord(id, new PlayerStage(3, 700, true));
        }
        Assert.True(main.DataMgr.UnlockPlayerStage(11));
        Assert.True(main.DataMgr.CheckClassUnlock(2));
    }

    [Fact]
    public void MusicFollowsSceneAndClassAndSwitchedOffEverythingIsSilent()
    {
        Main main = StartGame();
        // Exactly one log line starts the menu music at full volume.
        Assert.Single(Log.ToString().Split('\n'), line => line.StartsWith("Audio: 6007 (loop) volume 1"));   // not restarted
        // The options toggle turns sound off in the player data.
        Run("tap LoginUI_Android/BTN_OPTION", "tap Options_Android/BTN_ON_A");
        Assert.False(main.DataMgr.PlayerUseSound);

        // Clears the log so that only the stage entry's audio is checked.
        Log.GetStringBuilder().Clear();
        main.DoSelectStageEnterGame(11);
        Assert.True(RunUntil(() => main.GameMgr != null && main.GameMgr.State == EGameState.GState_Start, 8));
        // With sound off, music is still logged, but at volume 0.
        Assert.Contains("Audio: 6058_1514_1 (loop) volume 0", Log.ToString());
        Assert.DoesNotContain("Audio: 0805", Log.ToString());
    }
}
