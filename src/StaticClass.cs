using UnityEngine;

/// <summary>
/// State that the scenes' scripts share.
/// </summary>
public static class StaticClass
{
    /// <summary>
    /// The touch keyboard open for a player's name.
    /// </summary>
    public static TouchScreenKeyboard keyBoard;
    public static string player1Name = "";
    public static string player2Name = "";
    /// <summary>
    /// A dialog's answer, true for apply; whoever opened the dialog reads and resets it.
    /// </summary>
    public static bool yesOrNo;
    /// <summary>
    /// The Game scene's open dialog: 0 finish the game, 1 the game's name.
    /// </summary>
    public static int numActiveMessage;
}
