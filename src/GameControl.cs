/*
 * Applies game-wide rules every frame. On game over it saves a best score per difficulty and posts
 * to that difficulty's leaderboard, and it loads the game scene again on Y or the menu on N or
 * Escape. It raises the fall speed as the spawn counter grows, and it checks score thresholds for
 * achievements.
 */
using UnityEngine;


using System.Collections.Generic;



public class GameControl : MonoBehaviour {

    public AudioClip achievementUnlockSound;

    static private Dictionary<string, int> ForScoreEasy;
    static private Dictionary<string, int> ForScoreNormal;

	void Start () {
	}
	
	void Update () {
        if (GameVariables.GameOver)
        {   
            // The key is the difficulty name plus "bestScore", the same key EasyScore reads. Once
            // the score is saved, the stored value equals it, so this runs only once for each new
            // record.
            if (PlayerPrefs.GetInt(GameVariables.dificulty + "bestScore") < GameVariables.score)
            {
                PlayerPrefs.SetInt(GameVariables.dificulty + "bestScore", GameVariables.score);

                GooglePlayServices.Instance.PostToLeaderboard(LeaderboardByDifficulty(), GameVariables.bestScore);
            }
        }   
        if (GameVariables.GameOver && Input.GetKeyDown(KeyCode.Y))
        {
            Debug.Log("reloading");
            Application.LoadLevel("game");
        }
		if (GameVariables.GameOver)
		{   
			if (Input.GetKeyDown(KeyCode.N) || Input.GetKeyDown(KeyCode.Escape))
			{
				Application.LoadLevel("menu");
			}
		}

        // L prints the grid.
        if (Input.GetKeyDown(KeyCode.L))
        {
            GameGlass.PrintField();
        }

        // Each time the counter passes 50, gameSpeed rises; subtracting 50 keeps the remainder, so
        // a counter of 51 becomes 1.
        if (GameVariables.changeSpeedCounter > 50)
        {
            GameVariables.gameSpeed += GameVariables.deltaSpeed;
            GameVariables.gameSpeedGui++;
            GameVariables.changeSpeedCounter -= 50;
        }

        ForScoresAchievementsChecker();
    }

    private void ForScoresAchievementsChecker()
    {   
        // A difficulty with no matching case unlocks nothing.
        switch (GameVariables.dificulty)
        {
            case "EASY":
                // This runs every frame. The sound plays for the first threshold whose unlock call
                // returns true, and a higher threshold is tried only when the call for a lower one
                // returns false.
                if (GameVariables.score >= 500 && GooglePlayServices.Instance.UnlockAchievement(GameIds.Achievements.ForScoresEasy[0]))
                    PlayAchievementSound();
                else
                if (GameVariables.score >= 1250 && GooglePlayServices.Instance.UnlockAchievement(GameIds.Achievements.ForScoresEasy[1]))
                    PlayAchievementSound();
                else
                if (GameVariables.score >= 2000 && GooglePlayServices.Instance.UnlockAchievement(GameIds.Achievements.ForScoresEasy[2]))
                    PlayAchievementSound();
                break;
            case "NORMAL":
                if (GameVariables.score >= 500 && GooglePlayServices.Instance.UnlockAchievement(GameIds.Achievements.ForScoresNormal[0]))
                    PlayAchievementSound();
                else
                if (GameVariables.score >= 1250 && GooglePlayServices.Instance.UnlockAchievement(GameIds.Achievements.ForScoresNormal[1]))
                    PlayAchievementSound();
                else
                if (GameVariables.score >= 2000 && GooglePlayServices.Instance.UnlockAchievement(GameIds.Achievements.ForScoresNormal[2]))
                    PlayAchievementSound();
                break;
            case "HARD":
                if (GameVariables.score >= 500 && GooglePlayServices.Instance.UnlockAchievement(GameIds.Achievements.ForScoresHard[0]))
                    PlayAchievementSound();
                else
                if (GameVariables.score >= 1250 && GooglePlayServices.Instance.UnlockAchievement(GameIds.Achievements.ForScoresHard[1]))
                    PlayAchievementSound();
                else
                if (GameVariables.score >= 2000 && GooglePlayServices.Instance.UnlockAchievement(GameIds.Achievements.ForScoresHard[2]))
                    PlayAchievementSound();
                break;
        }
    }


    /// <summary>
    /// Maps the difficulty to its leaderboard id, or null for any other value.
    /// </summary>
    private string LeaderboardByDifficulty()
    {
        switch (GameVariables.dificulty)
        {
            case "EASY":
                return GameIds.LeaderboardEasyId;

            case "NORMAL":
                return GameIds.LeaderboardNormalId;

            case "HARD":
                return GameIds.LeaderboardHardId;
        }
        return null;
    }

	private void PlayAchievementSound()
	{
		audio.PlayOneShot(achievementUnlockSound, 1f);
	}
}
