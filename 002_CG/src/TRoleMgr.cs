/*
 * Keeps the player, flying monsters (ghosts and pterodactyls) and zombies of a tile-based stage,
 * and drives their movement, sounds and selection tips. Init must run first: it finds the NPC
 * parent object, the tagged player and the hidden prototype objects that every monster is cloned
 * from. Monsters live in fixed-size slot arrays, where a null slot is free and each monster's
 * Index equals its slot. The player and zombies advance one tile at a time: when a move reaches
 * its goal, the OnGetGoal callback asks the tile manager for the next tile and starts another
 * MoveTo. A flying monster reaching the player calls PlayerDead, and a zombie touching the player
 * calls GameLose.
 */
using UnityEngine;

using Com.CG.PirateQuest;

public class TRoleMgr : MonoBehaviour
{
// Member:
    private GameObject FNPCMgrObj;

    /// <summary>
    /// Hidden prototypes found by name in InitMonster; AddFlyMonster and AddZombie Instantiate a
    /// clone of one of these.
    /// </summary>
    private GameObject FOriGhost;
    private GameObject FOriPte;
    private GameObject FOriZombie;

    /// <summary>
    /// Slot arrays: a null entry is free, and the slot number is handed to callers as the monster's
    /// index for DelFlyMonster, ActiveZombie and similar calls.
    /// </summary>
    private TMonster[] FFlyMonster = new TMonster[GConst.MaxFlyMonster];
    private TZombie[] FZombie = new TZombie[GConst.MaxZombie];
    private TPlayer FPlayer;
// Propetry:
    public TPlayer Player
    {
        get { return FPlayer; }
    }
// Member:
    private ERoleAni FPerPlayerAni;

    private int FFlyMonsterCount;
    
    /// <summary>
    /// Recomputed on every UpdateDistance; true while at least one flying monster is within
    /// FlyMonsterSoundDis of the player on the XZ plane.
    /// </summary>
    private bool IsNearestSound;
    /// <summary>
    /// Handle returned by PlaySound for the looping proximity sound, or -1 while that sound is not
    /// playing; StopSound needs it.
    /// </summary>
    private int FNearestSoundIndex;

    private int FZombieCount;
    /// <summary>
    /// Seconds gathered since the last zombie sound; UpdateZombieSound compares it with
    /// FZombieSoundWaitTime, which is re-rolled between MinSecZombieSound and MaxSecZombieSound
    /// after each play.
    /// </summary>
    private float FZombieSoundTime;
    private float FZombieSoundWaitTime;
// Method:
    void Awake()
    {
        IsNearestSound = false;
        // -1 marks that no proximity loop is playing yet, so the first UpdateDistance with a
        // monster nearby starts one.
        FNearestSoundIndex = -1;

        FZombieSoundTime = 0f;
        FZombieSoundWaitTime = UnityEngine.Random.Range(GConst.MinSecZombieSound, GConst.MaxSecZombieSound);
    }

    /// <summary>
    /// Must run before any monster is added, because AddFlyMonster and AddZombie clone the
    /// prototypes and parent the clones under the NPC object resolved here.
    /// </summary>
    public void Init()
    {
        FNPCMgrObj = GameObject.FindGameObjectWithTag("Tag_NpcMgr");
        InitPlayer();
        InitMonster();
    }
// Update:
    public void UpdateAll()
    {
        // The distance check ignores height: both positions are projected onto XZ. For example, a
        // monster at (3,10,4) and the player at (0,0,0) are 5 apart, whatever the height
        // difference.
        UpdateDistance();
        UpdateZombieSound();
    }

