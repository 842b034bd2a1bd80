/*
 * Drives the player character on a tile board. It keeps a goal counter and three byte item slots,
 * handles collisions with items, zombies and tiles while play is running, and plays the walk,
 * death and victory animations along with eat and rotate sprite effects. Awake looks up the effect
 * sprites and the two tagged objects; after that, each Update moves the Tag_PosObj object onto the
 * player, and CamPos reads the Tag_CamPos object. Active picks an entry direction on a tile, works
 * out the exit point and faces toward it; TeleportToPos resets movement and then calls Active.
 */
using System;
using UnityEngine;
using Com.CG.Library;

namespace Com.CG.PirateQuest
{
    public class TPlayer : TBaseRole 
    {
        /// <summary>
        /// Three item counts, reached only through the indexer.
        /// </summary>
        private byte[] ItemAmount = new byte[3];
        /// <summary>
        /// Goal count as a byte: AddGoal has no upper limit, so under the default unchecked
        /// arithmetic 255 + 1 wraps to 0.
        /// </summary>
        private byte FGoalCount;        
        private PackedSprite[] FPSEatEffect;
        private PackedSprite FRotsteEffect;
        private GameObject  FCamPosObj;
        private GameObject  FCamPos;

        public DOnPlayerTracked OnZombieTracked;

        public byte GoalCount
        {
            get { return FGoalCount; }
        }
        /// <summary>
        /// Reading an index outside 0..2 returns 0 and writing one does nothing, so callers never
        /// get an out-of-range exception.
        /// </summary>
        public byte this[int Index]
        {
            get
            {
                if(Index < 0 || Index >= ItemAmount.Length)
                {
                    return 0; 
                }
                return ItemAmount[Index];
            }
            set 
            {
                if (Index >= 0 && Index < ItemAmount.Length)
                {
                    ItemAmount[Index] = value;
                }
            }
        }
        public Vector3 CamPos
        {
            // Works only after Awake has found an object tagged Tag_CamPos; otherwise FCamPos is
            // null here.
            get { return FCamPos.transform.position; }
        }
        //---------------------------------------------------------------------
        // public
        //---------------------------------------------------------------------
        public override void Awake()
        {
            base.Awake();

            FPSEatEffect = new PackedSprite[2]
            { ObjectController.GetScriptFormObject<PackedSprite>("GameManager/Player/EatefA"), 
              ObjectController.GetScriptFormObject<PackedSprite>("GameManager/Player/EatefB") };
            FRotsteEffect = ObjectController.GetScriptFormObject<PackedSprite>("GameManager/Player/Prompt");

            // Must run before the first Update, which dereferences FCamPosObj every frame.
            GetCameraPosition();
        }

        public override void Update()
        {
            base.Update();
            // The tagged position object follows the player each frame.
            FCamPosObj.transform.position = Position;
        }

