/*
 * Lists saved chess games as a scrolling column of buttons, draws a small copy of the selected
 * board, and hands the chosen game to the game scene. Init reads each save slot through IOFile and
 * keeps only the games whose mode matches the current player mode. For each kept game it fills
 * three parallel lists (slot number, name, game) and adds one button. ShowCurrentBoard rebuilds
 * piece objects under the "dosca" child. GoTop and GoBottom move the button column one step at a
 * time, and Reactive hides buttons far from the focus. StartGame and DeleteBoard act on
 * currentBoard.
 */
using System.Collections.Generic;
using UnityEngine;
using SrcChess2;
using static MainChess;

public class GameSave : MonoBehaviour
{
    /// <summary>
    /// Bundles a board with the settings stored beside it in a save file; the constructor's values
    /// are defaults that Set overwrites after loading.
    /// </summary>
    public struct GameStruct
    {
        public ChessBoard board;

        public ChessBoard.PlayerColorE color;
        public int level;
        public bool gameMode;
        public string playerName1;
        public string playerName2;

		public GameStruct(ChessBoard brd)
		{
			board = brd;
			color = ChessBoard.PlayerColorE.White;
			level = 0;
            gameMode = false;
			playerName1 = "p1";
			playerName2 = "p2";
		}

        public void Set(ChessBoard.PlayerColorE col, int lev, bool mode, string name1, string name2)
        {
            color = col;
            level = lev;
            gameMode = mode;
			playerName1 = name1;
			playerName2 = name2;
        }
    }
    
    /// <summary>
    /// Scale applied to both piece positions and piece sizes so the whole board fits the preview
    /// area.
    /// </summary>
    private const float boardSize = 0.57f;
    
    public GameObject[] messages;
    private GameObject figPref, polePref;

    /// <summary>
    /// Parallel to nameList and chessList: entry k is the save-slot number of the k-th listed game,
    /// which DeleteBoard uses to rebuild the file name.
    /// </summary>
    private List<int> numList = new List<int>(); 
    private List<string> nameList = new List<string>();
    private List<GameSave.GameStruct> chessList = new List<GameStruct>();
    /// <summary>
    /// Index into chessList of the board on display; -1 means nothing is shown, and then
    /// DeleteBoard and StartGame do nothing.
    /// </summary>
    private int currentBoard = -1;

    /// <summary>
    /// Holds the number of existing save files while Init runs, then the number of games that
    /// passed the mode filter, which bounds scrolling and Reactive.
    /// </summary>
    private int countBoards;
    private Vector2 scrollView;

    private List<GameObject> btnObjects = new List<GameObject>();
    public GameObject listButtons;
    /// <summary>
    /// Index of the button at the scroll focus; each step moves listButtons by 1.5 units, the same
    /// spacing AddComponentList uses.
    /// </summary>
    private int currentIndex;
    private Vector3 beginListButtonsPosition;

    /// <summary>
    /// Static so the selected game survives the scene load in StartGame; loading tells the next
    /// scene to use it.
    /// </summary>
    public static GameStruct game;

    public static bool loading = false;

    void Awake()
    {
        figPref = Resources.Load<GameObject>("Prefabs/Figures");
        polePref = Resources.Load<GameObject>("Prefabs/btn_save");
    }

    /// <summary>
    /// Maps a square's content to a prefab index in ListPrefabs.list. White pawn, bishop, rook,
    /// knight, queen and king give 0 to 5, and the same pieces combined with the Black flag give 6
    /// to 11. Any other value, such as an empty square, gives -1.
    /// </summary>
    int GetIntPiece(ChessBoard.PieceE piece)
    {
        switch (piece)
        {
            default:
                return -1;
            case ChessBoard.PieceE.Pawn:
                return 0;
            case ChessBoard.PieceE.Bishop:
                return 1;
            case ChessBoard.PieceE.Rook:
                return 2;
            case ChessBoard.PieceE.Knight:
                return 3;
            case ChessBoard.PieceE.Queen:
                return 4;
            case ChessBoard.PieceE.King:
                return 5;
            case ChessBoard.PieceE.Pawn | ChessBoard.PieceE.Black:
                return 6;
            case ChessBoard.PieceE.Bishop | ChessBoard.PieceE.Black:
                return 7;
            case ChessBoard.PieceE.Rook | ChessBoard.PieceE.Black:
                return 8;
            case ChessBoard.PieceE.Knight | ChessBoard.PieceE.Black:
                return 9;
            case ChessBoard.PieceE.Queen | ChessBoard.PieceE.Black:
                return 10;
            case ChessBoard.PieceE.King | ChessBoard.PieceE.Black:
                return 11;
        }
    }

