/*
 * Drives one chess game scene in Unity: an engine ChessBoard holds the game state, and a grid of
 * piece sprites mirrors it, rebuilt from scratch by ResetChessBoardDesign after each change. Mouse
 * input from Update goes to EventMouseDown and EventMouseUp, then CheckStep tells a drag (applied
 * at once) from two clicks (animated). Both paths end in FinishStep, which plays a move only if it
 * is in the engine's legal list. In one-player mode a finished move arms waitBotStep, Update
 * schedules WaitBotStep once, and the engine's chosen move is animated and applied the same way.
 * Static fields let other scripts undo, resume, save and see whether the game has ended.
 */
using System.Collections.Generic;
using UnityEngine;

using SrcChess2;

public class MainChess : MonoBehaviour
{
	public Sprite greenBoard;  // выбор зелёной доски
	public Sprite redBoard;    // выбор красной доски
	/// <summary>
	/// Dialog objects by role: 0 is the Escape dialog, 1 shows the save result, and 2 to 9 report
	/// the game's end as chosen in MoveFigureToPoint.
	/// </summary>
	public GameObject[] messages;
	public GameObject checkObj;

	/// <summary>
	/// Sprite per square, indexed [x][y] in SVector grid coordinates; it is rebuilt after each
	/// change, so a dragged sprite's position never lasts.
	/// </summary>
	GameObject[][] chessboard = new GameObject[8][];
	/// <summary>
	/// Hint marks on the selected piece's legal destinations; only the first countAvaliblePoints
	/// entries are live.
	/// </summary>
	GameObject[] avaliblePoints = new GameObject[64];
	public static GameObject chess;
	/// <summary>
	/// Shared engine board that the sprites are drawn from and that other scripts undo, resume and
	/// save.
	/// </summary>
	public static ChessBoard chessBoard;
	static ChessBoard tChessBoard;
	/// <summary>
	/// Board that Start created or loaded; Resume points chessBoard back at it.
	/// </summary>
	static ChessBoard t2ChessBoard;
	private Vector3 tempMousePosition;
	private byte from; private byte to;
	GameObject movingObject;
	GameObject markMove;
	GameObject check;
	GameObject mark; GameObject mark1; GameObject mark2;
	public static GameObject mate;
	public static GameObject stalemate;
	bool objMove;
	int countAvaliblePoints;
	/// <summary>
	/// Move being built from input or chosen by the engine; the animation and MoveFigureToPoint
	/// read it.
	/// </summary>
	ChessBoard.MovePosS move;
	List<ChessBoard.MovePosS> listMovePos;
	List<ChessBoard.MovePosS> list2MovePos;
	List<ChessBoard.MovePosS> list3MovePos;
	SearchEngine.SearchMode searchMode;
	public static bool gameMode;
	private int level;
	bool doAnimation;
	GameObject objAnimation;
	float stepX, stepY;
	/// <summary>
	/// Move stack position after the last move actually played, -1 before any; BtnResume redoes
	/// moves up to it after undos.
	/// </summary>
	static int positionInList;
	string nameOfSaveBoard;
	/// <summary>
	/// Start square of a click selection, stored by CheckStep when the first click places mark.
	/// </summary>
	byte from_;
	public static GameObject figPref;  // для префаба фигурок
	public static GameObject statPref;  // для префаба статусов
	static bool undoMoveFlag;  // флаг, который устанавливается, если был сделан Undo
	static ChessBoard.PlayerColorE botColor;
	/// <summary>
	/// waitBotStep says the bot is to move; waitBotFlag stops Update from scheduling WaitBotStep
	/// more than once per bot turn.
	/// </summary>
	bool waitBotStep, waitBotFlag;
	/// <summary>
	/// World offset from the cursor to the grabbed square's centre, so a dragged piece keeps its
	/// place under the cursor instead of jumping.
	/// </summary>
	float xOffset, yOffset;
	static Dictionary<string, int> n;
	/// <summary>
	/// World size of one square: grid coordinates are multiplied by it to get world positions and
	/// world positions divided by it to get grid ones.
	/// </summary>
	private static float sizePoint = 1.555f;

