using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The example host: it plays Unity's part for the game's scripts, from commands typed one a line
/// on standard input, and starts in Home.
/// </summary>
public static class Host
{
    static void Main()
    {
        Start();
        string line;
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
            Run(line);
    }

    public static void Start()
    {
        Scenes.Register();
        Engine.Start("Home");
        Engine.Frame();
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A square a1..h8 (the centre of its cell), a tag (the first active object with it and a
    /// BoxCollider), or x,y in world units; null when there is no such place.
    /// </summary>
    static Vector3? Where(string where)
    {
        if (where.Length == 2 && where[0] >= 'a' && where[0] <= 'h' && where[1] >= '1' && where[1] <= '8')
            return new MainChess.SVector(where[0] - 'a', where[1] - '1').GetWorldSVector(-3.5f, -3.5f);
        string[] xy = where.Split(',');
        if (xy.Length == 2)
            return new Vector3(Number(xy[0]), Number(xy[1]), 0);
        foreach (GameObject go in Engine.Objects)
        {
            if (go.tag == where && go.activeInHierarchy && go.GetComponent<BoxCollider>() != null)
                return go.transform.position;
        }
        return null;
    }

    static void Mouse(string where, bool down, bool up)
    {
        Input.SetMouse(Where(where) ?? throw new ArgumentException("no place " + where), down, up);
        Engine.Frame();
    }

    static TouchScreenKeyboard Keyboard()
    {
        return TouchScreenKeyboard.Current ?? throw new ArgumentException("no keyboard");
    }

    /// <summary>
    /// Runs one command; each but show, language and screen runs its frames and then three more,
    /// for what they set going.
    /// </summary>
    public static void Run(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : "";
        try
        {
            switch (words[0])
            {
                case "tap":
                    Mouse(arg, true, false);
                    Mouse(arg, false, true);
                    break;
                case "down":
                    Mouse(arg, true, false);
                    break;
                case "move":
                    Mouse(arg, false, false);
                    break;
                case "up":
                    Mouse(arg, false, true);
                    break;
                case "key" when arg == "escape":
                    Input.SetKeyDown(KeyCode.Escape);
                    Engine.Frame();
                    break;
                case "type":
                    foreach (char c in arg)
                    {
                        Keyboard().text += c;
                        Engine.Frame();
                    }
                    break;
                case "done":
                    Keyboard().done = true;
                    Keyboard().active = false;
                    break;
                case "cancel":
                    Keyboard().wasCanceled = true;
                    Keyboard().active = false;
                    break;
                case "wait":
                    for (float time = 0; time < Number(arg); time += Engine.DeltaTime)
                        Engine.Frame();
                    break;
                case "language":
                    Application.systemLanguage = Enum.Parse<SystemLanguage>(arg);
                    return;
                case "screen":
                    string[] size = arg.Split(' ');
                    Screen.width = int.Parse(size[0]);
                    Screen.height = int.Parse(size[1]);
                    return;
                case "show":
                    Show.Scene();
                    return;
                case "":
                    return;
                default:
                    Console.WriteLine("unknown command: " + line);
                    return;
            }
            for (int i = 0; i < 3; i++)
                Engine.Frame();
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine(e.Message);
        }
    }
}
