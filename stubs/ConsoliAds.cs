// Stand-in for the ConsoliAds ad SDK. It shows no ad: each call prints one line.
using System;

public class ConsoliAds
{
	static ConsoliAds instance;

	public static ConsoliAds Instance
	{
		get { return instance ?? (instance = new ConsoliAds()); }
	}

	public void ShowAd(int sceneIndex)
	{
		Console.WriteLine("ad: ShowAd(" + sceneIndex + ")");
	}

	public void showAdmobBanner()
	{
		Console.WriteLine("ad: showAdmobBanner");
	}

	public void hideAdmobBanner()
	{
		Console.WriteLine("ad: hideAdmobBanner");
	}

	public void LogScreen(string screenName)
	{
		Console.WriteLine("ad: LogScreen(" + screenName + ")");
	}
}
