/*
 * Checks the chess engine's rules and search directly through ChessBoard, with no host or scene:
 * move counts, castling, en passant, promotion, end results, undo and redo, saving and loading,
 * and best-move search. Each test builds a new board and plays moves given as long algebraic text.
 * Play checks each move against the legal move list before playing it, so an illegal move fails at
 * its own step. Snapshot folds the side to move, the private Zobrist key, all 64 squares and the
 * legal move count into one string. Tests compare these strings to prove that an undo, a search or
 * a load left no trace. Two tests read private fields by reflection by name, so renaming those
 * fields breaks the tests.
 */
using System.IO;
using System.Reflection;
using SrcChess2;
using Xunit;
using PieceE = SrcChess2.ChessBoard.PieceE;

/// <summary>
/// Squares are named in algebraic form and turned into indices by Sq, which counts files from h: e1
/// gives 0*8+('h'-'e')=3, h1 gives 0 and a8 gives 7*8+7=63.
/// </summary>
public class EngineTests
{
	/// <summary>The engine's index of a square such as "e1".</summary>
	public static int Sq(string square) => (square[1] - '1') * 8 + 'h' - square[0];

	/// <summary>
	/// Matches only the start and end squares, so a promotion counts whatever piece the listed move
	/// holds; the list is built for the side to move.
	/// </summary>
	static bool Has(ChessBoard board, string move) =>
		board.EnumMoveList(board.NextMoveColor).Exists(m => m.StartPos == Sq(move.Substring(0, 2)) && m.EndPos == Sq(move.Substring(2)));

	/// <summary>Plays "e2e4 e7e5 ..." by the legal moves' list and gives the last result.</summary>
	public static ChessBoard.MoveResultE Play(ChessBoard board, string moves)
	{
		// This start value is overwritten by every DoMove, so only the last move's result comes
		// back.
		var result = ChessBoard.MoveResultE.NoRepeat;
		// Moves are split on single spaces; an empty string yields one empty token that cannot be
		// read as two squares.
		foreach (string move in moves.Split(' '))
		{
			// Fails with the move's own text as message when the move is not legal here, before
			// Find could come back with nothing.
			Assert.True(Has(board, move), move);
			// The first listed move with matching squares is the one played.
			result = board.DoMove(board.EnumMoveList(board.NextMoveColor).Find(m => m.StartPos == Sq(move.Substring(0, 2)) && m.EndPos == Sq(move.Substring(2))));
		}
		return result;
	}