    private void UpdateDistance()
    {
        IsNearestSound = false;
        for (int i = 0; i < GConst.MaxFlyMonster; i++)
        {
            // Unity's bool conversion is false for a null slot and also for a destroyed object.
            if (!FFlyMonster[i]) continue;

            Vector2 target = new Vector2(FFlyMonster[i].Position.x, FFlyMonster[i].Position.z);
            Vector2 player = new Vector2(FPlayer.Position.x, FPlayer.Position.z);
            Vector2 dis = player - target;
            if (dis.magnitude <= GConst.FlyMonsterSoundDis)
            {
                IsNearestSound = true;
                // PlayedSound makes each monster's own one-shot play only once, while the shared
                // loop below covers the whole time that any monster is near.
                if (!FFlyMonster[i].PlayedSound)
                {
                    FFlyMonster[i].PlayedSound = true;
                    switch (FFlyMonster[i].Kind)
                    {
                        case EMonsterKind.MK_Ghost:
                            Main.MainMgr.PlaySoundOneShot("1394_1");
                            break;
                        case EMonsterKind.MK_Ptr:
                            Main.MainMgr.PlaySoundOneShot("6015");
                            break;
                    }
                }
            }
        }

        // The loop starts only on the change from far to near and stops only on the change from
        // near to far, so it is never started twice and its handle is never lost.
        if (IsNearestSound && FNearestSoundIndex == -1)
            FNearestSoundIndex = Main.MainMgr.PlaySound("6014");
        else if(!IsNearestSound && FNearestSoundIndex != -1)
        {
            Main.MainMgr.StopSound(FNearestSoundIndex);
            FNearestSoundIndex = -1;
        }
    }

    private void UpdateZombieSound()
    {
        // With no zombies the timer pauses instead of advancing.
        if (FZombieCount == 0) return;

        // Accumulating Time.deltaTime assumes UpdateAll is called once per frame.
        FZombieSoundTime += Time.deltaTime;
        if (FZombieSoundTime >= FZombieSoundWaitTime)
        {
            FZombieSoundTime = 0f;
            FZombieSoundWaitTime = UnityEngine.Random.Range(GConst.MinSecZombieSound, GConst.MaxSecZombieSound);
            Main.MainMgr.PlaySoundOneShot("6024");
        }   
    }
// Action:
    // 显示可选择
    public void ShowSelectTipForMonsterAndZombie(ItemInfo useItem)
    {
        // Maps the item's Enemy value to a group: for flyers, only the matching kind shows a tip
        // and the other kind's tips are hidden.
        switch (useItem.Enemy)
        {
            case GConst.MonsterKindGhost:
                ApperAllMonsterSelectTip(EMonsterKind.MK_Ghost);
                break;
            case GConst.MonsterKindPtr:
                ApperAllMonsterSelectTip(EMonsterKind.MK_Ptr);
                break;
            case GConst.MonsterKindZombie:
                AppearAllZombieSelectTip();
                break;
        }
    }

    public void DisappearAllSelectTipForRole()
    {
        DisapperAllMonsterSelectTip();
        DisappearAllZombieSelectTip();
    }

//------------------------------->Monster
    private void InitMonster()
    {
        // 数量
        FFlyMonsterCount = 0;
        FZombieCount = 0;

        // 本体
        FOriGhost = GameObject.Find("OriginGost");
        // Prototypes are deactivated so the scene originals stay hidden; only their clones are
        // used in play.
        FOriGhost.SetActiveRecursively(false);
        FOriPte = GameObject.Find("OriginPterodactyl");
        FOriPte.SetActiveRecursively(false);
        FOriZombie = GameObject.Find("OriginZombie");
        FOriZombie.SetActiveRecursively(false);

        FFlyMonster.Initialize();
        FZombie.Initialize();
    }

    public void ActiveMonster()
    {
        ActiveFlyMonster();
        ActiveAllZombie();
    }

    public void StopMonster()
    {
        StopFlyMonster();
    }

    public void PlayMonsterAni(ERoleAni aAni)
    {
        PlayFlyMonsterAni(aAni);
        PlayZombieAni(aAni);
    }