	/// <summary>
	/// The numeric value is passed to ListPrefabs.TInstantiate in InitFigure; none marks a name the
	/// switch does not know.
	/// </summary>
	public enum EnumFigures
	{
		kWhitePawn,        // 0   Pawn
		kWhiteBishop,      // 1   Bishop
		kWhiteRook,        // 2   Rook
		kWhiteKnight,      // 3   Knight
		kWhiteQueen,       // 4   Queen
		kWhiteKing,        // 5   King
		kBlackPawn,        // 6   Черная пешка
		kBlackBishop,      // 7   Черный слон
		kBlackRook,        // 8   Черная ладья 
		kBlackKnight,      // 9   Черный конь
		kBlackQueen,       // 10   Черный ферзь
		kBlackKing,        // 11   Черный  король
		none
	}

	/// <summary>
	/// Board square in grid coordinates, x and y each 0 to 7 when InBoard; x runs opposite to the
	/// engine's index within a row.
	/// </summary>
	public struct SVector
	{
		public int x;
		public int y;

		public SVector(SVector a)
		{
			x = a.x;
			y = a.y;
		}

		public SVector(int cx, int cy)
		{
			x = cx;
			y = cy;
		}

		/// <summary>
		/// Engine index to grid: point 10 gives x = 7 - 2 = 5, y = 1, and Point() reverses it, 7 -
		/// 5 + 8 = 10.
		/// </summary>
		public SVector(int point)
		{
			x = 7 - point % 8;
			y = point / 8;
		}

		public byte Point()
		{
			return (byte)(7 - x + y * 8);
		}

		/// <summary>
		/// World to grid: cx = 0.5 gives floor(0.32) + 4 = 4, and cx = -5.4425 gives floor(-3.5) +
		/// 4 = 0. Points off the board give values outside 0..7, which InBoard rejects.
		/// </summary>
		public void SetWorldSVector(float cx, float cy)
		{
			x = Mathf.FloorToInt(cx / sizePoint) + 4;  // floor - округляет до ближайшего меньшего int (т.е. сносит влево)
			y = Mathf.FloorToInt(cy / sizePoint) + 4;  // когда делим, сносим вправо. Добавляем 4 - начальное центрирование axes
		}

		/// <summary>
		/// Grid to world, with the offset in squares; passing -3.5 gives the square's centre, e.g.
		/// x = 4 gives (4 - 3.5) * 1.555 = 0.7775, which SetWorldSVector maps back to 4.
		/// </summary>
		public Vector3 GetWorldSVector(float cx, float cy)
		{
			Vector3 C;
			C.z = 0;
			C.y = (y + cy) * sizePoint;
			C.x = (x + cx) * sizePoint;
			return C;
		}

		public bool InBoard()
		{
			if (x < 0) return false;
			if (y < 0) return false;
			if (x > 7) return false;
			if (y > 7) return false;
			return true;
		}
	}
	

	/// <summary>
	/// Runs before Start and takes the game settings either from a save being loaded or from the
	/// menu Settings; level and botColor are set only in one-player mode.
	/// </summary>
	void Awake()
	{
		chess = gameObject;
		figPref = Resources.Load<GameObject> ("Prefabs/Figures");
		statPref = Resources.Load<GameObject> ("Prefabs/Status");
		for (int i = 0; i < 8; i++)
			chessboard [i] = new GameObject[8];
		// инициализация
		countAvaliblePoints = 0;
		objMove = false;
		doAnimation = false;
		if (GameSave.loading) {
			// Restores the saved stack position so BtnResume can redo up to it.
			positionInList = GameSave.game.board.MovePosStack.PositionInList;
			gameMode = GameSave.game.gameMode;
			StaticClass.player1Name = GameSave.game.playerName1;
			StaticClass.player2Name = GameSave.game.playerName2;
			if (gameMode) {
				level = GameSave.game.level;
				botColor = GameSave.game.color;
			}
		} else {
			positionInList = -1;
			gameMode = Settings.playerMode == "One player";
			if (gameMode) {
				level = Settings.compDifficult;
				// Settings.playerColor true makes the bot Black, false makes it White.
				botColor = Settings.playerColor ? ChessBoard.PlayerColorE.Black : ChessBoard.PlayerColorE.White;
			}
		}
	}

	public EnumFigures EnumFigure(string s)
	{
		switch (s) {
		case "kWhitePawn":
			return EnumFigures.kWhitePawn;
		case "kWhiteBishop":
			return EnumFigures.kWhiteBishop;
		case "kWhiteRook":
			return EnumFigures.kWhiteRook;
		case "kWhiteKnight":
			return EnumFigures.kWhiteKnight;
		case "kWhiteQueen":
			return EnumFigures.kWhiteQueen;
		case "kWhiteKing":
			return EnumFigures.kWhiteKing;
		case "kBlackPawn":
			return EnumFigures.kBlackPawn;
		case "kBlackBishop":
			return EnumFigures.kBlackBishop;
		case "kBlackRook":
			return EnumFigures.kBlackRook;
		case "kBlackKnight":
			return EnumFigures.kBlackKnight;
		case "kBlackQueen":
			return EnumFigures.kBlackQueen;
		case "kBlackKing":
			return EnumFigures.kBlackKing;
		default:
			return EnumFigures.none;
		}
	}

