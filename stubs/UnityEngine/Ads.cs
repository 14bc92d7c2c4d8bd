// Stand-in for the three ad SDKs the game calls: the banner plug-in (AndroidAdMobPlugin), the icon
// ads plug-in (AdsPlugin) and the cut-in ads (AppC). No ad is ever shown: each request prints one
// line saying what was asked, and no ad event is ever raised.
using System;

public static class AndroidAdMobPlugin
{
	public enum AdSize { Banner }

#pragma warning disable 67	// no ad arrives, so these are never raised
	public static event Action ReceivedAd;
	public static event Action<string> FailedToReceiveAd;
	public static event Action ShowingOverlay;
	public static event Action DismissedOverlay;
	public static event Action LeavingApplication;
#pragma warning restore 67

	public static void CreateBannerView(string publisherId, AdSize adSize, bool positionAtTop)
	{
		Console.WriteLine("[ad] banner view created: {0}, {1}, at the {2}", publisherId, adSize, positionAtTop ? "top" : "bottom");
	}

	public static void RequestBannerAd(bool isTesting) => Console.WriteLine("[ad] banner requested" + (isTesting ? " (test)" : ""));
	public static void ShowBannerView() => Console.WriteLine("[ad] banner shown");
	public static void HideBannerView() => Console.WriteLine("[ad] banner hidden");
}

public class AdsPlugin
{
	public void initIconAds_Android(string mediaCode) => Console.WriteLine("[ad] icon ads set up: " + mediaCode);
	public void showIconAd() => Console.WriteLine("[ad] icon ads shown");
	public void hideIconAd() => Console.WriteLine("[ad] icon ads hidden");
}

public static class AppC
{
	public static void ShowCutinView() => Console.WriteLine("[ad] cut-in ad requested");
	public static bool IsCutinView() => false;
	public static void HideAllViews() => Console.WriteLine("[ad] all ad views hidden");
}
