/*
 * Builds every scene and prefab in code for the example host. Register puts each builder under a
 * scene name or a resource path with Engine. The builders share small helpers: Obj places an
 * object under a parent, and Button adds a tag, a collider and the four shared button sprites.
 * Dialog, Message, Status and Again build on one another to make the popup messages. Each scene
 * starts with Stage's camera and background, then hands its script components the objects they
 * need through public fields.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scenes and the prefabs, built in code with the objects, names, tags, children and fields
/// that the scripts look up. Art is blank: each sprite is a placeholder named after its role.
/// </summary>
static class Scenes
{
    /// <summary>
    /// These are shared by every Button: each button starts with up on its renderer and gets all
    /// four on its Buttons component, so Show's button line prints one of these four names.
    /// </summary>
    static readonly Sprite up = Art("up"), down = Art("down"), lUp = Art("lUp"), lDown = Art("lDown");

    /// <summary>
    /// A blank sprite whose name is its role; Show prints these names, so the board line reads
    /// green or red.
    /// </summary>
    static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }

    public static void Register()
    {
        // Host starts in Home; the other names are the scene names Engine is asked for later.
        Engine.AddScene("Home", Home);
        Engine.AddScene("Menu", Menu);
        Engine.AddScene("Settings", SettingsScene);
        Engine.AddScene("Game", Game);
        Engine.AddScene("Save", Save);
        Engine.AddResource("Sounds/Chess/Buttons/75250__sounduser__click", () => new AudioClip { name = "75250__sounduser__click" });
        Engine.AddResource("Prefabs/mark", () => Sprited("mark"));
        Engine.AddResource("Prefabs/Figures", () =>
        {
            var figures = new List<GameObject>();
            // One sprite object for each EnumFigures value from kWhitePawn up to, but not
            // including, none, named after that value; Show.Grid reads a piece's colour and letter
            // from this name.
            for (var figure = MainChess.EnumFigures.kWhitePawn; figure < MainChess.EnumFigures.none; figure++)
                figures.Add(Sprited(figure.ToString()));
            return List("Figures", figures);
        });
        // Show reports a result when it finds a mate or stalemate clone under chess.
        Engine.AddResource("Prefabs/Status", () => List("Status", new List<GameObject> { Sprited("check"), Sprited("mate"), Sprited("stalemate") }));
        Engine.AddResource("Prefabs/btn_save", () =>
        {
            // A save row is a wide, short button tagged loadSaved but named btn_save, with key and
            // name texts on it.
            GameObject row = Button("loadSaved", null, 0, 0, 6, 1.4f);
            row.name = "btn_save";
            Text("key", row, -2.5f, 0);
            Text("name", row, 0, 0);
            return row;
        });
    }

    static GameObject Obj(string name, GameObject parent, float x, float y, float z = 0)
    {
        var go = new GameObject(name);
        // The parent is set first, so the given position is local to it; a null parent leaves the
        // object at the root.
        go.transform.parent = parent?.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Sprited(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<SpriteRenderer>().sprite = Art(name);
        return go;
    }

    static GameObject List(string name, List<GameObject> list)
    {
        var go = new GameObject(name);
        go.AddComponent<ListPrefabs>().list = list;
        return go;
    }

    static GameObject Text(string name, GameObject parent, float x, float y, Places? place = null)
    {
        GameObject go = Obj(name, parent, x, y);
        go.AddComponent<TextMesh>();
        // Only texts given a place get a LanguageManager; player and game name texts get none.
        if (place != null)
            go.AddComponent<LanguageManager>().place = place.Value;
        return go;
    }

    static GameObject Button(string tag, GameObject parent, float x, float y, float width = 2, float height = 2)
    {
        // The tag is also the name; Host's Where looks for an active object with this tag and a
        // BoxCollider, and taps at its position.
        GameObject go = Obj(tag, parent, x, y);
        go.tag = tag;
        go.AddComponent<SpriteRenderer>().sprite = up;
        // The collider is 1 deep; width and height default to a 2 x 2 square.
        go.AddComponent<BoxCollider>().size = new Vector3(width, height, 1);
        Buttons buttons = go.AddComponent<Buttons>();
        buttons.up = up;
        buttons.down = down;
        buttons.lUp = lUp;
        buttons.lDown = lDown;
        return go;
    }

    /// <summary>
    /// A dialog, inactive, in front of the scene: its title and its buttons under its child "plashca".
    /// </summary>
    static GameObject Dialog(string name, Places? title, params string[] buttons)
    {
        // At z -1 the dialog sits in front of the scene, between the camera at -10 and the
        // background at 1.
        GameObject go = Obj(name, null, 0, 0, -1);
        GameObject plashca = Obj("plashca", go, 0, 3);
        Text("name", plashca, 0, 2, title);
        for (int i = 0; i < buttons.Length; i++)
            Button(buttons[i], plashca, 4 * i - 2 * (buttons.Length - 1), -2.5f);
        // The dialog is deactivated after its children are built, so none of them is active in
        // hierarchy.
        go.SetActive(false);
        return go;
    }

    static GameObject Message(string name, Places? title, GameObject hide, GameObject resume, params string[] buttons)
    {
        GameObject go = Dialog(name, title, buttons);
        Message message = go.AddComponent<Message>();
        message.hideObject = hide;
        message.resumeObject = resume;
        return go;
    }

    static GameObject Status(string name, GameObject hide)
    {
        // A status message has no title, no resume object and a single MessageBack button.
        GameObject go = Message(name, null, hide, null, "MessageBack");
        go.AddComponent<StatusMessage>();
        return go;
    }

    static GameObject Again(string name, Places title, GameObject hide)
    {
        GameObject go = Dialog(name, title, "again");
        go.AddComponent<MessageAgain>().hideObject = hide;
        return go;
    }

    /// <summary>
    /// Every scene's main camera, which fits it and its background to the screen.
    /// </summary>
    static void Stage()
    {
        // Tagged MainCamera so Camera.main finds it; AnchorMainCamera, Plashca and Show all read
        // the view through Camera.main.
        GameObject camera = Obj("Main Camera", null, 0, 0, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographicSize = 8;
        GameObject background = Obj("background", null, 0, 0, 1);
        background.AddComponent<SpriteRenderer>().sprite = Art("background");
        // CameraSize gets the background, and Show prints that background's local scale beside the
        // camera size.
        camera.AddComponent<CameraSize>().background = background;
    }

    static void Home()
    {
        Stage();
        if (!DebugADSKD.inst)
            Obj("DebugADSKD", null, 0, 0).AddComponent<DebugADSKD>();
        GameObject home = Obj("Home", null, 0, 0);
        GameObject buttons = Obj("buttons", home, 0, 0);
        Button("one", buttons, 0, 2, 6);
        Button("two", buttons, 0, -1, 6);
        Button("sound", buttons, 5, -7);
        // The quit dialog gets the buttons group as its hideObject, and its three buttons sit at x
        // -4, 0 and 4.
        home.AddComponent<Home>().message = Message("quit", Places.Quit, buttons, null, "MessageBack", "MessageApply", "quitYes");
    }

    static void Menu()
    {
        Stage();
        GameObject menu = Obj("Menu", null, 0, 0);
        Button("newgame", menu, 0, 2, 6);
        Button("loadgame", menu, 0, -1, 6);
        Button("MenuBack", menu, -5, -7);
        menu.AddComponent<Menu>().messages = new[] { Status("message0", menu) };
    }

    static void SettingsScene()
    {
        Stage();
        GameObject settings = Obj("Settings", null, 0, 0);
        settings.AddComponent<Settings>();
        Text("level", settings, 0, 5);
        Button("arrowleft", settings, -4, 5);
        Button("arrowright", settings, 4, 5);
        Button("color", settings, 0, 2);
        for (int i = 1; i <= 2; i++)
        {
            // There are two name fields, tagged playername1 and playername2, at y -1.5 and -4 (1 -
            // 2.5i).
            GameObject field = Button("playername" + i, settings, 0, 1 - 2.5f * i, 6);
            Text("symbols", field, 0, 0, Places.Symbols);
            // The name text carries EnterPlayerName; the symbols text beside it gets the Symbols
            // place.
            Text("name", field, 0, 0).AddComponent<EnterPlayerName>();
        }
        Button("btnnext", settings, 4, -7);
    }

    static void Game()
    {
        Stage();
        // One sprite serves both the board renderer and MainChess.greenBoard, so the board starts
        // out green.
        Sprite green = Art("green");
        GameObject chess = Obj("chess", null, 0, 0);
        Obj("board", chess, 0, 0).AddComponent<SpriteRenderer>().sprite = green;
        GameObject panel = Obj("bg_plashca", chess, -9, 0);
        // AnchorMainCamera goes on before Plashca, because Plashca's Awake looks it up; the panel
        // then keeps its distance from the view's left edge.
        panel.AddComponent<AnchorMainCamera>();
        panel.AddComponent<Plashca>();
        Text("name", Obj("bg_pole_text", panel, 3, 7), 0, 0);
        Text("name", Obj("bg_pole_text2", panel, 3, -7), 0, 0);
        Button("plashca", panel, 2, 9);
        Button("btnBack", chess, -4.5f, -8);
        Button("btnHome", chess, -1.5f, -8);
        Button("btnSave", chess, 1.5f, -8);
        Button("btnRefresh", chess, 4.5f, -8);
        // The check text sits at the root and starts hidden; MainChess gets it as checkObj, and
        // the Again dialogs get it as their hideObject.
        GameObject check = Text("check", null, 0, 7, Places.Check);
        check.SetActive(false);
        GameObject nameOfGame = Message("message10", Places.NameOfGame, chess, chess, "MessageBack", "MessageApply");
        // Found through the plashca child that Dialog made, so the game name field sits on the
        // dialog's panel with its buttons.
        GameObject field = Button("GameName", nameOfGame.transform.FindChild("plashca").gameObject, 0, 0, 6);
        field.AddComponent<EnterGameName>();
        Text("symbols", field, 0, 0, Places.Symbols);
        Text("name", field, 0, 0);
        MainChess mainChess = chess.AddComponent<MainChess>();
        mainChess.greenBoard = green;
        mainChess.redBoard = Art("red");
        mainChess.checkObj = check;
        // Each message's place in the array matches the number in its name; nameOfGame, built
        // above, is message10.
        mainChess.messages = new[]
        {
            Message("message0", Places.FinishGame, chess, chess, "MessageBack", "MessageApply"),
            Status("message1", chess),
            Again("message2", Places.YouLose, check),
            Again("message3", Places.YouLose, check),
            Again("message4", Places.YouWon, check),
            Again("message5", Places.YouWon, check),
            Again("message6", Places.WhiteWon, check),
            Again("message7", Places.BlackWon, check),
            Again("message8", Places.Stalemate, check),
            Again("message9", Places.Draw, check),
            nameOfGame,
            Message("message11", Places.StartNewGame, chess, null, "MessageBack", "messageApplyRefresh")
        };
    }

    static void Save()
    {
        Stage();
        GameObject save = Obj("GameSave", null, 0, 0);
        // Show reads the preview board from dosca's children, at scale 0.57 and moved down by 4.
        Obj("dosca", save, 0, 0);
        GameObject list = Obj("listButtons", save, 0, 0);
        Button("SaveArrowLeft", save, -5, 1.5f);
        Button("SaveArrowRight", save, 5, 1.5f);
        Button("SaveNext", save, 5, -9);
        Button("SaveBack", save, -5, -9);
        Text("name", Button("SaveDelete", save, 0, -9), 0, 0, Places.Delete);
        save.AddComponent<GameSave>().listButtons = list;
    }
}
