/*
 * Drives the gameplay HUD, pause screen and stock room with scripted taps, touches, drags and
 * waits, then checks item effects and the bag, coin and save rules behind them. Equip goes from
 * play to the stock room, taps one item and returns to play. OwnAllItems first gives stock where a
 * test needs items the fresh save lacks. Clock, Frame and Text read the HUD's state from sprites
 * and text found by path.
 */
using System.IO;
using System.Linq;
using Com.CG.PirateQuest;
using UnityEngine;
using Xunit;

/// <summary>
/// Items from the bag, the pause screen and the stock room, and the bag
/// and bonus rules they rest on. A fresh save owns one bomb, one drag-camera and one key-tip, and
/// its bag is empty until the stock room equips them.
/// </summary>
public class ItemShopTests : World
{
    /// <summary>
    /// Command prefixes: Slot taps an in-game bag slot and Shop a stock-room item, with the button
    /// letter appended.
    /// </summary>
    const string Slot = "tap Sence_GamePlay_Android/BTN_ITEM_SELECT/BTN_Item_";
    const string Shop = "tap StockRoom_Android/BTN_ITEM_SELECT/BTN_Item_";

    /// <summary>Pauses, taps one stock-room item (A-F, of the second page when asked), returns and resumes.</summary>
    static void Equip(string button, bool secondPage = false)
    {
        Run("tap Sence_GamePlay_Android/BTN_PAUSE", "tap Pause_Android/BTN_STOCKROOM");
        // BTN_ToRight turns to the second page first, so the same letter then names another item.
        if (secondPage) {
            Run("tap StockRoom_Android/BTN_ToRight");
        }
        Run(Shop + button, "tap StockRoom_Android/BTN_RETURN", "tap Pause_Android/BTN_BACKtoGAME");
    }

    /// <summary>Unlocks every shop item with the game's debug-menu call and gives count of each.</summary>
    static void OwnAllItems(Main main, byte count)
    {
        // UnlockAllPlayerItem only unlocks; the loop then sets the count of every shop item ID
        // from 16 to 23 inclusive.
        main.DataMgr.UnlockAllPlayerItem();
        for (int id = 16; id <= 23; id++) {
            main.DataMgr.SetPlayerItem(id, count);
        }
    }

    static bool Started(Main main)
    {
        return main.GameMgr.State == EGameState.GState_Start;
    }

