using UnityEngine;

/// <summary>
/// The Settings screen. Its state is static, since Home, Buttons, MainChess and GameSave read it
/// from other scenes.
/// </summary>
public class Settings : MonoBehaviour
{
    public static string playerMode;
    /// <summary>
    /// 0 easy, 1 medium, 2 hard; MainChess searches compDifficult + 1 plies.
    /// </summary>
    public static int compDifficult;
    /// <summary>
    /// True: player 1 plays White and the bot Black.
    /// </summary>
    public static bool playerColor = true;

    static TextMesh levelText;

    void Start()
    {
        levelText = transform.FindChild("level").GetComponent<TextMesh>();
        ShowLevel();
    }

    static void ShowLevel()
    {
        Places[] names = { Places.Easy, Places.Medium, Places.Hard };
        levelText.text = Texts.GetText(names[compDifficult]);
    }

    /// <summary>
    /// True: one level down, false: one up; it stays within easy..hard.
    /// </summary>
    public static void ChangeLevel(bool down)
    {
        compDifficult = System.Math.Max(0, System.Math.Min(2, compDifficult + (down ? -1 : 1)));
        ShowLevel();
    }

    /// <summary>
    /// Flips the colour and shows up for White, down for Black.
    /// </summary>
    public static void ChangeColor(SpriteRenderer sRenderer, Sprite up, Sprite down)
    {
        playerColor = !playerColor;
        sRenderer.sprite = playerColor ? up : down;
    }
}
