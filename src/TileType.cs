/// <summary>
/// Tile shapes. Cells saved with the default type hold no tile. The editor indexes its categories
/// by this value.
/// </summary>
public enum TileType
{
    Empty = 0,
    Center,
    Open1Corner,
    Open2CornersDiagonal,
    Open2Corners,
    Open3Corners,
    Open1Side,
    Open1Corner1SideLeft,
    Open1Corner1SideRight,
    BranchCross,
    BranchT,
    Corner,
    Turn,
    Straight,
    End,
    Slope1,
    Slope2
}