	/// <summary>
	/// Creates the sprite for the piece named prefab at grid cell (x, y) and world position v; an
	/// unknown name or an occupied cell leaves the grid unchanged. Sorting order -8 draws pieces
	/// above marks at -9 and below an animating piece at -7.
	/// </summary>
	private void InitFigure(string prefab, int x, int y, Vector3 v)
	{
		if (EnumFigure (prefab) == EnumFigures.none)
		{
			print ("Bad prefab");
			return;
		}
		ListPrefabs obj = figPref.GetComponent<ListPrefabs> ();
		if (chessboard [x] [y] != null)
			return;
		chessboard[x][y] = obj.TInstantiate((int)EnumFigure(prefab));
		chessboard [x] [y].transform.localPosition = v;
		Rescaling (chessboard [x] [y]);
		chessboard [x] [y].GetComponent<SpriteRenderer>().sortingOrder = -8;
		chessboard [x] [y].transform.parent = transform.FindChild ("board").transform;
	}

	/// <summary>
	/// Entries are not set to null, but Unity makes destroyed objects compare equal to null, so
	/// InitFigure's occupied-cell check lets the next rebuild refill them.
	/// </summary>
	void DestroyAllFigures()
	{
		for (int i = 0; i < 8; i++)
			for (int j = 0; j < 8; j++)
				if (chessboard [i] [j] != null)
					DestroyImmediate (chessboard [i] [j]);
	}

    /// <summary>
    /// Walks the engine's 64 squares, treating byte value 0 as empty. Index i maps to x = 7 - i %
    /// 8, y = i / 8, the same mapping as SVector(int), so i = 10 lands at (5, 1).
    /// </summary>
    private void CreateBoardFromSrcBoard2()
    {
        for (int i = 0; i < 64; i++)
        {
            ChessBoard.PieceE piece = chessBoard[i];
            if ((byte)piece != 0)
            {
                InitFigure(PieceSetStandard.NameFromChessPiece(PieceSet.GetChessPieceFromPiece(piece)), 7 - i % 8, i / 8, new SVector(7 - i % 8, i / 8).GetWorldSVector(-3.5f, -3.5f));
            }
        }
    }

	/// <summary>
	/// Redraws every piece from chessBoard; it runs after each move, undo, cancelled drag and bot
	/// turn, so the sprites match the engine afterwards.
	/// </summary>
	void ResetChessBoardDesign()
    {
        DestroyAllFigures();
        CreateBoardFromSrcBoard2();
    }

