/*
 * Wraps the Android vibrator: Initialize fetches it from the current activity, and vibrate passes
 * each duration on to it.
 */
using UnityEngine;

/// <summary>
/// 端末のバイブレーション（Android の Vibrator を呼ぶ）
/// </summary>
public static class VibrateScript
{
	private static AndroidJavaObject vibrator;	//	端末のバイブレータ

	// 起動時に一度だけ、アクティビティからバイブレータを取得しておく
	public static void Initialize()
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		vibrator = currentActivity.Call<AndroidJavaObject>("getSystemService", "vibrator");
	}

	// ms ミリ秒振動させる
	public static void vibrate(long ms)
	{
		// vibrator stays null until Initialize has run, so Initialize must be called first.
		vibrator.Call("vibrate", ms);
	}
}
