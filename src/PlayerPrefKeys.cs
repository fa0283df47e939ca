/// <summary>
/// PlayerPrefs keys. A lobby seat's buddy and skin are read as BuddyId + "_" + n and
/// SkinId + "_" + n, so the numbered keys are spelled that way.
/// </summary>
public static class PlayerPrefKeys
{
    public static readonly string ImageEffectsOn = "ImageEffectsOn";
    public static readonly string MusicOn = "MusicOn";
    public static readonly string SoundOn = "SoundOn";
    public static readonly string BuddyId = "BuddyId";
    public static readonly string SkinId = "SkinId";
    public static readonly string BuddyId1 = BuddyId + "_1";
    public static readonly string SkinId1 = SkinId + "_1";
    public static readonly string BuddyId2 = BuddyId + "_2";
    public static readonly string SkinId2 = SkinId + "_2";
    public static readonly string BuddyId3 = BuddyId + "_3";
    public static readonly string SkinId3 = SkinId + "_3";
    public static readonly string BuddyId4 = BuddyId + "_4";
    public static readonly string SkinId4 = SkinId + "_4";
    public static readonly string BuddyCount = "BuddyCount";
    public static readonly string Rated = "Rated";
    public static readonly string RatingOpens = "RatingOpens";
    public static readonly string RatingActions = "RatingActions";
    public static readonly string SelectedLevel = "SelectedLevel";
    public static readonly string NextFreeSpin = "NextFreeSpin";
}