    // 创建一个飞行怪物的随机位置
    private Vector3 GetRandomFlyMonsterPosition()
    {
        // Returns an offset around the origin; AddFlyMonster adds the player's XZ afterwards. A
        // board whose (columns, rows) vector is longer than 9, for example 8x5 at about 9.43, uses
        // radius 9; smaller boards use radius 6.
        Vector2 vTileRange = new Vector2(
                    Main.MainMgr.GameMgr.TileMgr.CurrentCol,
                    Main.MainMgr.GameMgr.TileMgr.CurrentRow
                );

        //根据大地图的伸缩，怪物的出现范围伸缩
        Vector2 vConfigRange;
        if (vTileRange.magnitude > 9f)
            vConfigRange = UnityEngine.Random.insideUnitCircle * 9f;
        else
            vConfigRange = UnityEngine.Random.insideUnitCircle * 6f;

        float fDistance = vConfigRange.magnitude;

        // Points closer than 5 are pushed out to radius 5, so spawns fall in a ring from 5 to 9 or
        // from 5 to 6. For example, (1.5, 2) has length 2.5, normalizes to (0.6, 0.8) and becomes
        // (3, 4).
        if(fDistance < 5f)
        {
            vConfigRange.Normalize();
            vConfigRange = vConfigRange * 5f;
        }

        // 先随机一个地点
        return(new Vector3(vConfigRange.x, GConst.FlyMonsterHeight, vConfigRange.y));
    }


    public int AddFlyMonster(EMonsterKind aKind)
    {
        // Returns the new slot index, or -1 when every slot is taken, the kind is not a flyer or
        // cloning failed.
        if (FFlyMonsterCount >= GConst.MaxFlyMonster) return -1;

        int idx = FindEmptyFlyMonster();
        if (idx == -1) return -1;

        GameObject go;
        string nameStr = string.Empty;

        switch(aKind)
        {
            case EMonsterKind.MK_Ghost:
                go = Instantiate(FOriGhost) as GameObject;
                nameStr = FOriGhost.name;
                break;
            case EMonsterKind.MK_Ptr:
                go = Instantiate(FOriPte) as GameObject;
                nameStr = FOriPte.name;
                break;
            default:
                return -1;
        }
        if (go == null) return -1;

        FFlyMonster[idx] = go.GetComponent<TMonster>();
        FFlyMonster[idx].Index = idx;
        FFlyMonster[idx].Kind = aKind;
        // Reaching the player ends the game through PlayerDead; tracking stays off until
        // ActiveFlyMonster calls StartTracking.
        FFlyMonster[idx].OnPlayerTracked = PlayerDead;
        FFlyMonster[idx].StopTracking();
        FFlyMonster[idx].Target = Main.MainMgr.GameMgr.RoleMgr.Player.Self;

        FFlyMonster[idx].name = nameStr + idx.ToString();

        Vector3 pos = GetRandomFlyMonsterPosition();
        FFlyMonster[idx].Position = pos;
        // Height stays at FlyMonsterHeight; only the player's X and Z are added to the random
        // offset.
        FFlyMonster[idx].Position += new Vector3(FPlayer.Position.x, 0f, FPlayer.Position.z);

        FFlyMonsterCount++;

        if (FNPCMgrObj == null)
        {
            Debug.LogError("Can't find NPCMgrObj.");
            return -1;
        }
        go.transform.parent = FNPCMgrObj.transform;
        return FFlyMonster[idx].Index;
    }

    /// <summary>
    /// Destroys the monster's Self object and frees the slot; returns false for an index out of
    /// range or an empty slot.
    /// </summary>
    public bool DelFlyMonster(int aIdx)
    {
        if (FFlyMonsterCount < 0) return(false);
        if (aIdx < 0) return(false);
        if (aIdx >= GConst.MaxFlyMonster) return(false);
        if (FFlyMonster[aIdx] == null) return(false);

        Destroy(FFlyMonster[aIdx].Self);
        FFlyMonster[aIdx] = null;
        FFlyMonsterCount--;
        return (true);
    }

    public void ClearFlyMonster()
    {
        if (FFlyMonsterCount < 0) return;

        for(int i = 0; i < GConst.MaxFlyMonster; i++)
        {
            if(FFlyMonster[i] != null)
            {
                Destroy(FFlyMonster[i].Self);
                FFlyMonster[i] = null;
            }           
        }
        FFlyMonsterCount = 0;
    }