	/// <summary>
	/// Creates or loads the engine board, builds the search settings, draws the pieces, arms the
	/// bot if it is to move and fills the two name labels.
	/// </summary>
	void Start()
	{
        Input.multiTouchEnabled = false;
        if (GameSave.loading)
        {
            // t2ChessBoard and chessBoard refer to the same object here, which Resume later
            // restores.
            t2ChessBoard = chessBoard = GameSave.game.board.Clone();
            // Cleared so that the next scene load starts a new game unless loading is set again.
            GameSave.loading = false;
        }
        else
        {
            t2ChessBoard = chessBoard = new ChessBoard();
            tChessBoard = new ChessBoard();
            chessBoard.ResetBoard();
            tChessBoard.ResetBoard();
        }
		searchMode = new SearchEngine.SearchMode(new BoardEvaluationTest(),
		                                         new BoardEvaluationTest(),
		                                         SearchEngine.SearchMode.OptionE.UseBook,
		                                         SearchEngine.SearchMode.ThreadingModeE.OnePerProcessorForSearch,
		                                         level + 1,
		                                         4,
		                                         SearchEngine.SearchMode.RandomModeE.On);
        ResetChessBoardDesign();
        // When the bot is to move (it plays white, or a loaded game stopped on its turn), the bot
        // wait is armed before any input.
        if (gameMode == true && botColor == chessBoard.NextMoveColor)
        {
            waitBotStep = true;
            waitBotFlag = false;
        }
        else
			waitBotStep = false;
        // The label under bg_pole_text shows player 2 when Settings.playerColor is true and player
        // 1 otherwise, and bg_pole_text2 shows the other. An empty name falls back to Computer for
        // the player-2 slot in one-player mode, and to Player 1 or Player 2 otherwise.
        if ((Settings.playerColor ? StaticClass.player2Name : StaticClass.player1Name).Length > 0) {
			if (Settings.playerColor)
				transform.FindChild ("bg_plashca").FindChild ("bg_pole_text").FindChild ("name").GetComponent<TextMesh> ().text = StaticClass.player2Name;
            else
                transform.FindChild("bg_plashca").FindChild("bg_pole_text").FindChild("name").GetComponent<TextMesh>().text = StaticClass.player1Name;
        } else {
            if (Settings.playerColor)
            {
                if (gameMode == true)
                    transform.FindChild("bg_plashca").FindChild("bg_pole_text").FindChild("name").GetComponent<TextMesh>().text = "Computer";
                else
                    transform.FindChild("bg_plashca").FindChild("bg_pole_text").FindChild("name").GetComponent<TextMesh>().text = "Player 2";
            } else {
                transform.FindChild("bg_plashca").FindChild("bg_pole_text").FindChild("name").GetComponent<TextMesh>().text = "Player 1";
            }
        }
        if ((Settings.playerColor ? StaticClass.player1Name : StaticClass.player2Name).Length > 0) {
			if (Settings.playerColor)
				transform.FindChild ("bg_plashca").FindChild ("bg_pole_text2").FindChild ("name").GetComponent<TextMesh> ().text = StaticClass.player1Name;
            else
                transform.FindChild("bg_plashca").FindChild("bg_pole_text2").FindChild("name").GetComponent<TextMesh>().text = StaticClass.player2Name;
        } else {            
		    if (Settings.playerColor) {
                transform.FindChild("bg_plashca").FindChild("bg_pole_text2").FindChild("name").GetComponent<TextMesh>().text = "Player 1";
            } else {
                if (gameMode == true)
                    transform.FindChild("bg_plashca").FindChild("bg_pole_text2").FindChild("name").GetComponent<TextMesh>().text = "Computer";
                else
                    transform.FindChild("bg_plashca").FindChild("bg_pole_text2").FindChild("name").GetComponent<TextMesh>().text = "Player 2";
            }
        }
	}

	public static void Load()
	{
		chessBoard = chessBoard.Clone();
	}

	public static void Resume()
	{
		chessBoard = t2ChessBoard;
	}

    void OnGUI()
    {
    }

	/// <summary>
	/// Redoes moves until the stack is back at positionInList; if the board is already there or
	/// beyond, nothing happens.
	/// </summary>
	public static void BtnResume()
    {
        while (chessBoard.MovePosStack.PositionInList < positionInList)
            chessBoard.RedoMove();
    }

	/// <summary>
	/// Marks the start and end squares of a move; the marks stay in mark1 and mark2 until the next
	/// mouse down or bot turn removes them.
	/// </summary>
	void ShowStep(ChessBoard.MovePosS move)
	{
		mark1 = Instantiate(Resources.Load<GameObject>("Prefabs/mark")) as GameObject;
		mark2 = Instantiate(Resources.Load<GameObject>("Prefabs/mark")) as GameObject;
		SVector vec = new SVector(move.StartPos);
		mark1.transform.localPosition = vec.GetWorldSVector(-3.5f, -3.5f);
		vec = new SVector(move.EndPos);
		mark2.transform.localPosition = vec.GetWorldSVector(-3.5f, -3.5f);
		mark1.GetComponent<SpriteRenderer>().sortingOrder = -9;
		mark2.GetComponent<SpriteRenderer>().sortingOrder = -9;
		mark1.transform.parent = transform.FindChild ("board").transform;
		mark2.transform.parent = transform.FindChild ("board").transform;
		Rescaling (mark1);
		Rescaling (mark2);
	}
    
