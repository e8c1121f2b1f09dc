using UnityEngine;

/// <summary>
/// The game's constants and the state of the current round. A fresh round starts in Awake, each
/// time the game level is built.
/// </summary>
public class GameVariables : MonoBehaviour
{
    public const int field_width = 10;
    public const int field_height = 20;

    // Depth at which pieces spawn; landed figures slide back to z = 0.
    public const float zCoord = -1f;

    public const float fadeInOutSpeed = 3f;
    public const float movementSpeed = 50f;
    public const float startSpeed = 2f;
    public const float dropSpeed = 20f;
    public const float deltaSpeed = 0.5f;

    public static bool GameOver;
    public static bool GamePause;
    public static bool canCreateNewObject;
    public static int score;
    public static int changeSpeedCounter;
    public static float gameSpeed = startSpeed;
    public static int gameSpeedGui;

    /// <summary>
    /// The difficulty that the menu stored under "dificulty".
    /// </summary>
    public static string dificulty;

    /// <summary>
    /// The stored best score for the current difficulty.
    /// </summary>
    public static int bestScore
    {
        get { return PlayerPrefs.GetInt(dificulty + "bestScore"); }
    }

    private void Awake()
    {
        GameOver = false;
        GamePause = false;
        canCreateNewObject = false;
        score = 0;
        changeSpeedCounter = 0;
        gameSpeedGui = 0;
        gameSpeed = startSpeed;
        dificulty = PlayerPrefs.GetString("dificulty");
    }
}
