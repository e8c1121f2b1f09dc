/*
 * These xUnit tests play the game through the same entry points the console runner uses. They load
 * levels through Program's registry, feed key lines to Program.Step and sometimes call
 * Application.Frame directly. Falling pieces are swapped for chosen templates at known spots, and
 * GameGlass.field is seeded directly, so each outcome can be traced. Console output is captured to
 * check what the game logs. Every test shares the static engine state, so each one begins with
 * Load, which rebuilds the level and wipes PlayerPrefs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // Loads a level that the start registers and runs its first frame.
    private static void Load(string levelName, string dificulty = "EASY")
    {
        // Registering again just rewrites the same two dictionary entries. Clearing PlayerPrefs
        // keeps best scores from earlier tests out. The difficulty must be stored before
        // LoadLevel, because GameVariables.Awake reads it while the level is built.
        Program.Register();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("dificulty", dificulty);
        Application.LoadLevel(levelName);
        // One frame runs Start on every new behaviour, for example UILocalize setting its label's
        // text.
        Program.Step("1");
    }

    private static FigureControl Falling()
    {
        // Single throws unless exactly one unlanded piece exists. Previews carry DestroyPrefabs
        // instead of FigureControl, so they never match.
        return Object.FindObjectsOfType<FigureControl>().Single(figure => !figure.isRegistered);
    }

    // Swaps the falling piece for the spawner's figure[kind] with its pivot at (x, y).
    private static FigureControl Place(int kind, float x, float y)
    {
        // The old piece is removed first so that Falling still finds only one. Instantiate then
        // adds the clone to the level and sends Awake.
        Object.Destroy(Falling().gameObject);
        GameObject figure = Object.FindObjectsOfType<CreateNewObject>()[0].figure[kind];
        return ((GameObject)Object.Instantiate(figure, new Vector3(x, y, 0), Quaternion.identity)).GetComponent<FigureControl>();
    }

    private static Transform[] Blocks(Component figure)
    {
        return figure.transform.Cast<Transform>().ToArray();
    }

    private static Vector3[] Offsets(Component figure)
    {
        return Blocks(figure).Select(block => block.localPosition).ToArray();
    }

    private static int[] Columns(Component figure)
    {
        // Each block's rounded world x, deduplicated and sorted. A T with its pivot at x = 4 gives
        // 3, 4, 5.
        return Blocks(figure).Select(block => Mathf.RoundToInt(block.position.x)).Distinct().OrderBy(x => x).ToArray();
    }

    private static string Label()
    {
        return Object.FindObjectsOfType<UILabel>().Single().text;
    }

    // What the steps log.
    private static string Output(string steps)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        // Each part between semicolons runs as one Step, so "Space;A 20" is one press followed by
        // 20 frames of A.
        foreach (string step in steps.Split(';'))
            Program.Step(step);
        Console.SetOut(console);
        return output.ToString();
    }

    // Lands an O sticking out above a stack that reaches row 18, with this score.
    private static string EndRound(int score)
    {
        Program.Step("1");
        // Columns 0 to 8 and rows 0 to 18 are filled. Column 9 stays empty, so no row is full and
        // UpdateGlass clears nothing.
        for (int x = 0; x < GameVariables.field_width - 1; x++)
            for (int y = 0; y < GameVariables.field_height - 1; y++)
                GameGlass.field[x, y] = 1;
        // With its pivot at 19.5, the O's blocks sit at y 19.5 and 20.5, above the top row.
        Place(1, 4, 19.5f);
        GameVariables.score = score;
        return Output("S 5");
    }

    [Fact]
    public void MenuPickStoresDifficulty()
    {
        Load("menu");
        foreach (string word in new[] { "NORMAL", "HARD", "EASY" })
        {
            Program.Step("pick " + word);
            Assert.Equal(word, PlayerPrefs.GetString("dificulty"));
        }
        // MEDIUM is not a known difficulty, and the stored value is expected to stay EASY.
        Program.Step("pick MEDIUM");
        Assert.Equal("EASY", PlayerPrefs.GetString("dificulty"));
    }

    [Fact]
    public void MenuShowsBestEasyScore()
    {
        Load("menu");
        Assert.Equal("0", Label());
        // The HARD score of 99 is set so the test can show that the menu label ignores it.
        PlayerPrefs.SetInt("EASYbestScore", 42);
        PlayerPrefs.SetInt("HARDbestScore", 99);
        // The menu is rebuilt, and a frame run, so its label picks up the new stored value.
        Application.LoadLevel("menu");
        Program.Step("1");
        Assert.Equal("42", Label());
    }

    [Fact]
    public void BlackScreenFadesToClear()
    {
        // Time.deltaTime is now 0 in this engine, yet the screen is still expected to reach clear
        // within 150 frames.
        Time.timeScale = 0;
        Load("game");
        GUITexture screen = Object.FindObjectsOfType<GUITexture>().Single();
        Assert.NotEqual(Color.clear, screen.color);
        Program.Step("150");
        Assert.Equal(Color.clear, screen.color);
    }

    [Fact]
    public void GameShowsStoredDifficulty()
    {
        Load("game", "NORMAL");
        Assert.Equal("NORMAL", Label());
    }

    [Fact]
    public void LandingSpawnsThePreviewAndScores()
    {
        Load("game");
        Falling();
        DestroyPrefabs preview = Object.FindObjectsOfType<DestroyPrefabs>().Single();
        Vector3[] shape = Offsets(preview);
        Color color = Blocks(preview)[0].renderer.material.color;
        // S is held one frame at a time until the first landing scores.
        while (GameVariables.score == 0)
            Program.Step("S");
        Assert.Equal(shape, Offsets(Falling()));
        Assert.All(Blocks(Falling()), block => Assert.Equal(color, block.renderer.material.color));
        Assert.NotSame(preview, Object.FindObjectsOfType<DestroyPrefabs>().Single());
    }

    [Fact]
    public void PieceLandsOnFloorAndOnBlocks()
    {
        Load("game");
        FigureControl first = Place(1, 4, 10);
        Program.Step("S 30");
        FigureControl second = Place(1, 4, 10);
        Program.Step("S 30");
        Transform[] blocks = Blocks(first).Concat(Blocks(second)).ToArray();
        // Two O pieces stacked in the same two columns fill rows 0 to 3, each row twice.
        Assert.Equal(new[] { 0, 0, 1, 1, 2, 2, 3, 3 }, blocks.Select(block => Mathf.RoundToInt(block.position.y)).OrderBy(y => y));
        Assert.All(blocks, block =>
        {
            Assert.Equal(Mathf.RoundToInt(block.position.y), block.position.y, 3);
            Assert.Equal("RegisteredFigure", block.tag);
            Assert.Equal(1, GameGlass.field[Mathf.RoundToInt(block.position.x), Mathf.RoundToInt(block.position.y)]);
        });
    }

    [Fact]
    public void MovesStopAtWallAndBlocks()
    {
        Load("game");
        FigureControl figure = Place(2, 4, 15);
        Program.Step("A");
        Assert.Equal(new[] { 2, 3, 4 }, Columns(figure));
        // Five frames of holding move the piece one column.
        Program.Step("RightArrow 5");
        Assert.Equal(new[] { 3, 4, 5 }, Columns(figure));
        Program.Step("LeftArrow 30");
        Assert.Equal(new[] { 0, 1, 2 }, Columns(figure));
        for (int y = 0; y < GameVariables.field_height; y++)
            GameGlass.field[4, y] = 1;
        // Column 4 is full on every row, so from 0, 1, 2 the piece can only reach 1, 2, 3.
        Program.Step("D 30");
        Assert.Equal(new[] { 1, 2, 3 }, Columns(figure));
    }

    [Fact]
    public void SpaceTurnsKicksOffWallsAndLeavesO()
    {
        Load("game");
        // A press turns once, however many physics steps its frame holds.
        foreach (int fixedSteps in new[] { 1, 0, 2 })
        {
            FigureControl t = Place(2, 4, 10);
            Input.Hold(new[] { KeyCode.Space });
            Application.Frame(fixedSteps);
            // These offsets are the T's offsets turned by +90 degrees about the pivot.
            Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(0, -1, 0), new Vector3(0, 1, 0), new Vector3(-1, 0, 0) }, Offsets(t));
        }

        FigureControl o = Place(1, 4, 10);
        Vector3[] square = Offsets(o);
        Program.Step("Space");
        Assert.Equal(square, Offsets(o));

        // Turned flat at the left wall, I fits neither 1 nor -1 over, so it is kicked 2 over and
        // its pivot moves 1.
        FigureControl i = Place(0, 4, 10);
        Output("Space;A 20;Space");
        Assert.Equal(new[] { 0, 1, 2, 3 }, Columns(i));
        Assert.Equal(1, Mathf.RoundToInt(i.transform.position.x));
    }

    [Fact]
    public void HoldingSLandsSooner()
    {
        Load("game");
        FigureControl figure = Place(1, 4, 10);
        Program.Step("30");
        Assert.False(figure.isRegistered);
        Program.Step("S 25");
        Assert.True(figure.isRegistered);
    }

    [Fact]
    public void FullRowIsClearedAndRowsAboveMoveDown()
    {
        Load("game");
        foreach (int x in new[] { 0, 1, 2, 7, 8, 9 })
            GameGlass.field[x, 0] = 1;
        GameObject above = new GameObject { tag = "RegisteredFigure" };
        above.transform.position = new Vector3(0, 1, 0);
        GameGlass.field[0, 1] = 1;
        FigureControl i = Place(0, 4, 5);
        Program.Step("S 20");
        Assert.DoesNotContain(i, Object.FindObjectsOfType<FigureControl>());
        Assert.Equal(0, above.transform.position.y, 3);
        Assert.Equal(new[] { 1, 0, 0 }, new[] { GameGlass.field[0, 0], GameGlass.field[0, 1], GameGlass.field[5, 0] });
    }

    [Fact]
    public void SpeedRisesPastFiftyPieces()
    {
        Load("game");
        // Starting at 52, one landing is expected to raise the speed from 2 to 2.5 and leave the
        // counter at 3.
        GameVariables.changeSpeedCounter = 52;
        Place(1, 4, 1);
        Program.Step("S 5");
        Assert.Equal(GameVariables.startSpeed + GameVariables.deltaSpeed, GameVariables.gameSpeed);
        Assert.Equal(3, GameVariables.changeSpeedCounter);
    }

    [Fact]
    public void GameOverStoresBestAndReloadsOrGoesToMenu()
    {
        Load("game", "HARD");
        PlayerPrefs.SetInt("HARDbestScore", 5);
        // A score of 7 beats the stored 5, so it is expected to be posted to the hard leaderboard
        // and stored as the new best.
        Assert.Contains(GameIds.LeaderboardHardId + ": 7", EndRound(7));
        Assert.True(GameVariables.GameOver);
        Assert.Equal(7, PlayerPrefs.GetInt("HARDbestScore"));

        Program.Step("Y");
        Assert.Equal(new object[] { false, 0, 0 }, new object[] { GameVariables.GameOver, GameVariables.score, GameGlass.field[0, 0] });
        // A score of 3 is below the best of 7, so nothing is posted and the best stays.
        Assert.DoesNotContain("leaderboard", EndRound(3));
        Assert.Equal(7, PlayerPrefs.GetInt("HARDbestScore"));

        foreach (string key in new[] { "N", "Escape" })
        {
            Program.Step("play");
            EndRound(1);
            Program.Step(key);
            Assert.Equal("menu", Application.loadedLevelName);
        }
    }

    [Fact]
    public void ScoreUnlocksAchievementsOneAtATime()
    {
        Load("game", "NORMAL");
        // A fresh instance starts with no unlocked ids, whatever earlier tests unlocked.
        GooglePlayServices.Instance = new GooglePlayServices();
        GameVariables.score = 1300;
        string[] ids = GameIds.Achievements.ForScoresNormal;
        // A score of 1300 passes the 500 and 1250 thresholds. Each frame is expected to unlock one
        // of them, and the third frame none, since 2000 is not reached.
        Assert.Equal(new[] { ids[0], ids[1], "" }, new[] { Output("1"), Output("1"), Output("1") }.Select(line => line.Replace("achievement unlocked: ", "").Trim()));
    }

    [Fact]
    public void LPrintsFieldTopRowFirst()
    {
        Load("game");
        GameGlass.field[0, 0] = 1;
        GameGlass.field[9, 19] = 1;
        string[] rows = Output("L").Split('\n', StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(20, rows.Length);
        // The top row, 19, prints first with x = 9 set. The bottom row prints last with x = 0 set.
        Assert.Equal(new[] { "0000000001", "1000000000" }, new[] { rows[0], rows[19] });
    }
}