	/// <summary>
	/// Starts a selection or drag on the square under the cursor. It clears old markers, lists the
	/// legal moves of the side to move, and places a hint on each destination of the moves that
	/// start on this square. The drag begins only if the square holds a sprite, the piece belongs
	/// to the side to move and at least one hint was placed.
	/// </summary>
	void EventMouseDown(SVector vector)
	{
		print("Mouse Down1");
        if (mark1)
            DestroyImmediate(mark1);
        if (mark2)
            DestroyImmediate(mark2);
		// After DestroyImmediate, mark compares equal to null, so the hint loop below runs, and a
		// second click reaches CheckStep with from_ still holding the first square.
		if (mark)
		{
			DestroyImmediate (mark);
            for (int i = 0; i < countAvaliblePoints; i++)
                DestroyImmediate(avaliblePoints[i]);
            countAvaliblePoints = 0;
        }

		if (!vector.InBoard())
			return;
        listMovePos = chessBoard.EnumMoveList(chessBoard.NextMoveColor);
        from = vector.Point();
        move.StartPos = from;
        movingObject = chessboard[vector.x][vector.y];
        if (mark == null)
            foreach (ChessBoard.MovePosS t in listMovePos)
                if(t.StartPos == from)
                {
                    avaliblePoints[countAvaliblePoints] = Instantiate(Resources.Load<GameObject>("Prefabs/mark")) as GameObject;
                    avaliblePoints[countAvaliblePoints].transform.localPosition = (new SVector(t.EndPos)).GetWorldSVector(-3.5f, -3.5f);
                    avaliblePoints[countAvaliblePoints].GetComponent<SpriteRenderer>().sortingOrder = -9;
                    Rescaling(avaliblePoints[countAvaliblePoints]);
                    avaliblePoints[countAvaliblePoints].transform.parent = transform.FindChild("board").transform;
                    countAvaliblePoints += 1;
                }
        if (markMove != null) DestroyImmediate(markMove);
		// Pieces with a value below 8 count as white, so this passes only for a piece of the side
		// to move.
		if (movingObject != null && (((byte)chessBoard[from]) < 8 == (chessBoard.NextMoveColor == ChessBoard.PlayerColorE.White)) && countAvaliblePoints > 0)
		{
			objMove = true;
			markMove = Instantiate(Resources.Load<GameObject> ("Prefabs/mark")) as GameObject;
			markMove.transform.localPosition = vector.GetWorldSVector(-3.5f, -3.5f);
			markMove.GetComponent<SpriteRenderer>().sortingOrder = -9;
			Rescaling (markMove);
			markMove.transform.parent = transform.FindChild ("board").transform;
            // Offset from the cursor to the square's centre, added back to the cursor in Update
            // while dragging.
            xOffset = vector.GetWorldSVector(-3.5f, -3.5f).x - Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
            yOffset = vector.GetWorldSVector(-3.5f, -3.5f).y - Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
		}
    }

    /// <summary>
    /// Ends a press: off the board it cancels and redraws; otherwise it completes move with the
    /// release square and passes it to CheckStep.
    /// </summary>
    void EventMouseUp(SVector vector)
    {
        print("Mouse Up1");
        objMove = false;
        to = vector.Point();
        if (!vector.InBoard())
        {
            for (int i = 0; i < countAvaliblePoints; i++)
                DestroyImmediate(avaliblePoints[i]);
            countAvaliblePoints = 0;
            ResetChessBoardDesign();
            return;
        }
        move.EndPos = to;
        if (markMove != null) DestroyImmediate(markMove);
        CheckStep(move);
        // Hints stay only when CheckStep has just placed a click selection mark.
        if (mark == null)
        {
            for (int i = 0; i < countAvaliblePoints; i++)
                DestroyImmediate(avaliblePoints[i]);
            countAvaliblePoints = 0;
        }
        // The redraw puts a dragged sprite on its old or new square; during an animation it is
        // left to DoAnimationSteps, which redraws at the end.
        if (!doAnimation)
        {
            ResetChessBoardDesign();
        }
    }

