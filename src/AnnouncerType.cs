/// <summary>
/// Lists two announcer values; Benjamin, being zero, is the default.
/// </summary>
public enum AnnouncerType
{
    Benjamin,
    Zira
}
