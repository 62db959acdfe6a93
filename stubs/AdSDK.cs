// Stand-in for the ad SDK: it shows no ad, and writes on standard output that one was shown.
using System;

public static class AdSDK
{
	public static void ShowIntersisialAd()
	{
		Console.WriteLine("interstitial ad shown");
	}
}