	/// <summary>
	/// Applies a move to the engine, marks its squares, records positionInList and reacts to the
	/// result. ShowStep reads the field move, which each caller has set to the same squares.
	/// </summary>
	void MoveFigureToPoint(ChessBoard.MovePosS movePos)
	{
		ShowStep (move);
		ChessBoard.MoveResultE Flag = chessBoard.DoMove(movePos);
        positionInList = chessBoard.MovePosStack.PositionInList;
        ListPrefabs statobj = statPref.GetComponent<ListPrefabs>();
        switch (Flag) 
		{
			case ChessBoard.MoveResultE.Check:
				print ("Check");
                checkObj.SetActive(true);
				// The check indicator hides itself one second later.
				Invoke ("StopCheck", 1f);
				break;
			// Setting mate or stalemate stops input in Update and blocks UndoMove and SaveBoard.
			// After a mate the side to move is the mated one, so in one-player mode the message
			// depends on whether that side is the bot's colour; each ending raises the played-game
			// count.
			case ChessBoard.MoveResultE.Mate:
				mate = Instantiate(statobj.list[1]) as GameObject;
				mate.transform.localPosition = Vector3.zero;
				Rescaling(mate);
				mate.transform.parent = transform;
				transform.FindChild ("board").GetComponent<SpriteRenderer>().sprite = redBoard;
                if (gameMode)
                {
                    if (chessBoard.NextMoveColor == ChessBoard.PlayerColorE.White)
                    {
                        if (botColor == ChessBoard.PlayerColorE.White)
                        {
                            messages[4].SetActive(true);
                            Assets.GameData.game_count++;
                            Assets.GameData.CheckGameCount();
                        }
                        else
                        {
                            messages[3].SetActive(true);
                            Assets.GameData.game_count++;
                            Assets.GameData.CheckGameCount();
                        }
                    }
                    else if (botColor == ChessBoard.PlayerColorE.White)
                    {
                        messages[2].SetActive(true);
                        Assets.GameData.game_count++;
                        Assets.GameData.CheckGameCount();
                    }
                    else
                    {
                        messages[5].SetActive(true);
                        Assets.GameData.game_count++;
                        Assets.GameData.CheckGameCount();
                    }
                }
                else
                {
                    if (chessBoard.NextMoveColor == ChessBoard.PlayerColorE.White)
                    {
                        messages[7].SetActive(true);
                        Assets.GameData.game_count++;
                        Assets.GameData.CheckGameCount();
                    }
                    else
                    {
                        messages[6].SetActive(true);
                        Assets.GameData.game_count++;
                        Assets.GameData.CheckGameCount();
                    }
                }
                break;
			case ChessBoard.MoveResultE.TieNoMove:
				stalemate = Instantiate(statobj.list[2]) as GameObject;
				stalemate.transform.localPosition = Vector3.zero;
				Rescaling(stalemate);
				stalemate.transform.parent = transform;
				transform.FindChild ("board").GetComponent<SpriteRenderer>().sprite = redBoard;
                messages[8].SetActive(true);
                Assets.GameData.game_count++;
                Assets.GameData.CheckGameCount();
                break;
			case ChessBoard.MoveResultE.ThreeFoldRepeat:
				print ("Остановись повторяться, бро");
                messages[9].SetActive(true);
                Assets.GameData.game_count++;
                Assets.GameData.CheckGameCount();
                break;
		} 
	}

    /// <summary>
    /// Runs once per bot turn from Update. The engine writes its choice into move, and the
    /// animation starts level - 1 seconds later, e.g. 2 seconds at level 3.
    /// </summary>
    void WaitBotStep()
    {
        if (chessBoard.NextMoveColor == botColor)
        {
            int mev, bev, wev;
            chessBoard.FindBestMove(searchMode, chessBoard.NextMoveColor, out move, out mev, out wev, out bev);
            Invoke("MoveFigureToPointWithAnimation", level - 1);
        }
    }

	void StopCheck()
	{
        checkObj.SetActive(false);
	}

	/// <summary>
	/// Plays the built move only if its start and end match an entry in listMovePos from the last
	/// mouse down. flag true applies it at once after a drag; false animates it after two clicks.
	/// Either way the bot is armed when it is to move next.
	/// </summary>
	void FinishStep(bool flag)
	{
		if (mark != null)
			DestroyImmediate (mark);
		foreach (ChessBoard.MovePosS t in listMovePos)
			if (t.StartPos == move.StartPos && t.EndPos == move.EndPos)
            {
                if (flag)
                {
                    MoveFigureToPoint(t);
                    ResetChessBoardDesign();
                    if (chessBoard.NextMoveColor == botColor)
                    {
                        waitBotStep = true;
                        waitBotFlag = false;
                    }
                    else
                        waitBotStep = false;
                }
                else
                {
                    // Uses the listed move record itself rather than the one built from the two
                    // squares.
                    move = t;
                    MoveFigureToPointWithAnimation();
                }
                return;
            }
		// No legal move matched; 64 lies outside the square range 0..63, so no square index can
		// match it.
		from_ = 64;
	}

	/// <summary>
	/// Starts animating move: each call shifts the sprite by the square difference times deltaTime
	/// times 6, e.g. two squares right at deltaTime 0.02 gives stepX = 0.24. The sprite is raised
	/// to sorting order -7, and DoAnimationSteps repeats each frame.
	/// </summary>
	void MoveFigureToPointWithAnimation()
	{
		print ("MoveFigureToPointWithAnimation");
		doAnimation = true;
		SVector s = new SVector (move.StartPos);
		SVector e = new SVector (move.EndPos);
		SVector v = new SVector (e.x - s.x, e.y - s.y);
		float t = Time.deltaTime;
		stepX = v.x * t * 6;
		stepY = v.y * t * 6;
		objAnimation = chessboard[s.x][s.y];
		objAnimation.GetComponent<SpriteRenderer>().sortingOrder = -7;
		Invoke ("DoAnimationSteps", t);
    }

