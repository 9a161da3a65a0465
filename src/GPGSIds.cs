/// <summary>
/// Holds a string constant named for the all-time leaderboard ID.
/// </summary>
public static class GPGSIds
{
	public const string leaderboard_alltime = "LEADERBOARD_ID_PLACEHOLDER";
}