    /// <summary>
    /// Returns the lowest free slot, so freed slots are reused from the bottom up.
    /// </summary>
    private int FindEmptyFlyMonster()
    {
        for (int i = 0; i < GConst.MaxFlyMonster; i++)
        {
            if (FFlyMonster[i]) continue;

            return(i);
        }
        return(-1);
    }

    public void ActiveFlyMonster()
    {
        for (int i = 0; i < GConst.MaxFlyMonster; i++)
        {
            if(FFlyMonster[i])
            {
                FFlyMonster[i].StartTracking();
            }
        }
    }

    public void StopFlyMonster()
    {
        for (int i = 0; i < GConst.MaxFlyMonster; i++)
        {
            if (FFlyMonster[i])
            {
                FFlyMonster[i].StopTracking();
            }
        }
    }

    public void PlayFlyMonsterAni(ERoleAni aAni)
    {
        for (int i = 0; i < GConst.MaxFlyMonster; i++)
        {
            if (FFlyMonster[i])
            {
                FFlyMonster[i].PlayAni(aAni);
            }
        }
    }

    /// <summary>
    /// Removing a flyer with an item plays a kind-specific sound, records the matching achievement
    /// and spawns a new flyer of the same kind, so the number of flyers stays the same.
    /// </summary>
    public void UseItemRepelFlyMonster(int aIdx)
    {
        if (FFlyMonsterCount < 0) return;
        if (aIdx < 0) return;
        if (aIdx >= GConst.MaxFlyMonster) return;
        if (FFlyMonster[aIdx] == null) return;

        // The kind has to be read before DelFlyMonster clears the slot.
        EMonsterKind kind = FFlyMonster[aIdx].Kind;
        if (!DelFlyMonster(aIdx)) return;

        switch (kind)
        {
            case EMonsterKind.MK_Ghost:
                Main.MainMgr.PlaySoundOneShot("6063");
                Main.MainMgr.DataMgr.AddPlayerAch(EAchievementKind.Ach_KillGhost);
                break;
            case EMonsterKind.MK_Ptr:
                Main.MainMgr.PlaySoundOneShot("6061");
                Main.MainMgr.DataMgr.AddPlayerAch(EAchievementKind.Ach_KillPterodactyl);
                break;
            default:
                break;
        }
        // The replacement lands in the lowest free slot, which is the slot just freed unless a
        // lower one was already empty, and it appears at a new random position around the player.
        int newIdx = AddFlyMonster(kind);
        if (newIdx == -1) return;

        // Tips are hidden only when the replacement spawn succeeds.
        DisapperAllMonsterSelectTip();

        if (FFlyMonster[newIdx] == null) return;
        FFlyMonster[newIdx].DoWaiting();
    }

    public void DropFlyMonsterToScene(int aGhostNum, int aDragonNum)
    {
        // Ghosts are spawned first and pterodactyls after them, and the cap cuts from the end. For
        // example, 2 ghosts and 3 pterodactyls with MaxFlyMonster 4 give ghost, ghost,
        // pterodactyl, pterodactyl.
        int totalNum = aGhostNum + aDragonNum;
        if (totalNum > GConst.MaxFlyMonster) totalNum = GConst.MaxFlyMonster;

        int curGhostNum = 0;
        for (int i = 0; i < totalNum; i++)
        {
            if (curGhostNum >= aGhostNum)
            {
                AddFlyMonster(EMonsterKind.MK_Ptr);
            }
            else
            {
                AddFlyMonster(EMonsterKind.MK_Ghost);
            }

            // curGhostNum counts every spawn, not only ghosts; once it reaches aGhostNum, all
            // remaining spawns are pterodactyls.
            curGhostNum++;
        }  
    }