    /// <summary>
    /// Moves the sprite one step per call until it is within one step of the target on each moving
    /// axis, then applies the move and redraws, which puts the piece exactly on its square. Update
    /// ignores input while doAnimation is true.
    /// </summary>
    void DoAnimationSteps()
    {
        // Pieces whose value has the low three bits equal to 2 travel along x first and then along
        // y, instead of along both at once.
        if (((byte)chessBoard[move.StartPos] & 7) == 2)
        {
            if (Mathf.Abs(objAnimation.transform.position.x - new SVector(move.EndPos).GetWorldSVector(-3.5f, -3.5f).x) >= Mathf.Abs(stepX) && stepX != 0)
            {
                Vector3 A = objAnimation.transform.localPosition;
                objAnimation.transform.localPosition = new Vector3(A.x + stepX, A.y, A.z);
                Invoke("DoAnimationSteps", Time.deltaTime);
            }
            else
            {
                if (Mathf.Abs(objAnimation.transform.position.y - new SVector(move.EndPos).GetWorldSVector(-3.5f, -3.5f).y) >= Mathf.Abs(stepY) && stepY != 0)
                {
                    Vector3 A = objAnimation.transform.localPosition;
                    objAnimation.transform.localPosition = new Vector3(A.x, A.y + stepY, A.z);
                    Invoke("DoAnimationSteps", Time.deltaTime);
                }
                else
                {
                    MoveFigureToPoint(move);
                    objAnimation.GetComponent<SpriteRenderer>().sortingOrder = -8;
                    ResetChessBoardDesign();
                    doAnimation = false;
                    if (chessBoard.NextMoveColor == botColor)
                    {
                        waitBotStep = true;
                        waitBotFlag = false;
                    }
                    else
                        waitBotStep = false;
                }
            }
        }
        else
        {
            // Both axes step together while either still has a full step left; an axis with step 0
            // does not count.
            if (Mathf.Abs(objAnimation.transform.position.x - new SVector(move.EndPos).GetWorldSVector(-3.5f, -3.5f).x) >= Mathf.Abs(stepX) && stepX != 0
                || Mathf.Abs(objAnimation.transform.position.y - new SVector(move.EndPos).GetWorldSVector(-3.5f, -3.5f).y) >= Mathf.Abs(stepY) && stepY != 0)
            {
                Vector3 A = objAnimation.transform.localPosition;
                objAnimation.transform.localPosition = new Vector3(A.x + stepX, A.y + stepY, A.z);
                Invoke("DoAnimationSteps", Time.deltaTime);
            }
            else
            {
                MoveFigureToPoint(move);
                ResetChessBoardDesign();
                doAnimation = false;
                if (chessBoard.NextMoveColor == botColor)
                {
                    waitBotStep = true;
                    waitBotFlag = false;
                }
                else
                    waitBotStep = false;
            }
        }
	}

	public void Rescaling(GameObject obj)
	{
		obj.transform.localScale = new Vector3 (obj.transform.localScale.x, obj.transform.localScale.y, obj.transform.localScale.z);
	}

	/// <summary>
	/// Equal start and end means a click without a drag. A click on a piece of the side to move
	/// with no selection stores from_ and marks it; any other click moves from from_ to the clicked
	/// square, animated. Different squares mean a drag, applied without animation.
	/// </summary>
	void CheckStep(ChessBoard.MovePosS movePos)
	{
		if (movePos.StartPos == movePos.EndPos)
		{
			if (mark == null && ((byte)chessBoard [movePos.StartPos] != 0) && ((chessBoard.NextMoveColor == ChessBoard.PlayerColorE.White) == (byte)(chessBoard [movePos.StartPos]) < 8))
			{
				from_ = movePos.StartPos;
				Vector3 v = new SVector (move.StartPos).GetWorldSVector(-3.5f, -3.5f);
				mark = Instantiate(Resources.Load<GameObject> ("Prefabs/mark")) as GameObject;
				mark.transform.localPosition = v;
				Rescaling (mark);
				mark.GetComponent<SpriteRenderer>().sortingOrder = -9;
				mark.transform.parent = transform.FindChild ("board").transform;
			}
			else
			{
				move.StartPos = from_;
				move.EndPos = movePos.EndPos;
				FinishStep(false);
			}
		
		}
		else
		{
			FinishStep(true);
		}
	}


