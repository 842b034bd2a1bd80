using System.IO;
using Com.CG.PirateQuest;
using UnityEngine;
using Xunit;

/// <summary>
/// The platform facades on Android reaching their stand-ins and coming back through their events:
/// store, native dialogs and social.
/// </summary>
public class FacadeTests : World
{
    /// <summary>From a running stage: pause, stock room, coin store, first coin pack.</summary>
    static void BuyFirstCoinPack()
    {
        Run("tap Sence_GamePlay_Android/BTN_PAUSE", "tap Pause_Android/BTN_STOCKROOM", "tap StockRoom_Android/BTN_Plus",
            "tap BuyCoins_Android/BTN_Blue_A");
    }

    [Fact]
    public void UnpaidPurchaseAddsNoCoins()
    {
        Main main = EnterStage(1);

        BuyFirstCoinPack();

        Assert.Contains("Store: purchase " + GConst.StoreProductID[0] + " x1 -> Failed", Log.ToString());
        Assert.Equal(0, main.DataMgr.PlayerBonus);
        Assert.False(File.Exists(Path.Combine(DataDir, "PS.xml")));
    }

    [Fact]
    public void PaidPurchaseAddsTheBonusAndSaves()
    {
        Main main = EnterStage(1);
        StoreService.PayNextPurchase = true;

        BuyFirstCoinPack();

        Assert.Equal(1000, main.DataMgr.PlayerBonus);
        Assert.Contains("<Bonus>" + (1000 ^ GConst.SaveBounsCode) + "</Bonus>", File.ReadAllText(Path.Combine(DataDir, "PS.xml")));
        Assert.Contains("Numbers_A (0, 100, -10)  PackedSprite(frame 1)", Player.Show("StockRoom_Android/Numbers_Bouns"));
        Assert.Contains(" - Buy bonus successsed.1000 [OK]", Log.ToString());
    }

    [Fact]
    public void EscapeThenOkQuits()
    {
        StartGame();

        Run("key escape");

        Assert.Contains(" - Exit Game? [OK] [Cancel]", Log.ToString());
        Assert.False(HostShell.Execute("answer OK"));
        Assert.True(Player.QuitRequested);
    }

    [Fact]
    public void AlertButtonRunsItsCallbackOnce()
    {
        StartGame();
        Run("key escape", "answer Cancel");

        // The cancelled exit left no callback behind: the OK of a later one-button alert does not quit.
        Run("tap LoginUI_Android/BTN_PLAY", "wait 4", "tap Class_Android/BTN_Class_1", "tap Stage_Android/Stage_1/BTN_Stage", "wait 2",
            "tap Sence_GamePlay_Android/BTN_PAUSE", "tap Pause_Android/BTN_STOCKROOM",
            "tap StockRoom_Android/BTN_ITEM_SELECT/BTN_Item_D", "tap StockRoom_Android/BTN_Buy");
        Assert.Contains("Not Enough Coins.", Log.ToString());
        Assert.True(HostShell.Execute("answer OK"));
        Assert.False(Player.QuitRequested);
    }

    [Fact]
    public void StageWinSubmitsTheTotalScoreOnceItBeatsTheBest()
    {
        Main main = EnterStage(1);

        for (int round = 0; round < 2; round++) {
            Assert.True(RunUntil(() => main.GameMgr.State == EGameState.GState_Start, 4));
            Run("tile 7");      // links stage 1's road to its key
            Assert.True(RunUntil(() => GameObject.Find("Success_Android/BTN_AGAIN") != null, 12));
            Run("tap Success_Android/BTN_AGAIN");
        }

        Assert.Equal(2, Log.ToString().Split("curScore: ").Length - 1);     // both wins uploaded
        Assert.Single(SocialService.Scores);
        Assert.Equal(main.DataMgr.GetAllStageScore(), SocialService.Scores[0].Value);
        Assert.Contains("ach_items_3", SocialService.Achievements);
    }
}
