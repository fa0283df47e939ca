/// <summary>
/// Tile is 0 and Object is 1; Tile is the default value.
/// </summary>
public enum PlacementMode
{
    Tile = 0,
    Object = 1
}
