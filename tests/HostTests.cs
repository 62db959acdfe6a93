/*
 * Runs the text host as a player would, feeding it semicolon-separated commands and reading back
 * what it prints, and tests the Home, Menu and Settings scenes with it. Run redirects the console
 * and, when asked, resets the static settings and starts the host. It then passes each command to
 * Host.Run and fails on any error output containing Exception. Fresh is Run with that reset. Last
 * cuts the output down to the final show and needs at least one show in it. Drag turns "e2e4 e7e5"
 * into "down e2;up e4;down e7;up e5".
 */
using System;
using System.IO;
using System.Linq;
using SrcChess2;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs, played through the example host as a player would: commands in, what it prints out.
/// </summary>
public class HostTests
{
    /// <summary>
    /// The start position as show prints it, rank 8 first and white in capitals.
    /// </summary>
    public const string Start = "8 r n b q k b n r\n7 p p p p p p p p\n6 . . . . . . . .\n5 . . . . . . . .\n4 . . . . . . . .\n3 . . . . . . . .\n2 P P P P P P P P\n1 R N B Q K B N R";

    /// <summary>
    /// Runs the commands, split by ';', and gives what the host wrote; fresh starts the host as a
    /// new process would, with its own data folder. A script's exception fails the test.
    /// </summary>
    public static string Run(string commands, bool fresh = false)
    {
        var output = new StringWriter();
        var error = new StringWriter();
        // The previous writers are kept so they can be restored afterwards.
        TextWriter stdout = Console.Out, stderr = Console.Error;
        Console.SetOut(output);
        Console.SetError(error);
        try
        {
            if (fresh)
            {
                // Each fresh start gets its own random data folder, so saves from other tests
                // cannot be seen.
                Application.persistentDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Application.systemLanguage = SystemLanguage.English;
                (Screen.width, Screen.height) = (720, 1280);
                (Settings.compDifficult, Settings.playerColor) = (0, true);
                // Names live in statics and would otherwise carry into the next test.
                StaticClass.player1Name = StaticClass.player2Name = EnterGameName.textGameName = "";
                Host.Start();
            }
            foreach (string line in commands.Split(';'))
                Host.Run(line);
        }
        finally
        {
            // Restored in finally, so a failing command still leaves the console working for later
            // tests.
            Console.SetOut(stdout);
            Console.SetError(stderr);
        }
        // Any exception text on the error stream fails the test, even one the host only logged.
        Assert.DoesNotContain("Exception", error.ToString());
        // Carriage returns are dropped so that expected text can use \n alone.
        return output.ToString().Replace("\r", "");
    }

    public static string Fresh(string commands) => Run(commands, true);

    /// <summary>What the last show printed.</summary>
    public static string Last(string output) => output.Substring(output.LastIndexOf("scene "));

    /// <summary>Moves by drag: "e2e4 e7e5".</summary>
    public static string Drag(string moves) => string.Join(";", moves.Split(' ').Select(m => $"down {m[..2]};up {m[2..]}"));

    [Fact]
    public void HomeReachesMenuInEachModeAndTogglesTheSound()
    {
        // Tapping one sets the mode string that is checked next.
        Assert.Contains("scene Menu", Last(Fresh("tap one;show")));
        Assert.Equal("One player", Settings.playerMode);
        // Part 1 is the first Home, part 2 follows the sound toggle, and part 3 is Menu after
        // tapping two.
        string output = Fresh("show;tap sound;show;tap two;show");
        Assert.Contains("button sound (5,-7) lUp", output.Split("scene ")[1]);
        Assert.Contains("button sound (5,-7) up", output.Split("scene ")[2]);
        // A click sound is printed as the two button leads to Menu.
        Assert.Contains("sound 75250__sounduser__click\nscene Menu", output);
        Assert.Equal("Two players", Settings.playerMode);
        // Run's fresh start resets no sound setting, so this start begins where the previous
        // toggle left it, and one tap brings the button back to lUp.
        output = Fresh("tap sound;show");
        Assert.Contains("button sound (5,-7) lUp", Last(output));
        // Exactly one sound line appears in the whole run.
        Assert.Single(output.Split('\n'), line => line.StartsWith("sound"));
        // a press that misses every button, released over the one pressed before it
        Assert.Contains("scene Home", Last(Fresh("down two;up 0,-5;down 0,-5;up two;show")));
    }

