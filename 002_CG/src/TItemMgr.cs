/*
 * Creates, tracks and removes level items placed on tiles. It also resolves what happens when the
 * player touches an item or uses an inventory item on an item, monster or zombie. AddItem clones a
 * prototype, registers its TItem in FItemList with a serial ID and parents it under this object;
 * DelItem and ClearItem remove entries from that list and destroy them. The touch and use handlers
 * reach tiles and the role manager through Main.MainMgr and fire the On* delegates. The
 * selection-tip and nearest-key queries scan the same list.
 */
using UnityEngine;
using System.Collections;
using System;
using Com.CG.PirateQuest;

public class TItemMgr : MonoBehaviour
{
  public GameObject OriItemGoal;
  public GameObject OriItemTime;
  public GameObject OriItemCoin;
  public GameObject OriItemTP;

  public GameObject OriItemIron;
  public GameObject OriItemRock;
  public GameObject OriItemCurveBot;
  public GameObject OriItemCurveLeft;
  public GameObject OriItemStraightUp;
  public GameObject OriFireOrgan;

  private GameObject FItemParent;
  /// <summary>
  /// Holds TItem components rather than GameObjects: DelItem destroys each entry's Self, and every
  /// scan casts entries back to TItem.
  /// </summary>
  private ArrayList FItemList;
  private int FSerialID;

  public DOnPlayerTouchItem OnGem;
  public DOnPlayerTouchItem OnTime;
  public DOnPlayerTouchItem OnCoin;
  public DOnPlayerTouchItem OnTeleport;
  public DOnPlayerTouchItem OnFireOrgan;

  private void Awake()
  {
    FItemParent = gameObject;

    if(FItemList == null) FItemList = new ArrayList();
    FItemList.Clear();

    Init();
  }

  private void Start()
  {
    FSerialID = 0;
  }

  private void Init()
  {
    // Only these four prototypes are hidden and null-checked here; the other prototypes are cloned
    // as they are.
    if(OriItemGoal) OriItemGoal.SetActiveRecursively(false);
    else Debug.LogError("OriItemGoal null");

    if(OriItemTime) OriItemTime.SetActiveRecursively(false);
    else Debug.LogError("OriItemTime null");

    if(OriItemCoin) OriItemCoin.SetActiveRecursively(false);
    else Debug.LogError("OriItemCoin null");

    if(OriItemTP) OriItemTP.SetActiveRecursively(false);
    else Debug.LogError("OriItemTP null");
  }

  private int GetSerialID()
  {
    // Increments before returning, so with Start resetting the counter to 0 the first registered
    // item gets ID 1.
    FSerialID++;
    return FSerialID;
  }

  /// <summary>
  /// 增加道具
  /// </summary>
  /// <param name="aPos">進場位置</param>
  /// <param name="aKind">道具類型</param>
  public void AddItem(int tileIdx, Vector3 aPos, EItemKind aKind)
  {
    // A tile index of -1, a missing tile, or a kind that GetItemKindFormTileKind maps to IK_None
    // ends the request before anything is created.
    if(tileIdx == -1) return;
    Tile curTile = Main.MainMgr.GameMgr.TileMgr.GetOne(tileIdx);
    if(!curTile) return;
    aKind = GetItemKindFormTileKind(aKind, curTile.Kind);
    if(aKind == EItemKind.IK_None) return;

    GameObject aInsItem = null;
    switch(aKind)
    {
    case EItemKind.IK_Goal:
      aInsItem = Instantiate(OriItemGoal) as GameObject;
      break;
    case EItemKind.IK_Time:
      aInsItem= Instantiate(OriItemTime) as GameObject;
      break;
    case EItemKind.IK_Coin:
      aInsItem= Instantiate(OriItemCoin) as GameObject;
      break;
    case EItemKind.IK_Teleport:
      aInsItem= Instantiate(OriItemTP) as GameObject;
      break;

    case EItemKind.IK_Iron:
      aInsItem= Instantiate(OriItemIron) as GameObject;
      break;
    case EItemKind.IK_Rock:
      aInsItem= Instantiate(OriItemRock) as GameObject;
      break;
    case EItemKind.IK_CurveBot:
      aInsItem= Instantiate(OriItemCurveBot) as GameObject;
      break;
    case EItemKind.IK_CurveLeft:
      aInsItem= Instantiate(OriItemCurveLeft) as GameObject;
      break;
    case EItemKind.IK_StraightUp:
      aInsItem= Instantiate(OriItemStraightUp) as GameObject;
      break;
    case EItemKind.IK_FireOrgan:
      aInsItem = Instantiate(OriFireOrgan) as GameObject;
      break;
    }

    // A kind with no case above leaves aInsItem null and ends here with an error log.
    if(!aInsItem)
    {
      Debug.LogError("aInsItem - Item null");
      return;
    }

    // Only x and z come from aPos, so every item spawns at height 3.1. When it has a rigidbody,
    // gravity is switched on.
    aInsItem.transform.position = new Vector3(aPos.x, 3.1f, aPos.z);
    
    if(aInsItem.rigidbody)
    {
      aInsItem.rigidbody.useGravity = true;
    }
    if(aInsItem.animation) aInsItem.animation.Play("idle");

    TItem aItem = aInsItem.GetComponentInChildren<TItem>();
    if(!aItem)
    {
      Debug.LogError("AddItem - aItem null");
      return;
    }
    
    // The serial ID is taken only after a TItem is found, so IDs stay consecutive among registered
    // items.
    int serialID = GetSerialID();
    aItem.SetItem(serialID, tileIdx, aKind.ToString(), aKind);
    FItemList.Add(aItem);

    if(FItemParent) aInsItem.transform.parent = FItemParent.transform;
  }