    /// <summary>
    /// Undoes the last move and, in one-player mode, the one before it, so the human is to move
    /// again. If the bot plays white and this empties the stack, its first move is redone: from
    /// position 1, undo to 0, undo to -1, redo to 0. Nothing happens once the game has ended.
    /// </summary>
    public static void UndoMove()
    {
        if (mate != null || stalemate != null)
            return;
        if (chessBoard.MovePosStack.PositionInList > -1)
            chessBoard.UndoMove();
        if (gameMode == true && chessBoard.MovePosStack.PositionInList > -1)
            chessBoard.UndoMove();
        if (gameMode == true && botColor == ChessBoard.PlayerColorE.White && chessBoard.MovePosStack.PositionInList == -1)
            chessBoard.RedoMove();
        // Update redraws the board and shows the last move on its next pass.
        undoMoveFlag = true;
    }

    /// <summary>
    /// Saves into the first free numbered slot; a slot number of 20 or more, or an ended game,
    /// returns false.
    /// </summary>
    public bool SaveBoard(string saveName)
    {
        if (mate != null || stalemate != null)
            return false;
        int n = IOFile.GetFirstFreeInteger();
        if (n < 20)
            return IOFile.Saving(chessBoard, "SavedBoard" + n + ".brd", saveName, botColor, level, gameMode, StaticClass.player1Name, StaticClass.player2Name);
        else
            return false;
    }

    /// <summary>
    /// Each frame handles the Escape dialog and any pending dialog answer. Unless an overlay, a
    /// game end or an animation blocks it, it then does the undo redraw, bot scheduling, drag
    /// following and mouse events.
    /// </summary>
    void Update()
    {
        if (Buttons.plashca == false)
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                messages[0].SetActive(true);
                StaticClass.numActiveMessage = 0;
            }

        // The answer to the dialog that numActiveMessage names: finish the game, or save it.
        if (StaticClass.yesOrNo)
        {
            // Consumed at once, so each answer acts in one frame only.
            StaticClass.yesOrNo = false;
            if (StaticClass.numActiveMessage == 0)
                Application.LoadLevel("Home");
            else if (StaticClass.numActiveMessage == 1)
            {
                messages[1].SetActive(true);
                messages[1].GetComponent<StatusMessage>().title = Texts.GetText(SaveBoard(EnterGameName.textGameName) ? Places.Saved : Places.NotSaved);
            }
        }

        if (Buttons.plashca == true || check != null || mate != null || stalemate != null || doAnimation == true)
            return;
        if (undoMoveFlag)
        {
            ResetChessBoardDesign();
            if (chessBoard.MovePosStack.PositionInList >= 0)
                ShowStep(chessBoard.MovePosStack.CurrentMove);
            undoMoveFlag = false;
        }

        // waitBotFlag makes this run once per bot turn; FinishStep and DoAnimationSteps clear it
        // when they arm the next bot turn.
        if (gameMode == true && waitBotStep == true)
        {
            if (waitBotFlag == true)
                return;
            waitBotFlag = true;
            ResetChessBoardDesign();
            if (mark2 != null)
            {
                DestroyImmediate(mark1);
                DestroyImmediate(mark2);
            }
            // The search runs on a later call, after this frame.
            Invoke("WaitBotStep", Time.deltaTime);
        }

		// The dragged sprite follows the cursor by the stored offset, and markMove snaps to the
		// square under it while that square is on the board.
		if (objMove)
		{
			Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePosition = new Vector3(mousePosition.x + xOffset, mousePosition.y + yOffset, 0);
            movingObject.transform.position = mousePosition;
			SVector sVector = new SVector ();
			sVector.SetWorldSVector (mousePosition.x, mousePosition.y);
			if (sVector.InBoard ())
				markMove.transform.position = sVector.GetWorldSVector(-3.5f, -3.5f);
		}
        if (Input.GetMouseButtonDown(0))
        {
            SVector v = new SVector();
            Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            v.SetWorldSVector(mousePosition.x, mousePosition.y);
            EventMouseDown(v);
            print("Mouse Down");
        }
        if (Input.GetMouseButtonUp(0))
        {
            SVector v = new SVector();
            Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            v.SetWorldSVector(mousePosition.x, mousePosition.y);
            EventMouseUp(v);
            print("Mouse Up");
        }
    }
}