    // 显示当前所有活动的怪物 可杀死Tip
    private void ApperAllMonsterSelectTip(EMonsterKind aKind)
    {
        for (int i = 0; i < GConst.MaxFlyMonster; i++)
        {
            if (!FFlyMonster[i]) continue;

            if (FFlyMonster[i].Kind == aKind)
                FFlyMonster[i].AppearSelect();
            else
                FFlyMonster[i].DisappearSelect();
        }
    }
    // 让所有活动的怪物 消失Tip
    private void DisapperAllMonsterSelectTip()
    {
        for (int i = 0; i < GConst.MaxFlyMonster; i++)
        {
            if (!FFlyMonster[i]) continue;

            FFlyMonster[i].DisappearSelect();
        }
    }
//------------------------------- >Zombie
    public int AddZombie()
    {
        // Zombies start on a random empty tile from the tile manager, and that tile is registered
        // as used before the zombie is placed on it.
        if (FZombieCount >= GConst.MaxZombie) return -1;

        int idx = FindEmptyZombie();
        if (idx == -1) return -1;

        GameObject go = Instantiate(FOriZombie) as GameObject;
        if (go == null) return -1;

        int tIdx = Main.MainMgr.GameMgr.TileMgr.GetRandEmptyTileFormOri();
        // The random tile is requested even on stage 3, so a -1 from the tile manager cancels the
        // spawn there too; the clone is destroyed so nothing is left behind.
        if (tIdx == -1) { Destroy(go); return -1; }
        Vector3 dropPos;
        int curStage = Main.MainMgr.CurrentStageID;
        if (curStage == 3)
            tIdx = 5;

        Main.MainMgr.GameMgr.TileMgr.AddUseTileBoth(tIdx);
        FZombie[idx] = go.GetComponent<TZombie>();
        FZombie[idx].Index = idx;
        FZombie[idx].OnPlayerTracked = PlayerDead;
        // When any zombie reaches its goal, every zombie re-plans its next tile.
        FZombie[idx].OnGetGoal = ReflashAllZombieMovePosition;
        FZombie[idx].name = FOriZombie.name + idx.ToString();
        dropPos = Main.MainMgr.GameMgr.TileMgr.GetOnePosition(tIdx);
        dropPos = GConst.GetDropPosition(dropPos);
        FZombie[idx].TeleportToScene(dropPos);
        if (FNPCMgrObj == null)
        {
            Debug.LogError("Can't find NPCMgrObj.");
            return -1;
        }
        go.transform.parent = FNPCMgrObj.transform;
        // The count rises only after the parent check passes.
        FZombieCount++;
        return FZombie[idx].Index;
    }

    /// <summary>
    /// Frees the slot and destroys the zombie's Self object; returns false for an invalid index or
    /// an empty slot.
    /// </summary>
    public bool DelZombie(int aIdx)
    {
        if (FZombieCount < 0) return (false);
        if (aIdx < 0) return (false);
        if (aIdx >= GConst.MaxZombie) return (false);
        if (FZombie[aIdx] == null) return (false);

        Destroy(FZombie[aIdx].Self);
        FZombie[aIdx] = null;
        FZombieCount--;
        return (true);
    }

    public void ClearZombie()
    {
        if (FZombieCount < 0) return;

        for (int i = 0; i < GConst.MaxZombie; i++)
        {
            if (FZombie[i] != null)
            {
                // Each zombie gets PreDestory before its object is destroyed.
                FZombie[i].PreDestory();
                Destroy(FZombie[i].Self);
                FZombie[i] = null;
            }
        }
        FZombieCount = 0;
    }

    private int FindEmptyZombie()
    {
        for (int i = 0; i < GConst.MaxZombie; i++)
        {
            if (FZombie[i]) continue;

            return (i);
        }
        return (-1);
    }

    public void DropZombieToScene(int aNum)
    {
        // AddZombie can fail quietly when there are no free tiles or slots, so fewer zombies than
        // asked for may appear.
        if(aNum > GConst.MaxZombie) aNum = GConst.MaxZombie;
        for(int i = 0; i < aNum; i++)
        {
            AddZombie();
        }
    }

