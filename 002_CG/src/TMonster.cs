/*
 * Moves a monster straight toward a target at a set speed, attacks when it touches the player, and
 * can pause before resuming the chase. Update does nothing outside the started game state or
 * without a target. A pending wait takes precedence over tracking, and when it runs out tracking
 * starts again. Touching a Player-tagged collider while tracking stops the chase, plays the attack
 * and raises OnPlayerTracked. A child selection indicator is created or reused in Awake and starts
 * hidden.
 */
using UnityEngine;
using System;
using Com.CG.PirateQuest;

public class TMonster : MonoBehaviour
{
  private GameObject FSelf;
  public GameObject Target;
  public GameObject OriginSelect;
  private GameObject FSelect;

  public int Index;
  public float CurSpeed = GConst.MonsterSpeed;
  public EMonsterKind Kind;

  public bool PlayedSound;
  public bool Tracking;
  public bool Slowed;

  public DOnPlayerTracked OnPlayerTracked;

  private bool FIsWaitTrack;
  private float FWaitingTime = 0f;

  public GameObject Self
  {
    get { return FSelf; }
  }

  public Vector3 Position
  {
    // Reads as Vector3.zero and ignores writes until Awake has stored the self object.
    get
    {
      if(FSelf) return FSelf.transform.position;
      return Vector3.zero;
    }
    set
    {
      if(FSelf) FSelf.transform.position = value;
    }
  }

  private void Awake()
  {    
    FSelf = gameObject;
    Slowed = false;
    
    FIsWaitTrack = false;
    FWaitingTime = 0f;
    StopTracking();
    InitSelect();
  }

  void Update()
  {
    if(Main.MainMgr.GameMgr.State != EGameState.GState_Start) return;
    if(!Target) return;

    if(FIsWaitTrack)
    {
      UpdateWaiting();
      return;
    }

    if(!Tracking) return;
    UpdateTracking();
  }


  void OnTriggerEnter(Collider other)
  {
    if(!Target) return;
    if(other.tag != "Player") return;
    if(!Tracking) return;

    PlayerTracked();
  }

  public void PlayAni(ERoleAni aAni)
  {
    if(!animation) return;

    switch(aAni)
    {
    case ERoleAni.RS_Walk:
      animation.Play("walk");
      break;
    case ERoleAni.RS_Atk:
      switch(Kind)
      {
      case EMonsterKind.MK_Ghost:
        Main.MainMgr.PlaySoundOneShot("6064");
        break;

      case EMonsterKind.MK_Ptr:
        Main.MainMgr.PlaySoundOneShot("6062");
        break;
      }

      animation.Play("atk");
      break;
    case ERoleAni.RS_Dead:
      switch(Kind)
      {
      case EMonsterKind.MK_Ghost:
        Main.MainMgr.PlaySoundOneShot("6063");
        break;

      case EMonsterKind.MK_Ptr:
        Main.MainMgr.PlaySoundOneShot("6061");
        break;
      }

      animation.Play("dead");
      break;
    }
    
  }

  /// <summary>
  /// 更新追蹤
  /// </summary>
  private void UpdateTracking()
  {
    // Each frame's step is the unit direction times CurSpeed times the frame time. For example,
    // with CurSpeed 2 and a 0.02 s frame the monster moves 0.04 units. When Slowed is set, the
    // step is also scaled by GConst.SlowSpeedValue.
    Vector3 aDir = Target.transform.position - FSelf.transform.position;

    aDir.Normalize();
    aDir = aDir * CurSpeed * Time.deltaTime;

    if(Slowed)
    {
      aDir = aDir * GConst.SlowSpeedValue;
    }

    FSelf.transform.position += aDir;
    // Turning to face the target after moving keeps the monster oriented along its path of travel.
    FSelf.transform.LookAt(Target.transform);
  }

  private void UpdateWaiting()
  {
    if(!FIsWaitTrack) return;

    FWaitingTime -= Time.deltaTime;
    if(FWaitingTime > 0f) return;

    FIsWaitTrack = false;
    FWaitingTime = 0f;

    StartTracking();
  }

  /// <summary>
  /// 進入稍等狀態至少5秒
  /// </summary>
  public void DoWaiting()
  {
    // Clearing Tracking stops movement at once, and Update routes to UpdateWaiting until the
    // countdown ends.
    Tracking = false;
    FIsWaitTrack = true;
    FWaitingTime = GConst.FlyMonsterWaitTime;
  }

  public void StartTracking()
  {
    PlayedSound = false;
    Tracking = true;
  }

  public void StopTracking()
  {
    Tracking = false;
  }

  /// <summary>
  /// 追上玩家
  /// </summary>
  public void PlayerTracked()
  {
    StopTracking();
    PlayAni(ERoleAni.RS_Atk);

    // The attack animation and sound play before the callback, so listeners run after the monster
    // has already stopped.
    if(OnPlayerTracked != null) OnPlayerTracked();
  }

  /// <summary>
  /// 怪物死亡
  /// </summary>
  public void SelfDead()
  {
    StopTracking();
    PlayAni(ERoleAni.RS_Dead);
  }

  private void InitSelect()
  {
    if(!Self) return;
    if(!OriginSelect) return;

    // An existing child with the prototype's name is reused, so running this again does not stack
    // indicators. A new copy is given that same name so later Finds match it, is placed at the
    // monster's origin and is put on the monster layer.
    Transform tmpSelect = Self.transform.Find(OriginSelect.name);
    FSelect = tmpSelect ? tmpSelect.gameObject : null;
    if(FSelect)
    {
      DisappearSelect();
      return;
    }

    FSelect = Instantiate(OriginSelect) as GameObject;
    FSelect.transform.parent = Self.transform;
    FSelect.transform.localPosition = Vector3.zero;
    FSelect.name = OriginSelect.name;
    FSelect.layer = GConst.MonsterLayerNumber;

    DisappearSelect();
  }

  public void AppearSelect()
  {
    if(!FSelect) return;
    // The indicator is shown only when it has an animation, which is then played.
    if(!FSelect.animation) return;
    if(!FSelect.active) FSelect.SetActiveRecursively(true);

    FSelect.animation.Play();
  }

  public void DisappearSelect()
  {
    if(!FSelect) return;
    if(FSelect.active) FSelect.SetActiveRecursively(false);
  }
}