  /// <summary>
  /// 清除目標道具
  /// </summary>
  public bool DelItem(TItem aItem)
  {
    int idx = FItemList.IndexOf(aItem);
    // Returns false and destroys nothing when the item is not in the list, so a second call for
    // the same item does nothing.
    if(idx == -1) return false;

    FItemList.RemoveAt(idx);

    Destroy(aItem.Self);
    return true;
  }

  /// <summary>
  /// 清除所有道具
  /// </summary>
  public void ClearItem()
  {
    if(FItemList.Count == 0) return;

    // The loop only destroys objects and clears the list afterwards, because changing the list
    // inside foreach would throw.
    foreach(TItem aItem in FItemList)
    {
      Destroy(aItem.Self);
    }

    FItemList.Clear();
  }

  /// <summary>
  /// 玩家碰觸道具處理
  /// </summary>
  public void TouchItemProcess(TItem aItem)
  {
    if(!aItem) return;
      
    // Items are consumed by default. Teleports, fire organs and the obstacle and rail kinds set
    // delItem to false and stay on the board, while any kind without a case is deleted.
    bool delItem = true;
    switch(aItem.Kind)
    {
    case EItemKind.IK_Goal:
        Main.MainMgr.PlaySoundOneShot("0796");
        Main.MainMgr.GameMgr.RoleMgr.AddPlayerGoal();
        if(OnGem != null) OnGem();

        // When the collected gem is on the same tile as the current key, the key tip is switched
        // off.
        if(Main.MainMgr.GameMgr.CurKey && 
          aItem.TileIndex == Main.MainMgr.GameMgr.CurKey.TileIndex)
        {
          Main.MainMgr.GameMgr.DisableKeyTip();
        }
        break;
    case EItemKind.IK_Time:
        Main.MainMgr.PlaySoundOneShot("0796");
        if(OnTime != null) OnTime();
        break;
    case EItemKind.IK_Coin:
        Main.MainMgr.PlaySoundOneShot("0796");
        if(OnCoin != null) OnCoin();
        break;
    case EItemKind.IK_Teleport:
        Main.MainMgr.PlaySoundOneShot("0773");
        Main.MainMgr.DataMgr.AddPlayerAch(EAchievementKind.Ach_UseTeleport);

        if(OnTeleport != null) OnTeleport();
        delItem = false;
        break;
    case EItemKind.IK_FireOrgan:
        Main.MainMgr.PlaySoundOneShot("1756");
        if(OnFireOrgan != null) OnFireOrgan();
        delItem = false;
        break;

    case EItemKind.IK_Rock:
    case EItemKind.IK_Iron:
    case EItemKind.IK_CurveBot:
    case EItemKind.IK_CurveLeft:
    case EItemKind.IK_StraightUp:
      delItem = false;
      break;

    }
    if(!delItem) return;
    DelItem(aItem);
  }

  public EItemKind GetItemKindFormTileKind(EItemKind aItemKind, ETileKind aTileKind)
  {
    // Only the three rail kinds are remapped to suit the tile; every other kind is returned
    // unchanged. On a curve tile, Random.Range(0, 100) yields 0 to 99, so a roll of 50 or more
    // (for example 73) gives IK_CurveBot and 0 to 49 gives IK_CurveLeft, an even split. A straight
    // tile always gives IK_StraightUp, and any other tile kind gives IK_None.
    bool canModify = false;
    if(aItemKind == EItemKind.IK_CurveBot) canModify = true;
    if(aItemKind == EItemKind.IK_CurveLeft) canModify = true;
    if(aItemKind == EItemKind.IK_StraightUp) canModify = true;
    if(!canModify) return aItemKind;

    switch(aTileKind)
    {
    case ETileKind.TiKd_Curve:
      int randomNum = UnityEngine.Random.Range(0, 100);
      if(randomNum >= 50) return EItemKind.IK_CurveBot;
      else return EItemKind.IK_CurveLeft;

    case ETileKind.TiKd_Straight:
      return EItemKind.IK_StraightUp;
    }

    return EItemKind.IK_None;
  }

