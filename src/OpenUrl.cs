using UnityEngine;
using System;

internal static class OpenUrl
{

	#region Contribution
	/// <summary>
	/// Max counts the entries and must stay last.
	/// </summary>
	public enum Contribution
	{
		LINE = 0,		//!< LINE読み込み.
		Twitter = 1,	//!< Twitter読み込み.

		Max				//!< 最大.
	}
	#endregion


	/// <summary>
	/// Twitterを起動
	/// 引数 第１ 文言
	/// 第2 IOS用 無視して
	/// </summary>
	public static void OpenTwitterURL(string text,string fileName){
		// Exceptions from the Java side are only logged, so a failed share does not stop the game.
		try
		{
			using(AndroidJavaObject obj = new AndroidJavaObject("com.velvelia.intents.Intents", Settings.currentActivity)){
				string twitterURL = "http://twitter.com/intent/tweet?text=";
				obj.Call("CallTwitter",new object[]{twitterURL , text, fileName});
			}
		}
		catch(Exception e)
		{
			AppDebug.Log (e.Message);
		}
		return;
	}

	/// <summary>
	/// LINEを起動
	/// 引数 第１ 文言
	/// 第2 IOS用 無視して
	/// </summary>
	public static void OpenLineURL(string text,string fileName){
		try
		{
			using(AndroidJavaObject obj = new AndroidJavaObject("com.velvelia.intents.Intents", Settings.currentActivity)){
				string lineURL = "http://line.naver.jp/msg/text/";
				obj.Call("CallLine",new object[]{lineURL , text, fileName});
			}
		}
		catch(Exception e)
		{
			AppDebug.Log (e.Message);
		}
		return;
	}

	/// <summary>
	/// SNSメッセージ取得
	/// </summary>
	/// <returns></returns>
	public static string GetMessage (string catName)
	{
		// Settings.SEND_MESSAGE takes the cat name as {0} and the store link as {1}.
		return string.Format(Settings.SEND_MESSAGE, catName, Settings.ANDROID_APP_URL );
	}

}
