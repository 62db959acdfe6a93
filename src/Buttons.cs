/*
 * Drives sprite buttons by raycasting each left click or single touch into the scene: every
 * Buttons instance runs the same raycast in Update and reacts only when the hit object's tag
 * equals the tag of its own SpriteRenderer. On press, MouseDown swaps to the pressed sprite. If
 * the release lands on the same tag, MouseUp restores the sprite and runs the button's action
 * (scene loads, messages, settings, keyboard entry, save slots); a release elsewhere goes to
 * ResetButtons. The static fields sound, plashca, btn and leftTextMesh are shared by all
 * instances, so one button's state changes how the others draw and act. The "plashca" button also
 * starts a horizontal drag of bg_plashca, which Plashca, SwapPlashca and BackPlashca settle on
 * release.
 */
using UnityEngine;
using System.Collections.Generic;

public class Buttons : MonoBehaviour {
    RaycastHit raycastHit = new RaycastHit();

    Ray ray = new Ray();

    /// <summary>
    /// Shared open or closed state of the sliding panel; while true, default buttons keep their
    /// sprite and the game buttons in MouseUp do nothing. Start sets it to false in every instance,
    /// so a scene load closes it.
    /// </summary>
    public static bool plashca = false;

    public Sprite up, down;   //textures for buttons
    public Sprite lUp, lDown; //textures for lamps

    SpriteRenderer sRenderer;
    Transform prevBtn;

    /// <summary>
    /// Shared sound flag, false until the sound button flips it through SetSound; it picks both
    /// whether the click sound plays and which pair of sprites the sound button shows.
    /// </summary>
    static bool sound;
    /// <summary>
    /// Shared by all instances: every press clears it, and it is set when the press ray hit any
    /// collider, so on release it tells whether the press landed on something.
    /// </summary>
    static bool btn = false;
    /// <summary>
    /// Per-instance flags: [0] makes the next load-game tap only clear itself, [1] makes the next
    /// save tap only clear itself, and [2] marks that a press started a panel drag to be settled on
    /// release.
    /// </summary>
    bool[] flagBtn = new bool[3];
    /// <summary>
    /// True while the first player's name is being edited and false for the second; Update uses it
    /// to pick which name field manages its placeholder.
    /// </summary>
    public static bool leftTextMesh;
    static Dictionary<string, int> listSprites;
    static Dictionary<string, int> listLevelSprites;
    static Dictionary<string, int> listColorsSprites;
    static Dictionary<string, int> listSavesSprites;
    static Dictionary<string, int> listFontsSprites;

    public static AudioClip audioBtnClip = null;

    //--------------------------------------
	// Use this for initialization
	void Start () {
        flagBtn[0] = flagBtn[1] = flagBtn[2] = false;
        plashca = false;
        sRenderer = GetComponent<SpriteRenderer>();
        // The sound button's resting sprite follows the shared flag, up when sound is on and lUp
        // when off; ResetButtons uses the same mapping.
        if (sRenderer.tag == "sound")
            if (sound)
                sRenderer.sprite = up;
            else 
                sRenderer.sprite = lUp;
	}

