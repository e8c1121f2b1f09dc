/// <summary>
/// Play Games ids of the leaderboards and achievements. These are placeholders: the real ids
/// belong to the game's Play Games console entry.
/// </summary>
public static class GameIds
{
    public const string LeaderboardEasyId = "leaderboard_easy";
    public const string LeaderboardNormalId = "leaderboard_normal";
    public const string LeaderboardHardId = "leaderboard_hard";

    public static class Achievements
    {
        // Scores of 500, 1250 and 2000 on each difficulty.
        public static readonly string[] ForScoresEasy = { "achievement_easy_500", "achievement_easy_1250", "achievement_easy_2000" };
        public static readonly string[] ForScoresNormal = { "achievement_normal_500", "achievement_normal_1250", "achievement_normal_2000" };
        public static readonly string[] ForScoresHard = { "achievement_hard_500", "achievement_hard_1250", "achievement_hard_2000" };
    }
}
