using UnityEngine;

/// <summary>
/// The glass of landed blocks: field holds 1 where one stands. Full rows are cleared here.
/// </summary>
public class GameGlass : MonoBehaviour
{
    public static int[,] field;

    private void Awake()
    {
        field = new int[GameVariables.field_width, GameVariables.field_height];
    }

    /// <summary>
    /// Empties every full row, destroys its blocks and moves every row and block above it down
    /// one. Rows are checked from the top, so the rows that move down were checked already.
    /// </summary>
    public static void UpdateGlass()
    {
        for (int y = GameVariables.field_height - 1; y >= 0; y--)
        {
            bool full = true;
            for (int x = 0; x < GameVariables.field_width; x++)
            {
                if (field[x, y] == 0)
                    full = false;
            }
            if (!full)
                continue;

            foreach (GameObject block in GameObject.FindGameObjectsWithTag("RegisteredFigure"))
            {
                Vector3 position = block.transform.position;
                if (Mathf.RoundToInt(position.y) == y)
                    Destroy(block);
                else if (Mathf.RoundToInt(position.y) > y)
                    block.transform.position = new Vector3(position.x, position.y - 1, position.z);
            }

            for (int row = y; row < GameVariables.field_height; row++)
            {
                for (int x = 0; x < GameVariables.field_width; x++)
                    field[x, row] = row + 1 < GameVariables.field_height ? field[x, row + 1] : 0;
            }
        }
    }

    /// <summary>
    /// Logs the field, top row first, one line a row.
    /// </summary>
    public static void PrintField()
    {
        for (int y = GameVariables.field_height - 1; y >= 0; y--)
        {
            string row = "";
            for (int x = 0; x < GameVariables.field_width; x++)
                row += field[x, y];
            Debug.Log(row);
        }
    }
}
