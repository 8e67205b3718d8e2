// Stand-in for the Google Mobile Ads plug-in: there is no ad network, so an interstitial never loads.
using System;
using UnionAssets.FLE;

public class GoogleMobileAdController
{
	public bool IsInited;
}

public static class GoogleMobileAd
{
	static EventDispatcher events = new EventDispatcher();
	public static GoogleMobileAdController controller = new GoogleMobileAdController();
	/// <summary>How many interstitials were asked for, for the host's view.</summary>
	public static int interstitialRequests;

	static GoogleMobileAd()
	{
		UnityEngine.Engine.OnReset += () => { events = new EventDispatcher(); controller = new GoogleMobileAdController(); interstitialRequests = 0; };
	}

	public static void Init()
	{
		controller.IsInited = true;
	}

	public static void addEventListener(string eventName, Action listener)
	{
		events.addEventListener(eventName, listener);
	}

	public static void LoadInterstitialAd()
	{
		interstitialRequests++;
	}

	public static void ShowInterstitialAd() { }
}
