// Stand-in for the RiseSdk ads SDK: there is no ad network. Each call prints what was asked; the exit
// prompt quits the app. A finished reward ad is reported only by the network's side (onRewardAdFinished).
using System;
using UnityEngine;

public class RiseSdk
{
	public static RiseSdk Instance { get; } = new RiseSdk();

	private void ask(string what)
	{
		Console.WriteLine("sdk: " + what);
	}

	public void Init() { ask("Init"); }
	public void ShowBanner(string tag) { ask("ShowBanner " + tag); }
	public void CloseBanner() { ask("CloseBanner"); }
	public void ShowAd(string tag) { ask("ShowAd " + tag); }
	public void ShowRewardAd() { ask("ShowRewardAd"); }
	public void Rate() { ask("Rate"); }
	public void ShowMore() { ask("ShowMore"); }
	public void Share(bool withScreenshot) { ask("Share"); }

	public void OnExit()
	{
		ask("OnExit: exit prompt, quitting");
		Application.Quit();
	}
}

public static class RiseSdkListener
{
	public static event Action<int> GetRewardAdSuccessEvent;

	public static void onRewardAdFinished(int coin)
	{
		if (null != GetRewardAdSuccessEvent) GetRewardAdSuccessEvent(coin);
	}
}
