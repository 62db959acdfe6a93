/*
 * Static helpers for save files under Application.persistentDataPath, each named SavedBoard plus a
 * slot number plus .brd. Loading and Saving hand an open reader or writer to ChessBoard.LoadBoard
 * and SaveBoard. Those read and write the board along with its name, bot color, level, mode and
 * player names. GetNumBoards and GetCountWithMode scan slots 0 to 19.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using SrcChess2;

public class IOFile
{
    /// <summary>
    /// Returns false and fills every out value with defaults when the file is missing; otherwise
    /// returns true after LoadBoard.
    /// </summary>
    public static bool Loading(ChessBoard chBrd, string path,
								out string name, out ChessBoard.PlayerColorE botColor,
								out int level, out bool gameMode, out string playerName1, out string playerName2)
    {
        if (File.Exists(Application.persistentDataPath + "/" + path))
        {
            BinaryReader br = new BinaryReader(File.Open(Application.persistentDataPath + "/" + path, FileMode.Open));
            // The finally block closes the reader even if LoadBoard throws.
            try
            {
                chBrd.LoadBoard(br, out name, out botColor, out level, out gameMode, out playerName1, out playerName2);
            }
            finally
            {
                br.Close();
            }

            return true;
        }
        else
        {
            name = "unknown";
            botColor = ChessBoard.PlayerColorE.White;
            level = 0;
            gameMode = false;
			playerName1 = string.Empty;
			playerName2 = string.Empty;

            return false;
        }
    }

    /// <summary>
    /// Returns the lowest slot number with no file, so gaps left by deleted saves are reused first;
    /// with slots 0 and 2 present it returns 1.
    /// </summary>
    public static int GetFirstFreeInteger()
    {
        int i = 0;
        string n = "SavedBoard0.brd";
        while (File.Exists(Application.persistentDataPath + "/" + n))
        {
            i += 1;
            n = "SavedBoard" + i + ".brd";
        }

        return i;
    }
    
    public static bool Saving(ChessBoard chBrd, string path, string name, ChessBoard.PlayerColorE botColor
							  , int level, bool gameMode, string playerName1, string playerName2)
    {
        // FileMode.Create replaces any existing file of the same name.
        BinaryWriter bw = new BinaryWriter(File.Open(Application.persistentDataPath + "/" + path, FileMode.Create));

        chBrd.SaveBoard(bw, name, botColor, level, gameMode, playerName1, playerName2);

        bw.Close();

        return true;
    }

    /// <summary>
    /// Returns whether a file existed and was deleted.
    /// </summary>
    public static bool DeleteFile(string path)
    {
        if (File.Exists(Application.persistentDataPath + "/" + path))
        {
            File.Delete(Application.persistentDataPath + "/" + path);
            return true;
        }
        else
        {
            return false;
        }
    }

    public static List<int> GetNumBoards()
    {
        List<int> nums = new List<int>();
        for (int i = 0; i < 20; ++i)
        {
            string n = "SavedBoard" + i + ".brd";
            if (File.Exists(Application.persistentDataPath + "/" + n))
            {
                nums.Add(i);
            }
        }
        return nums;
    }

    /// <summary>
    /// Counts saves whose stored mode equals mode; each existing file is parsed in full to read
    /// that one flag.
    /// </summary>
    public static int GetCountWithMode(bool mode)
    {
        int count = 0;
        for (int i = 0; i < 20; ++i)
        {
            string n = "SavedBoard" + i + ".brd";

            if (File.Exists(Application.persistentDataPath + "/" + n))
            {
                ChessBoard brd = new ChessBoard();

                string str1, str2, str3;
                int num;
                ChessBoard.PlayerColorE col;
                bool md;
                BinaryReader br = new BinaryReader(File.Open(Application.persistentDataPath + "/" + n, FileMode.Open));
                try
                {
                    brd.LoadBoard(br, out str1, out col, out num, out md, out str2, out str3);
                }
                finally
                {
                    br.Close();
                }
                
                if (md == mode)
                {
                    ++count;
                }
            }
        }
        return count;
    }
}
