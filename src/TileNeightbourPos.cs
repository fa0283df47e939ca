/// <summary>
/// Top, left, right and bottom neighbour of a tile.
/// </summary>
public enum TileNeightbourPos
{
    T,
    L,
    R,
    B
}