        public override void OnCollisionEnter(Collision other)
        {
            base.OnCollisionEnter(other);

            // Goes on only if the state is Start now or was Start just before. For example,
            // LastState Start with State End passes this test, so the End and SelectItem checks
            // below still filter it out.
            if ((Main.MainMgr.GameMgr.LastState != EGameState.GState_Start) &&
                (Main.MainMgr.GameMgr.State != EGameState.GState_Start))
            {
                return;
            }
            if (Main.MainMgr.GameMgr.State == EGameState.GState_End)
            {
                return;
            }
            if (Main.MainMgr.GameMgr.State == EGameState.GState_SelectItem)
            {
                return;
            }

            
            // Dispatches on the tag of the collided object; any other tag does nothing.
            switch (other.collider.gameObject.tag)
            {
                case "Tag_Item":
                { 
                    TItem item = other.collider.gameObject.GetComponent<TItem>();
                    if (item)
                    {
                        Main.MainMgr.GameMgr.ItemMgr.TouchItemProcess(item);
                        // The eat effect plays after the item manager has handled the touch, and
                        // only for items that report one.
                        if(item.HasEatEffect())
                        {
                            PlayEatEffect();
                        }
                    }
                }
                break;

                case "Tag_Zombie":
                {
                    var zombie = other.collider.gameObject.GetComponent<TZombie>();
                    if (zombie)
                    {
                        ZombieTracked(zombie);
                    }
                }
                break;

                case "Tag_Tile":
                {
                    var tile = other.collider.gameObject.GetComponent<Tile>();
                    if (!tile )
                    {
                        return;
                    }
                    // Only the tile the player currently stands on counts, so touching a
                    // neighbouring tile is ignored.
                    if (tile.Index != CurrentTile)
                    {
                        return;
                    }

                    if (!tile.AttachItem)
                    {
                        return;
                    }

                    var item = tile.AttachItem.GetComponent<TItemFireOrgan>();
                    if(!item)
                    {
                        return;
                    }
                    
                    // PlayerInside is set even when the organ is not burning; OnCollisionExit
                    // clears it. The touch is processed only if the organ is already burning at
                    // the moment of entry.
                    item.PlayerInside = true;
                    if(!item.IsBurn)
                    {
                        return;
                    }
                    Main.MainMgr.GameMgr.ItemMgr.TouchItemProcess(item);

                }
                break;
            }
        }
        private void OnCollisionExit(Collision other)
        {
            // Unlike entry, exit has no game-state check and no current-tile check, so leaving any
            // tile clears the flag.
            if(other.collider.gameObject.tag != "Tag_Tile")
            {
                return;
            }

            var tile = other.collider.gameObject.GetComponent<Tile>();
            if (!tile)
            {
                return;
            }

            if (!tile.AttachItem)
            {
                return;
            }

            var item = tile.AttachItem.GetComponent<TItemFireOrgan>();
            if (!item)
            {
                return;
            }

            item.PlayerInside = false;
        }


        public override void Init()
        {
            base.Init();
        }

        public void AddGoal()
        {
            FGoalCount ++;
        }

        public void SubGoal()
        {
            // Keeps the count from going below zero instead of wrapping to 255.
            if(FGoalCount <= 0)
            {
                return;
            }

            FGoalCount--;
        }

        public void ClearGoal()
        {
            FGoalCount = 0;
        }
        
        public override void PlayAni(ERoleAni aAni)
        {
            // Asking again for the same animation returns early, so the victory and death sounds
            // play only once per change of state.
            if (AniState == aAni)
            {
                return;
            }

            base.PlayAni(aAni);
            
            switch(AniState)
            {
                case ERoleAni.RS_Victory:
                    Main.MainMgr.PlaySoundOneShot("6066");
                    animation.Play("victory");
                    break;

                case ERoleAni.RS_Dead:                    
                    Main.MainMgr.PlaySoundOneShot("6065");
                    animation.Play("dead");
                    break;
            }

            //蹤跡影片
            if (aAni == ERoleAni.RS_Idle)
            {
                // Going idle shows the rotate hint for one cycle, without forcing it, so a hint
                // that is already playing is left alone.
                PlayRotateEffect(Main.MainMgr.GameMgr.RotateClockwise, false, 1);
            }
        }

        public void ZombieTracked(TZombie aZombie)
        {
            if (!aZombie)
            {
                return;
            }

            // The zombie turns to face the player and attacks; then the player dies and listeners
            // are told.
            aZombie.Self.transform.LookAt(Self.transform.position);
            aZombie.PlayAni(ERoleAni.RS_Atk);

            //Player Death
            PlayAni(ERoleAni.RS_Dead);

            if (OnZombieTracked != null)
                OnZombieTracked();
            
            
        }
        
