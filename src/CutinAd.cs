using UnityEngine;
using System.Collections;

/// <summary>
/// Exit screen with play, quit and more-games choices, shown after a full-screen ad.
/// </summary>
public class CutinAd : MonoBehaviour {

	private GameObject playButton;			// Play button
	private GameObject otherGameButton;			// Other game button
	private GameObject endGameButton;			// End game button
	private bool m_PauseReq = false;

	/// <summary>
	/// Returns null if the prefab cannot be loaded.
	/// </summary>
	public static GameObject Load(GameObject parent, Vector3 pos) {
		GameObject cutinObj = Resources.Load("Prefabs/CutinAd") as GameObject;
		if (cutinObj != null) {
			return cutinObj.Clone(parent, pos, Quaternion.identity, Vector3.one);
		}
		return null;
	}

	private void Awake()
	{
		endGameButton = transform.Find("EndGameButton").gameObject;
		otherGameButton = transform.Find("OtherGameButton").gameObject;
		playButton = transform.Find("PlayButton").gameObject;
	}

	/// <summary>
	/// Show the screen up and down by flag
	/// </summary>
	/// <param name="flag">If set to <c>true</c>, show.</param>
	public void Show(bool flag) {
		// Touches stay blocked until the ad and fade finish; every path in ShowEnum turns them
		// back on.
		TouchWall.GetInstance ().Disable ();
		StartCoroutine(ShowEnum(flag));
	}

	/// <summary>
	/// Show the screen up and down by flag
	/// </summary>
	/// <param name="flag">If set to <c>true</c>, show.</param>
	private IEnumerator ShowEnum(bool flag)
	{
		// Hide admob
		AppAd.HideAdmob();

		// Hide Icon Promotion Banner
		AppData.GetInstance().CustomPlugin.hideIconAd();

		// Check internet connection
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			// Show interstitial ad
			AppC.ShowCutinView();
		}

		// Wait 2 frames
		yield return null;
		// The two frames give the ad view time to report open before the wait loop checks it.
		yield return null;

		// Offline, no ad is shown, so this ends at once.
		while(AppC.IsCutinView()) {							// Wait cutin view finished
			yield return null;
		}
		
		// Show admob after the cutin view finished
		AppAd.ShowAdmob ();
		yield return null;

		// With false the screen only wraps the ad and removes itself without showing buttons.
		if (flag) {
			yield return null;
			playButton.SetActive(true);
			otherGameButton.SetActive(true);
			endGameButton.SetActive(true);
			
			// Start Fade
			FadeManager.GetInstance ().SetColor(Settings.FADE_COLOR);
			FadeManager.GetInstance ().FadeIn (Settings.FADE_TIME, 0.05f);		
			
			while (FadeManager.GetInstance ().IsFade ()) {
				yield return null;
			}
			TouchWall.GetInstance ().Enable ();
		} else {
			TouchWall.GetInstance ().Enable ();
			Destroy (gameObject);
		}
	}
	
	/// <summary>
	/// Called when the clicked.
	/// </summary>
	/// <param name="obj">Obj.</param>
	private void OnClick(GameObject obj)
	{
		if (obj.name == playButton.name) {
			TouchWall.GetInstance ().Disable ();
			StartCoroutine(FadeOut(false));
		} else if (obj.name == "Close" || obj.name == endGameButton.name) {
			TouchWall.GetInstance ().Disable ();
			StartCoroutine(FadeOut(true));
		} else if (obj.name == otherGameButton.name) {
			TouchWall.GetInstance ().Disable ();
			StartCoroutine(OtherGame());
		}
	}

	/// <summary>
	/// End Game
	/// </summary>
	private IEnumerator FadeOut(bool flag)
	{
		yield return null;

		// Start Fade
		FadeManager.GetInstance().SetColor(Settings.FADE_COLOR);
		FadeManager.GetInstance().FadeOut(Settings.FADE_TIME);
		
		while(FadeManager.GetInstance().IsFade()) {
			yield return null;
		}

		AppC.HideAllViews ();
		TouchWall.GetInstance ().Enable ();
		if (flag) {
			// True quits the app; false only removes this screen and play goes on.
			Application.Quit();
		} else {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Goto Other Game
	/// </summary>
	private IEnumerator OtherGame()
	{
		AppC.HideAllViews ();

		// Wait 1 frame
		yield return null;
		
		// Start Fade
		FadeManager.GetInstance().SetColor(Settings.FADE_COLOR);
		FadeManager.GetInstance().FadeOut(Settings.FADE_TIME);
		
		while(FadeManager.GetInstance().IsFade()) {
			yield return null;
		}

		AndroidJavaClass plugin = new AndroidJavaClass("jp.basicinc.gamefeat.android.sdk.controller.GameFeatAppController");
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		// Makes the resume pause event below finish the cleanup after the other-games screen
		// closes.
		m_PauseReq = true;
		plugin.CallStatic("show", new object[]{ activity });
	}
				
	private void OnApplicationPause(bool pause) {

		if (m_PauseReq) {
			// Only the resume after the requested pause shows the banner again, unblocks touches
			// and removes this screen.
			if (!pause) {
				m_PauseReq = false;

				// Show admob
				AppAd.ShowAdmob();
				TouchWall.GetInstance().Enable();
				Destroy(gameObject);
			}
		}
	}
}