	/// <summary>
	/// The key is read by reflection through its private field name, and the square codes are cast
	/// to int so colour flags show as numbers.
	/// </summary>
	static string Snapshot(ChessBoard board)
	{
		string s = board.NextMoveColor + " " + typeof(ChessBoard).GetField("m_i64ZobristKey", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(board) + " ";
		for (int i = 0; i < 64; i++)
			s += (int)board[i] + ",";
		// The move count catches castling and en passant rights that the squares alone would not
		// show.
		return s + board.EnumMoveList(board.NextMoveColor).Count;
	}

	[Fact]
	public void StartPositionAndItsTwentyMoves()
	{
		var board = new ChessBoard();
		// Eight pawns with a single and a double step each give 16, plus two moves for each
		// knight, so 20 for either side.
		Assert.Equal(20, board.EnumMoveList(ChessBoard.PlayerColorE.White).Count);
		Assert.Equal(20, board.EnumMoveList(ChessBoard.PlayerColorE.Black).Count);
		// Pieces without the Black flag are white.
		Assert.Equal(PieceE.King, board[Sq("e1")]);
		Assert.Equal(PieceE.Rook, board[Sq("a1")]);
		Assert.Equal(PieceE.Queen | PieceE.Black, board[Sq("d8")]);
		Assert.Equal(PieceE.Pawn | PieceE.Black, board[Sq("h7")]);
		Assert.Equal(ChessBoard.PlayerColorE.White, board.NextMoveColor);
	}

	[Fact]
	public void CastlingOnBothSidesButNotOutOfOrThroughCheck()
	{
		var board = new ChessBoard();
		// With f1 and g1 cleared, e1g1 castles kingside and the engine also carries the h1 rook to
		// f1.
		Play(board, "e2e4 e7e5 g1f3 b8c6 f1c4 g8f6 e1g1");
		Assert.Equal(PieceE.King, board[Sq("g1")]);
		Assert.Equal(PieceE.Rook, board[Sq("f1")]);
		Assert.Equal(PieceE.None, board[Sq("h1")]);

		board = new ChessBoard();
		// Both sides clear b, c and d on the back rank and castle queenside, each rook landing on
		// the d-file.
		Play(board, "d2d4 d7d5 c1f4 c8f5 b1c3 b8c6 d1d2 d8d7 e1c1 e8c8");
		Assert.Equal(PieceE.Rook, board[Sq("d1")]);
		Assert.Equal(PieceE.King | PieceE.Black, board[Sq("c8")]);
		Assert.Equal(PieceE.Rook | PieceE.Black, board[Sq("d8")]);

		// the bishop on a6 watches f1
		board = new ChessBoard();
		Play(board, "e2e4 b7b6 g1f3 c8a6 g2g3 e7e6 f1h3 e6e5");
		// The king would pass f1, which the bishop covers, so kingside castling is left out
		// although f1 and g1 are empty.
		Assert.False(Has(board, "e1g1"));

		board = new ChessBoard();
		// Black's queen takes on d2 and checks the king, so castling is not offered although f1
		// and g1 are clear.
		Assert.Equal(ChessBoard.MoveResultE.Check, Play(board, "e2e4 d7d5 g1f3 d5e4 f1c4 d8d2"));
		Assert.False(Has(board, "e1g1"));
		// once the king has moved, the right is gone
		board = new ChessBoard();
		// The king walks to f1 and back while black's bishop goes out and home, so the position
		// looks unchanged yet castling stays lost.
		Play(board, "e2e4 e7e5 g1f3 b8c6 f1c4 g8f6 e1f1 f8c5 f1e1 c5f8");
		Assert.False(Has(board, "e1g1"));
	}

	[Fact]
	public void EnPassantOnlyRightAfterTheDoubleStep()
	{
		var board = new ChessBoard();
		// Black's double step lands beside the e5 pawn, which takes it by moving to d6; d5 must be
		// emptied although nothing moved onto it.
		Play(board, "e2e4 a7a6 e4e5 d7d5 e5d6");
		Assert.Equal(PieceE.None, board[Sq("d5")]);
		Assert.Equal(PieceE.Pawn, board[Sq("d6")]);
		// Undo must put the captured pawn back on d5, not on d6 where the capture landed.
		board.UndoMove();
		Assert.Equal(PieceE.Pawn | PieceE.Black, board[Sq("d5")]);

		board = new ChessBoard();
		// One move pair later the chance has passed, so e5d6 is no longer offered.
		Play(board, "e2e4 a7a6 e4e5 d7d5 a2a3 a6a5");
		Assert.False(Has(board, "e5d6"));
	}

	[Fact]
	public void PromotionMakesAQueenAndUndoGivesThePawnBack()
	{
		var board = new ChessBoard();
		// The a-pawn captures along b5, a6 and b7 and then takes the rook on a8; Play gives no
		// choice of piece, and a white queen appears.
		Play(board, "a2a4 b7b5 a4b5 a7a6 b5a6 c8b7 a6b7 h7h6 b7a8");
		Assert.Equal(PieceE.Queen, board[Sq("a8")]);
		// Undo must bring back both the pawn on b7 and the captured rook.
		board.UndoMove();
		Assert.Equal(PieceE.Pawn, board[Sq("b7")]);
		Assert.Equal(PieceE.Rook | PieceE.Black, board[Sq("a8")]);
	}

	[Fact]
	public void MateStalemateAndThreefoldRepetition()
	{
		var board = new ChessBoard();
		// The queen on h4 checks along the opened diagonal to e1 and white has no move, so the
		// last result is Mate.
		Assert.Equal(ChessBoard.MoveResultE.Mate, Play(board, "f2f3 e7e5 g2g4 d8h4"));
		Assert.True(board.IsCheck(ChessBoard.PlayerColorE.White));
		Assert.Empty(board.EnumMoveList(ChessBoard.PlayerColorE.White));

		board = new ChessBoard();
		// Nineteen half-moves end with white's queen on e6, leaving black no legal move while not
		// in check, so the result is TieNoMove.
		Assert.Equal(ChessBoard.MoveResultE.TieNoMove, Play(board, "e2e3 a7a5 d1h5 a8a6 h5a5 h7h5 h2h4 a6h6 a5c7 f7f6 c7d7 e8f7 d7b7 d8d3 b7b8 d3h7 b8c8 f7g6 c8e6"));
		Assert.False(board.IsCheck(ChessBoard.PlayerColorE.Black));

		board = new ChessBoard();
		// The knights go out and back: the start position stands at half-moves 0 and 4, and after
		// seven half-moves black's knight is still out, so there is no repeat yet.
		Assert.Equal(ChessBoard.MoveResultE.NoRepeat, Play(board, "g1f3 g8f6 f3g1 f6g8 g1f3 g8f6 f3g1"));
		// The eighth half-move brings the start position back a third time, which gives
		// ThreeFoldRepeat.
		Assert.Equal(ChessBoard.MoveResultE.ThreeFoldRepeat, Play(board, "f6g8"));
	}

	[Fact]
	public void TooLittleMaterialToMate()
	{
		var board = new ChessBoard();
		Assert.True(board.IsEnoughPieceForCheckMate());
		// The private board array is taken by reflection and written directly, so no move is
		// played and only this material check reads the changed squares.
		var pieces = (PieceE[])typeof(ChessBoard).GetField("m_pBoard", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(board);
		System.Array.Clear(pieces);
		pieces[Sq("e1")] = PieceE.King;
		pieces[Sq("e8")] = PieceE.King | PieceE.Black;
		pieces[Sq("c1")] = PieceE.Bishop;
		pieces[Sq("b8")] = PieceE.Knight | PieceE.Black;
		// Bishop against knight is reported as too little to mate.
		Assert.False(board.IsEnoughPieceForCheckMate());
		pieces[Sq("g8")] = PieceE.Knight | PieceE.Black;
		// A second black knight makes the engine report enough material.
		Assert.True(board.IsEnoughPieceForCheckMate());
		pieces[Sq("g8")] = PieceE.None;
		pieces[Sq("h2")] = PieceE.Pawn;
		// With that knight gone again, one white pawn is enough for the engine.
		Assert.True(board.IsEnoughPieceForCheckMate());
	}

	[Fact]
	public void DoMoveNoLogAndUndoMoveNoLogAreExactInverses()
	{
		var board = new ChessBoard();
		// castling, en passant and a capture all stand open here
		Play(board, "e2e4 a7a6 e4e5 d7d5 g1f3 b8c6 f1c4 c6e5");
		Play(board, "b2b4 a6a5");
		// The snapshot is taken once, and every legal move must return the board to it exactly,
		// key and move count included.
		string before = Snapshot(board);
		foreach (ChessBoard.MovePosS move in board.EnumMoveList(board.NextMoveColor))
		{
			// Each move is undone right after it is done, with the same move value passed to both
			// calls.
			board.DoMoveNoLog(move);
			board.UndoMoveNoLog(move);
			Assert.Equal(before, Snapshot(board));
		}
		// Castling must still be offered after the loop, so no undo has lost the castling right.
		Assert.True(Has(board, "e1g1"));
	}

	[Fact]
	public void UndoRedoAndTheMoveStack()
	{
		var board = new ChessBoard();
		// -1 means no move has been played; otherwise the index points at the last played move.
		Assert.Equal(-1, board.MovePosStack.PositionInList);
		Play(board, "e2e4 e7e5");
		Assert.Equal(1, board.MovePosStack.PositionInList);
		Assert.Equal(Sq("e5"), board.MovePosStack.CurrentMove.EndPos);
		// Undo steps the index back one and hands the turn back to black.
		board.UndoMove();
		Assert.Equal(0, board.MovePosStack.PositionInList);
		Assert.Equal(PieceE.Pawn | PieceE.Black, board[Sq("e7")]);
		Assert.Equal(ChessBoard.PlayerColorE.Black, board.NextMoveColor);
		// Redo replays the stored e7e5 and returns true.
		Assert.True(board.RedoMove());
		Assert.Equal(PieceE.Pawn | PieceE.Black, board[Sq("e5")]);
		board.UndoMove();
		// A new move after an undo drops the stored move, so redo has nothing left and the stack
		// holds two moves, e2e4 and d7d5.
		Play(board, "d7d5");
		Assert.False(board.RedoMove());
		Assert.Equal(2, board.MovePosStack.Count);
	}

	[Fact]
	public void SaveAndLoadGiveBackTheGame()
	{
		var board = new ChessBoard();
		Play(board, "e2e4 e7e5 g1f3 b8c6 f1c4 g8f6 e1g1");
		// With the castling undone, the stack holds seven moves but stands at index 5, and the
		// save must keep both facts.
		board.UndoMove();
		var stream = new MemoryStream();
		board.SaveBoard(new BinaryWriter(stream), "game", ChessBoard.PlayerColorE.Black, 2, true, "Ann", "Bob");
		// The stream is rewound so the reader starts at the first written byte.
		stream.Position = 0;
		var loaded = new ChessBoard();
		loaded.LoadBoard(new BinaryReader(stream), out string name, out var botColor, out int level, out bool gameMode, out string name1, out string name2);
		// The values written next to the board must come back unchanged from LoadBoard.
		Assert.Equal(("game", ChessBoard.PlayerColorE.Black, 2, true, "Ann", "Bob"), (name, botColor, level, gameMode, name1, name2));
		Assert.Equal(5, loaded.MovePosStack.PositionInList);
		Assert.Equal(Snapshot(board), Snapshot(loaded));
		// Redo on the loaded board replays the castling, which shows the undone move was saved
		// too.
		Assert.True(loaded.RedoMove());
		Assert.Equal(PieceE.King, loaded[Sq("g1")]);
		loaded.UndoMove();
		loaded.UndoMove();
		// The two undos take back the castling and g8f6, leaving f6 empty.
		Assert.Equal(PieceE.None, loaded[Sq("f6")]);
	}

	static ChessBoard.MovePosS BestMove(ChessBoard board, int depth)
	{
		// Random mode is on, so each test below must leave one move clearly better than all others
		// for its assertion to hold.
		var searchMode = new SearchEngine.SearchMode(new BoardEvaluationTest(), new BoardEvaluationTest(), SearchEngine.SearchMode.OptionE.UseBook,
			SearchEngine.SearchMode.ThreadingModeE.OnePerProcessorForSearch, depth, 4, SearchEngine.SearchMode.RandomModeE.On);
		string before = Snapshot(board);
		Assert.True(board.FindBestMove(searchMode, board.NextMoveColor, out var move, out _, out _, out _));
		// The board must match its snapshot after searching, so the search leaves no move or key
		// change behind.
		Assert.Equal(before, Snapshot(board));
		return move;
	}

	[Fact]
	public void SearchTakesAHangingQueenAndFindsAMateInOne()
	{
		var board = new ChessBoard();
		// Black's queen on g5 stands where the f3 knight can take it, and a depth of 1 is enough
		// to see the gain.
		Play(board, "e2e4 e7e5 g1f3 d8g5");
		var move = BestMove(board, 1);
		Assert.Equal((Sq("f3"), Sq("g5")), (move.StartPos, move.EndPos));

		board = new ChessBoard();
		// The queen on h5 and the bishop on c4 both aim at f7, and Qxf7 mates; this search is
		// asked for depth 2.
		Play(board, "e2e4 e7e5 f1c4 b8c6 d1h5 g8f6");
		move = BestMove(board, 2);
		Assert.Equal((Sq("h5"), Sq("f7")), (move.StartPos, move.EndPos));
	}
}
