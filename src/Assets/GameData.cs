/*
 * Keeps two counters in PlayerPrefs so they survive restarts, which read 0 until first set. Each
 * check method shows an interstitial ad and resets its counter once it passes a threshold. Neither
 * method increments anything, so callers must raise the counters.
 */
using Assets;
using UnityEngine;

namespace Assets
{
	public static class GameData
	{
		public static int start_game_count
		{
			get{ return PlayerPrefs.GetInt("start_game_count"); }
			set{ PlayerPrefs.SetInt("start_game_count", value); }
		}

		public static int game_count
		{
			get{ return PlayerPrefs.GetInt("game_count"); }
			set{ PlayerPrefs.SetInt("game_count", value); }
		}

		public static void CheckStartOfGame()
		{

			Debug.Log("GameStartCount " + start_game_count);

			if (start_game_count > 4)
			{
				Debug.Log("Show FS after game start");
				start_game_count = 0;
				AdSDK.ShowIntersisialAd();
			}
		}

		public static void CheckGameCount()
		{
			Debug.Log("Game count " + game_count);

			// Greater than 1 means the ad fires once the count reaches 2, and the next check
			// starts again from 0.
			if (game_count > 1)
			{
				Debug.Log("Show FS");
				game_count = 0;
				AdSDK.ShowIntersisialAd();
			}
		}
	}
}