    void ClearBoard()
    {
        Transform obj = transform.FindChild("dosca").transform;
        // Walks children from last to first because DestroyImmediate removes each child at once,
        // which would shift the indices of a forward loop.
        for (int iChild = obj.childCount - 1; iChild >= 0; iChild--)
        {
            DestroyImmediate(obj.GetChild(iChild).gameObject);
        }
    }

    public void ShowCurrentBoard(int index)
    {
        currentBoard = index;
        ClearBoard();
        
        ListPrefabs lp = figPref.GetComponent<ListPrefabs>();

        ChessBoard brd = chessList[index].board;

        // Visits all 64 squares; GetIntPiece picks the prefab, and squares where it returns -1 are
        // skipped.
        for (int iBoard = 0; iBoard < 64; iBoard++)
        {
            if (GetIntPiece(brd[iBoard]) == -1)
            {
                continue;
            }

            GameObject go = lp.TInstantiate(GetIntPiece(brd[iBoard]));
            SVector v = new SVector(iBoard);

            Vector3 pos = v.GetWorldSVector(-3.5f, -3.5f);

            // Scales the grid position by boardSize and lowers y by 4 units; for example x = 2
            // becomes 2 × 0.57 = 1.14.
            pos = new Vector3(pos.x * boardSize, pos.y * boardSize - 4, pos.z);

            go.transform.localPosition = pos;

            Vector3 oldScale = go.transform.localScale;
            // Shrinks only x and y; z keeps its prefab value.
            go.transform.localScale = new Vector3(oldScale.x * boardSize, oldScale.y * boardSize, oldScale.z);

            go.transform.parent = transform.FindChild("dosca").transform;
        }
        // Moves the button column only one step toward index: with currentIndex 0 and index 3,
        // GoBottom runs once and currentIndex becomes 1.
        if (index > currentIndex)
        {
            GoBottom();
        }
        if (index < currentIndex)
        {
            GoTop();
        }
    }

    /// <summary>
    /// Empties the three parallel lists, destroys every button, and returns scrolling and the
    /// preview to their starting state so Init can rebuild from disk.
    /// </summary>
    void RefreshLists()
    {
        chessList.Clear();
        nameList.Clear();
        numList.Clear();

        foreach (GameObject go in btnObjects)
        {
            DestroyImmediate(go);
        }
        
        btnObjects.Clear();

        currentIndex = 0;
        currentBoard = -1;
        listButtons.transform.localPosition = beginListButtonsPosition;
        ClearBoard();
    }
    
    void Init()
    {
        RefreshLists();
        
        // Slot numbers of existing save files; they can have gaps, so position i in nums is not
        // slot i.
        List<int> nums = IOFile.GetNumBoards();
        countBoards = nums.Count;
        int countWhile = 0;

        for (int i = 0; i < countBoards; ++i)
        {
            GameStruct gs = new GameStruct(new ChessBoard());

            ChessBoard.PlayerColorE col;
            int lev;
            bool mode;
			string name1, name2;

            string n;

            // Each file is read in full even when the mode filter below then drops it.
            IOFile.Loading(gs.board, "SavedBoard" + nums[i] + ".brd",
                           out n, out col, out lev, out mode, out name1, out name2);

            gs.Set(col, lev, mode, name1, name2);

            // Keeps a game only when its stored mode is true exactly while Settings.playerMode is
            // "One player", so the two kinds of save are listed separately.
            if ((Settings.playerMode == "One player") == mode)
            {
                numList.Add(nums[i]);
                nameList.Add(n);
                chessList.Add(gs);
                // countWhile, not i, is the button id, so ids stay contiguous after filtered games
                // are skipped; AddComponentList reads nameList[id], so the name must be added
                // first.
                AddComponentList(n, countWhile);
                ++countWhile;
            }
        }

        countBoards = countWhile;
    }

