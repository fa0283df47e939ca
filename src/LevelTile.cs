/*
 * Represents one cell of a layered grid level: its tile shape, rotations, skin indices and
 * position, plus the tile and object GameObjects it spawns and destroys. CalculateBestTileType
 * reads neighbour slots 0-8 (same level) and 9-17 (slopes) and returns a shape and Y rotation by
 * testing patterns from most to least connected. When it picks a slope it also blocks neighbouring
 * cells and records openings in neighbours' OpenPos, which DeleteTile reverses using the stored
 * rotation. Save and Load convert the cell to and from LevelTileData.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Level tile class.
/// </summary>
public class LevelTile
{
	// Saved
	public TileType type { get; private set; } // Type of tile
	/// <summary>
	/// Degrees about the Y axis; DeleteTile compares it with 0, 90, 180 and 270 to decide which
	/// slope openings to remove, so any other value leaves those marks in place.
	/// </summary>
	public float rotTile { get; private set; } // Tile rotation count
	public float rotObj { get; private set; } // Object rotation count
	public int idTile { get; private set; } // Index of tile skin in the choosen level skin
	public int idObj { get; private set; } // Index of object skin in the choosen level skin
	public int posX { get; private set; } // 3D position on the X axis
	public int posY { get; private set; } // 3D position on the Y axis
	public int posZ { get; private set; } // 3D position on the Z axis
	/// <summary>
	/// Set when a neighbouring cell becomes a slope and cleared by that slope's DeleteTile; a
	/// blocked neighbour still reads as open from a tile whose OpenPos names that side.
	/// </summary>
	public bool IsBlocked { get; private set; } // Is the tile blocked cuz of an occupied slope
	public GameObject objTile { get; private set; } // Tile game object
	public GameObject objObj { get; private set; } // Object game object
	/// <summary>
	/// Sides of this cell that a neighbouring slope opens onto; the side tests in
	/// CalculateBestTileType read it, and Save stores it as bytes.
	/// </summary>
	public HashSet<TileNeightbourPos> OpenPos { get; private set; } // Indexes list of slope neighbours opened

	/// <summary>
	/// Holds LevelEditor.NeighbourCount entries in the slot layout that LevelEditor.GetTileNeighbours
	/// fills; entries may be null.
	/// </summary>
	public LevelTile[] neighbours { get; set; } // Neighbours tile list

	// Shortcuts
	public bool IsEmpty { get { return type == TileType.Empty; } }
	public bool IsSlope { get { return type == TileType.Slope1 || type == TileType.Slope2; } }
	/// <summary>
	/// Both flags test the spawned GameObjects, not type, so a cell typed through Load or
	/// UpdateType without spawning reports no tile.
	/// </summary>
	public bool HasTile { get { return objTile != null; } }
	public bool HasObject { get { return objObj != null; } }

	/// <summary>
	/// Constructor.
	/// </summary>
	public LevelTile(int posY, int posX, int posZ)
	{
		// Init
		this.posY = posY;
		this.posX = posX;
		this.posZ = posZ;

		// set
		rotTile = 0.0f;
		idTile = 0;
		idObj = 0;
		type = TileType.Empty;
		OpenPos = new HashSet<TileNeightbourPos>();
	}

	/// <summary>
	/// Calculate best type for current tile, nautre D:
	/// </summary>
	public void CalculateBestTileType(bool isNeighbour, out TileType tileType, out float rot)
	{
		// Check if has to be calculated
		if (isNeighbour && type == TileType.Empty) {
			// Only neighbour recalculation skips empty cells; the tile being edited (isNeighbour
			// false) is classified even when empty.
			tileType = TileType.Empty;
			rot = 0.0f;
			return;
		}

		// Same level
		LevelTile nTL = neighbours[0];
		LevelTile nT = neighbours[1];
		LevelTile nTR = neighbours[2];
		LevelTile nL = neighbours[3];
		LevelTile n = neighbours[4];
		LevelTile nR = neighbours[5];
		LevelTile nBL = neighbours[6];
		LevelTile nB = neighbours[7];
		LevelTile nBR = neighbours[8];
		// Slopes
		LevelTile nLTL = neighbours[9];
		LevelTile nLT = neighbours[10];
		LevelTile nLTR = neighbours[11];
		LevelTile nRTL = neighbours[12];
		LevelTile nRT = neighbours[13];
		LevelTile nRTR = neighbours[14];
		LevelTile nRBL = neighbours[15];
		LevelTile nRB = neighbours[16];
		LevelTile nRBR = neighbours[17];

		// Calculate shortcuts
		bool pTL = (nTL != null && !nTL.IsEmpty && !nTL.IsSlope && (!nB.IsBlocked && !nT.IsBlocked) && !(nB.IsSlope || nT.IsSlope));
		// A side is open when the neighbour is a plain filled tile, or when it is a slope or
		// blocked cell and this tile's OpenPos lists that side; if nT is a slope, pTOpen is true
		// only when OpenPos contains T.
		bool pTOpen = (nT != null && (!(nT.IsEmpty || nT.IsSlope || nT.IsBlocked) || (nT.IsSlope && OpenPos.Contains(TileNeightbourPos.T)) || (nT.IsBlocked && OpenPos.Contains(TileNeightbourPos.T))));
		bool pTR = (nTR != null && !nTR.IsEmpty && !nTR.IsSlope && (!nL.IsBlocked && !nT.IsBlocked) && !(nL.IsSlope || nT.IsSlope));
		bool pLOpen = (nL != null && (!(nL.IsEmpty || nL.IsSlope || nL.IsBlocked) || (nL.IsSlope && OpenPos.Contains(TileNeightbourPos.L)) || (nL.IsBlocked && OpenPos.Contains(TileNeightbourPos.L))));
		bool pN = (n != null && !n.IsEmpty && !n.IsSlope && (!nL.IsBlocked && !nR.IsBlocked) && !(nL.IsSlope || nR.IsSlope));
		bool pROpen = (nR != null && (!(nR.IsEmpty || nR.IsSlope || nR.IsBlocked) || (nR.IsSlope && OpenPos.Contains(TileNeightbourPos.R)) || (nR.IsBlocked && OpenPos.Contains(TileNeightbourPos.R))));
		bool pBL = (nBL != null && !nBL.IsEmpty && !nBL.IsSlope && (!nB.IsBlocked && !nR.IsBlocked) && !(nB.IsSlope || nR.IsSlope));
		bool pBOpen = (nB != null && (!(nB.IsEmpty || nB.IsSlope || nB.IsBlocked) || (nB.IsSlope && OpenPos.Contains(TileNeightbourPos.B)) || (nB.IsBlocked && OpenPos.Contains(TileNeightbourPos.B))));
		// pBREmpty and pRTEmpty require slots 8 and 13 to be empty because a slope blocks them;
		// each flag ending in Free is true when its slope slot holds a non-empty tile.
		bool pBREmpty = (nBR != null && nBR.IsEmpty);
		bool pLTFree = (nLT != null && !nLT.IsEmpty);
		bool pLTLFree = (nLTL != null && !nLTL.IsEmpty);
		bool pLTRFree = (nLTR != null && !nLTR.IsEmpty);
		bool pRTLFree = (nRTL != null && !nRTL.IsEmpty);
		bool pRTEmpty = (nRT != null && nRT.IsEmpty);
		bool pRTRFree = (nRTR != null && !nRTR.IsEmpty);
		bool pRBLFree = (nRBL != null && !nRBL.IsEmpty);
		bool pRBFree = (nRB != null && !nRB.IsEmpty);
		bool pRBRFree = (nRBR != null && !nRBR.IsEmpty);
		// Slope2 cases
		if (pBREmpty && pRTEmpty)
		{
			// Slope2 is tried before Slope1, so the two-cell slope wins when both fit. Each
			// rotation needs one side open, a filled far cell and one other side closed: L with B
			// closed at 0, R with T at 90, B with L at 180, T with R at 270.
			if (pLOpen && pRBRFree && !pBOpen)
			{
				// These neighbour changes happen during calculation even if the caller never
				// spawns the result, and DeleteTile undoes them only when rotTile matches the
				// returned rot. At 0, slots 8 and 13 are blocked, nL gains B and nRBR gains L.
				nBR.IsBlocked = true;
				nRT.IsBlocked = true;
				nL.OpenPos.Add(TileNeightbourPos.B);
				nRBR.OpenPos.Add(TileNeightbourPos.L);
				tileType = TileType.Slope2;
				rot = 0.0f;
				return;
			}

			if (pROpen && pRTRFree && !pTOpen)
			{
				nBR.IsBlocked = true;
				nRT.IsBlocked = true;
				nR.OpenPos.Add(TileNeightbourPos.T);
				nRTR.OpenPos.Add(TileNeightbourPos.R);
				tileType = TileType.Slope2;
				rot = 90.0f;
				return;
			}

			if (pBOpen && pRBLFree && !pLOpen)
			{
				nBR.IsBlocked = true;
				nRT.IsBlocked = true;
				nB.OpenPos.Add(TileNeightbourPos.L);
				nRBL.OpenPos.Add(TileNeightbourPos.B);
				tileType = TileType.Slope2;
				rot = 180.0f;
				return;
			}

			if (pTOpen && pRBFree && !pROpen)
			{
				nBR.IsBlocked = true;
				nRT.IsBlocked = true;
				nT.OpenPos.Add(TileNeightbourPos.R);
				nRB.OpenPos.Add(TileNeightbourPos.T);
				tileType = TileType.Slope2;
				rot = 270.0f;
				return;
			}
		}

		// Slope1 cases
		if (pBREmpty)
		{
			// Slope1 blocks only slot 8 and takes its far cell from slots 9-12 instead of 14-17.
			if (pLOpen && pRTLFree && !pBOpen)
			{
				nBR.IsBlocked = true;
				nL.OpenPos.Add(TileNeightbourPos.B);
				nRTL.OpenPos.Add(TileNeightbourPos.L);
				tileType = TileType.Slope1;
				rot = 0.0f;
				return;
			}

			if (pROpen && pLTLFree && !pTOpen)
			{
				nBR.IsBlocked = true;
				nR.OpenPos.Add(TileNeightbourPos.T);
				nLTL.OpenPos.Add(TileNeightbourPos.R);
				tileType = TileType.Slope1;
				rot = 90.0f;
				return;
			}

			if (pBOpen && pLTFree && !pLOpen)
			{
				nBR.IsBlocked = true;
				nB.OpenPos.Add(TileNeightbourPos.L);
				nLT.OpenPos.Add(TileNeightbourPos.B);
				tileType = TileType.Slope1;
				rot = 180.0f;
				return;
			}

			if (pTOpen && pLTRFree && !pROpen)
			{
				nBR.IsBlocked = true;
				nT.OpenPos.Add(TileNeightbourPos.R);
				nLTR.OpenPos.Add(TileNeightbourPos.T);
				tileType = TileType.Slope1;
				rot = 270.0f;
				return;
			}
		}

		// Center
		if (pTL && pTOpen && pTR && pLOpen && pN && pROpen && pBL && pBOpen)
		{
			// Center needs all four sides and all four corner flags. The groups below test ever
			// smaller subsets, so their order decides the result: moving a looser pattern earlier
			// would hide every stricter one after it.
			tileType = TileType.Center;
			rot = 0.0f;
			return;
		}

		// Open1Corner
		if (pROpen && pBL && pBOpen && pTL && pTOpen && pTR && pLOpen)
		{
			// Each Open1Corner rotation drops one corner flag: pN at 0, pBL at 90, pTL at 180 and
			// pTR at 270.
			tileType = TileType.Open1Corner;
			rot = 0.0f;
			return;
		}
		if (pBOpen && pTL && pTOpen && pTR && pLOpen && pN && pROpen)
		{
			tileType = TileType.Open1Corner;
			rot = 90.0f;
			return;
		}
		if (pTOpen && pTR && pLOpen && pN && pROpen && pBL && pBOpen)
		{
			tileType = TileType.Open1Corner;
			rot = 180.0f;
			return;
		}
		if (pLOpen && pN && pROpen && pBL && pBOpen && pTL && pTOpen)
		{
			tileType = TileType.Open1Corner;
			rot = 270.0f;
			return;
		}

		// Open2CornersDiagonal
		if (pTOpen && pTR && pLOpen && pROpen && pBL && pBOpen)
		{
			// Four sides with two corners: pTR and pBL at 0, pN and pTL at 90.
			tileType = TileType.Open2CornersDiagonal;
			rot = 0.0f;
			return;
		}
		if (pLOpen && pN && pROpen && pBOpen && pTL && pTOpen)
		{
			tileType = TileType.Open2CornersDiagonal;
			rot = 90.0f;
			return;
		}

		// Open2Corners
		if (pROpen && pBL && pBOpen && pTL && pTOpen && pLOpen)
		{
			// Four sides with two corners: pBL and pTL at 0, pTL and pTR at 90, pTR and pN at 180,
			// pN and pBL at 270.
			tileType = TileType.Open2Corners;
			rot = 0.0f;
			return;
		}
		if (pBOpen && pTL && pTOpen && pTR && pLOpen && pROpen)
		{
			tileType = TileType.Open2Corners;
			rot = 90.0f;
			return;
		}
		if (pTOpen && pTR && pLOpen && pN && pROpen && pBOpen)
		{
			tileType = TileType.Open2Corners;
			rot = 180.0f;
			return;
		}
		if (pLOpen && pN && pROpen && pBL && pBOpen && pTOpen)
		{
			tileType = TileType.Open2Corners;
			rot = 270.0f;
			return;
		}

		// Open3Corners
		if (pTOpen && pTR && pLOpen && pROpen && pBOpen)
		{
			// Four sides with a single corner: pTR, pN, pBL and pTL for 0, 90, 180 and 270.
			tileType = TileType.Open3Corners;
			rot = 0.0f;
			return;
		}
		if (pLOpen && pN && pROpen && pBOpen && pTOpen)
		{
			tileType = TileType.Open3Corners;
			rot = 90.0f;
			return;
		}
		if (pROpen && pBL && pBOpen && pTOpen && pLOpen)
		{
			tileType = TileType.Open3Corners;
			rot = 180.0f;
			return;
		}
		if (pBOpen && pTL && pTOpen && pLOpen && pROpen)
		{
			tileType = TileType.Open3Corners;
			rot = 270.0f;
			return;
		}

		// Open1Side
		if (pBOpen && pTL && pTOpen && pTR && pLOpen)
		{
			// Three sides plus two corners; the side left out is R at 0, B at 90, T at 180 and L
			// at 270.
			tileType = TileType.Open1Side;
			rot = 0.0f;
			return;
		}
		if (pTOpen && pTR && pLOpen && pN && pROpen)
		{
			tileType = TileType.Open1Side;
			rot = 90.0f;
			return;
		}
		if (pLOpen && pN && pROpen && pBL && pBOpen)
		{
			tileType = TileType.Open1Side;
			rot = 180.0f;
			return;
		}
		if (pROpen && pBL && pBOpen && pTL && pTOpen)
		{
			tileType = TileType.Open1Side;
			rot = 270.0f;
			return;
		}

		// Open1Corner1SideLeft
		if (pBOpen && pTL && pTOpen && pLOpen)
		{
			// Three sides with one corner: at 0, sides B, T and L with pTL; at 90, sides T, L and
			// R with pTR.
			tileType = TileType.Open1Corner1SideLeft;
			rot = 0.0f;
			return;
		}
		if (pTOpen && pTR && pLOpen && pROpen)
		{
			tileType = TileType.Open1Corner1SideLeft;
			rot = 90.0f;
			return;
		}
		if (pLOpen && pN && pROpen && pBOpen)
		{
			tileType = TileType.Open1Corner1SideLeft;
			rot = 180.0f;
			return;
		}
		if (pROpen && pBL && pBOpen && pTOpen)
		{
			tileType = TileType.Open1Corner1SideLeft;
			rot = 270.0f;
			return;
		}

		// Open1Corner1SideRight
		if (pTOpen && pTR && pLOpen && pBOpen)
		{
			// The other one-corner set: at 0, sides T, L and B with pTR; at 90, sides L, R and T
			// with pN.
			tileType = TileType.Open1Corner1SideRight;
			rot = 0.0f;
			return;
		}
		if (pLOpen && pN && pROpen && pTOpen)
		{
			tileType = TileType.Open1Corner1SideRight;
			rot = 90.0f;
			return;
		}
		if (pROpen && pBL && pBOpen && pLOpen)
		{
			tileType = TileType.Open1Corner1SideRight;
			rot = 180.0f;
			return;
		}
		if (pBOpen && pTL && pTOpen && pROpen)
		{
			tileType = TileType.Open1Corner1SideRight;
			rot = 270.0f;
			return;
		}

		// Branch cross
		if (pTOpen && pLOpen && pROpen && pBOpen)
		{
			// Reached with all four sides open only when no corner pattern above matched.
			tileType = TileType.BranchCross;
			rot = 0.0f;
			return;
		}

		// Branch T
		if (pBOpen && pTOpen && pLOpen)
		{
			// Three sides open with no matching corner; the missing side is R, B, T and L for 0,
			// 90, 180 and 270.
			tileType = TileType.BranchT;
			rot = 0.0f;
			return;
		}
		if (pTOpen && pLOpen && pROpen)
		{
			tileType = TileType.BranchT;
			rot = 90.0f;
			return;
		}
		if (pLOpen && pROpen && pBOpen)
		{
			tileType = TileType.BranchT;
			rot = 180.0f;
			return;
		}
		if (pROpen && pBOpen && pTOpen)
		{
			tileType = TileType.BranchT;
			rot = 270.0f;
			return;
		}

		// Corner
		if (pTOpen && pTR && pLOpen)
		{
			// Two sides plus one corner: T and L with pTR at 0, L and R with pN at 90, R and B
			// with pBL at 180, B and T with pTL at 270.
			tileType = TileType.Corner;
			rot = 0.0f;
			return;
		}
		if (pLOpen && pN && pROpen)
		{
			tileType = TileType.Corner;
			rot = 90.0f;
			return;
		}
		if (pROpen && pBL && pBOpen)
		{
			tileType = TileType.Corner;
			rot = 180.0f;
			return;
		}
		if (pBOpen && pTL && pTOpen)
		{
			tileType = TileType.Corner;
			rot = 270.0f;
			return;
		}

		// Turn
		if (pTOpen && pLOpen)
		{
			// Turn takes the side pairs T-L, L-R, R-B and B-T; Straight below takes the remaining
			// pairs T-R and L-B.
			tileType = TileType.Turn;
			rot = 0.0f;
			return;
		}
		if (pLOpen && pROpen)
		{
			tileType = TileType.Turn;
			rot = 90.0f;
			return;
		}
		if (pROpen && pBOpen)
		{
			tileType = TileType.Turn;
			rot = 180.0f;
			return;
		}
		if (pBOpen && pTOpen)
		{
			tileType = TileType.Turn;
			rot = 270.0f;
			return;
		}

		// Straight
		if (pTOpen && pROpen)
		{
			tileType = TileType.Straight;
			rot = 90.0f;
			return;
		}
		if (pLOpen && pBOpen)
		{
			tileType = TileType.Straight;
			rot = 0.0f;
			return;
		}

		// End
		if (pLOpen)
		{
			// A single open side, checked in the order L, R, B, T.
			tileType = TileType.End;
			rot = 0.0f;
			return;
		}
		if (pROpen)
		{
			tileType = TileType.End;
			rot = 90.0f;
			return;
		}
		if (pBOpen)
		{
			tileType = TileType.End;
			rot = 180.0f;
			return;
		}
		if (pTOpen)
		{
			tileType = TileType.End;
			rot = 270.0f;
			return;
		}

		// Last resort
		tileType = TileType.End;
		rot = 0.0f;
	}

	/// <summary>
	/// Updates tile type.
	/// </summary>
	public void UpdateType(TileType type)
	{
		// Apply
		this.type = type;
	}

	/// <summary>
	/// Spawn tile;
	/// </summary>
	public void SpawnTile(TileType type, Transform parent, GameObject prefab, Vector3 position, float rotTile, int idTile)
	{
		// Delete previous
		DeleteTile();

		// Check
		this.type = type;
		// DeleteTile has already reset type and reversed any slope marks; the new type and ids are
		// stored even when prefab is null, leaving the cell typed but with no object.
		this.rotTile = rotTile;
		this.idTile = idTile;

		// Get
		if (prefab != null) {
			// Instantiate
			objTile = Object.Instantiate(prefab, position, Quaternion.Euler(0.0f, rotTile, 0.0f));
			objTile.name = prefab.name;
			objTile.transform.parent = parent;
		}
	}

	/// <summary>
	/// Rotates the tile.
	/// </summary>
	public void RotateTile(float rot)
	{
		// Update rotation
		rotTile = rot;
		objTile.transform.rotation = Quaternion.Euler(0.0f, rot, 0.0f);
	}

	/// <summary>
	/// Deletes the tile.
	/// </summary>
	public void DeleteTile()
	{
		// Check
		if (objTile == null) {
			// Without a spawned tile nothing is reset, so a type or slope marks set without
			// spawning stay in place.
			return;
		}

		// Destroy
		Object.Destroy(objTile);

		// Proper cleanup by type
		if (type == TileType.Slope1) {
			LevelTile nBR = neighbours[8];

			// Check
			if (nBR != null && nBR.IsBlocked) {
				// Unblock previous tile
				nBR.IsBlocked = false;
			}

			// Check rot
			if (Mathf.Approximately(rotTile, 0.0f)) {
				// Each rotation removes the two openings added for that rotation in
				// CalculateBestTileType; at 0, nL loses B and slot 12 loses L.
				LevelTile nL = neighbours[3];
				LevelTile nRTL = neighbours[12];
				nL.OpenPos.Remove(TileNeightbourPos.B);
				nRTL.OpenPos.Remove(TileNeightbourPos.L);
			}	
			else if (Mathf.Approximately(rotTile, 90.0f)) {
				LevelTile nR = neighbours[5];
				LevelTile nLTL = neighbours[9];
				nR.OpenPos.Remove(TileNeightbourPos.T);
				nLTL.OpenPos.Remove(TileNeightbourPos.R);
			}
			else if (Mathf.Approximately(rotTile, 180.0f)) {
				LevelTile nB = neighbours[7];
				LevelTile nLT = neighbours[10];
				nB.OpenPos.Remove(TileNeightbourPos.L);
				nLT.OpenPos.Remove(TileNeightbourPos.B);
			}
			else if (Mathf.Approximately(rotTile, 270.0f)) {
				LevelTile nT = neighbours[1];
				LevelTile nLTR = neighbours[11];
				nT.OpenPos.Remove(TileNeightbourPos.R);
				nLTR.OpenPos.Remove(TileNeightbourPos.T);
			}
		}
		else if (type == TileType.Slope2) {
			// Get
			LevelTile nBR = neighbours[8];
			if (nBR != null && nBR.IsBlocked) {
				// Unblock previous tile
				nBR.IsBlocked = false;
			}
			// Slope2 also blocked slot 13, so both cells are released.
			LevelTile nRT = neighbours[13];
			if (nRT != null && nRT.IsBlocked) {
				// Unblock middle tile
				nRT.IsBlocked = false;
			}

			// Check rot
			if (Mathf.Approximately(rotTile, 0.0f)) {
				// Same pairing as the Slope2 cases, with the far cell taken from slots 14-17.
				LevelTile nL = neighbours[3];
				LevelTile nRBR = neighbours[17];
				nL.OpenPos.Remove(TileNeightbourPos.B);
				nRBR.OpenPos.Remove(TileNeightbourPos.L);
			}	
			else if (Mathf.Approximately(rotTile, 90.0f)) {
				LevelTile nR = neighbours[5];
				LevelTile nRTR = neighbours[14];
				nR.OpenPos.Remove(TileNeightbourPos.T);
				nRTR.OpenPos.Remove(TileNeightbourPos.R);
			}
			else if (Mathf.Approximately(rotTile, 180.0f)) {
				LevelTile nB = neighbours[7];
				LevelTile nRBL = neighbours[15];
				nB.OpenPos.Remove(TileNeightbourPos.L);
				nRBL.OpenPos.Remove(TileNeightbourPos.B);
			}
			else if (Mathf.Approximately(rotTile, 270.0f)) {
				LevelTile nT = neighbours[1];
				LevelTile nRB = neighbours[16];
				nT.OpenPos.Remove(TileNeightbourPos.R);
				nRB.OpenPos.Remove(TileNeightbourPos.T);
			}
		}

		// Cleanup
		type = TileType.Empty;
		// idObj and rotObj are left alone; only DeleteObject resets them.
		rotTile = 0.0f;
		idTile = 0;
	}

	/// <summary>
	/// Spawns the object.
	/// </summary>
	public void SpawnObject(Transform parent, GameObject prefab, Vector3 position, float rotObj, int idObj)
	{
		// Check
		if(prefab != null) {
			// Any existing object is not destroyed here, and with a null prefab the ids and
			// rotation stay unchanged.
			this.idObj = idObj;
			this.rotObj = rotObj;

			// Instantiate
			objObj = Object.Instantiate(prefab, position, Quaternion.Euler(0.0f, rotObj, 0.0f));
			objObj.name = prefab.name;
			objObj.transform.parent = parent;
		}
	}

	/// <summary>
	/// Rotates the obj.
	/// </summary>
	public void RotateObject(float rotObj)
	{
		// Update rotation
		this.rotObj = rotObj;

		// Apply on skin as relative to keep custom tilt in world space
		Vector3 angle = objObj.transform.localEulerAngles;
		// Only the Y angle is replaced and the local X and Z are kept, so a tilt set on the object
		// survives rotation.
		angle.y = rotObj;
		objObj.transform.localRotation = Quaternion.Euler(angle);
	}

	/// <summary>
	/// Deletes the game object.
	/// </summary>
	public void DeleteObject()
	{
		// Check
		if (objObj == null) {
			return;
		}

		// Destroy
		Object.Destroy(objObj);

		// Cleanup
		rotObj = 0.0f;
		idObj = 0;
	}

	/// <summary>
	/// Saved tile data.
	/// </summary>
	public LevelTileData Save()
	{
		// Check empty tile; a blocked cell is kept so Load blocks it again
		if (IsEmpty && !HasObject && !IsBlocked) {
			// Ignore
			return null;
		}

		// Stays null when there are no neighbours; otherwise it is sized to the count of non-null
		// slots.
		Byte4[] neighbourData = null;

		// Save neighbours
		if (neighbours != null && neighbours.Length > 0) {
			neighbourData = new Byte4[neighbours.Count(n => n != null)];
			// Save neighbour pos
			byte slot = 0; byte dataIndex = 0;
			// Only non-null slots are written, each with its slot index in w so the sparse layout
			// can be rebuilt; positions are cast to byte, so a coordinate of 300 is stored as 44.
			for (; slot < neighbours.Length; ++slot) {
				LevelTile n = neighbours[slot];
				if (n == null) {
					continue;
				}
				neighbourData[dataIndex++] = new Byte4 {
					x = (byte)n.posX,
					y = (byte)n.posY,
					z = (byte)n.posZ,
					w = slot
				};
			}
		}

		// Create data
		return new LevelTileData {
			p = new Byte3 {
				x = (byte)posX,
				y = (byte)posY,
				z = (byte)posZ
			},
			cid = (byte)type,
			tid = (byte)idTile,
			oid = (byte)idObj,
			o = HasObject,
			b = IsBlocked,
			rt = rotTile,
			ro = rotObj,
			op = ((OpenPos != null && OpenPos.Count > 0) ? OpenPos.Select(o => (byte)o).ToArray() : null),
			n = neighbourData
		};
	}

	/// <summary>
	/// Loads given tile data.
	/// </summary>
	public void Load(LevelTileData data, LevelTile[] nb)
	{
		// Overwrites position, ids, rotations and the blocked flag but adds to OpenPos without
		// clearing it, spawns no GameObjects, and takes nb as the neighbour array.
		posX = data.p.x;
		posY = data.p.y;
		posZ = data.p.z;
		type = (TileType)data.cid;
		idTile = data.tid;
		idObj = data.oid;
		rotTile = data.rt;
		rotObj = data.ro;
		IsBlocked = data.b;
		if (data.op != null && data.op.Length > 0) {
			for (int i = 0; i < data.op.Length; ++i) {
				OpenPos.Add((TileNeightbourPos)data.op[i]);
			}
		}
		neighbours = nb;
	}

	/// <summary>
	/// Cleanup.
	/// </summary>
	public void Clear()
	{
		// Objects
		DeleteObject();
		// DeleteTile runs after DeleteObject and undoes this tile's own slope marks; the
		// OpenPos.Clear that follows drops openings that other slopes placed on this cell.
		DeleteTile();
		// Variables
		OpenPos.Clear();
	}
}
