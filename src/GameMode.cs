/// <summary>
/// Only Hotseat spawns one ball per seat; Bots, zero, is default.
/// </summary>
public enum GameMode
{
    Bots,
    Hotseat
}
