/*
 * Prints to standard output what a player would see after a show command: the scene name, the
 * camera fit, each active text and button, an open keyboard and, in the game and save scenes, a
 * letter grid of the board. Scene walks Engine.Objects twice: first for texts and buttons, then
 * for the chess and GameSave roots. Grid maps those roots' children to squares through
 * MainChess.SVector.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// What a player would see: the scene, its texts and buttons, the board and the Save preview.
/// </summary>
static class Show
{
    static string F(float f)
    {
        // At most two decimals, with a dot in any culture: 8 prints as 8 and 1.5 as 1.5.
        return f.ToString("0.##", CultureInfo.InvariantCulture);
    }

    static string Path(Transform transform)
    {
        // Names from the root down, joined by /, as in chess/bg_plashca/bg_pole_text/name.
        return (transform.parent == null ? "" : Path(transform.parent) + "/") + transform.gameObject.name;
    }

    public static void Scene()
    {
        Console.WriteLine("scene " + Engine.Scene);
        Camera camera = Camera.main;
        Vector3 scale = camera.GetComponent<CameraSize>().background.transform.localScale;
        Console.WriteLine("camera size " + F(camera.orthographicSize) + ", background scale " + F(scale.x) + " x " + F(scale.y));
        foreach (GameObject go in Engine.Objects)
        {
            if (!go.activeInHierarchy)
                continue;
            TextMesh text = go.GetComponent<TextMesh>();
            if (text != null && text.text.Length > 0)
                Console.WriteLine("text " + Path(go.transform) + ": " + text.text.Replace("\n", ""));
            if (go.GetComponent<Buttons>() != null)
                Console.WriteLine("button " + go.tag + " (" + F(go.transform.position.x) + "," + F(go.transform.position.y) + ") " + go.GetComponent<SpriteRenderer>().sprite.name);
        }
        if (TouchScreenKeyboard.Current != null && TouchScreenKeyboard.Current.active)
            Console.WriteLine("keyboard: " + TouchScreenKeyboard.Current.text);
        foreach (GameObject go in Engine.Objects)
        {
            if (go.name == "chess" && go.activeInHierarchy)
            {
                Transform board = go.transform.FindChild("board");
                Console.WriteLine("board " + board.GetComponent<SpriteRenderer>().sprite.name);
                foreach (string result in new[] { "mate", "stalemate" })
                {
                    // Prefab instances carry the (Clone) suffix, so a result is looked up by the
                    // prefab name plus that suffix.
                    if (go.transform.FindChild(result + "(Clone)") != null)
                        Console.WriteLine("result " + result);
                }
                Grid(board, 1, 0);
            }
            if (go.name == "GameSave")
                Grid(go.transform.FindChild("dosca"), 0.57f, -4);
        }
    }

    /// <summary>
    /// The figures and the marks under parent, read from their positions on a board drawn at
    /// scale and moved by yOffset: a piece's letter, upper case for White, and * for a mark.
    /// </summary>
    static void Grid(Transform parent, float scale, float yOffset)
    {
        var cells = new char[8, 8];
        var marks = new bool[8, 8];
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            var cell = new MainChess.SVector();
            // The scale and offset are divided out before the cell is found, so the save preview
            // (scale 0.57, 4 down) maps onto the same 8 x 8 cells as the game board; children off
            // the board are skipped.
            cell.SetWorldSVector(child.position.x / scale, (child.position.y - yOffset) / scale);
            string name = child.gameObject.name.Replace("(Clone)", "");
            if (!cell.InBoard())
                continue;
            if (name == "mark")
                marks[cell.x, cell.y] = true;
            else if (name.StartsWith("kWhite") || name.StartsWith("kBlack"))
            {
                // The letter is the one after kWhite or kBlack, so kWhiteQueen gives Q and
                // kBlackPawn gives p; Knight would give K, so knights get N.
                char letter = name.EndsWith("Knight") ? 'N' : name[6];
                cells[cell.x, cell.y] = name.StartsWith("kWhite") ? letter : char.ToLower(letter);
            }
        }
        Console.WriteLine("  a b c d e f g h");
        for (int y = 7; y >= 0; y--)
        {
            string row = (y + 1) + " ";
            for (int x = 0; x < 8; x++)
                row += (cells[x, y] == 0 ? '.' : cells[x, y]) + (marks[x, y] ? "*" : " ");
            // Rows print from 8 down to 1; TrimEnd drops the space after the last cell.
            Console.WriteLine(row.TrimEnd());
        }
    }
}
