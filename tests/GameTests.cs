/*
 * Drives the Game and Save scenes through the text host, which takes commands such as tap, down,
 * up, wait and show and prints each shown scene. Most tests begin with Fresh, chain commands and
 * split the output on "scene ", so each part is one show and index 0 is the text before the first
 * show. Boards print rank by rank from 8 down, with white in capitals and a '*' after each
 * highlighted square. Saves come from SaveGame, which plays moves on a plain ChessBoard and writes
 * them with the game's IOFile into the host's data folder, so that a later Run can load them.
 */
using System.IO;
using SrcChess2;
using UnityEngine;
using Xunit;
using static HostTests;

/// <summary>
/// The Game and Save scenes' jobs, played through the example host.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Picks two-player mode, opens the settings for a new game and starts it with the defaults.
    /// </summary>
    const string TwoPlayers = "tap two;tap newgame;tap btnnext;";

    /// <summary>A save of the moves, written by the game's own IOFile into the host's data folder.</summary>
    static void SaveGame(int slot, string moves, bool gameMode, ChessBoard.PlayerColorE botColor, int level, string name = "")
    {
        var board = new ChessBoard();
        // An empty move text skips Play, which cannot read an empty token.
        if (moves.Length > 0)
            EngineTests.Play(board, moves);
        // The file name carries the slot number, for example SavedBoard0.brd, and both player
        // names are saved empty.
        IOFile.Saving(board, "SavedBoard" + slot + ".brd", name, botColor, level, gameMode, "", "");
    }

    [Fact]
    public void NextStartsTheGameAndEveryFifthStartShowsAnAd()
    {
        // The bot's name fills bg_pole_text and the player's name fills bg_pole_text2, as the
        // player takes white.
        string output = Fresh("tap one;tap newgame;tap playername1;type Ann;done;tap btnnext;show");
        Assert.Contains(Start, output);
        Assert.Contains("bg_pole_text/name: Computer", output);
        Assert.Contains("bg_pole_text2/name: Ann", output);
        Assert.Contains("board green", output);
        // After a move, the refresh button only asks first; nothing restarts until the dialog is
        // applied.
        Assert.Contains("Start a new game?", Run("down e2;up e4;wait 2;tap btnRefresh;show"));
        // The first start came from btnnext, and the three applied refreshes here are starts two
        // to four, so no interstitial appears.
        output = Run("tap messageApplyRefresh;show;tap btnRefresh;tap messageApplyRefresh;tap btnRefresh;tap messageApplyRefresh");
        Assert.Contains(Start, output);
        Assert.DoesNotContain("interstitial", output);
        // The fifth start shows the interstitial ad.
        Assert.Contains("interstitial ad shown", Run("tap btnRefresh;tap messageApplyRefresh"));
    }

    [Fact]
    public void TwoPlayersMoveByDragAndByTaps()
    {
        // Part 1 follows the drag from e2 through e3 to e4, part 2 the tap on f7, and part 3 the
        // tap on f6.
        string[] shows = Fresh(TwoPlayers + "down e2;move e3;up e4;show;tap f7;show;tap f6;wait 1;show").Split("scene ");
        // The last move's squares, e2 and e4, are marked.
        Assert.Contains("4 . . . . P*. . .", shows[1]);
        Assert.Contains("2 P P P P .*P P P", shows[1]);
        // A tapped pawn marks itself and both squares it may reach, f6 and f5.
        Assert.Contains("7 p p p p p p*p p\n6 . . . . . .*. .\n5 . . . . . .*", shows[2]);
        // A tap on a marked square plays the move, and the marks move to f7 and f6.
        Assert.Contains("7 p p p p p .*p p\n6 . . . . . p*", shows[3]);
        // an enemy piece, an empty square and an illegal target change nothing
        string board = Last(Run("tap f6;tap e3;tap d2;tap d5;wait 1;show"));
        // The pawns stand as before, so none of the four taps moved anything.
        Assert.Contains("6 . . . . . p . .\n5 . . . . . . . .\n4 . . . . P . . .\n3 . . . . . . . .\n2 P P P P . P P P", board);
        // With f7 empty, the queen on h5 checks along the diagonal to e8, and a Check text
        // appears.
        Assert.Contains("text check: Check", Run("down d1;up h5;show"));
        // The check text goes away by itself after a short wait.
        Assert.DoesNotContain("text check", Run("wait 1.5;show"));
    }

    [Fact]
    public void MateAndThreefoldRepetitionEndTheGame()
    {
        // After mate, a further drag and btnBack change nothing, so the last show still has the
        // black queen on h4.
        string output = Fresh(TwoPlayers + HostTests.Drag("f2f3 e7e5 g2g4 d8h4") + ";show;" + HostTests.Drag("a2a4") + ";tap btnBack;show");
        Assert.Contains("message7/plashca/name: Black won!", output);
        Assert.Contains("board red\nresult mate", Last(output));
        Assert.Contains("4 . . . . . . P q*\n3 . . . . . P . .\n2 P P P P P . . P", Last(output));
        // Qxf7 mating by white gives the white win message.
        Assert.Contains("White won!", Fresh(TwoPlayers + HostTests.Drag("e2e4 e7e5 f1c4 b8c6 d1h5 g8f6 h5f7") + ";show"));
        output = Fresh(TwoPlayers + HostTests.Drag("g1f3 g8f6 f3g1 f6g8 g1f3 g8f6 f3g1") + ";show;" + HostTests.Drag("f6g8") + ";show");
        // After seven half-moves the start position has been seen only twice, so there is no draw.
        Assert.DoesNotContain("Draw", output.Split("scene ")[1]);
        // The eighth half-move repeats it a third time, and the draw message shows.
        Assert.Contains("message9/plashca/name: Draw", Last(output));
        // Again starts a new game at the start position, and the draw message is gone.
        output = Last(Run("tap again;show"));
        Assert.Contains(Start, output);
        Assert.DoesNotContain("Draw", output);
    }

    [Fact]
    public void TheBotAnswersAtEachLevelAndMovesFirstAsWhite()
    {
        // The default level, then one and two taps on the right arrow, so all three levels are
        // tried.
        foreach (string level in new[] { "", "tap arrowright;", "tap arrowright;tap arrowright;" })
        {
            string output = Last(Fresh("tap one;tap newgame;" + level + "down e2;up e4;wait 2;show"));
            // Black's two home ranks must no longer both be intact, which shows the bot moved
            // within the wait.
            Assert.False(output.Contains("7 p p p p p p p p") && output.Contains("8 r n b q k b n r"), level);
        }
        // With the colour tapped, the player takes black, so the bot as white must move first with
        // no input.
        string first = Last(Fresh("tap one;tap newgame;tap color;tap playername1;type Ann;done;tap btnnext;wait 2;show"));
        Assert.False(first.Contains("2 P P P P P P P P") && first.Contains("1 R N B Q K B N R"));
        // The names follow the colours: bg_pole_text holds the black side, here the player.
        Assert.Contains("bg_pole_text/name: Ann\n", first);
        Assert.Contains("bg_pole_text2/name: Computer\n", first);
    }

    [Fact]
    public void AgainstTheBotTheResultsAndTheSecondFinishedGameAd()
    {
        // Fresh with no commands only sets up a new data folder and host for the saves below.
        Fresh("");
        // Leaves the current game through the confirmation, then opens the one-player list and
        // takes the listed save through SaveNext.
        const string Load = "tap btnHome;tap MessageApply;tap one;tap loadgame;tap SaveNext;";
        // The bot plays white at level 0, and the player, as black, has Qh4 mate ready.
        SaveGame(0, "f2f3 e7e5 g2g4", true, ChessBoard.PlayerColorE.White, 0);
        string output = Run("tap one;tap loadgame;tap SaveNext;down d8;up h4;show");
        Assert.Contains("message4/plashca/name: You won", output);
        // This is the first finished game, so no ad appears.
        Assert.DoesNotContain("interstitial", output);
        // The same slot is rewritten: the bot plays black at level 1, and after g2g4 it mates with
        // Qh4.
        SaveGame(0, "f2f3 e7e5", true, ChessBoard.PlayerColorE.Black, 1);
        output = Run(Load + "down g2;up g4;wait 2;show");
        Assert.Contains("message3/plashca/name: You lose", output);
        // The second finished game shows the interstitial.
        Assert.Contains("interstitial ad shown", output);
        // The stalemate line stops one half-move short, leaving white to play c8e6.
        SaveGame(0, "e2e3 a7a5 d1h5 a8a6 h5a5 h7h5 h2h4 a6h6 a5c7 f7f6 c7d7 e8f7 d7b7 d8d3 b7b8 d3h7 b8c8 f7g6", true, ChessBoard.PlayerColorE.Black, 0);
        output = Run(Load + "down c8;up e6;wait 2;show");
        Assert.Contains("message8/plashca/name: Stalemate!", output);
        Assert.Contains("board red\nresult stalemate", output);
        // The third finished game shows no ad.
        Assert.DoesNotContain("interstitial", output);
    }

    [Fact]
    public void UndoTakesBackOneHalfMoveOrTwoAgainstTheBot()
    {
        // In a two-player game, back takes back only e7e5 and leaves e4 marked.
        string output = Last(Fresh(TwoPlayers + HostTests.Drag("e2e4 e7e5") + ";tap btnBack;show"));
        Assert.Contains("7 p p p p p p p p\n6 . . . . . . . .\n5 . . . . . . . .\n4 . . . . P*", output);
        // Against the bot, one back takes back both e2e4 and the bot's reply, leaving the start
        // position.
        Assert.Contains(Start, Fresh("tap one;tap newgame;tap btnnext;down e2;up e4;wait 2;tap btnBack;show"));
    }

    [Fact]
    public void LeavingTheGameAsksFirst()
    {
        // Part 1 follows btnHome, part 2 MessageBack, part 3 escape, part 4 a second escape, and
        // part 5 btnHome with MessageApply.
        string[] shows = Fresh(TwoPlayers + "tap btnHome;show;tap MessageBack;show;key escape;show;key escape;show;tap btnHome;tap MessageApply;show").Split("scene ");
        Assert.Contains("message0/plashca/name: Do you want to finish the game?", shows[1]);
        // While the dialog is up, the board is not printed.
        Assert.DoesNotContain("board", shows[1]);
        Assert.Contains("board green", shows[2]);
        Assert.DoesNotContain("message0", shows[2]);
        Assert.Contains("Do you want to finish the game?", shows[3]);
        Assert.Contains("board green", shows[4]);
        // The split removed the scene prefix, so this part starts with the scene's name.
        Assert.StartsWith("Home", shows[5]);
    }

    [Fact]
    public void SaveTheGameUntilItEnds()
    {
        // The game in progress, under the name typed into GameName, is saved to slot 0.
        string output = Fresh(TwoPlayers + HostTests.Drag("e2e4 e7e5") + ";tap btnSave;tap GameName;type first;done;tap MessageApply;show");
        Assert.Contains("message1/plashca/name: Saved", output);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "SavedBoard0.brd")));
        // Back in the game, white mates with Qxf7; saving the finished game is refused and no slot
        // 1 file is written.
        output = Run("tap MessageBack;" + HostTests.Drag("d1h5 b8c6 f1c4 g8f6 h5f7") + ";tap btnSave;tap GameName;type second;done;tap MessageApply;show");
        Assert.Contains("message1/plashca/name: Not saved", output);
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "SavedBoard1.brd")));
    }

    [Fact]
    public void TheSaveSceneListsResumesAndDeletes()
    {
        Fresh("tap two;tap newgame;tap playername1;type Ann;done;tap playername2;type Bob;done;tap btnnext;" + HostTests.Drag("e2e4 e7e5"));
        // Saves this two-player game to slot 0 and returns Home.
        Run("tap btnSave;tap GameName;type first;done;tap MessageApply;tap MessageBack;tap btnHome;tap MessageApply");
        // Slot 1 holds a bot game and slot 2 a two-player game with no name.
        SaveGame(1, "c2c4", true, ChessBoard.PlayerColorE.Black, 2, "bot game");
        SaveGame(2, "d2d4", false, ChessBoard.PlayerColorE.White, 0);
        // Part 1 is the two-player list, part 2 follows the tap on the second entry, and part 3
        // the left arrow.
        string[] shows = Run("tap two;tap loadgame;show;tap 0,1.5;show;tap SaveArrowLeft;show").Split("scene ");
        Assert.Contains("btn_save(Clone)/name: 1. first\n", shows[1]);
        // The bot game in slot 1 is left out, so slot 2 is listed second, with its empty name
        // printed as Empty.
        Assert.Contains("btn_save(Clone)/name: 2. Empty\n", shows[1]);
        Assert.DoesNotContain("bot game", shows[1]);
        // The preview first shows the first entry's board.
        Assert.Contains("5 . . . . p . . .\n4 . . . . P . . .", shows[1]);
        // Picking the second entry previews d4.
        Assert.Contains("4 . . . P . . . .\n3 . . . . . . . .\n2 P P P . P P P P", shows[2]);
        Assert.Contains("button loadSaved (0,4.5)", shows[2]);
        Assert.Contains("button loadSaved (0,1.5)", shows[3]);
        // Tapping the first entry and SaveNext loads the two-player game with its names, black's
        // in bg_pole_text.
        string game = Last(Run("tap 0,3;tap SaveNext;show"));
        Assert.Contains("bg_pole_text/name: Bob\n", game);
        Assert.Contains("bg_pole_text2/name: Ann\n", game);
        Assert.Contains("5 . . . . p . . .\n4 . . . . P", game);
        // The loaded game keeps its history, so back takes back e7e5.
        Assert.Contains("5 . . . . . . . .\n4 . . . . P*", Run("tap btnBack;show"));
        // Deletes the entry shown first, slot 0.
        Run("tap btnHome;tap MessageApply;tap two;tap loadgame;tap SaveDelete");
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "SavedBoard0.brd")));
        // Deleting the remaining two-player save empties the list, and the host goes back to Menu.
        Assert.Contains("scene Menu", Run("tap SaveDelete;show"));
        // The bot game in slot 1 survives the two deletes.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "SavedBoard1.brd")));
        // SaveBack from the one-player list also leads to Menu.
        Assert.Contains("scene Menu", Run("tap one;tap loadgame;tap SaveBack;show"));
    }

    [Fact]
    public void TheSidePanelOpensAndClosesAndBlocksTheGame()
    {
        // Part 1 follows tapping the panel open, part 2 a move try and a refresh, part 3 a tap to
        // shut it, part 4 a drag to x -4, and part 5 a drag to x 0.
        string[] shows = Fresh(TwoPlayers + "tap plashca;wait 1;show;down e2;up e4;tap btnRefresh;show;tap plashca;wait 1;show;"
            + "down plashca;move -4,9;up -4,9;wait 1;show;down plashca;move 0,9;up 0,9;wait 1;show").Split("scene ");
        Assert.Contains("button plashca (-1,9) lUp", shows[1]);
        Assert.Contains(Start, shows[2]);
        // While the panel is open it takes both the drag and the refresh, so no move is made and
        // no dialog opens.
        Assert.DoesNotContain("Start a new game?", shows[2]);
        Assert.Contains("button plashca (-7,9) up", shows[3]);
        // A drag released at x -4 leaves the panel closed at (-7,9).
        Assert.Contains("button plashca (-7,9) up", shows[4]);
        // A drag to x 0 opens it again.
        Assert.Contains("button plashca (-1,9) lUp", shows[5]);
    }

    [Fact]
    public void LoadLooksBackAndResumeComesBack()
    {
        Fresh(TwoPlayers + HostTests.Drag("e2e4 e7e5"));
        // Two undos after Load reach index -1, the empty history.
        MainChess.Load();
        MainChess.UndoMove();
        MainChess.UndoMove();
        Assert.Equal(-1, MainChess.chessBoard.MovePosStack.PositionInList);
        // BtnResume replays both moves, back to index 1.
        MainChess.BtnResume();
        Assert.Equal(1, MainChess.chessBoard.MovePosStack.PositionInList);
        MainChess.UndoMove();
        // Resume after one undo puts e7e5 back on the board and in the printed scene.
        MainChess.Resume();
        Assert.Equal(ChessBoard.PieceE.Pawn | ChessBoard.PieceE.Black, MainChess.chessBoard[EngineTests.Sq("e5")]);
        Assert.Contains("5 . . . . p", Run("show"));
    }

    [Fact]
    public void TheAdListenerPollsThroughSceneLoads()
    {
        Fresh("");
        var proxy = new AndroidJavaClass("zombie.smash.evil.SDKProxy");
        // The flag starts at 0 and is set to 1 later, once the listener is running.
        proxy.SetStatic("videoShowOk", 0);
        DebugADSKD.inst.ListenForShow();
        Run("tap one;wait 2.5");
        // The listener object must still exist after the scene change; Unity's bool test on an
        // object is false once it is destroyed.
        Assert.True(DebugADSKD.inst);
        proxy.SetStatic("videoShowOk", 1);
        // This wait lets the listener see the flag at 1; an exception printed meanwhile fails the
        // test through Run.
        Run("wait 1.5");
    }
}
