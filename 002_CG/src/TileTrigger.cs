/*
 * Marks one side of a Tile and finds the neighbour on that side through physics trigger contact
 * with another tile's side trigger. Entering records the other tile and trigger and adds that tile
 * to the owner's links. Leaving clears both and removes the link. Init must set the owner before
 * any contact arrives.
 */
using UnityEngine;
using Com.CG.PirateQuest;

public class TileTrigger : MonoBehaviour {

    private GameObject          FSelf;
    private Tile                FTile;
    public  ETriggerDir         TriDir;
    /// <summary>
    /// Set by Tile.Attach when a spread leaves through this side; cleared by ResetData or
    /// Tile.InitStateAndChecked.
    /// </summary>
    public  bool                Chekced;
    
    private Tile                FLinkedTile;
    private TileTrigger         FLinkedTrigger;

    #region Properties
    /// <summary>
    /// Reads the GameObject's own active flag; setting it changes the object together with its
    /// children.
    /// </summary>
    public bool Visible
    {
        get {
            if (FSelf) {
                return FSelf.active;
            }
            return false;
        }
        set {
            if (FSelf) {
                FSelf.SetActiveRecursively(value);
            }
        }
    }

    public Tile LinkedTile
    {
        get {return FLinkedTile;}
    }

    public TileTrigger LinkedTrigger
    {
        get {return FLinkedTrigger;}
    }
    #endregion

    #region Unity Default Function
    void Awake()
    {
    }
    
    void OnDrawGizmos()
    {
        GizmosLink();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Tag_TileTrigger") {return;}
        
        // The other trigger's parent object is taken as its tile.
        FLinkedTile = other.transform.parent.gameObject.GetComponent<Tile>();
        if (FLinkedTile) {
            FTile.AddLinked(FLinkedTile);
        }
        
        FLinkedTrigger = other.gameObject.GetComponent<TileTrigger>();
    }
    
    void OnTriggerExit(Collider other)
    {
        if (other.tag != "Tag_TileTrigger") {return;}
        
        if (FLinkedTile) {
            FTile.DelLinked(FLinkedTile);
            FLinkedTile = null;
        }
        
        FLinkedTrigger = null;
    }
    #endregion

    public void Init(Tile pObjScript)
    {
        FSelf = gameObject;
        if (!FSelf.active) {
            FSelf.active = true;
        }

        FTile = pObjScript;
    }

    public void ResetData()
    {
        Chekced = false;

        FLinkedTile = null;
        FLinkedTrigger = null;
    }

    void GizmosLink()
    {
    }
}
