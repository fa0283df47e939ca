/// <summary>
/// UILevel shows its lock icon for Locked, its badge for New.
/// </summary>
public enum LevelState
{
    Locked,
    Unlocked,
    New
}