    /// <summary>
    /// Starts a zombie on its current tile with a random entry direction. When the tile has no exit
    /// for that entry, the entry direction is used as the exit.
    /// </summary>
    public void ActiveZombie(int aIdx)
    {
        if (FZombieCount < 0) return;
        if (aIdx < 0) return;
        if (aIdx >= GConst.MaxZombie) return;
        if (FZombie[aIdx] == null) return;

        FZombie[aIdx].PlayAni(ERoleAni.RS_Walk);
        Tile destTile = Main.MainMgr.GameMgr.TileMgr.GetOne(FZombie[aIdx].CurrentTile);
        if (destTile == null) return;

        FZombie[aIdx].CurEnterDir = destTile.GetRandTileTriggerDir();
        FZombie[aIdx].CurExpDir = destTile.GetExportTriggerDir(FZombie[aIdx].CurEnterDir);
        if (FZombie[aIdx].CurExpDir == ETriggerDir.TD_None) FZombie[aIdx].CurExpDir = FZombie[aIdx].CurEnterDir;

        Vector3 pos = FZombie[aIdx].Position;
        destTile.GetDirPosition(FZombie[aIdx].CurExpDir, pos, out pos);
        // Keeps the zombie's own height, so only X and Z come from the tile's exit point; the
        // zombie faces that point and is snapped to it before planning its next tile.
        pos = new Vector3(pos.x, FZombie[aIdx].Position.y, pos.z);
        FZombie[aIdx].gameObject.transform.LookAt(pos);
        FZombie[aIdx].Position = pos;

        ReflashZombieMovePosition(aIdx);
    }

    public void UseItemKillZombie(int aIdx)
    {
        if (FZombieCount < 0) return;
        if (aIdx < 0) return;
        if (aIdx >= GConst.MaxZombie) return;
        if (FZombie[aIdx] == null) return;

        // The achievement is recorded before the zombie is deleted, and unlike flyers, no
        // replacement is spawned.
        Main.MainMgr.DataMgr.AddPlayerAch(EAchievementKind.Ach_KillZombie);
        DelZombie(aIdx);

        DisappearAllZombieSelectTip();
    }

    public void ActiveAllZombie()
    {
        for (int i = 0; i < GConst.MaxZombie; i++)
        {
            if (FZombie[i])
            {
                ActiveZombie(i);
            }
        }
    }

    public void PlayZombieAni(ERoleAni aAni)
    {
        for (int i = 0; i < GConst.MaxZombie; i++)
        {
            if (FZombie[i])
            {
                FZombie[i].PlayZombieAni(aAni);
            }
        }
    }

    /// <summary>
    /// 检查此格子上是否有僵尸，有则旋转
    /// </summary>
    public void CheckRotateZombie(int tileIdx, bool aClockwise)
    {
        // Only zombies standing on the given tile are considered, and RotateZombieWithTile skips
        // those that are moving.
        for (int i = 0; i < GConst.MaxZombie; i++)
        {
            if (FZombie[i] && FZombie[i].CurrentTile == tileIdx)
            {
                RotateZombieWithTile(i, aClockwise);
            }
        }
    }
    /// <summary>
    /// 此格子是否有僵尸停止移动
    /// </summary>
    /// <returns>Bool</returns>
    public bool CheckZombieOnTile(int tileIdx)
    {
        // Returns false as soon as any zombie on the tile is moving; an empty tile, or one with
        // only idle zombies, gives true.
        for (int i = 0; i < GConst.MaxZombie; i++)
        {
            if (FZombie[i] && FZombie[i].CurrentTile == tileIdx && FZombie[i].Moving)
                return false;
        }
        return true;
    }
    private void RotateZombieWithTile(int aIdx, bool aClockWise)
    {
        if (FZombieCount < 0) return;
        if (aIdx < 0) return;
        if (aIdx >= GConst.MaxZombie) return;
        if (FZombie[aIdx] == null) return;

        if (FZombie[aIdx].Moving) return;

        // FollowTile lets the zombie turn with the tile by one step of RotateAngle;
        // ReflashZombieMovePosition clears it again.
        FZombie[aIdx].FollowTile = true;
        FZombie[aIdx].RotateTo(GConst.GetRotation(aClockWise, 1, GConst.RotateAngle), GConst.RotateSpeed);
    }

