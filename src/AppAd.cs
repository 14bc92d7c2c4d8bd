using UnityEngine;

/// <summary>
/// Banner ad holder; the static helpers use the last instance set in Awake, so they fail before one
/// exists.
/// </summary>
public class AppAd : MonoBehaviour {

	private static AppAd instance;
	/// <summary>
	/// Seconds between banner refreshes.
	/// </summary>
	private static float MAX_REFRESH_TIME = 30;
	private float refreshTime;
	public bool NeedHide {
		get;
		set;
	}

	private void Awake () {
		instance = this;
		AppDebug.Log("【Admob Log】Awake");
		
		// The banner is created and requested once, here; refreshes only call show again.
		AndroidAdMobPlugin.CreateBannerView(Settings.ADMOB_ANDROID_ID, AndroidAdMobPlugin.AdSize.Banner, true);
		AndroidAdMobPlugin.RequestBannerAd(false);
	}

	private void Start () {
		ShowAdmob();
	}

	private void Update()
	{
		refreshTime += Time.deltaTime;

		// HideAdmob sets NeedHide, which pauses the refresh so a timer tick never brings back a
		// hidden banner.
		if (refreshTime >= MAX_REFRESH_TIME && !NeedHide) {
			AppDebug.Log("【Admob Log】Admob Refresh");
			ShowAdmob();
			// The timer keeps growing while hidden, so the first refresh after ShowAdmob clears
			// NeedHide comes on the next frame.
			refreshTime = 0;
		}
	}
	
	#region REGISTER EVENTS

	/// <summary>
	/// Register the Events
	/// </summary>	
	private void OnEnable()
	{
		AppDebug.Log("【Admob Log】Registering for AdMob Events");
		// Listen to all impression-related events	
		AndroidAdMobPlugin.ReceivedAd             += HandleReceivedAd;		
		AndroidAdMobPlugin.FailedToReceiveAd      += HandleFailedToReceiveAd;	
		AndroidAdMobPlugin.ShowingOverlay         += HandleShowingOverlay;		
		AndroidAdMobPlugin.DismissedOverlay       += HandleDismissedOverlay;
		AndroidAdMobPlugin.LeavingApplication     += HandleLeavingApplication;
	}

	/// <summary>
	/// Unregister from the Events
	/// </summary>	
	private void OnDisable()
	{
		AppDebug.Log("【Admob Log】Unregistering for AdMob Events");
		// Remove all listeners
		AndroidAdMobPlugin.ReceivedAd             -= HandleReceivedAd;	
		AndroidAdMobPlugin.FailedToReceiveAd      -= HandleFailedToReceiveAd;
		AndroidAdMobPlugin.ShowingOverlay         -= HandleShowingOverlay;
		AndroidAdMobPlugin.DismissedOverlay       -= HandleDismissedOverlay;
		AndroidAdMobPlugin.LeavingApplication     -= HandleLeavingApplication;
	}

	/// <summary>
	/// Handles the received AD event
	/// </summary>
	public void HandleReceivedAd ()
	{
		AppDebug.Log("【Admob Log】HandleReceivedAd event received");
	}
	
	/// <summary>
	/// Handles the failed to receive ad event.
	/// </summary>
	/// <param name="message">Error message.</param>
	public void HandleFailedToReceiveAd (string message)
	{
		AppDebug.Log("【Admob Log】HandleFailedToReceiveAd event received with message:");
		AppDebug.Log(message);
	}
	
	/// <summary>
	/// Handles the showing overlay event.
	/// </summary>
	public void HandleShowingOverlay ()
	{
		AppDebug.Log("【Admob Log】HandleShowingOverlay event received");
	}

	/// <summary>
	/// Handles the dismissed overlay event.
	/// </summary>
	public void HandleDismissedOverlay ()
	{
		AppDebug.Log("【Admob Log】HandleDismissedOverlay event received");
	}	

	/// <summary>
	/// Raises when device is leaving application event.
	/// </summary>
	public void HandleLeavingApplication ()
	{
		AppDebug.Log("【Admob Log】HandleLeavingApplication event received");
	}
	#endregion
	
	public static AppAd GetInstance() {
		return instance;
	}

	// ADMOB ACTIONS
	public static void ShowAdmob () {
		AppDebug.Log("【Admob Log】Admob Show");
		GetInstance().NeedHide = false;
		AndroidAdMobPlugin.ShowBannerView ();
	}

	public static void HideAdmob () {
		AppDebug.Log("【Admob Log】Admob Hide");
		GetInstance().NeedHide = true;
		AndroidAdMobPlugin.HideBannerView ();
	}
}