    static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<SpriteText>().Text;
    }

    /// <summary>A sprite's frame, "-" when hidden.</summary>
    static string Frame(string path)
    {
        PackedSprite s = GameObject.Find(path).GetComponent<PackedSprite>();
        // For digit sprites the frame index is the digit drawn, which Clock relies on.
        return s.IsHidden() ? "-" : s.CurAnimIndex.ToString();
    }

    /// <summary>The HUD clock as its four digits show it, "0100" for 01:00.</summary>
    static string Clock()
    {
        // Joins the frame indices of digits A, B, D and E in that order; frames 0, 1, 0 and 0 give
        // "0100".
        return string.Concat("ABDE".Select(c => GameObject.Find("TIME_GROUP/Numbers_Red_" + c).GetComponent<PackedSprite>().CurAnimIndex));
    }

    // Tapping a slot then a target uses the item.
    [Fact]
    public void BombFromTheBagBreaksTheRock()
    {
        Main main = EnterStage(4);
        // Shop item D equips the bomb, item 19, of which the fresh save owns one, into bag slot A.
        Equip("D");
        RunUntil(() => Started(main), 3);

        Run(Slot + "A", "tile 10");     // stage 4 puts its rock on tile 10

        Assert.DoesNotContain("IK_Rock", Player.Show("ItemManager"));
        // The only bomb is used up, so slot 0 counts none and aiming mode has ended.
        Assert.Equal(0, main.DataMgr.GetPlayerBagItemCount(0));
        Assert.Equal(1, main.DataMgr.PlayerAch(EAchievementKind.Ach_BurstRock));
        Assert.False(main.GameMgr.UseItemRaycast);
    }

    [Fact]
    public void BombOnIronIsNotUsedAndStaysAimed()
    {
        Main main = EnterStage(4);
        Equip("D");
        RunUntil(() => Started(main), 3);

        Run(Slot + "A", "tile 5");      // an iron block

        // Iron cannot be broken, so the bomb stays in the bag and aiming stays on for another
        // target.
        Assert.Equal(1, main.DataMgr.GetPlayerBagItemCount(0));
        Assert.True(main.GameMgr.UseItemRaycast);
        Assert.Equal(0, main.DataMgr.PlayerAch(EAchievementKind.Ach_BurstRock));
    }

    [Fact]
    public void GarlicRepelsTheGhost()
    {
        Main main = EnterStage(7);      // one ghost
        // Two of each item, so after one use the slot still counts 1.
        OwnAllItems(main, 2);
        Equip("A");
        TMonster ghost = null;
        // Waits up to 10 s for play to start and for the ghost to project inside the 800x480
        // screen, so the touch lands on a visible point.
        Assert.True(RunUntil(() => Started(main) && (ghost = (TMonster)Object.FindObjectOfType(typeof(TMonster))) != null
                                   && new Rect(0, 0, 800, 480).Contains(Camera.main.WorldToScreenPoint(ghost.transform.position)), 10));

        Run(Slot + "A");
        TouchAt(ghost.transform.position);

        Assert.Equal(1, main.DataMgr.PlayerAch(EAchievementKind.Ach_KillGhost));
        Assert.Equal(1, main.DataMgr.GetPlayerBagItemCount(0));
        // A destroyed Unity object compares as false, so this asserts the ghost was destroyed.
        Assert.False(ghost);
        Assert.NotNull(Object.FindObjectOfType(typeof(TMonster)));     // a new one takes its place
    }

    [Fact]
    public void AshKillsTheZombie()
    {
        Main main = EnterStage(3);      // one zombie
        OwnAllItems(main, 2);
        Equip("C");
        RunUntil(() => Started(main), 3);
        TZombie zombie = (TZombie)Object.FindObjectOfType(typeof(TZombie));

        Run(Slot + "A");
        TouchAt(zombie.transform.position);

        Assert.False(zombie);
        Assert.Equal(1, main.DataMgr.PlayerAch(EAchievementKind.Ach_KillZombie));
        Assert.Equal(1, main.DataMgr.GetPlayerBagItemCount(0));
    }

    [Fact]
    public void FreezeStopsTheFireOrgan()
    {
        Main main = EnterStage(9);      // one fire organ
        OwnAllItems(main, 2);
        Equip("E");
        RunUntil(() => Started(main), 3);
        TItemFireOrgan organ = (TItemFireOrgan)Object.FindObjectOfType(typeof(TItemFireOrgan));

        // The freeze is aimed at the organ's tile, not by touching the organ.
        Run(Slot + "A", "tile " + organ.TileIndex);

        Assert.False(organ.FireEffect.active);
        Assert.True(organ.IceAni.active);
        Assert.Equal(1, main.DataMgr.GetPlayerBagItemCount(0));
    }

    [Fact]
    public void AddTimeActsAtOnceUpToTheStageTime()
    {
        Main main = EnterStage(1);
        OwnAllItems(main, 2);
        Equip("F");
        RunUntil(() => Started(main), 3);
        Run("wait 2");
        // After 2 s of play the clock has moved off 01:00, so a later "0100" can only come from
        // the item.
        Assert.NotEqual("0100", Clock());

        Run(Slot + "A", "wait 0.5");

        Assert.Equal("0100", Clock());     // +10 s, but no more than the stage's 60 s
        Assert.Equal(1, main.DataMgr.GetPlayerBagItemCount(0));
        // Add-time needs no target, so no aiming mode is left on.
        Assert.False(main.GameMgr.UseItemRaycast);
    }

    [Fact]
    public void DragItemLetsTwoFingersMoveTheCameraWithinItsRangeForFifteenSeconds()
    {
        Main main = EnterStage(1);
        Equip("A", true);       // the drag-camera
        RunUntil(() => Started(main), 3);
        Run("wait 2");          // the camera has settled behind the player
        Transform cam = Camera.main.transform;
        // The camera position while it follows the player is the baseline for every later
        // comparison.
        Vector3 follow = cam.position;

        Run("drag 200 0");
        Assert.True(Vector3.Distance(follow, cam.position) < 0.05f);    // without the item it follows the player

        Run(Slot + "A", "drag 200 0");
        Vector3 right = cam.TransformDirection(Vector3.right);
        Vector3 moved = cam.position - follow;
        // The 200-pixel drag must move the camera more than 1 unit, within 1 degree of its own
        // left direction flattened onto the ground.
        Assert.True(moved.magnitude > 1f && Vector3.Angle(moved, new Vector3(-right.x, 0f, -right.z)) < 1f);

        Run("drag 4000 0");     // stops one step short of leaving the range
        Vector3 tile0 = main.GameMgr.TileMgr.GetOnePosition(0);
        float range = new Vector2(tile0.x, tile0.z).magnitude + 5f;
        // The range is tile 0's ground distance from the origin plus 5; the camera must end inside
        // it and at most 7.5 / 30 = 0.25 units short of it.
        Assert.InRange(new Vector2(cam.position.x, cam.position.z).magnitude, range - 7.5f / 30f, range);

        Run("wait 15");
        // Once the item's 15 seconds have passed, the camera is back close to its follow position.
        Assert.True(Vector3.Distance(follow, cam.position) < 0.1f);
    }

    [Fact]
    public void EmptySlotDoesNothing()
    {
        Main main = EnterStage(1);
        RunUntil(() => Started(main), 3);

        Run(Slot + "A");

        Assert.False(main.GameMgr.UseItemRaycast);
        // Frame gives "-" for a hidden sprite, so the slot's selection highlight never appeared.
        Assert.Equal("-", Frame("BTN_ITEM_SELECT/Item_Select_Small_A"));
    }

    // The pause screen stops the clock; back to game runs it again.
    [Fact]
    public void PauseStopsTheClock()
    {
        Main main = EnterStage(1);
        RunUntil(() => Started(main), 3);

        Run("wait 1", "tap Sence_GamePlay_Android/BTN_PAUSE", "wait 1");
        string paused = Clock();
        Run("wait 3");

        Assert.Equal(EGameState.GState_Pause, main.GameMgr.State);
        // The clock is read one second after pausing and again three seconds later; equal readings
        // show it stopped.
        Assert.Equal(paused, Clock());

        Run("tap Pause_Android/BTN_BACKtoGAME", "wait 2");
        Assert.Equal(EGameState.GState_Start, main.GameMgr.State);
        Assert.NotEqual(paused, Clock());
        Assert.Null(GameObject.Find("Pause_Android"));
    }

    [Fact]
    public void OptionSwitchesFromPauseAreSaved()
    {
        Main main = EnterStage(1);
        RunUntil(() => Started(main), 3);

        Run("tap Sence_GamePlay_Android/BTN_PAUSE", "tap Pause_Android/BTN_OPTION",
            "tap Options_Android/BTN_ON_A", "tap Options_Android/BTN_ON_B", "tap Options_Android/BTN_RETURN",
            "tap Pause_Android/BTN_MENU");

        string save = File.ReadAllText(Path.Combine(DataDir, "PS.xml"));
        // The two BTN_ON taps leave sound and effects switched off, and the save written by then
        // must record both.
        Assert.Contains("<UseSound>false</UseSound>", save);
        Assert.Contains("<UseEffect>false</UseEffect>", save);
    }

    [Fact]
    public void RestartFromPauseStartsTheStageOver()
    {
        Main main = EnterStage(1);
        RunUntil(() => Started(main), 3);
        Run("wait 3", "tap Sence_GamePlay_Android/BTN_PAUSE");

        Run("tap Pause_Android/BTN_RESTART");

        Assert.Equal(EGameState.GState_Pause, main.GameMgr.State);     // the player drops in again
        Assert.True(RunUntil(() => Started(main), 4));
        Run("wait 0.5");
        // Half a second into the restarted play, the clock shows the full 01:00 again.
        Assert.Equal("0100", Clock());
    }

    [Fact]
    public void StageSelectFromPauseShowsTheClassStages()
    {
        Main main = EnterStage(1);
        RunUntil(() => Started(main), 3);

        Run("tap Sence_GamePlay_Android/BTN_PAUSE", "tap Pause_Android/BTN_MENU", "wait 3");

        // The 3-second wait lets the level load finish before the loaded level name is read.
        Assert.Equal("Stage", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("Stage_Android/Stage_1/BTN_Stage"));
    }

    // Names from the string table, equipping from both pages, the HUD shows the new bag.
    [Fact]
    public void StockRoomEquipsFromBothPagesAndTheHudShowsTheBag()
    {
        Main main = EnterStage(1);

        Run("tap Sence_GamePlay_Android/BTN_PAUSE", "tap Pause_Android/BTN_STOCKROOM", Shop + "D");
        // Tapping item D shows its name, which must equal string-table entry 1004.
        Assert.Equal(main.GetStrFormTable(1004), Text("UIObject/Font_en_tw(Clone)"));
        Run("tap StockRoom_Android/BTN_ToRight", Shop + "B", "tap StockRoom_Android/BTN_RETURN", "tap Pause_Android/BTN_BACKtoGAME");

        // Bag slots 0 to 2 hold IDs 19 and 23, and 0 marks the empty third slot.
        Assert.Equal(new[] { 19, 23, 0 }, new[] { 0, 1, 2 }.Select(main.DataMgr.GetPlayerBagItemIDFormIndex));
        Assert.Equal("1 8 -", string.Join(" ", "ABC".Select(c => Frame("Sence_GamePlay_Android/Items_" + c))));     // bomb, key-tip, empty
    }

    [Fact]
    public void BagHoldsEachItemOnceAndThreeAtMostAndABagTapRemoves()
    {
        Main main = EnterStage(1);
        OwnAllItems(main, 1);

        Run("tap Sence_GamePlay_Android/BTN_PAUSE", "tap Pause_Android/BTN_STOCKROOM",
            Shop + "A", Shop + "A", Shop + "B", Shop + "C", Shop + "D");
        Assert.Equal(new[] { 16, 17, 18 }, new[] { 0, 1, 2 }.Select(main.DataMgr.GetPlayerBagItemIDFormIndex));

        Run(Shop + "H");        // the second bag slot
        Assert.Equal(new[] { 16, 0, 18 }, new[] { 0, 1, 2 }.Select(main.DataMgr.GetPlayerBagItemIDFormIndex));
    }

    [Fact]
    public void BuyingTakesCoinsAndStopsAtTheStackLimit()
    {
        Main main = EnterStage(1);
        main.DataMgr.AddPlayerBonus(500);

        Run("tap Sence_GamePlay_Android/BTN_PAUSE", "tap Pause_Android/BTN_STOCKROOM", Shop + "D");
        // With 500 coins the stack rises from 1 to 9 through eight buys at 30 coins each, leaving
        // 260; the last two taps are refused at the limit.
        for (int i = 0; i < 10; i++) {
            Run("tap StockRoom_Android/BTN_Buy");
        }

        Assert.Equal(9, main.DataMgr.FindPlayerItemInfo(19).Count);
        Assert.Equal(500 - 8 * 30, main.DataMgr.PlayerBonus);
        Assert.Equal("9", Frame("StockRoom_Android/Numbers_A4/Numbers_Red"));     // a full stack shows in red
    }

    [Fact]
    public void NotEnoughCoinsBuysNothing()
    {
        Main main = EnterStage(1);

        // A fresh save has 0 coins, so the buy is refused with a dialog and the count stays at the
        // save's 1.
        Run("tap Sence_GamePlay_Android/BTN_PAUSE", "tap Pause_Android/BTN_STOCKROOM", Shop + "D", "tap StockRoom_Android/BTN_Buy");

        Assert.Contains(" - Not Enough Coins. [OK]", Log.ToString());
        Assert.Equal(1, main.DataMgr.FindPlayerItemInfo(19).Count);
    }

    [Fact]
    public void CoinPurchaseOverTheBonusLimitIsRefused()
    {
        Main main = EnterStage(1);
        // 9000 plus a pack's 1000 would pass 9999, so the store is never asked and the bonus stays
        // at 9000.
        main.DataMgr.AddPlayerBonus(9000);

        Run("tap Sence_GamePlay_Android/BTN_PAUSE", "tap Pause_Android/BTN_STOCKROOM", "tap StockRoom_Android/BTN_Plus",
            "tap BuyCoins_Android/BTN_Blue_A");

        Assert.Contains("The maximum bonus limit is 9999", Log.ToString());
        Assert.DoesNotContain("Store: purchase", Log.ToString());
        Assert.Equal(9000, main.DataMgr.PlayerBonus);
    }
}
