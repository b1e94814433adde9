/// <summary>
/// Holds the string constant used as the leaderboard_best_players identifier.
/// </summary>
public static class GPGSIds
{
    public const string leaderboard_best_players = "LEADERBOARD_ID_PLACEHOLDER";
}
