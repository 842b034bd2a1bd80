/*
 * Builds and manages a grid of rotatable tiles in a Unity scene. Init loads a tile template and
 * per-kind meshes from Resources. CreateNewMap then sizes the grid, computes a centering offset
 * and clones the template into either a fixed layout chosen by CurrentStageID or a random layout
 * weighted by per-kind counts. Tiles live in FTileData and are addressed by an integer index given
 * in row-major creation order, which neighbour and around-area lookups turn back into row and
 * column through FCurrentCol. Three index lists record which tiles are still free, and a finished
 * rotation makes UpdateTileLead reset all tile states and re-link the path from the player's tile.
 */
using UnityEngine;
using System;
using System.Collections;
using Com.CG.PirateQuest;
using Com.CG.Library;  

/// <summary>
/// Init must run before CreateNewMap, because AddOne returns without creating anything while the
/// template tile is null.
/// </summary>
public class TTileMgr : MonoBehaviour {
	//-----------------------------------------------
	// Private Member Variables
	//-----------------------------------------------
	public int CurrentStageID = 0;
	
	//
	private byte FCurrentCol = 3;
	/// <summary>
	/// Grid size in columns and rows; the defaults of 3 apply until SetTileArray sets new values
	/// through the clamping properties.
	/// </summary>
	private byte FCurrentRow = 3;
	/// <summary>
	/// Offset subtracted from every tile position so the grid is centered on the origin in X and Z;
	/// CalculateTileCenter derives it from the current size.
	/// </summary>
	private Vector3 FTileShiftValue = Vector3.zero;

	// 
	private Mesh[] FOriginTileMesh = new Mesh[GConst.MaxTileKind];
	
	//
	private byte FCrossCnt = 0;
	/// <summary>
	/// Remaining tile budget per kind; random generation lowers the count of each kind it places,
	/// and CalculateProb turns the remaining counts into probabilities.
	/// </summary>
	private byte FStraightCnt = 0;
	private byte FCurveCnt = 0;
	
	// 
	private float FProb_Cross = 0f;
	/// <summary>
	/// Share of each kind in the remaining budget, each in 0..1 and summing to 1 unless the budget
	/// is empty, in which case all three are zero.
	/// </summary>
	private float FProb_Strai = 0f;
	private float FProb_Curve = 0f;
	
	//
	private GameObject FOriginTile = null;
	/// <summary>
	/// Scene object found by tag in Init; new tiles are parented to it so AppearTile and
	/// DisappearTile can switch the whole grid at once.
	/// </summary>
	private GameObject FTileParent = null;
	
	//
	private bool FUseStageData = true;
	
	//-----------------------------------------------
	// Public Member Variables
	//-----------------------------------------------

	// Tile
	private ArrayList FTileData = new ArrayList();
	
	/// <summary>
	/// Lists of tile indices still counted as free, one list per use; each starts as the full index
	/// set after a map is built and never holds an index twice.
	/// </summary>
	private ArrayList FEmptyTileOri = new ArrayList();
	private ArrayList FEmptyTileEx = new ArrayList();
	private ArrayList FEmptyTileTeleport = new ArrayList();
	
	
	//-----------------------------------------------
	// Pragma Extended Properties
	//-----------------------------------------------
	public byte CurrentCol {
		get {
			return FCurrentCol;
		}
		// Clamps into the range MinColTile..MaxColTile; a value equal to the minimum also ends up
		// as the minimum.
		set {
			byte curCol = value;
			if (curCol > GConst.MaxColTile) {
				curCol = GConst.MaxColTile;
			}
			if (curCol <= GConst.MinColTile) {
				curCol = GConst.MinColTile;
			}
			FCurrentCol = curCol;
		}
	}
	
	/// <summary>
	/// Same clamping as CurrentCol, using the row limits.
	/// </summary>
	public byte CurrentRow {
		get {
			return FCurrentRow;
		}
		set {
			byte curRow = value;
			if (curRow > GConst.MaxRowTile) {
				curRow = GConst.MaxRowTile;
			}
			if (curRow <= GConst.MinRowTile) {
				curRow = GConst.MinRowTile;
			}
			FCurrentRow = curRow;
		}
	}
	
	/// <summary>
	/// Read-only; it changes only when CalculateTileCenter runs through SetTileArray.
	/// </summary>
	public Vector3 TileShiftValue {
		get {
			return FTileShiftValue;
		}
	}
	
	/// <summary>
	/// Also reports the next free index, because AddOne callers pass TileCount as the new tile's
	/// index.
	/// </summary>
	public int TileCount {
		get {
			if (FTileData == null) {
				return 0;
			}
			return FTileData.Count;
		}
	}
	
	public GameObject OriginTile {
		get {
			return FOriginTile;
		}
		set {
			FOriginTile = value;
		}
	}
	
	
	//-----------------------------------------------
	// Pragma Standard Function
	//-----------------------------------------------
	public void Init(int aSceneIdx) {
		// TileParent
		FTileParent = GameObject.FindGameObjectWithTag("Tag_TileObject");
		
		// Tile Data
		FTileData.Clear();
		
		// Emptied here and refilled by GetAllTileIndexInfo once a map exists, so indices from a
		// previous scene do not survive.
		FEmptyTileOri.Clear();
		FEmptyTileEx.Clear();
		FEmptyTileTeleport.Clear();
		
		// make
		ClearAllTile();
		// Template tile first, then the meshes; AddOne needs both before any map can be created.
		LoadTileFormRes(aSceneIdx);
		LoadTileMeshFormRes();
		
		// With all counts at zero, a later CalculateProb would switch random generation to its
		// 50/50 fallback until CreateNewMap supplies new counts.
		FCrossCnt = 0;
		FStraightCnt = 0;
		FCurveCnt = 0;
	}
	
