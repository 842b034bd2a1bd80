/*
 * A Unity component for an item placed on a tile board. When its rigidbody hits an object tagged
 * as a tile or goal tile that has a Tile component, it changes that tile's effect according to the
 * item's kind. It then registers itself as the tile's attached item and strips its rigidbody.
 * Awake clones an optional selection marker under Self and hides it, and AppearSelect and
 * DisappearSelect toggle it later. SetItem fills in the id, tile index, kind and object name.
 */
using UnityEngine;

using Com.CG.PirateQuest;

public class TItem : MonoBehaviour {
	#region fileds
	private int FID = 0;
	/// <summary>
	/// Public so it can be set in the inspector; TileIndex only reads it, and SetItem overwrites
	/// it.
	/// </summary>
	public int FTileIndex;
	private byte FEffect;
	private EItemKind FKind;
	// references
	public GameObject Self;
	public GameObject OriginSelect;
	private GameObject FSelect;
	#endregion
	#region properties
	public int ID {
		set { FID = value; }
		get { return FID; }
	}
	public int TileIndex { get { return FTileIndex; } }
	public string Name {
		set { gameObject.name = value; }
		get { return gameObject.name; }
	}
	public byte Effect {
		set { FEffect = value; }
		get { return FEffect; }
	}
	public EItemKind Kind {
		set { FKind = value; }
		get { return FKind; }
	}
	#endregion
	#region Monobehaviour methods
	/// <summary>
	/// InitSelect parents the marker to Self, so Self is expected to be assigned before Awake runs.
	/// </summary>
	public virtual void Awake() {
		if (!Self) {
			Debug.LogError( "Item Self null.");
		}
		
		// Create selected game object.
		InitSelect();
	}
	void OnDestroy() {
		Self = null;
	}
	void OnCollisionEnter(Collision other) {
		bool needProcess = false;
		if (other.transform.tag == "Tag_Tile")
			needProcess = true;
		if (other.transform.tag == "Tag_TileGoal")
			needProcess = true;
		
		// Collisions with anything other than the two tile tags are ignored entirely.
		if (!needProcess) return;

		// only can collide Tile.
		Tile tile = other.transform.gameObject.GetComponent<Tile>();
		if (!tile) return;
		
		// Goal, time, coin and teleport items leave the tile's effect as it is but still attach
		// below.
		switch (FKind) {
        case EItemKind.IK_Goal:
        case EItemKind.IK_Time:
        case EItemKind.IK_Coin:
        case EItemKind.IK_Teleport:
            // Do nothing
            break;
        case EItemKind.IK_Rock:
        case EItemKind.IK_Iron:
            tile.ChangeEffect (ETileEffect.TiEf_NonPass);
            break;
        case EItemKind.IK_CurveBot:
            tile.ChangeEffect (ETileEffect.TiEf_OnewayBot);
            // Set direction
            Self.transform.eulerAngles = new Vector3(Self.transform.eulerAngles.x, tile.Self.transform.eulerAngles.y, Self.transform.eulerAngles.z);
            Self.transform.parent = tile.Self.transform;

            break;
        case EItemKind.IK_CurveLeft:
            tile.ChangeEffect (ETileEffect.TiEf_OnewayLeft);
            //Set direction
            Self.transform.eulerAngles = new Vector3(Self.transform.eulerAngles.x, tile.Self.transform.eulerAngles.y, Self.transform.eulerAngles.z);
            Self.transform.parent = tile.Self.transform;

            break;
        case EItemKind.IK_StraightUp:
            tile.ChangeEffect (ETileEffect.TiEf_OnewayUp);
            // Set direction
            Self.transform.eulerAngles = new Vector3(Self.transform.eulerAngles.x, tile.Self.transform.eulerAngles.y, Self.transform.eulerAngles.z);
            Self.transform.parent = tile.Self.transform;

            break;
        // The fire organ blocks its own tile and burns the neighbours below, above, left and
        // right. Any direction where GetDirTile returns nothing, such as at a board edge, is
        // skipped.
        case EItemKind.IK_FireOrgan:
            // Self tile
            tile.ChangeEffect (ETileEffect.TiEf_NonPass);
            int curIdx = tile.Index;
            // Other tiles.
            Tile dirTile = Main.MainMgr.GameMgr.TileMgr.GetDirTile(curIdx, ETriggerDir.TD_Bottom);
            if (dirTile) {
                dirTile.AttachItem = Self;
                dirTile.ChangeEffect(ETileEffect.TiEf_Burn);
            }
        
            dirTile = Main.MainMgr.GameMgr.TileMgr.GetDirTile(curIdx, ETriggerDir.TD_Up);
            if (dirTile) {
                dirTile.AttachItem = Self;
                dirTile.ChangeEffect(ETileEffect.TiEf_Burn);
            }
        
            dirTile = Main.MainMgr.GameMgr.TileMgr.GetDirTile(curIdx, ETriggerDir.TD_Left);
            if (dirTile) {
                dirTile.AttachItem = Self;
                dirTile.ChangeEffect(ETileEffect.TiEf_Burn);
            }
        
            dirTile = Main.MainMgr.GameMgr.TileMgr.GetDirTile(curIdx, ETriggerDir.TD_Right);
            if (dirTile) {
                dirTile.AttachItem = Self;
                dirTile.ChangeEffect(ETileEffect.TiEf_Burn);
            }

            break;
        
        default:
            break;
        }
		
		// Attach to tile.
		tile.AttachItem = Self;
		
		// ManualFreeze
		FreezeGravity();
	}
	#endregion
	#region private/public methods
	private void InitSelect() {
		if (!OriginSelect) return;
		// The clone goes on the item layer and starts hidden.
		FSelect = Instantiate(OriginSelect) as GameObject;
		FSelect.transform.parent = Self.transform;
		FSelect.transform.localPosition = Vector3.zero;
		FSelect.layer = GConst.ItemLayerNumber;
		
		DisappearSelect();
	}
	public void AppearSelect() {
		if (!FSelect) return;
		// A marker without an animation component is never shown.
		if (!FSelect.animation) return;
		if (!FSelect.active) FSelect.SetActiveRecursively(true);
		FSelect.animation.Play();
	}
	public void DisappearSelect() {
		if (!FSelect) return;
		if (FSelect.active) FSelect.SetActiveRecursively(false);
	}
	
	private void FreezeGravity() {
		// Sleeping, disabling gravity and freezing stop movement straight away, because Destroy
		// only removes the rigidbody at the end of the frame.
		if (!rigidbody) return;
		rigidbody.Sleep();
		rigidbody.useGravity = false;
		rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		Destroy(rigidbody); // Remove collisions result.
	}
	
	// External methods.
    public virtual void SetItem(int aID, int tileIdx, string aName, EItemKind aKind) {
		FID = aID;
		FTileIndex = tileIdx;
		FKind = aKind;
		Name = aName;
	}
	
	/// <summary>
	/// Returns false for the six blocking and directional kinds, and true for every other kind,
	/// including goal, time, coin and teleport.
	/// </summary>
	public bool HasEatEffect () {
        switch (this.Kind) {
            case EItemKind.IK_Rock:
            case EItemKind.IK_Iron:
            case EItemKind.IK_CurveBot:
            case EItemKind.IK_FireOrgan:
            case EItemKind.IK_CurveLeft:
            case EItemKind.IK_StraightUp:
            return false;
            default:
            return true;
        }
    }
	#endregion
}
