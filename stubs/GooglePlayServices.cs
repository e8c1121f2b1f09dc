// A plain stand-in for the Google Play Games services (leaderboards and achievements), which are
// not rebuilt here: it logs what the game posts and remembers which achievements were unlocked.
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayServices
{
    public static GooglePlayServices Instance = new GooglePlayServices();

    private HashSet<string> unlocked = new HashSet<string>();

    public void PostToLeaderboard(string leaderboardId, int score)
    {
        Debug.Log("leaderboard " + leaderboardId + ": " + score);
    }

    // True only the first time this id is unlocked.
    public bool UnlockAchievement(string achievementId)
    {
        if (!unlocked.Add(achievementId))
            return false;
        Debug.Log("achievement unlocked: " + achievementId);
        return true;
    }
}