	/// <summary>
	/// Builds the single template tile that AddOne clones: it instantiates the prefab, keeps it
	/// inactive, tags it, picks a material by scene index and attaches Tile and TileTrigger
	/// scripts.
	/// </summary>
	public void LoadTileFormRes(int aSceneIdx) {
		// load temp tile
		UnityEngine.Object temp_tile = Resources.Load("Tile/Tile");
		if (temp_tile == null) {
			return;
		}
		
		// An instantiated copy is used so the Tile and TileTrigger scripts are added to the scene
		// object rather than to the loaded prefab.
		GameObject tile = Instantiate(temp_tile) as GameObject;
		// Keeps the template itself hidden and inert; clones copy this inactive state until
		// AppearTile activates the parent.
		tile.SetActiveRecursively(false);
		tile.transform.localScale = new Vector3(1, 1, 1);
		tile.tag = "Tag_Tile";
		
		// An out-of-range scene index keeps the prefab's own material instead of throwing.
		if (aSceneIdx >= 0 && aSceneIdx < Main.MainMgr.TileMaterials.Length) {
			tile.renderer.material = Main.MainMgr.TileMaterials[aSceneIdx];
		}
		
		// Every clone made by AddOne inherits this Tile component, which AddOne then reads with
		// GetComponent.
		ObjectController.MountScriptToObject<Tile>(ref tile, "Tile");
		
		// Only children tagged as triggers get a TileTrigger; each child's name sets the direction
		// it faces, and any other name leaves TriDir as the script set it.
		for (int i = 0, iCnt = tile.transform.childCount; i < iCnt; i++) {
			GameObject child_obj = tile.transform.GetChild(i).gameObject;
			if (child_obj.tag != "Tag_TileTrigger") {
				continue;
			}
			
			// trigger_position
			TileTrigger temp = ObjectController.MountScriptToObject<TileTrigger>(ref child_obj, "TileTrigger");
			switch (child_obj.name) {
			case "Up":
				temp.TriDir = ETriggerDir.TD_Up;
				break;
			case "Bottom":
				temp.TriDir = ETriggerDir.TD_Bottom;
				break;
			case "Left":
				temp.TriDir = ETriggerDir.TD_Left;
				break;
			case "Right":
				temp.TriDir = ETriggerDir.TD_Right;
				break;
			default:
				break;
			}
		}
		
		// set one originTile
		FOriginTile = tile;
		// The template is not parented to FTileParent, so showing or hiding the grid does not
		// affect it.
		FOriginTile.transform.position = Vector3.zero;
	}
	
	/// <summary>
	/// Fills FOriginTileMesh from the children of the TileMesh prefab, matching each child name to
	/// an ETileKind slot.
	/// </summary>
	public void LoadTileMeshFormRes() {
		FOriginTileMesh.Initialize();
		
		GameObject tileMeshOri = Resources.Load("Tile/TileMesh") as GameObject;
		if (tileMeshOri == null) {
			return;
		}

		// A temporary instance is read and then destroyed; only the sharedMesh references are kept
		// in the array.
		GameObject tileMesh = Instantiate(tileMeshOri) as GameObject;
		tileMesh.SetActiveRecursively(false);
		
		for (int i = 0, iCnt = tileMesh.transform.childCount; i < iCnt; i++) {
			GameObject child_obj = tileMesh.transform.GetChild(i).gameObject;
			if (child_obj.tag != "Tag_TileMesh") {
				continue;
			}
			
			int index = -1;
			switch (child_obj.name) {
			case "Straight":
				index = (int)ETileKind.TiKd_Straight;
				break;
			case "Cross":
				index = (int)ETileKind.TiKd_Cross;
				break;
			case "Curve":
				index = (int)ETileKind.TiKd_Curve;
				break;
			case "Fork":
				index = (int)ETileKind.TiKd_Fork;
				break;
			default:
				break;
			}
			
			// Each kind's slot holds the shared mesh that AddOne and ChangeOne later hand to Tile.
			FOriginTileMesh[index] = child_obj.GetComponent<MeshFilter>().sharedMesh;
		}
		// Removes the temporary instance once all meshes have been read.
		Destroy(tileMesh);
	}
	
	//-----------------------------------------------
	// Pragma Private Function
	//-----------------------------------------------
	private ETileKind GetRandomTileKind(bool useStageData) {
		// A uniform pick in 0..1 is compared with cumulative bands. Example: with straight 0.5 and
		// curve 0.3, a pick of 0.6 falls in 0.5..0.8 and returns Curve, while 0.85 returns Cross.
		float prob = UnityEngine.Random.Range(0f, 1f);
		
		// Stage-data mode uses the three budget probabilities; Fork is never chosen by either
		// branch.
		if (useStageData) {
			if (prob >= 0f && prob < FProb_Strai) {
				return ETileKind.TiKd_Straight;
			} else if (prob >= FProb_Strai && prob < FProb_Strai + FProb_Curve) {
				return ETileKind.TiKd_Curve;
			} else if (prob >= FProb_Strai + FProb_Curve && prob <= 1f) {
				return ETileKind.TiKd_Cross;
			} else {
				return ETileKind.TiKd_Straight;
			}			
		} else {
			// Fallback used once no budget remains: straight up to 0.5, curve above it.
			if (prob <= 0.5f) {
				return ETileKind.TiKd_Straight;
			} else {
				return ETileKind.TiKd_Curve;
			}
		}
	}
	
	
	/// <summary>
	/// Half the grid span minus one tile in each axis. Example: 4 columns and 3 rows give (1.5,
	/// -TileBaseHeight, 1).
	/// </summary>
	private void CalculateTileCenter() {
		FTileShiftValue = Vector3.zero;
		
		// Multiplying by 1f before dividing keeps the half-tile, so 4 columns give 1.5 rather than
		// 1.
		float shiftX = (FCurrentCol - 1) * 1f / 2f;
		float shiftZ = (FCurrentRow - 1) * 1f / 2f;
		FTileShiftValue = new Vector3(shiftX, -GConst.TileBaseHeight, shiftZ);
	}
	
