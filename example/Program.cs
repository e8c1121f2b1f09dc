using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Plays the engine's part: registers the menu and game levels built from the scripts, then runs
/// frames for each line of standard input and prints a status line after it.
/// </summary>
public static class Program
{
    // Block offsets (x, y) from the pivot, which sits on the first block: I, O, T, S, Z, J, L.
    private static readonly int[][] shapes =
    {
        new[] { 0, 0, -1, 0, 1, 0, 2, 0 },
        new[] { 0, 0, 1, 0, 0, 1, 1, 1 },
        new[] { 0, 0, -1, 0, 1, 0, 0, 1 },
        new[] { 0, 0, -1, 0, 0, 1, 1, 1 },
        new[] { 0, 0, 1, 0, 0, 1, -1, 1 },
        new[] { 0, 0, -1, 0, 1, 0, -1, 1 },
        new[] { 0, 0, -1, 0, 1, 0, 1, 1 },
    };

    public static void Main()
    {
        Register();
        Application.LoadLevel("menu");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Step(line))
                Console.WriteLine(Status());
        }
    }

    public static void Register()
    {
        Application.levels["menu"] = BuildMenu;
        Application.levels["game"] = BuildGame;
    }

    private static void BuildMenu()
    {
        GameObject menu = new GameObject();
        UIPopupList list = menu.AddComponent<UIPopupList>();
        list.value = "EASY";
        menu.AddComponent<Difficulty>().list = list;

        GameObject best = new GameObject();
        best.AddComponent<UILabel>();
        best.AddComponent<EasyScore>();
    }

    private static void BuildGame()
    {
        GameObject game = new GameObject();
        game.AddComponent<GameVariables>();
        game.AddComponent<GameGlass>();
        game.AddComponent<AudioSource>();
        game.AddComponent<GameControl>().achievementUnlockSound = new AudioClip();
        game.AddComponent<GUITexture>().color = Color.black;
        game.AddComponent<BlackScreenScript>();

        GameObject difficulty = new GameObject();
        difficulty.AddComponent<UILabel>();
        difficulty.AddComponent<UILocalize>();
        difficulty.AddComponent<DifficultyGame>();

        CreateNewObject spawner = new GameObject().AddComponent<CreateNewObject>();
        spawner.figure = shapes.Select(shape => Figure(shape, true)).ToArray();
        spawner.figure2 = shapes.Select(shape => Figure(shape, false)).ToArray();
    }

    // A template: a playable figure, or its preview.
    private static GameObject Figure(int[] shape, bool playable)
    {
        GameObject figure = new GameObject(true);
        if (playable)
        {
            figure.AddComponent<AudioSource>();
            // O, shapes[1], does not turn.
            figure.AddComponent<FigureControl>().canRotate = shape != shapes[1];
        }
        else
        {
            figure.AddComponent<DestroyPrefabs>();
        }
        for (int i = 0; i < shape.Length; i += 2)
        {
            GameObject block = new GameObject(true);
            block.AddComponent<Renderer>();
            block.transform.parent = figure.transform;
            block.transform.position = new Vector3(shape[i], shape[i + 1], 0);
        }
        return figure;
    }

    /// <summary>
    /// Runs one line: "pick WORD", "play", or key names and a number of frames to hold them.
    /// Returns false for a line with an unknown word, whose step is skipped.
    /// </summary>
    public static bool Step(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        List<KeyCode> keys = new List<KeyCode>();
        int frames = 1;
        for (int i = 0; i < words.Length; i++)
        {
            KeyCode key;
            int number;
            if (words[i] == "pick" && i + 1 < words.Length)
            {
                string choice = words[++i];
                foreach (UIPopupList list in Object.FindObjectsOfType<UIPopupList>())
                    list.value = choice;
            }
            else if (words[i] == "play")
                Application.LoadLevel("game");
            else if (int.TryParse(words[i], out number))
                frames = number;
            else if (Enum.TryParse(words[i], true, out key))
                keys.Add(key);
            else
            {
                Console.WriteLine("unknown word: " + words[i]);
                return false;
            }
        }
        Input.Hold(keys);
        for (int frame = 0; frame < frames; frame++)
            Application.Frame();
        return true;
    }

    private static string Status()
    {
        string status = Application.loadedLevelName + ": " + string.Join(", ", Object.FindObjectsOfType<UILabel>().Select(label => label.text));
        if (Application.loadedLevelName == "game")
            status += "; score " + GameVariables.score + (GameVariables.GameOver ? "; game over: Y plays again, N goes to the menu" : "; playing");
        return status;
    }
}