    void Start()
    {
        Input.multiTouchEnabled = false;
        // Captured before Init because RefreshLists inside Init resets listButtons to this
        // position.
        beginListButtonsPosition = listButtons.transform.localPosition;
        Init();
        Reactive();
        // chessList is empty when no game passed the filter, and ShowCurrentBoard(0) would index
        // into it.
        if (countBoards != 0)
        {
            ShowCurrentBoard(0);
        }
    }

    public void GoTop()
    {
        // Keeps currentIndex from going below the first button.
        if (currentIndex <= 0)
        {
            return;
        }
        else
        {
            currentIndex -= 1;
            Vector3 old = listButtons.transform.localPosition;
            listButtons.transform.localPosition = new Vector3(old.x, old.y - 1.5f, old.z);
            Reactive();
        }
    }

    public void GoBottom()
    {
        // Keeps currentIndex at most countBoards - 1, the last listed game.
        if (currentIndex >= countBoards - 1)
        {
            return;
        }
        else
        {
            currentIndex += 1;
            Vector3 old = listButtons.transform.localPosition;
            // Raising the column by 1.5 brings the next button into the place of the current one.
            listButtons.transform.localPosition = new Vector3(old.x, old.y + 1.5f, old.z);
            Reactive();
        }
    }

    void Reactive()
    {
        for (int i = 0; i < countBoards; ++i)
        {
            // Leaves at most three buttons active: the focused one and its neighbours above and
            // below.
            if (Mathf.Abs(currentIndex - i) > 1)
            {
                btnObjects[i].gameObject.SetActive(false);
            }
            else
            {
                btnObjects[i].gameObject.SetActive(true);
            }
        }
    }
    
    void AddComponentList(string btnName, int id)
    {
        GameObject go = Instantiate(polePref) as GameObject;

        // Stacks buttons 1.5 units apart from y = 3 downward: id 0 sits at 3 and id 2 at 0.
        go.transform.localPosition = new Vector3(0, 3 - id * 1.5f, 0);
        // The key label holds the zero-based list index, while the visible name label is numbered
        // from 1.
        go.transform.FindChild("key").GetComponent<TextMesh>().text = id.ToString();
        if (nameList[id].Length > 0)
        {
            go.transform.FindChild("name").GetComponent<TextMesh>().text = (id + 1).ToString() + ". " + nameList[id];
        }
        else
        {
            // A save with an empty name is shown with the localized Empty text.
            go.transform.FindChild("name").GetComponent<TextMesh>().text = (id + 1).ToString() + ". " + string.Format(Texts.GetText(Places.Empty));
        }

        go.transform.parent = listButtons.transform;
        btnObjects.Add(go);
    }

    public void DeleteBoard()
    {
        if (currentBoard == -1)
        {
            return;
        }

        // numList maps the list position back to the file's slot number.
        IOFile.DeleteFile("SavedBoard" + numList[currentBoard] + ".brd");

        // countBoards still counts the listed games from before the delete; with only one, the
        // list would become empty, so the Menu scene is loaded instead of rebuilding.
        if (countBoards > 1)
        {
            Init();
            Reactive();

            ShowCurrentBoard(0);
        }
        else
        {
            Application.LoadLevel("Menu");
        }
    }

    public void StartGame()
    {
        if (currentBoard == -1)
        {
            return;
        }
        // Copies the chosen entry into the static game before the scene load destroys this object.
        game = chessList[currentBoard];
        loading = true;
        Application.LoadLevel("Game");
    }

    void Update()
    {
        // Escape returns to the Home scene.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel("Home");
        }
    }
}