    //--------------------------------------
    // on pressed button -> down texture for button
    void MouseDown(Transform transform) {
        // Every instance receives every hit, so only the instance whose own tag matches the hit
        // object reacts; the parameter shadows the component's transform.
        if (transform.tag != sRenderer.tag)
            return;

        if (sound)
            AudioSource.PlayClipAtPoint(audioBtnClip, transform.position);
        // Cleared before the switch so that only a press on the panel arms the drag settle on
        // release.
        flagBtn[2] = false;
        switch (transform.tag) {
            case "plashca":
                if (plashca) sRenderer.sprite = lDown;
                else sRenderer.sprite = down;
                {
                    // Arms the drag: xMax is reset to 0, moving[0] is raised, and xOffset stores
                    // the pointer's world x measured from the screen's left edge, minus the
                    // panel's current xTransform, so the panel can follow the pointer without a
                    // jump. xDefault and yDefault record where the drag began.
                    AnchorMainCamera plashcaCoords = ChessChild("bg_plashca").GetComponent<AnchorMainCamera>();
                    Plashca plashcaMoves = ChessChild("bg_plashca").GetComponent<Plashca>();
                    plashcaMoves.xMax = 0;
                    plashcaMoves.moving[0] = true;
                    plashcaMoves.xOffset = Camera.main.ScreenToWorldPoint(Input.mousePosition).x - Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).x - plashcaCoords.xTransform;
                    plashcaMoves.xDefault = plashcaCoords.xTransform;
                    plashcaMoves.yDefault = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
                    flagBtn[2] = true;
                    Debug.Log("Plashca");
                }
                break;
            case "sound":
                // The pressed sprite reflects the current state: down when sound is on, lDown when
                // off.
                if (sound)
                    sRenderer.sprite = down;
                else 
                    sRenderer.sprite = lDown;
                break;
            case "color":
                break;
            case "playername1":
                break;
            case "playername2":
                break;
            case "SaveDelete":
                // Delete feedback is a red label instead of a sprite swap; MouseUp and
                // ResetButtons put back the cream color.
                sRenderer.transform.FindChild("name").GetComponent<TextMesh>().color = Color.red;
                break;
            case "loadSaved":
                // Many save entries share this tag, so this object's key text must equal the hit
                // object's key for only the touched entry to look pressed.
                if (sRenderer.transform.FindChild("key").GetComponent<TextMesh>().text == transform.FindChild("key").GetComponent<TextMesh>().text)
                    sRenderer.sprite = down;
                break;
            default:
                // Ordinary buttons show no pressed state while the panel is open.
                if (!plashca)
                    sRenderer.sprite = down;
                break;
        }
    }

    /// <summary>
    /// Flips the shared panel state, then passes InitMove the new target x minus the current
    /// xTransform: xDefault + 6 when opening and xDefault - 6 when closing. For example, xDefault 1
    /// and xTransform 2 while opening give 1 + 6 - 2 = 5. The sprite passed is lUp when open and up
    /// when closed.
    /// </summary>
    void SwapPlashca() {
        plashca = !plashca;
        AnchorMainCamera plashca_coords = ChessChild("bg_plashca").GetComponent<AnchorMainCamera>();
        Plashca plashca_moves = ChessChild("bg_plashca").GetComponent<Plashca>();
        if (plashca)
            plashca_moves.InitMove(40, plashca_moves.xDefault + 6 - plashca_coords.xTransform, sRenderer, lUp);
        else
            plashca_moves.InitMove(40, plashca_moves.xDefault - 6 - plashca_coords.xTransform, sRenderer, up);
        plashca_moves.StartMove();
        Debug.Log("PlashcaSwap");
    }

    /// <summary>
    /// Returns the panel to where the drag began: it passes xDefault minus the current xTransform
    /// and leaves the state unchanged, with the sprite chosen as in SwapPlashca.
    /// </summary>
    void BackPlashca() {
        AnchorMainCamera plashca_coords = ChessChild("bg_plashca").GetComponent<AnchorMainCamera>();
        Plashca plashca_moves = ChessChild("bg_plashca").GetComponent<Plashca>();
        if (plashca)
            plashca_moves.InitMove(40, plashca_moves.xDefault - plashca_coords.xTransform, sRenderer, lUp);
        else
            plashca_moves.InitMove(40, plashca_moves.xDefault - plashca_coords.xTransform, sRenderer, up);
        plashca_moves.StartMove();
        Debug.Log("PlashcaBack");
    }
    /// <summary>
    /// Runs on release after a panel press. It stops the pointer follow, then switches state when
    /// xMax is below 0.2 or the panel ended more than 3 units left of xDefault while open, or more
    /// than 3 units right of it while closed; otherwise it snaps back. Example: open, xDefault 5,
    /// xTransform 1.5 gives 5 - 3 = 2 &gt; 1.5, so it closes.
    /// </summary>
    void Plashca() {
        Plashca plashca_moves = ChessChild("bg_plashca").GetComponent<Plashca>();
        AnchorMainCamera plashca_coords = ChessChild("bg_plashca").GetComponent<AnchorMainCamera>();
        plashca_moves.moving[0] = false;
        if (plashca) {
            if (plashca_moves.xMax < 0.2f || plashca_moves.xDefault - 3 >  plashca_coords.xTransform) {
                SwapPlashca();
            } else {
                BackPlashca();
            }
        }
        else {
            if (plashca_moves.xMax < 0.2f || plashca_moves.xDefault + 3 < plashca_coords.xTransform) {
                SwapPlashca();
            } else {
                BackPlashca();
            }
        }
        Debug.Log("Plashca1");
    }
    //--------------------------------------
    void MouseUp(Transform transform) {
        // The first switch restores the released button's look. The sound button gets the sprite
        // for the state it is about to enter, because SetSound below flips the flag: on gives lUp,
        // which is the resting sprite for off.
        switch (transform.tag) {
            case "plashca":
                break;
            case "sound":
                if (sound)
                    sRenderer.sprite = lUp;
                else
                    sRenderer.sprite = up;
                break;
            case "color":
                break;
            case "playername1":
                break;
            case "playername2":
                break;
            case "SaveDelete":
                sRenderer.transform.FindChild("name").GetComponent<TextMesh>().color = new Color(0.95f, 0.9f, 0.76f, 1f);
                break;
            case "loadSaved":
                if (sRenderer.transform.FindChild("key").GetComponent<TextMesh>().text == transform.FindChild("key").GetComponent<TextMesh>().text)
                    sRenderer.sprite = up;
                break;
            default:
                if (!plashca)
                    sRenderer.sprite = up;
                break;
        }

        //////
        if (!plashca)
            switch (transform.tag) {
                // Game-screen actions run only while the panel is closed; they open entries of the
                // parent's MainChess.messages and record which message is active.
                case "btnBack":
                    MainChess.UndoMove();
                    break;
                case "btnHome":
                    transform.parent.GetComponent<MainChess>().messages[0].SetActive(true);
                    StaticClass.numActiveMessage = 0;
                    break;
                case "btnSave":
                    // When flagBtn[1] is set the tap only clears it; otherwise message 10 opens
                    // with numActiveMessage set to 1.
                    if (flagBtn[1])
                        flagBtn[1] = false;
                    else {
                        transform.parent.GetComponent<MainChess>().messages[10].SetActive(true);
                        StaticClass.numActiveMessage = 1;
                    }
                    break;
                case "btnRefresh":
                    transform.parent.GetComponent<MainChess>().messages[11].SetActive(true);
                    break;
            }
        // The second switch runs the actions that do not depend on the panel state.
        switch (transform.tag) {
            case "sound":
                if (sound)
                    SetSound("off");
                else
                    SetSound("on");
                break;
            case "one":
                Settings.playerMode = "One player";
                Application.LoadLevel("Menu");
                break;
            case "two":
                Settings.playerMode = "Two players";
                Application.LoadLevel("Menu");
                break;
            case "newgame":
                Application.LoadLevel("Settings");
                break;
            case "loadgame":
                // With no saves for the current player mode, a tap shows message 0 with the
                // no-saves title and sets flagBtn[0]. The next tap only clears the flag, so taps
                // alternate between showing the message and doing nothing until saves exist.
                if (flagBtn[0])
                    flagBtn[0] = false;
                else {
                    if (IOFile.GetCountWithMode(Settings.playerMode == "One player") > 0)
                        Application.LoadLevel("Save");
                    else {
                        flagBtn[0] = true;
                        transform.parent.GetComponent<Menu>().messages[0].SetActive(true);
                        transform.parent.GetComponent<Menu>().messages[0].GetComponent<StatusMessage>().title = string.Format(Texts.GetText(Places.NoSaves));
                    }
                }
                break;

            case "arrowleft":
                Settings.ChangeLevel(true);
                break;
            case "arrowright":
                Settings.ChangeLevel(false);
                break;
            case "color":
                Settings.ChangeColor(sRenderer, up, down);
                break;
            case "playername1":
                // Marks the first name field as the one being edited and hides its placeholder,
                // then opens the on-screen keyboard with the current name and a localized prompt.
                leftTextMesh = true;
                transform.FindChild("symbols").gameObject.SetActive(false);
                StaticClass.keyBoard = TouchScreenKeyboard.Open(StaticClass.player1Name, TouchScreenKeyboardType.Default, false, false, false, false, string.Format(Texts.GetText(Places.Enter1name)));
                break;
            case "playername2":
                // In one-player mode the second name field ignores taps.
                if (Settings.playerMode == "One player")
                    break;
                leftTextMesh = false;
                transform.FindChild("symbols").gameObject.SetActive(false);
                StaticClass.keyBoard = TouchScreenKeyboard.Open(StaticClass.player2Name, TouchScreenKeyboardType.Default, false, false, false, false, string.Format(Texts.GetText(Places.Enter2name)));
                break;

            case "btnnext":
                Application.LoadLevel("Game");
                Debug.Log("StartGame");
                // Each path that starts a game (btnnext, SaveNext, messageApplyRefresh) raises the
                // start counter and then calls CheckStartOfGame.
                Assets.GameData.start_game_count++;
                Assets.GameData.CheckStartOfGame();
                break;
            //---------------------
            case "SaveArrowLeft":
                transform.parent.GetComponent<GameSave>().GoTop();
                break;
            case "SaveArrowRight":
                transform.parent.GetComponent<GameSave>().GoBottom();
                break;
            case "loadSaved":
                // Only the touched entry acts. Its key text must parse as an integer or int.Parse
                // throws, and the index goes to the GameSave on the grandparent.
                if (sRenderer.transform.FindChild("key").GetComponent<TextMesh>().text == transform.FindChild("key").GetComponent<TextMesh>().text) {
                    int i = int.Parse(transform.FindChild("key").GetComponent<TextMesh>().text);
                    transform.parent.parent.GetComponent<GameSave>().ShowCurrentBoard(i);
                }
                break;
            case "SaveNext":
                transform.parent.GetComponent<GameSave>().StartGame();
                Debug.Log("StartGame");
                Assets.GameData.start_game_count++;
                Assets.GameData.CheckStartOfGame();
                break;
            case "SaveBack":
                Application.LoadLevel("Menu");
                break;
            case "MenuBack":
                Application.LoadLevel("Home");
                break;
            case "SaveDelete":
                transform.parent.GetComponent<GameSave>().DeleteBoard();
                break;
            case "MessageBack":
                transform.parent.parent.GetComponent<Message>().ButtonBack();
                break;
            case "MessageApply":
                transform.parent.parent.GetComponent<Message>().ButtonApply();
                break;
            case "quitYes":
                Debug.Log("Quit");
                Application.Quit();
                break;
            case "messageApplyRefresh":
                Application.LoadLevel("Game");
                Debug.Log("RefreshGame");
                Assets.GameData.start_game_count++;
                Assets.GameData.CheckStartOfGame();
                break;
            case "again":
                transform.parent.parent.GetComponent<MessageAgain>().ButtonAgain();
                break;
            case "GameName":
                // Hides the placeholder and keeps the opened keyboard on the EnterGameName
                // component, seeded with the current game name.
                transform.FindChild("symbols").gameObject.SetActive(false);
                transform.GetComponent<EnterGameName>().keyboardGame = TouchScreenKeyboard.Open(EnterGameName.textGameName,
                    TouchScreenKeyboardType.Default, false, false, false, false, string.Format(Texts.GetText(Places.EnterGameName)));
                break;
        }
    }
    //---------------------------
    void SetSound(string status) {
        // Any string other than "off" or "on" leaves the flag unchanged.
        if (status == "off")
            sound = false;
        if (status == "on")
            sound = true;
    }
    //---------------------------
    void ResetButtons() {
        // Runs when a press on this button is released elsewhere and puts back the resting look by
        // tag. The color button shows up or down from Settings.playerColor, and the sound button
        // follows its unchanged flag.
        switch (prevBtn.tag) {
            case "plashca":
                break;
            case "sound":
                if (sound)
                    sRenderer.sprite = up;
                else
                    sRenderer.sprite = lUp;
                break;
            case "color":
                sRenderer.sprite = Settings.playerColor ? up : down;
                break;
            case "playername1":
                break;
            case "playername2":
                break;
            case "SaveDelete":
                sRenderer.transform.FindChild("name").GetComponent<TextMesh>().color = new Color(0.95f, 0.9f, 0.76f, 1f);
                break;
            default:
                sRenderer.sprite = up;
                break;
        }
    }
	// Update is called once per frame
    void Update() {
        // Handles a left press with fewer than two touches. Each press clears btn and prevBtn so a
        // miss leaves nothing to release; the ray reaches 100 units.
        if (Input.GetMouseButtonDown(0) && Input.touchCount < 2) {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            btn = false;
            prevBtn = null;
            if (Physics.Raycast(ray, out raycastHit, 100)) {
                prevBtn = raycastHit.transform;
                MouseDown(raycastHit.transform);
                btn = true;
            }
        }

        if (Input.GetMouseButtonUp(0) && Input.touchCount < 2) {
            // A pending panel drag is settled before any other release handling, even when the
            // pointer ends off the panel.
            if (flagBtn[2]) {
                flagBtn[2] = false;
                Plashca();
            }
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // MouseUp runs only when the press and the release both hit objects with this
            // instance's tag; the release hit may be a different object that carries the same tag.
            if (prevBtn && Physics.Raycast(ray, out raycastHit, 100) && sRenderer.tag == raycastHit.transform.tag && prevBtn.tag == sRenderer.tag) {
                MouseUp(raycastHit.transform);
            }
            else if ( btn && prevBtn.tag == sRenderer.tag) {
                ResetButtons();
            }
        }
        
        // Each frame, the name field being edited shows its "symbols" placeholder only while the
        // keyboard is closed and the name text is empty.
        if ((transform.tag == "playername1" && leftTextMesh) ||(transform.tag == "playername2" && !leftTextMesh)) {
            if (transform.tag == sRenderer.tag) {
                if (StaticClass.keyBoard != null && StaticClass.keyBoard.active)
                    transform.FindChild("symbols").gameObject.SetActive(false);
                else if (transform.FindChild("name").GetComponent<TextMesh>().text.Length > 0)
                    transform.FindChild("symbols").gameObject.SetActive(false);
                else
                    transform.FindChild("symbols").gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Looks up a named child of MainChess.chess; here it is used for bg_plashca.
    /// </summary>
    Transform ChessChild(string child) {
        return MainChess.chess.transform.FindChild(child);
    }
    bool CompareBtn(RaycastHit a, string s) {
        return a.transform.CompareTag(s);
    }
}