	/// <summary>
	/// Spends one unit of the chosen kind's budget; a count already at zero stays at zero instead
	/// of wrapping around as a byte.
	/// </summary>
	private void DeleteCreateTileNumber(ETileKind aKind) {
		switch(aKind) {
		case ETileKind.TiKd_Cross:		if (FCrossCnt > 0) { FCrossCnt--; }			break;
		case ETileKind.TiKd_Curve:		if (FCurveCnt > 0) { FCurveCnt--; }			break;
		case ETileKind.TiKd_Straight:	if (FStraightCnt > 0) { FStraightCnt--; }	break;
		}
	}
	
	/// <summary>
	/// Grid cells are one world unit apart. Example: with the 4x3 shift, cell (0,0) maps to (-1.5,
	/// TileBaseHeight, -1) and cell (3,2) maps to (1.5, TileBaseHeight, 1).
	/// </summary>
	private Vector3 GetPositionOfTileIndex(int aCol, int aRow) {
		float dirX = aCol * 1f;
		float dirZ = aRow * 1f;
		Vector3 position = new Vector3(dirX, 0f, dirZ);
		
		// Subtracting the shift both centers the grid and raises it by TileBaseHeight, because the
		// shift's Y is negative.
		position -= FTileShiftValue;
		return position;
	}
	

	//-----------------------------------------------
	// Pragma Public Function
	//-----------------------------------------------
	public void AppearTile() {
		// Recursively activates every tile under the parent; this needs Init to have found the
		// parent.
		FTileParent.SetActiveRecursively(true);
	}
	
	public void DisappearTile() {
		FTileParent.SetActiveRecursively(false);
	}
	
	
	/// <summary>
	/// The clamped size is used for the center, so an out-of-range request is laid out with the
	/// clamped size.
	/// </summary>
	public void SetTileArray(byte aCol, byte aRow) {
		CurrentCol = aCol;
		CurrentRow = aRow;
		CalculateTileCenter();
	}
	
	/// <summary>
	/// Clones the template at aPos, initializes it with the given index and the mesh for its kind,
	/// and records it in FTileData.
	/// </summary>
	public void AddOne(int tileIdx, Vector3 aPos, ETileKind aTKind) {
		if (FOriginTile == null) {
			return;
		}
		
		GameObject tile = Instantiate(FOriginTile, aPos, Quaternion.identity) as GameObject;

		Tile temp = tile.GetComponent<Tile>();
		// The kind is cast to an array slot, so aTKind must be a kind whose mesh
		// LoadTileMeshFormRes filled.
		temp.Init(tileIdx, aTKind, FOriginTileMesh[(int)aTKind]);
		
		// Each tile reports a finished rotation back to UpdateTileLead, which re-links the path
		// across the whole grid.
		temp.OnFinishRotate = new DFinishRotateProcess(UpdateTileLead);
		// Insertion order matches the index order when callers pass TileCount, which keeps index
		// and row-major position aligned.
		FTileData.Add(temp);
		
		// Without a parent the tile stays at the scene root and AppearTile and DisappearTile do
		// not affect it.
		if (FTileParent != null) {
			tile.transform.parent = FTileParent.transform;
		}
	}
	
	/// <summary>
	/// Removes and destroys every tile carrying this index; the index is not reused or compacted,
	/// so later TileCount-based indices can collide with existing ones.
	/// </summary>
	public void DelOne(int tileIdx) {
		// ToArray gives a snapshot, so removing from FTileData inside the loop does not break the
		// enumeration.
		foreach (Tile one in FTileData.ToArray()) {
			if (one.Index == tileIdx) {
				UnityEngine.Object delObj = one.Self;
				FTileData.Remove(one);
				Destroy(delObj);
			}
		}
	}
	

	/// <summary>
	/// The counts form the random-layout budget; fixed stage layouts ignore them.
	/// </summary>
	public void CreateNewMap(byte aCol, byte aRow, byte cntCross, byte cntStraight, byte cntCurve) {
		FCrossCnt = cntCross;
		FStraightCnt = cntStraight;
		FCurveCnt = cntCurve;
		// if useProbability: true, if useCount: false
		FUseStageData = true;
		// Runs before tiles are created, because the random layout reads the probabilities; an
		// all-zero budget turns FUseStageData back off here.
		CalculateProb();
		
		// Old tiles are destroyed before the new size is applied, so fresh indices start again at
		// 0.
		ClearAllTile();
		SetTileArray(aCol, aRow);
		CreateAllTile();
	}
	
	private void CreateAllTile() {
		// Stages 1 to 4 use hand-placed layouts; 0 or any other value uses the random layout sized
		// by the current rows and columns.
		switch (CurrentStageID) {
		case 1:
			CreateMapByID_1();
			break;
		case 2:
			CreateMapByID_2();
			break;
		case 3:
			CreateMapByID_3();
			break;
		case 4:
			CreateMapByID_4();
			break;
		default:
			CreateMapByDefaultTileInfo();
			break;
		}
		
		// empty tile
		GetAllTileIndexInfo();
	}
	
	/// <summary>
	/// Fixed 4x3 layout placed row by row; its index arithmetic in GetDirTile matches only when the
	/// grid was set to 4 columns.
	/// </summary>
	private void CreateMapByID_1() {
		Vector3 position = GetPositionOfTileIndex(0, 0);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);