    [Fact]
    public void HomeQuitsByItsDialog()
    {
        // Escape opens the quit dialog, and MessageBack closes it without quitting.
        string output = Fresh("key escape;show;tap MessageBack;show");
        Assert.Contains("text quit/plashca/name: Do you really want to quit?", output.Split("scene ")[1]);
        Assert.DoesNotContain("quit/", Last(output));
        Assert.Contains("button one", Last(output));
        // The quit line is printed only on quitting.
        Assert.DoesNotContain("quit\n", output);
        // MessageApply and quitYes both quit, printing quit last and setting Engine.HasQuit.
        Assert.EndsWith("quit\n", Fresh("key escape;tap MessageApply"));
        Assert.True(Engine.HasQuit);
        Assert.EndsWith("quit\n", Fresh("key escape;tap quitYes"));
    }

    [Fact]
    public void MenuLeadsToSettingsAndBackHome()
    {
        Assert.Contains("scene Settings", Last(Fresh("tap one;tap newgame;show")));
        string output = Fresh("tap one;tap loadgame;show;key escape;show");
        // With no saves, load shows a message and hides the menu's buttons.
        Assert.Contains("text message0/plashca/name: No saves found...", output.Split("scene ")[1]);
        Assert.DoesNotContain("button newgame", output.Split("scene ")[1]);
        Assert.Contains("button newgame", Last(output));
        // A second escape goes from Menu to Home.
        Assert.Contains("scene Home", Last(Run("key escape;show")));
        Assert.Contains("scene Home", Last(Fresh("tap two;tap MenuBack;show")));
    }

    [Fact]
    public void SettingsSetLevelColourAndNames()
    {
        // Part 1 is the default, part 2 follows the left arrow, part 3 one right arrow, and part 4
        // two more.
        string output = Fresh("tap one;tap newgame;show;tap arrowleft;show;tap arrowright;show;tap arrowright;tap arrowright;show");
        string[] shows = output.Split("scene ");
        // The level stays easy at the left end and stops at hard, although right was tapped three
        // times in all.
        Assert.Equal(new[] { "easy", "easy", "medium", "hard" }, shows.Skip(1).Select(s => s.Split("level: ")[1].Split('\n')[0]));
        Assert.Equal(2, Settings.compDifficult);
        // The colour button toggles playerColor off.
        Assert.Contains("button color (0,2) down", Last(Run("tap color;show")));
        Assert.False(Settings.playerColor);
        // Names are cut at ten characters, so an eleven-letter name keeps its first ten.
        output = Run("tap playername1;type Alexandrina;show;done;tap playername2;show");
        Assert.Contains("playername1/name: Alexandrin\n", output.Split("scene ")[1]);
        Assert.Contains("keyboard: Alexandrin\n", output.Split("scene ")[1]);
        Assert.Equal("Alexandrin", StaticClass.player1Name);
        // Done hides the keyboard.
        Assert.DoesNotContain("keyboard", Last(output));
        // An empty name field shows the length hint.
        Assert.Contains("playername2/symbols: 10 symbols", Last(output));
        // After a second edit adds s, cancel restores the last confirmed name.
        output = Fresh("tap two;tap newgame;tap playername2;type Bob;done;tap playername2;type s;show;cancel;show");
        Assert.Contains("playername2/name: Bobs\n", output.Split("scene ")[1]);
        Assert.Contains("playername2/name: Bob\n", Last(output));
        Assert.Equal("Bob", StaticClass.player2Name);
    }

    [Fact]
    public void TextsFollowTheSystemLanguage()
    {
        Assert.Contains("Вы точно хотите выйти?", Fresh("language Russian;key escape;show"));
        // A new screen size changes the camera and background scale, and a fresh start goes back
        // to 720 by 1280 and its own values.
        string output = Run("tap MessageBack;screen 1200 1600;tap one;tap newgame;show");
        Assert.Contains("level: легко", output);
        Assert.Contains("symbols: 10 символов", output);
        Assert.Contains("camera size 8, background scale 1.13 x 1.13", output);
        Assert.Contains("camera size 9.48, background scale 1.19 x 1.19", Fresh("show"));
        // a text that refreshes each time it is shown, the first time too
        Fresh("tap two;tap newgame;tap btnnext");
        // A text set to refresh on enable must pick up a language switched after it was first
        // shown.
        MainChess.chess.GetComponent<MainChess>().messages[0].transform.FindChild("plashca").FindChild("name").GetComponent<LanguageManager>().changeOnEnable = true;
        Assert.Contains("name: Вы хотите закончить игру?", Run("tap btnHome;tap MessageBack;language Russian;tap btnHome;show"));
    }
}
