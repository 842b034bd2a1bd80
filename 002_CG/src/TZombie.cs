/*
 * Runs a zombie role that reacts to colliding with an object tagged Player, but only while the
 * game is in its started state. It then turns to face that object, switches to the attack
 * animation and fires OnPlayerTracked. Every animation change goes through PlayZombieAni, which
 * also plays the matching one-shot sound. A selection marker made from OriginSelect is kept as a
 * hidden child and can be shown or hidden. PreDestory destroys that marker.
 */
using UnityEngine;
using Com.CG.Library;
using Com.CG.PirateQuest;
 
public class TZombie : TBaseRole {

    public GameObject OriginSelect;

    GameObject      FSelect;
    
    public int Index;
    public DOnPlayerTracked OnPlayerTracked;

    public override void Awake()
    {
        base.Awake();
        InitSelect();
    }

    public override void OnCollisionEnter(Collision other)
    {
        base.OnCollisionEnter(other);
        if (Main.MainMgr.GameMgr.State != EGameState.GState_Start) {return;}
        if (other.collider.gameObject.tag != "Player") {return;}

        PlayerTracked(other.collider.gameObject);
    }

    public void PreDestory()
    {
        if (FSelect) {
            Destroy(FSelect);
            FSelect = null;
        }
    }

    void PlayerTracked(GameObject objPlayer)
    {
        if (!objPlayer) {return;}

        Self.transform.LookAt(objPlayer.transform);

        PlayZombieAni(ERoleAni.RS_Atk);

        if (OnPlayerTracked != null) {
            OnPlayerTracked();
        }

    }

    public void PlayZombieAni(ERoleAni aAni)
    {
        if (!animation) {return;}
        // Asking again for the current state does nothing, so the sound is not replayed on
        // repeated requests.
        if (AniState == aAni) {return;}
        AniState = aAni;

        try {
            switch (AniState) {
                case ERoleAni.RS_Walk:
                    animation.Play("walk");
                    break;
                case ERoleAni.RS_Dead:
                    Main.MainMgr.PlaySoundOneShot("6059");
                    animation.Play("dead");
                    break;
                case ERoleAni.RS_Atk:
                    Main.MainMgr.PlaySoundOneShot("6060");
                    animation.Play("atk");
                    break;
                default:
                    AniState = ERoleAni.RS_Walk;
                    animation.Play("walk");
                    break;
            }
        } catch {
            // Any exception from playing a clip falls back to the walk state.
            AniState = ERoleAni.RS_Walk;
            animation.Play("walk");
        }
    }

    void InitSelect()
    {
        if (!Self) {return;}
        if (!OriginSelect) {return;}

        //Query First
        Transform tmpSelect = Self.transform.Find(OriginSelect.name);
        // Reuses a marker already under this role with the prefab's name, so running this again
        // does not add a second copy.
        FSelect = tmpSelect ? tmpSelect.gameObject : null;
        if (FSelect) {
            DisappearSelect();
            return;
        }

        if (!OriginSelect) {return;}

        FSelect = (GameObject)Instantiate(OriginSelect);
        FSelect.transform.parent = Self.transform;
        FSelect.transform.localPosition = Vector3.zero;
        FSelect.name = OriginSelect.name;
        FSelect.layer = GConst.MonsterLayerNumber;
        DisappearSelect();
    }
    
    public void AppearSelect()
    {
        if (!FSelect) {return;}
        // Showing needs an Animation component on the marker; without one the marker stays hidden.
        if (!FSelect.animation) {return;}
        FSelect.SetActiveRecursively(true);
        FSelect.animation.Play();
    }
    
    public void DisappearSelect()
    {
        if (!FSelect) {return;}
        FSelect.SetActiveRecursively(false);
    }
}