  public bool UseItemToItem(ItemInfo useItem, GameObject hitObj)
  {
    // An ID of 0 means no item is being used, so nothing happens and false is returned.
    if(useItem.ID == 0) return false;
    if(!hitObj) return false;

    bool used = false;

    switch(hitObj.tag)
    {
    case "Tag_Item":
      TItem tItem = hitObj.GetComponent<TItem>();
      if(!tItem) break;
      // The used item's Enemy value must equal the hit item's kind as an integer, so an item works
      // only on the kind it targets.
      if(useItem.Enemy != (int)tItem.Kind) break;

      Tile curTile = null;
      switch(tItem.Kind)
      {
      case EItemKind.IK_Rock:
        curTile = Main.MainMgr.GameMgr.TileMgr.GetOne(tItem.TileIndex);
        if(!curTile) break;

        // The rock's tile effect is cleared and the rock deleted before the player's move position
        // is refreshed.
        curTile.ClearEffect();
        DelItem(tItem);

        Main.MainMgr.PlaySoundOneShot("6022");
        Main.MainMgr.DataMgr.AddPlayerAch(EAchievementKind.Ach_BurstRock);

        used = true;
        Main.MainMgr.GameMgr.RoleMgr.ReflashPlayerMovePosition();
        break;

      case EItemKind.IK_FireOrgan:
        curTile = Main.MainMgr.GameMgr.TileMgr.GetOne(tItem.TileIndex);
        if(!curTile) break;
        if(!curTile.AttachItem) break;

        // The organ is found through the tile's AttachItem rather than the hit object. Switching
        // it with false turns the fire off, plays the ice animation and restarts its freeze
        // countdown.
        TItemFireOrgan fireOrgan = curTile.AttachItem.GetComponent<TItemFireOrgan>();
        if(!fireOrgan) break;

        fireOrgan.SwitchFireOrganEffect(false);
        used = true;
        break;
      }
      break;

    case "Tag_Monster":
      TMonster tMonster = hitObj.GetComponent<TMonster>();
      if(!tMonster) break;

      // Monster kinds are shifted by GConst.BaseMonsterKind before being compared with Enemy,
      // whereas items compare their raw kind.
      int enemyFlyMonster = (int)tMonster.Kind + GConst.BaseMonsterKind;
      if(useItem.Enemy != enemyFlyMonster) break;

      Main.MainMgr.GameMgr.RoleMgr.UseItemRepelFlyMonster(tMonster.Index);
      used = true;
      break;

    case "Tag_Zombie":
      TZombie tZombie = hitObj.GetComponent<TZombie>();
      if(!tZombie) break;
      // Zombies match the single code GConst.MonsterKindZombie, whatever their own fields hold.
      if(useItem.Enemy != GConst.MonsterKindZombie) break;

      Main.MainMgr.PlaySoundOneShot("6021");
      Main.MainMgr.PlaySoundOneShot("6059");
      Main.MainMgr.GameMgr.RoleMgr.UseItemKillZombie(tZombie.Index);
      used = true;
      break;
    }

    return used;
  }

  public int GetItemEffect(int aItemID)
  {
    return aItemID;
  }



  public void ShowAllSelectTip(ItemInfo useItem)
  {
    int count = FItemList.Count;
    if(count == 0) return;

    foreach(TItem aItem in FItemList)
    {
      // Only items whose kind equals the used item's Enemy show a tip, the same test that
      // UseItemToItem applies.
      if(useItem.Enemy != (int)aItem.Kind) continue;
      aItem.AppearSelect();
    }
  }

  public void DisappearAllSelectTip()
  {
    int count = FItemList.Count;
    if(count == 0) return;

    foreach(TItem aItem in FItemList)
    {
      aItem.DisappearSelect();
    }
  }

  public GameObject GetNearestKey(Vector3 aPos)
  {
    int count = FItemList.Count;
    if(count == 0) return null;

    // -1 marks that no goal has been measured yet. The first goal sets the minimum, and later
    // goals replace it only when strictly closer, so on a tie the earlier list entry wins. The
    // result is null when the list holds no goal.
    float minDistance = -1f;
    TItem keyItem = null;
    foreach(TItem aItem in FItemList)
    {
      if(aItem.Kind != EItemKind.IK_Goal) continue;

      if(minDistance < 0f)
      {
        minDistance = Vector3.Distance(aItem.gameObject.transform.position, aPos);
        keyItem = aItem;
      }else
      {
        float refMinDis = Vector3.Distance(aItem.gameObject.transform.position, aPos);
        if(refMinDis < minDistance)
        {
          minDistance = refMinDis;
          keyItem = aItem;
        }
      }
    }

    if(!keyItem) return null;
    return keyItem.gameObject;
  }

}
