/// <summary>
/// Buddy ids. The default save unlocks buddy 8, which is Goldie.
/// </summary>
public enum BuddyType
{
    Goldie = 8
}