    /// <summary>
    /// Re-plans every zombie; each call does nothing for a zombie that is still moving.
    /// </summary>
    public void ReflashAllZombieMovePosition()
    {
        if (FZombieCount < 0) return;

        for (int i = 0; i < GConst.MaxZombie; i++)
        {
            if (FZombie[i])
            {
                ReflashZombieMovePosition(i);
            }
        }
    }

    public void ReflashZombieMovePosition(int aIdx)
    {
        if (FZombieCount < 0) return;
        if (aIdx < 0) return;
        if (aIdx >= GConst.MaxZombie) return;
        if (FZombie[aIdx] == null) return;

        // FollowTile is cleared even when the zombie is still moving and no new move is planned.
        FZombie[aIdx].FollowTile = false;

        if (FZombie[aIdx].Moving) return;
        Tile newTile;
        ETriggerDir newEnterDir;
        // Finds the tile reached by going through the current entry direction. When there is no
        // such tile or entry, the zombie keeps its walk animation and stays in place.
        Main.MainMgr.GameMgr.TileMgr.GetGoalTile(FZombie[aIdx].CurrentTile, FZombie[aIdx].CurEnterDir, out newTile, out newEnterDir);
        if(newTile == null)
        {
            FZombie[aIdx].PlayAni(ERoleAni.RS_Walk);
            return;
        }
        if(newEnterDir == ETriggerDir.TD_None)
        {
            FZombie[aIdx].PlayAni(ERoleAni.RS_Walk);
            return;
        }
       

        FZombie[aIdx].CurrentTile = newTile.Index;
        FZombie[aIdx].CurEnterDir = newEnterDir;
        
        ETriggerDir newExpDir = newTile.GetExportTriggerDir(newEnterDir);
        FZombie[aIdx].CurExpDir = newExpDir;

        // The move has two legs: first to the new tile's position, then to its exit point for
        // newExpDir, at ZombieWalkSpeed.
        Vector3 entPos = newTile.Position;
        Vector3 expPos = entPos;
        newTile.GetDirPosition(newExpDir, expPos, out expPos);
        FZombie[aIdx].MoveTo(entPos, expPos, GConst.ZombieWalkSpeed);
    }

    // 显示当前所有活动的怪物 可点击Tip
    private void AppearAllZombieSelectTip()
    {
        for (int i = 0; i < GConst.MaxZombie; i++)
        {
            if (FZombie[i] == null) continue;

            FZombie[i].AppearSelect();
        }
    }
    // 让所有活动的怪物 消失可点击Tip
    private void DisappearAllZombieSelectTip()
    {
        for (int i = 0; i < GConst.MaxZombie; i++)
        {
            if (FZombie[i] == null) continue;

            FZombie[i].DisappearSelect();
        }
    }
//------------------------------->Player
    private void InitPlayer()
    {
        // The player is found by tag; its goal callback chains tile-to-tile moves, and touching a
        // zombie loses the game.
        GameObject po = GameObject.FindGameObjectWithTag("Player");
        FPlayer = po.GetComponent<TPlayer>();

        FPlayer.OnGetGoal = ReflashPlayerMovePosition;
        FPlayer.OnZombieTracked = PlayerTouchZombie;
    }

    public void ResetPlayerForRestartGame()
    {
        FPlayer.ClearGoal();

        FPlayer.InitMoveSetting();
    }

    public void ActivePlayer()
    {
        int idx = Player.CurrentTile;
        // -1 means the player has no current tile yet, for example when it has not been dropped
        // into the scene.
        if (idx == -1)
        {
            Debug.LogError("Player position error.");
            return;
        }
        Tile tile = Main.MainMgr.GameMgr.TileMgr.GetOne(idx);
        if (tile == null) return;
        FPlayer.Active(tile);
    }