		position = GetPositionOfTileIndex(1, 0);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);

		position = GetPositionOfTileIndex(2, 0);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);

		position = GetPositionOfTileIndex(3, 0);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);

		position = GetPositionOfTileIndex(0, 1);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);

		position = GetPositionOfTileIndex(1, 1);
		AddOne(TileCount, position, ETileKind.TiKd_Straight);

		position = GetPositionOfTileIndex(2, 1);
		AddOne(TileCount, position, ETileKind.TiKd_Straight);

		position = GetPositionOfTileIndex(3, 1);
		AddOne(TileCount, position, ETileKind.TiKd_Straight);
		
		position = GetPositionOfTileIndex(0, 2);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);
		
		position = GetPositionOfTileIndex(1, 2);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);
		
		position = GetPositionOfTileIndex(2, 2);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);
		
		position = GetPositionOfTileIndex(3, 2);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);
	}
	
	private void CreateMapByID_2() {
		Vector3 position = GetPositionOfTileIndex(0, 0);
		AddOne(TileCount, position, ETileKind.TiKd_Curve);

		position = GetPositionOfTileIndex(1, 0);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);
		
		position = GetPositionOfTileIndex(2, 0);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);

		position = GetPositionOfTileIndex(3, 0);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);

		position = GetPositionOfTileIndex(0, 1);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);

		position = GetPositionOfTileIndex(1, 1);
		AddOne(TileCount, position, ETileKind.TiKd_Straight);

		position = GetPositionOfTileIndex(2, 1);
		AddOne(TileCount, position, ETileKind.TiKd_Straight);

		position = GetPositionOfTileIndex(3, 1);
		AddOne(TileCount, position, ETileKind.TiKd_Straight);
		
		position = GetPositionOfTileIndex(0, 2);
		AddOne(TileCount, position, ETileKind.TiKd_Curve);
		
		position = GetPositionOfTileIndex(1, 2);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);
		
		position = GetPositionOfTileIndex(2, 2);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);
		
		position = GetPositionOfTileIndex(3, 2);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);
	}
	
	/// <summary>
	/// Fixed 3x3 layout, so neighbour lookups line up only when FCurrentCol is 3.
	/// </summary>
	private void CreateMapByID_3() {
		Vector3 position = GetPositionOfTileIndex(0, 0);
		AddOne(TileCount, position, ETileKind.TiKd_Curve);

		position = GetPositionOfTileIndex(1, 0);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);
		
		position = GetPositionOfTileIndex(2, 0);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);

		position = GetPositionOfTileIndex(0, 1);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);

		position = GetPositionOfTileIndex(1, 1);
		AddOne(TileCount, position, ETileKind.TiKd_Straight);

		position = GetPositionOfTileIndex(2, 1);
		AddOne(TileCount, position, ETileKind.TiKd_Straight);

		position = GetPositionOfTileIndex(0, 2);
		AddOne(TileCount, position, ETileKind.TiKd_Curve);
		
		position = GetPositionOfTileIndex(1, 2);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);
		
		position = GetPositionOfTileIndex(2, 2);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);
	}
	
	/// <summary>
	/// Fixed 4x4 layout; rows beyond the clamped row count would sit outside the centered area the
	/// shift was computed for.
	/// </summary>
	private void CreateMapByID_4() {
		Vector3 position = GetPositionOfTileIndex(0, 0);
		AddOne(TileCount, position, ETileKind.TiKd_Curve);

		position = GetPositionOfTileIndex(1, 0);
		AddOne(TileCount, position, ETileKind.TiKd_Curve);

		position = GetPositionOfTileIndex(2, 0);
		AddOne(TileCount, position, ETileKind.TiKd_Straight);

		position = GetPositionOfTileIndex(3, 0);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);

		position = GetPositionOfTileIndex(0, 1);
		AddOne(TileCount, position, ETileKind.TiKd_Straight);

		position = GetPositionOfTileIndex(1, 1);
		AddOne(TileCount, position, ETileKind.TiKd_Straight);

		position = GetPositionOfTileIndex(2, 1);
		AddOne(TileCount, position, ETileKind.TiKd_Straight);

		position = GetPositionOfTileIndex(3, 1);
		AddOne(TileCount, position, ETileKind.TiKd_Curve);
		
		position = GetPositionOfTileIndex(0, 2);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);
		
		position = GetPositionOfTileIndex(1, 2);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);
		
		position = GetPositionOfTileIndex(2, 2);
		AddOne(TileCount, position, ETileKind.TiKd_Straight);
		
		position = GetPositionOfTileIndex(3, 2);
		AddOne(TileCount, position, ETileKind.TiKd_Straight);
		
		position = GetPositionOfTileIndex(0, 3);
		AddOne(TileCount, position, ETileKind.TiKd_Straight);

		position = GetPositionOfTileIndex(1, 3);
		AddOne(TileCount, position, ETileKind.TiKd_Curve);
		
		position = GetPositionOfTileIndex(2, 3);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);

		position = GetPositionOfTileIndex(3, 3);
		AddOne(TileCount, position, ETileKind.TiKd_Cross);
	}
	
	/// <summary>
	/// Fills the grid row by row, so a tile at column j and row i gets index i * columns + j.
	/// </summary>
	private void CreateMapByDefaultTileInfo() {
		// Create random tile
		int iRow = FCurrentRow;
		int iCol = FCurrentCol;

		for (int i = 0; i < iRow; i++) {
			for (int j = 0; j < iCol; j++) {
				Vector3 position = GetPositionOfTileIndex(j, i);
				// FUseStageData is read on every pick, so once the budget runs out later tiles
				// switch to the 50/50 fallback. Example: with 1 cross, 2 straight and 1 curve, a
				// first pick of straight leaves three units and makes each kind one third.
				ETileKind tKind = this.GetRandomTileKind(FUseStageData);
				
				// The budget is reduced and the probabilities recomputed before the next cell is
				// drawn.
				DeleteCreateTileNumber(tKind);
				CalculateProb();
				AddOne(TileCount, position, tKind);
			}
		}
	}

	/// <summary>
	/// Destroys every tile object and empties FTileData; the snapshot keeps removals inside the
	/// loop safe.
	/// </summary>
	public void ClearAllTile() {
		foreach (Tile one in FTileData.ToArray()) {
			FTileData.Remove(one);
			Destroy(one.Self);
		}
		FTileData.Clear();
	}
	
	/// <summary>
	/// Rebuilds the free lists, hides and reshows the grid, then resets every tile's data without
	/// recreating any objects.
	/// </summary>
	public void ResetAllData() {
		// Make Empty tile
		this.GetAllTileIndexInfo();
		
		// Back to Origin
		this.DisappearTile();
		this.AppearTile();
		
		// Reset Data
		this.ResetAllTile();
	}
	
	/// <summary>
	/// Calls ResetData on each tile while keeping its index, kind and position in the list.
	/// </summary>
	public void ResetAllTile() {
		foreach (Tile one in FTileData.ToArray()) {
			one.ResetData();
		}
	}
	
	/// <summary>
	/// Turns the remaining budget into fractions. Example: 2 cross, 5 straight and 3 curve sum to
	/// 10 and give 0.2, 0.5 and 0.3.
	/// </summary>
	private void CalculateProb() {
		// The sum is a float, so the byte counts are divided in floating point rather than as
		// integers.
		float sum = FCrossCnt + FStraightCnt + FCurveCnt;
		
		// An empty budget disables stage data, and it stays disabled until CreateNewMap sets it
		// again.
		if (sum == 0) {
			FUseStageData = false;
			FProb_Cross = 0f;
			FProb_Strai = 0f;
			FProb_Curve = 0f;
		} else {
			FProb_Cross = (FCrossCnt / sum);
			FProb_Strai = (FStraightCnt / sum);
			FProb_Curve = (FCurveCnt / sum);
		}
	}
	
	/// <summary>
	/// Returns -1 when the object has no Tile component, which callers treat as no tile.
	/// </summary>
	public int GetIndex(GameObject obj) {
		Tile temp = obj.GetComponent<Tile>();
		if (temp != null) {
			return temp.Index;
		} else {
			return -1;
		}
	}

	/// <summary>
	/// Returns the first tile with a matching index, or null for negative or unknown indices;
	/// neighbour lookups rely on the null result for off-grid cells.
	/// </summary>
	public Tile GetOne(int tileIdx) {
		if (tileIdx < 0) { return null; }
		
		foreach (Tile one in FTileData.ToArray()) {
			if (one.Index == tileIdx) {
				return one;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns Vector3.zero when nothing is found; it logs only for a null or empty list and stays
	/// silent for an unmatched index.
	/// </summary>
	public Vector3 GetOnePosition(int tileIdx) {
		// error check
		if (FTileData == null) {
			Debug.LogError("GetOnePosition Error: FTileData is null");
			return Vector3.zero;
		}
		if (FTileData.Count == 0) {
			Debug.LogError("GetOnePosition Error: FTileData is empty");
			return Vector3.zero;
		}
		// logic code
		foreach (Tile one in FTileData.ToArray()) {
			if (one.Index == tileIdx) {
				return one.Position;
			}
		}
		return Vector3.zero;
	}
	
	//--타일 회전 요청 from PC
	public bool RotateTile(GameObject aTileObj, bool aClockwise) {
		// error check
		if (aTileObj == null) {
			// Each failed check returns false without starting a rotation.
			return false;	
		}
		
		// The object is mapped to an index and back to the Tile, so only tiles stored in FTileData
		// can rotate.
		int tIndex = GetIndex(aTileObj);
		if (tIndex < 0) {
			return false;
		}
		
		// logic code
		Tile tTemp = GetOne(tIndex);
		if (tTemp == null) {
			return false;	
		}
		
		// The game manager can veto the rotation for this tile; otherwise the result of the
		// animated RotateTo is returned.
		if (!Main.MainMgr.GameMgr.CheckRotateTile(tTemp.Index)) {
			return false;
		}
		
		// Rotation
		return tTemp.RotateTo(GConst.GetRotation(aClockwise, 1, GConst.RotateAngle), GConst.RotateSpeed);
	}
	
	//--타일 회전 요청 from MOBILE
	public bool SetRotateTile(Tile aTile, bool aClockwise) {
		// error check
		if (aTile == null) {
			// Same veto as RotateTile, but the tile is passed directly and SetRotateTo takes no
			// speed value.
			return false;	
		}
		if (!Main.MainMgr.GameMgr.CheckRotateTile(aTile.Index)) {
			return false;
		}
		
		// Rotation
		return aTile.SetRotateTo(GConst.GetRotation(aClockwise, 1, GConst.RotateAngle));
	}
	
	public void ChangeOne(int tileIdx, ETileKind chgKind) {
		Tile targetTile = GetOne(tileIdx);
		// IsDefined keeps an undefined kind value from being cast into an array slot.
		if (targetTile != null && Enum.IsDefined(typeof(ETileKind), chgKind)) {
			targetTile.ChangeTileKindProcess(chgKind, FOriginTileMesh[(int)chgKind]);
		}
	}
	
	// Random Get
	public int GetRandTileIndex() {
		// Returns a list position in 0..Count-1, which equals a tile index only while indices are
		// still the consecutive values from map creation.
		if (FTileData == null) {
			Debug.LogError("GetRandTileIndex Error: FTileData null");
			return -1;
		}
		if (FTileData.Count == 0) {
			Debug.LogError("GetRandTileIndex Error: FTileData is empty");
			return -1;
		}
		return UnityEngine.Random.Range(0, FTileData.Count);
	}
	
	//--타일 정보체크, 초기 위치값 설정 
	public void GetAllTileIndexInfo() {
		// Resets all three free lists to every current tile index, marking every tile as unused.
		FEmptyTileOri.Clear();
		FEmptyTileEx.Clear();
		FEmptyTileTeleport.Clear();
		
		foreach (Tile one in FTileData) {
			FEmptyTileOri.Add(one.Index);
			FEmptyTileEx.Add(one.Index);
			FEmptyTileTeleport.Add(one.Index);
		}
	}
	
	/// <summary>
	/// Uses the row-major index to find the adjacent tile in a direction, and returns null at grid
	/// edges or for out-of-range input.
	/// </summary>
	public Tile GetDirTile(int tileIdx, ETriggerDir aDir) {
		// in range check
		if (tileIdx < 0) { return null; }
		if (tileIdx >= TileCount) { return null; }
		
		// in type check
		if (aDir == ETriggerDir.TD_None) { return null; }
		
		// Example with 4 columns: index 5 lies in row 1, which spans indices 4..7.
		int tileRow = tileIdx / FCurrentCol;
		int tileStart = -1;
		int tileStartMod = 0;
		switch (aDir) {
		// Moving Bottom adds a whole row; past the last row, GetOne finds no such index and
		// returns null.
		case ETriggerDir.TD_Bottom:	tileStart = tileIdx + FCurrentCol;							break;
		case ETriggerDir.TD_Up:	
				tileStart = tileIdx - FCurrentCol;
				// Any negative result becomes -1, which GetOne turns into null.
				if (tileStart < 0) {
					tileStart = -1;		
				}
				break;
		case ETriggerDir.TD_Left:
				// Left must stay within the same row; index 4 with 4 columns gives 3, which is
				// below the row start 4, so no tile is returned.
				tileStartMod = tileRow * FCurrentCol;
				tileStart = tileIdx - 1;
				if (tileStart < tileStartMod) { tileStart = -1; }
				break;
		case ETriggerDir.TD_Right:
				// Right is limited to the row's last index, so index 7 does not wrap around to
				// index 8 in the next row.
				tileStartMod = (tileRow * FCurrentCol) + (FCurrentCol - 1);
				tileStart = tileIdx + 1;
				if (tileStart > tileStartMod) { tileStart = -1; }
				break;
		default:
			break;
		}
		
		return GetOne(tileStart);
	}

	// for EmptyOri
	public void AddUseTileBoth(int tileIdx) {
		// Marks the tile as used in both the Ori and Ex lists.
		AddUseTile(tileIdx);
		AddUseTileEx(tileIdx);
	}
	
	public void DelUseTileBoth(int tileIdx) {
		DelUseTile(tileIdx);
		DelUseTileEx(tileIdx);
	}

	/// <summary>
	/// Marks the tile as used by removing its index from the free list; an index that is already
	/// absent is ignored.
	/// </summary>
	public void AddUseTile(int aTileIdx) {
		if (FEmptyTileOri == null) { return; }
		
		int listPos = FEmptyTileOri.IndexOf(aTileIdx);
		if (listPos != -1) {
			FEmptyTileOri.RemoveAt(listPos);	
		}
	}
	
	/// <summary>
	/// Marks the tile as free again, adding its index only if it is absent, so the list never holds
	/// duplicates.
	/// </summary>
	public void DelUseTile(int aTileIdx) {
		if (FEmptyTileOri == null) { return; }
		
		int listPos = FEmptyTileOri.IndexOf(aTileIdx);
		if (listPos == -1) {
			FEmptyTileOri.Add(aTileIdx);	
		}
	}
	
	/// <summary>
	/// Marks as used the square of side aroundLevel centered on the tile, clipped to the grid and
	/// excluding the tile itself. Example with a 5x5 grid: tile 12 at level 3 removes 6, 7, 8, 11,
	/// 13, 16, 17 and 18.
	/// </summary>
	public void AddUseTileAround(int aTileIdx, int aroundLevel) {
		if (FEmptyTileOri == null) { return; }
		// aroundLevel = GET AWAY LEVEL : MAX: 3 5 7 9
		if (aroundLevel % 2 == 0) { return; }
		// Only odd levels smaller than both grid sizes pass; level 1 leaves an empty ring and
		// changes nothing.
		if (aroundLevel >= FCurrentRow) { return; }
		if (aroundLevel >= FCurrentCol) { return; }
		
		// Row and column come from the row-major index, as in GetDirTile.
		int tileRow = aTileIdx / FCurrentCol;
		
		// Half-width of the square: level 3 gives 1 and level 5 gives 2.
		int tileInterval = (aroundLevel - 1) / 2;
		int tileCol = aTileIdx - (tileRow * FCurrentCol);
		
		int aroundRowStart = -tileInterval;
		int aroundRowEnd = tileInterval;
		// On the first or last row, only the row bound beyond the edge is moved to the tile's row;
		// the rows on the inner side are kept. The row bounds checks in the loop still guard the
		// general case.
		if (tileRow == 0) {
			aroundRowStart = aroundRowStart + tileInterval;
		} else if (tileRow == FCurrentRow - 1) {
			aroundRowEnd = aroundRowEnd - tileInterval;
		}
	
		// Example at corner tile 0 with 5 columns and level 3: rows 0..1 are scanned and tiles 1,
		// 5 and 6 are affected.
		for (int i = aroundRowStart; i <= aroundRowEnd; i++) {
			int targetRow = tileRow + i;
			if (targetRow < 0) { continue; }
			if (targetRow >= FCurrentRow) { continue; }
			
			// The column window is clipped against the target row's own bounds, so the square
			// never wraps into an adjacent row.
			int tileRowStart = (targetRow * FCurrentCol);
			int tileRowEnd = tileRowStart + FCurrentCol - 1;
			int tileBasePos = tileRowStart + tileCol;
			for (int j = -tileInterval; j <= tileInterval; j++) {
				int targetTile = tileBasePos + j;
				
				if (targetTile < tileRowStart) { continue; }
				if (targetTile > tileRowEnd) { continue; }
				// The center tile is skipped, so its own free or used state is left unchanged.
				if (targetTile == aTileIdx) { continue; }
				AddUseTile(targetTile);
			}
		}
	}
	
	/// <summary>
	/// Same square as AddUseTileAround, but each tile in it is returned to the free list.
	/// </summary>
	public void DelUseTileAround(int aTileIdx, int aroundLevel) {
		if (FEmptyTileOri == null) { return; }
		// aroundLevel = GET AWAY LEVEL : MAX: 3 5 7 9
		if (aroundLevel % 2 == 0) { return; }
		if (aroundLevel >= FCurrentRow) { return; }
		if (aroundLevel >= FCurrentCol) { return; }
		
		int tileRow = aTileIdx / FCurrentCol;
		
		int tileInterval = (aroundLevel - 1) / 2;
		int tileCol = aTileIdx - (tileRow * FCurrentCol);
		
		int aroundRowStart = -tileInterval;
		int aroundRowEnd = tileInterval;
		if (tileRow == 0) {
			aroundRowStart = aroundRowStart + tileInterval;
		} else if (tileRow == FCurrentRow - 1) {
			aroundRowEnd = aroundRowEnd - tileInterval;
		}
	
		for (int i = aroundRowStart; i <= aroundRowEnd; i++) {
			int targetRow = tileRow + i;
			if (targetRow < 0) { continue; }
			if (targetRow >= FCurrentRow) { continue; }
			
			int tileRowStart = (targetRow * FCurrentCol);
			int tileRowEnd = tileRowStart + FCurrentCol - 1;
			int tileBasePos = tileRowStart + tileCol;
			for (int j = -tileInterval; j <= tileInterval; j++) {
				int targetTile = tileBasePos + j;
				
				if (targetTile < tileRowStart) { continue; }
				if (targetTile > tileRowEnd) { continue; }
				if (targetTile == aTileIdx) { continue; }
				DelUseTile(targetTile);
			}
		}
	}
	
	/// <summary>
	/// Returns -1 when no free tile remains; otherwise a uniformly chosen free index.
	/// </summary>
	public int GetRandEmptyTileFormOri() {
		if (FEmptyTileOri == null) { return -1; }
		if (FEmptyTileOri.Count == 0) { return -1; }
		
		int randId = UnityEngine.Random.Range(0, FEmptyTileOri.Count);
		return (int)FEmptyTileOri[randId];
	}

	/// <summary>
	/// Logs each free index in list order; it is a diagnostic with no effect on state.
	/// </summary>
	public void ListEmptyTileFormOri() {
		if (FEmptyTileOri == null) { return; }
		if (FEmptyTileOri.Count == 0) { return; }
		
		for (int i = 0; i < FEmptyTileOri.Count; i++) {
			Debug.Log((int)FEmptyTileOri[i]);
		}
	}
	
	/// <summary>
	/// Ex-list counterpart of AddUseTile, with the same remove-if-present rule.
	/// </summary>
	public void AddUseTileEx(int aTileIdx) {
		if (FEmptyTileEx == null) { return; }
		
		int listPos = FEmptyTileEx.IndexOf(aTileIdx);
		if (listPos != -1) {
			FEmptyTileEx.RemoveAt(listPos);	
		}
	}
	
	/// <summary>
	/// Ex-list counterpart of DelUseTile, adding the index only when it is absent.
	/// </summary>
	public void DelUseTileEx(int aTileIdx) {
		if (FEmptyTileEx == null) { return; }
		
		int listPos = FEmptyTileEx.IndexOf(aTileIdx);
		if (listPos == -1) {
			FEmptyTileEx.Add(aTileIdx);	
		}
	}
	
	/// <summary>
	/// Same square selection as AddUseTileAround, applied to the Ex list.
	/// </summary>
	public void AddUseTileExAround(int aTileIdx, int aroundLevel) {
		if (FEmptyTileEx == null) { return; }
		// aroundLevel = GET AWAY LEVEL : MAX: 3 5 7 9
		if (aroundLevel % 2 == 0) { return; }
		if (aroundLevel >= FCurrentRow) { return; }
		if (aroundLevel >= FCurrentCol) { return; }
		
		int tileRow = aTileIdx / FCurrentCol;
		
		int tileInterval = (aroundLevel - 1) / 2;
		int tileCol = aTileIdx - (tileRow * FCurrentCol);
		
		int aroundRowStart = -tileInterval;
		int aroundRowEnd = tileInterval;
		if (tileRow == 0) {
			aroundRowStart = aroundRowStart + tileInterval;
		} else if (tileRow == FCurrentRow - 1) {
			aroundRowEnd = aroundRowEnd - tileInterval;
		}
	
		for (int i = aroundRowStart; i <= aroundRowEnd; i++) {
			int targetRow = tileRow + i;
			if (targetRow < 0) { continue; }
			if (targetRow >= FCurrentRow) { continue; }
			
			int tileRowStart = (targetRow * FCurrentCol);
			int tileRowEnd = tileRowStart + FCurrentCol - 1;
			int tileBasePos = tileRowStart + tileCol;
			for (int j = -tileInterval; j <= tileInterval; j++) {
				int targetTile = tileBasePos + j;
				
				if (targetTile < tileRowStart) { continue; }
				if (targetTile > tileRowEnd) { continue; }
				if (targetTile == aTileIdx) { continue; }
				AddUseTileEx(targetTile);
			}
		}
	}
	
	/// <summary>
	/// Same square selection as DelUseTileAround, returning tiles to the Ex list.
	/// </summary>
	public void DelUseTileExAround(int aTileIdx, int aroundLevel) {
		if (FEmptyTileEx == null) { return; }
		// aroundLevel = GET AWAY LEVEL : MAX: 3 5 7 9
		if (aroundLevel % 2 == 0) { return; }
		if (aroundLevel >= FCurrentRow) { return; }
		if (aroundLevel >= FCurrentCol) { return; }
		
		int tileRow = aTileIdx / FCurrentCol;
		
		int tileInterval = (aroundLevel - 1) / 2;
		int tileCol = aTileIdx - (tileRow * FCurrentCol);
		
		int aroundRowStart = -tileInterval;
		int aroundRowEnd = tileInterval;
		if (tileRow == 0) {
			aroundRowStart = aroundRowStart + tileInterval;
		} else if (tileRow == FCurrentRow - 1) {
			aroundRowEnd = aroundRowEnd - tileInterval;
		}
	
		for (int i = aroundRowStart; i <= aroundRowEnd; i++) {
			int targetRow = tileRow + i;
			if (targetRow < 0) { continue; }
			if (targetRow >= FCurrentRow) { continue; }
			
			int tileRowStart = (targetRow * FCurrentCol);
			int tileRowEnd = tileRowStart + FCurrentCol - 1;
			int tileBasePos = tileRowStart + tileCol;
			for (int j = -tileInterval; j <= tileInterval; j++) {
				int targetTile = tileBasePos + j;
				
				if (targetTile < tileRowStart) { continue; }
				if (targetTile > tileRowEnd) { continue; }
				if (targetTile == aTileIdx) { continue; }
				DelUseTileEx(targetTile);
			}
		}
	}
	
	/// <summary>
	/// Random free index from the Ex list, or -1 when it is empty.
	/// </summary>
	public int GetRandEmptyTileFormEx() {
		if (FEmptyTileEx == null) { return -1; }
		if (FEmptyTileEx.Count == 0) { return -1; }
		
		int randId = UnityEngine.Random.Range(0, FEmptyTileEx.Count);
		return (int)FEmptyTileEx[randId];
	}

	// 텔레포트 지점
	public void AddUseTileTeleport(int aTileIdx) {
		// The teleport list has single-index marking only, with no around-area variant.
		if (FEmptyTileTeleport == null) { return; }
		
		int listPos = FEmptyTileTeleport.IndexOf(aTileIdx);
		if (listPos != -1) {
			FEmptyTileTeleport.RemoveAt(listPos);	
		}
	}
	
	/// <summary>
	/// Adds the index back only when absent, keeping the list free of duplicates.
	/// </summary>
	public void DelUseTileTeleport(int aTileIdx) {
		if (FEmptyTileTeleport == null) { return; }
		
		int listPos = FEmptyTileTeleport.IndexOf(aTileIdx);
		if (listPos == -1) {
			FEmptyTileTeleport.Add(aTileIdx);	
		}
	}
	
	/// <summary>
	/// Random free teleport index, or -1 when none remain.
	/// </summary>
	public int GetRandEmptyTileFormTeleport() {
		if (FEmptyTileTeleport == null) { return -1; }
		if (FEmptyTileTeleport.Count == 0) { return -1; }
		
		int randId = UnityEngine.Random.Range(0, FEmptyTileTeleport.Count);
		return (int)FEmptyTileTeleport[randId];
	}
	
	
	// Effect
	public void ChangeOneEffect(int tileIdx, ETileEffect aEft) {
		Tile targetTile = GetOne(tileIdx);
		// IsDefined filters out effect values outside the enum before they reach the tile.
		if (targetTile != null && Enum.IsDefined(typeof(ETileEffect), aEft)) {
			targetTile.ChangeEffect(aEft);
		}
	}
	
	/// <summary>
	/// Unknown indices are ignored without an error.
	/// </summary>
	public void NormalOneEffect(int tileIdx) {
		Tile targetTile = GetOne(tileIdx);
		if (targetTile != null) {
			targetTile.ClearEffect();
		}
	}
	
	/// <summary>
	/// Sets the state directly; an unmatched index does nothing.
	/// </summary>
	public void SetOneState(int tileIdx, ETileState tileSta) {
		Tile targetTile = GetOne(tileIdx);
		if (targetTile != null) {
			targetTile.State = tileSta;
		}
	}
	
	public ETileState GetOneState(int tileIdx) {
		Tile targetTile = GetOne(tileIdx);
		if (targetTile != null) {
			return targetTile.State;
		}
		// A missing tile reads as a barrier, so callers treat off-grid cells as blocked.
		return ETileState.TiSt_Barrier;
	}
	
	// setLink
	private void LinkToLinkProcess(int tileIdx, ETriggerDir aEnterDir) {
		// The static counter is reset before linking starts from the player's tile.
		Tile.SafeCount = 0;
		ClearLightPoint();
		
		// #1: Check PlayTile
		Tile currentTile = GetOne(tileIdx);
		// Without a tile at the player's index, no path is linked.
		if (currentTile == null) { return; }
		
		// #2: Start Point
		currentTile.Attach(ETileState.TiSt_Through, aEnterDir);
	}

	/// <summary>
	/// Clears the state and checked flag of every tile so the next link pass starts from a clean
	/// grid.
	/// </summary>
	private void InitAllTileState() {
		foreach (Tile one in FTileData.ToArray()) {
			one.InitStateAndChecked(false);
		}
	}

	/// <summary>
	/// Called through each tile's OnFinishRotate; a true argument also tells the role manager that
	/// the rotation ended.
	/// </summary>
	public void UpdateTileLead(bool updatePlayerMove) {
		if (updatePlayerMove) {
			Main.MainMgr.GameMgr.RoleMgr.OnTileFinishRotate();
		}
		
		// States are cleared before re-linking, so marks from the previous layout do not remain
		// once a tile has turned.
		InitAllTileState();
		
		// Linking restarts from the player's current tile and entry direction as held by the game
		// manager.
		LinkToLinkProcess(Main.MainMgr.GameMgr.PlayerCurrentTile, Main.MainMgr.GameMgr.PlayerCurEnterDir);
	}

	//--방향 이동 체크
	public void GetGoalTile(int aTileIdx, ETriggerDir aDir, out Tile goalTile, out ETriggerDir enterDir) {
		// Outputs start as "no move", so every early return below means the player cannot go that
		// way.
		goalTile = null;
		enterDir = ETriggerDir.TD_None;
		
		// ##STEP 1: CHECK 'Current Tile'
		Tile currentTile = GetOne(aTileIdx);
		// An unknown tile or an empty direction stops the check.
		if (currentTile == null) { return; }
		if (aDir == ETriggerDir.TD_None) { return; }

		// ##STEP 2: CHECK 'Export-Tile'
		Tile exportTile = currentTile.GetExportTile(aDir);
		// No tile in that direction, or a neighbour whose effect is NonPass, blocks the move.
		if (exportTile == null) { return; }
		
			// CHECK TILE EFFECT: can not enter non-pass type
		if (exportTile.Effect == ETileEffect.TiEf_NonPass) { return; }
		
		// ##STEP 3: CHECK 'Enter-Tile'
		TileTrigger enterTrigger = currentTile.GetEnterTriggerFormExportTile(aDir);
		// The current tile must provide a trigger facing the neighbour, and that trigger must be
		// linked to one on the neighbour.
		if (enterTrigger == null) { return; }
		
		// ##STEP 4: LINK'ing check
		if (enterTrigger != null && enterTrigger.LinkedTrigger == null) { return; }
		// The neighbour must accept entry from the direction of the linked trigger.
		if (!exportTile.CheckPass(enterTrigger.LinkedTrigger.TriDir)) { return; }
		
		// On success the goal is the neighbour, and the entry direction is the linked trigger's
		// side of it.
		goalTile = exportTile;
		enterDir = enterTrigger.LinkedTrigger.TriDir;
	}

	private static void ClearLightPoint() {
	}

	public static void AddPoint(Vector3 aPos) {
	}
}
