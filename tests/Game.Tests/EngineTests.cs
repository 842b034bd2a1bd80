using Com.CG.PirateQuest;
using UnityEngine;
using Xunit;

/// <summary>
/// The engine's jobs as the game's own classes use them: tile triggers, falling roles, clones,
/// coroutines and the order of a level load.
/// </summary>
public class EngineTests : World
{
    /// <summary>Whether a role crossing tile `from` (entering from some side) walks on to tile `to`.</summary>
    static bool Leads(TTileMgr tiles, int from, int to)
    {
        foreach (ETriggerDir enter in new[] { ETriggerDir.TD_Up, ETriggerDir.TD_Right, ETriggerDir.TD_Bottom, ETriggerDir.TD_Left }) {
            Tile goal;
            ETriggerDir goalEnter;
            tiles.GetGoalTile(from, enter, out goal, out goalEnter);
            if (goal && goal.Index == to) {
                return true;
            }
        }
        return false;
    }

    [Fact]
    public void BoardTilesLinkThroughTheirTriggersAndRelinkWhenTurnedOrReset()
    {
        // Stage 1's board has rows 0-3, 4-7 and 8-11; its tutorial turns the straight tile 5 to
        // lie along its row.
        Main main = EnterStage(1);
        RunUntil(() => main.GameMgr.State == EGameState.GState_Start, 3);
        TTileMgr tiles = main.GameMgr.TileMgr;
        Assert.True(Leads(tiles, 4, 5));
        Assert.False(Leads(tiles, 1, 5));

        Run("tile 5");
        Player.Run(1);
        Assert.False(Leads(tiles, 4, 5));
        Assert.True(Leads(tiles, 1, 5));

        // A restart clears every trigger's link and hides and shows the board within one frame:
        // contacts that outlive it (tiles 0 and 4) must report again.
        Run("tap Sence_GamePlay_Android/BTN_PAUSE", "tap Pause_Android/BTN_RESTART");
        Player.Frame();
        Assert.True(Leads(tiles, 0, 4));
    }

    [Fact]
    public void DroppedRolesLandOnTheirTilesAndRecordThem()
    {
        // Stage 3 drops the player on tile 4 and its zombie, a clone of OriginZombie, on tile 5;
        // look before play starts and the zombie walks off.
        Main main = StartGame();
        main.DoSelectStageEnterGame(3);
        Player.Run(1);
        TRoleMgr roles = main.GameMgr.RoleMgr;
        TZombie zombie = GameObject.Find("OriginZombie0").GetComponent<TZombie>();

        foreach (TBaseRole role in new TBaseRole[] { roles.Player, zombie }) {
            Assert.True(role.IsOnFloor);
            Assert.Equal(GConst.TileBaseHeight, role.Position.y, 3);
        }
        Assert.Equal(4, roles.Player.CurrentTile);
        Assert.Equal(5, zombie.CurrentTile);
        Assert.Same(zombie.gameObject, zombie.Self);
    }

    [Fact]
    public void ClonedItemsPointSelfAtTheClone()
    {
        // Stage 1 puts an iron block, cloned from ItemManager/OriItemIron, on tile 1.
        Tile tile = EnterStage(1).GameMgr.TileMgr.GetOne(1);
        GameObject iron = tile.AttachItem;

        Assert.Equal("IK_Iron", iron.name);
        Assert.True(iron.active);
        Assert.Same(iron, iron.GetComponent<TItem>().Self);
        Assert.Equal(ETileEffect.TiEf_NonPass, tile.Effect);
    }

    [Fact]
    public void LoadingScreenStaysUpForTheStageScreensTimedLoad()
    {
        Main main = StartGame();
        // LoadingUIMgr.Start parents the screen right after StartCoroutine, so the first segment ran.
        Assert.NotNull(main.transform.Find("Loading_Android"));

        // StageUIController.LoadUI waits 0.05 + 0.05 + 0.5 s of game time before hiding it.
        main.DoChangeToStageScnen();
        Player.Run(0.4f);
        Assert.True(main.IsLoading);
        Player.Run(0.4f);
        Assert.False(main.IsLoading);
    }

    /// <summary>Looks at the game scene when OnLevelWasLoaded reaches it.</summary>
    class LevelLoadProbe : MonoBehaviour
    {
        public string Seen;

        void OnLevelWasLoaded()
        {
            TGameMgr game = GameObject.FindGameObjectWithTag(GConst.Tag_GameMgr).GetComponent<TGameMgr>();
            Seen = "tiles " + game.TileMgr.TileCount + ", key " + (game.ItemMgr.GetNearestKey(Vector3.zero) != null);
        }
    }

    [Fact]
    public void GameSceneRunsAwakeThenOnLevelWasLoadedThenStart()
    {
        Main main = StartGame();
        GameObject kept = new GameObject("Probe");
        Object.DontDestroyOnLoad(kept);
        LevelLoadProbe probe = kept.AddComponent<LevelLoadProbe>();

        main.DoSelectStageEnterGame(1);
        Player.Run(0.1f);

        // TGameMgr.Awake built the board before OnLevelWasLoaded; its Start places the key after it,
        // through the TGameMgr that Main's OnLevelWasLoaded picked up.
        Assert.Equal("tiles 12, key False", probe.Seen);
        Assert.Same(GameObject.FindGameObjectWithTag(GConst.Tag_GameMgr).GetComponent<TGameMgr>(), main.GameMgr);
        Assert.NotNull(main.GameMgr.ItemMgr.GetNearestKey(Vector3.zero));
        Assert.Empty(Player.Exceptions);
    }
}