    /// <summary>
    /// Once a tile rotation ends, the paths may have changed, so the player and all zombies stop
    /// following the tile and re-plan.
    /// </summary>
    public void OnTileFinishRotate()
    {
        Player.FollowTile = false;
        ReflashPlayerMovePosition();
        ReflashAllZombieMovePosition();
    }
    // 角色跟随大地图旋转
    public void RotatePlayerWithTile(bool aClockwise)
    {
        // Only an idle player turns with the tile; a moving player keeps its path.
        if (Player.AniState != ERoleAni.RS_Idle) return;

        Player.FollowTile = true;
        Player.RotateTo(GConst.GetRotation(aClockwise, 1, GConst.RotateAngle), GConst.RotateSpeed);
    }

    /// <summary>
    /// Works like ReflashZombieMovePosition, except that with no path the player goes idle instead
    /// of walking, and the tile lead is updated after the player's tile changes.
    /// </summary>
    public void ReflashPlayerMovePosition()
    {
        if (FPlayer.Moving) return;

        Tile newTile;
        ETriggerDir newEnterDir;
        Main.MainMgr.GameMgr.TileMgr.GetGoalTile(FPlayer.CurrentTile, FPlayer.CurEnterDir, out newTile, out newEnterDir);

        if (newTile == null)
        {
            FPlayer.PlayAni(ERoleAni.RS_Idle);
            return;
        }
        if (newEnterDir == ETriggerDir.TD_None)
        {
            FPlayer.PlayAni(ERoleAni.RS_Idle);
            return;
        }

        FPlayer.CurrentTile = newTile.Index;
        FPlayer.CurEnterDir = newEnterDir;
        Main.MainMgr.GameMgr.TileMgr.UpdateTileLead(false);
        ETriggerDir newExpDir = newTile.GetExportTriggerDir(newEnterDir);
        FPlayer.CurExpDir = newExpDir;
        Vector3 entPos = newTile.Position;
        Vector3 expPos = entPos;
        newTile.GetDirPosition(newExpDir, expPos, out expPos);
        

        MovePlayer(entPos, expPos);
    }

    // 角色掉落
    public void DropPlayerToScene(Vector3 aPos)
    {
        aPos = GConst.GetDropPosition(aPos);
        FPlayer.TeleportToScene(aPos);
    }

    public void TeleportPlayerTo(Vector3 aPos, int tileIdx)
    {
        FPlayer.TeleportToPos(aPos, tileIdx);
    }

    public void MovePlayer(Vector3 aPos, Vector3 aPos2)
    {
        FPlayer.MoveTo(aPos, aPos2, GConst.PlayerWalkSpeed); //每次传送移动的时间
    }

    /// <summary>
    /// Stores the current animation so that RecoverTemporaryPlayerAni can restore it; the two calls
    /// must be paired in this order.
    /// </summary>
    public void TemporaryPlayerToIdle()
    {
        FPerPlayerAni = Player.AniState;
        Player.PlayAni(ERoleAni.RS_Idle);
    }
    public void RecoverTemporaryPlayerAni()
    {
        Player.PlayRotateEffect(Main.MainMgr.GameMgr.RotateClockwise, true, 2);
        Player.PlayAni(FPerPlayerAni);
    }
    // 玩家死亡，游戏失败
    public void PlayerDead()
    {
        // Once the game has ended, later hits do not play the death animation or call GameLose
        // again.
        if (Main.MainMgr.GameMgr.State == EGameState.GState_End) return;

        FPlayer.PlayAni(ERoleAni.RS_Dead);

        Main.MainMgr.GameMgr.GameLose();
    }

    private void PlayerTouchZombie()
    {
        // Unlike PlayerDead, this plays no death animation and does not check for the end state.
        Main.MainMgr.GameMgr.GameLose();
    }

    public void AddPlayerGoal()
    {
        FPlayer.AddGoal();
    }

    public void SubPlayGoal()
    {
        FPlayer.SubGoal();
    }
}