        public void Active(Tile aTile)
        {                        
            if(!aTile)
            {
                return;
            }

            PlayAni(ERoleAni.RS_Walk);
            // The random direction is used only for stages other than 1 to 4; those stages force a
            // fixed entry side.
            CurEnterDir = aTile.GetRandTileTriggerDir();

            switch (Main.MainMgr.CurrentStageID)
            { 
                case 1:
                    CurEnterDir = ETriggerDir.TD_Up;
                    break;

                case 2:
                    CurEnterDir = ETriggerDir.TD_Up;
                    break;
                
                case 3:
                    CurEnterDir = ETriggerDir.TD_Bottom;
                    break;

                case 4:
                    CurEnterDir = ETriggerDir.TD_Up;
                    break;
            }
            
            CurExpDir = aTile.GetExportTriggerDir(CurEnterDir);
            // At a dead end there is no exit, so the player leaves by the side it entered.
            if (CurExpDir == ETriggerDir.TD_None) //末端
            {
                CurExpDir = CurEnterDir;
            }
            
            Vector3 pos = Position;
            aTile.GetDirPosition(CurExpDir, pos, out pos);
            // Keeps the player's current height and takes only x and z from the tile point.
            pos = new Vector3(pos.x, Position.y, pos.z);

            //當玩家的位置有異動時先做Teleport
            Position = GConst.GetTeleportPosition(aTile.Position, Position);
            Self.transform.LookAt(pos);

            Position = pos;
            // Tells the tile manager to refresh its lead now that the player has moved.
            Main.MainMgr.GameMgr.TileMgr.UpdateTileLead(true);
        }

        public void TeleportToPos(Vector3 aPos, int tileIdx)
        {
            // An index of -1 means there is no tile to go to.
            if (tileIdx == -1)
            {
                return;
            }

            Tile tile = Main.MainMgr.GameMgr.TileMgr.GetOne(tileIdx);
            if (!tile)
            {
                return;
            }

            // Movement state is reset before CurrentTile changes and Active starts the new walk.
            InitMoveSetting();

            CurrentTile = tile.Index;
            Active(tile);
        }

        public void PlayEatEffect()
        {
            if (FPSEatEffect == null)
            {
                return;
            }

            for(int i = 0 ; i < FPSEatEffect.Length ; ++i)
            {
                // Plays animation 0 on both eat sprites together.
                FPSEatEffect[i].PlayAnim(0);
            }
        }
        
        public void PlayRotateEffect(bool aClockwise, bool forceAni ,int num)
        {
            // Outside the Start state no hint is shown, so the sprite stays still.
            if (Main.MainMgr.GameMgr.State != EGameState.GState_Start)
            { 
                // 如果是非操作狀態下則顯示為靜止狀態
                return;
            }

            // Without forceAni, a hint that is already playing keeps going rather than restarting.
            if (!forceAni && FRotsteEffect.IsAnimating())
            {
                return;
            }

            UVAnimation anim = null;
            // Clockwise sets the loop count on "Prompt-Anti" and plays index 1; counter-clockwise
            // sets it on "Prompt-Are" and plays index 0. The loop count is set before PlayAnim so
            // the new run uses it.
            if (aClockwise)
            {
                anim = FRotsteEffect.GetAnim("Prompt-Anti");
                if(anim != null){
                    anim.loopCycles = num;
                }
                FRotsteEffect.PlayAnim(1);
            }
            else
            {
                anim = FRotsteEffect.GetAnim("Prompt-Are");
                if (anim != null)
                {
                    anim.loopCycles = num;
                }
                FRotsteEffect.PlayAnim(0);
            }
        }
        //---------------------------------------------------------------------
        // private
        //---------------------------------------------------------------------
        private void GetCameraPosition()
        {
            // If no object has the tag, the result is null, which Update and CamPos later
            // dereference.
            FCamPosObj = GameObject.FindGameObjectWithTag("Tag_PosObj");
            FCamPos = GameObject.FindGameObjectWithTag("Tag_CamPos");
        }
    }
}
