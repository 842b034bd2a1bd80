/*
 * Runs a fire trap that switches between burning and idle on a timer and can be frozen for a
 * while. Update drives two countdowns. While the freeze flag is set, it counts down the freeze
 * time and then reignites through SwitchFireOrganEffect. Otherwise it flips IsBurn once per burn
 * interval. Igniting while PlayerInside is set kills the player.
 */
using UnityEngine;
using Com.CG.PirateQuest;

public class TItemFireOrgan : TItem
{
  public GameObject FireEffect;
  public GameObject IceAni;
  public GameObject IceEffect;
  private PackedSprite FIcePackedSprite;
  private bool FDoUpdateFreeze;
  private float FFreezeSwitchTime = GConst.FireOrganFreezeTime;
  private float FBurnSwitchTime = GConst.FireOrganBurnSwitchTime;

  public bool IsBurn;
  public bool PlayerInside;

  public override void Awake()
  {
    base.Awake();

    SettingFireOrganEffect();
  }

  private void Update()
  {
    // Both timers stop once the game has any outcome, so after a win or loss the trap neither
    // toggles nor kills.
    if(Main.MainMgr.GameMgr.GameOutcome != EGameOutcome.GOutcome_None) return;

    if(FDoUpdateFreeze)
    {
      FFreezeSwitchTime -= Time.deltaTime;
      if(FFreezeSwitchTime <= 0.0f)
      {
        SwitchFireOrganEffect(true);
      }
    }else
    {
      FBurnSwitchTime -= Time.deltaTime;
      if(FBurnSwitchTime <= 0.0f)
      {
        IsBurn = !IsBurn;

        FBurnSwitchTime = GConst.FireOrganBurnSwitchTime;
        SwitchFire(IsBurn);
      }
    }
  }

  public override void SetItem(int aID, int tileIdx, string aName, EItemKind aKind)
  {
    base.SetItem(aID, tileIdx, aName, aKind);

    // Fire starts off, and the ice is made active without its animation, which sets the freeze
    // flag. A new organ therefore waits one freeze time, then burns and alternates.
    if(aKind == EItemKind.IK_FireOrgan)
    {
      SwitchFire(false);
      SwitchIce(true, false);
    }
    
  }

  private void SettingFireOrganEffect()
  {
    if(IceAni)
    {
      IceAni.animation["idle"].speed = 3f;
    }
    if(IceEffect)
    {
      FIcePackedSprite = IceEffect.GetComponent<PackedSprite>();
    }
    
  }

  public void SwitchFireOrganEffect(bool useFire)
  {
    FBurnSwitchTime = GConst.FireOrganBurnSwitchTime;
    IsBurn = useFire;

    SwitchFire(useFire);

    if(useFire)
    {
      SwitchIce(false, false);
    }else
    {
      SwitchIce(true, true);
    }

  }

  private void SwitchFire(bool active)
  {
    if(!FireEffect) return;

    FireEffect.active = active;
    if(!active) return;
    if(!PlayerInside) return;

    FDoUpdateFreeze = false;

    Main.MainMgr.PlaySoundOneShot("1756");
    // Clearing PlayerInside before the death call means a later ignition does not kill again
    // unless the flag is set again.
    PlayerInside = false;
    Main.MainMgr.GameMgr.RoleMgr.PlayerDead();
  }

  private void SwitchIce(bool active, bool playAni)
  {
    if(!IceAni) return;
    if(!FIcePackedSprite) return;

    // The freeze countdown runs only when both ice components exist, because the early returns
    // above skip setting the flag.
    FDoUpdateFreeze = active;
    FFreezeSwitchTime = GConst.FireOrganFreezeTime;

    IceAni.SetActiveRecursively(playAni);
    if(!playAni) return;

    IceAni.animation.Play("idle");
    FIcePackedSprite.PlayAnim(0);
  }

}
