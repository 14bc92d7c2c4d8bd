/*
 * Holds shared settings as static fields: where screenshots are saved, handles to the Android
 * activity, ad ids, share and store strings, Resources folders that other code joins with file
 * names, and fade timing.
 */
using UnityEngine;

public static class Settings
{
	public static string	SAVE_PATH	= string.Format ("{0}/Screenshot", AppData.PATH_DATA );	// セーブ先

	public static	AndroidJavaClass	unityPlayer		= new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
	/// <summary>
	/// Field initializers run in textual order, so unityPlayer exists before the current activity
	/// is read from it.
	/// </summary>
	public static	AndroidJavaObject	currentActivity	= unityPlayer.GetStatic< AndroidJavaObject >( "currentActivity" );

	public static	string	ADMOB_ANDROID_ID	= "YOUR_ADMOB_ANDROID_ID";		// バナー広告
	public static	string	ASTERISK_ANDROID_ID	= "YOUR_ASTERISK_ANDROID_ID";		// アスタリスク広告

	/// <summary>
	/// These three start null and are not filled here.
	/// </summary>
	public static	string	PICTURES_PATH			=	null;								// 写真へ保存するためのフォルダパス
	public static	string	SCREEN_SHOT_FILE		=	null;								// スクリーンショットのファイル名
	public static	string	STAMP_FILE				=	null;								// スタンプ用ファイル名

	public static	string	ANDROID_APP_URL		=	"https://play.google.com/store/apps/details?id=com.example.catgame";	// Androidアプリストアへ飛ぶURL
	public static	string	TWITTER_ACCOUNT		=	"example_account";															// Twitterアカウント名
	/// <summary>
	/// string.Format fills {0} and {1}, and \n starts a new line before the second value.
	/// </summary>
	public static	string	SEND_MESSAGE			=	"まんちくんで「{0}」と遊んだよ！ #まんちくん \n{1}";						// 写真をTweetするメッセージ

	public static	string	BUTTON_TEXTURE_PATH	=	"Textures/button";	// ボタンテクスチャへのパス
	public static	string	GET_TEXTURE_PATH	=	"Textures/get";		// 獲得演出テクスチャへのパス
	public static	string	PLAY_TEXTURE_PATH	=	"Textures/play";	// 遊び方説明テクスチャへのパス
	public static	string	ALBUM_TEXTURE_PATH	=	"Textures/album";	// 猫カタログテクスチャへのパス
	public static	string	AREA_TEXTURE_PATH	=	"Textures/area";	// 新しくエリアが開放された演出テクスチャへのパス
	public static	string	ITEM_TEXTURE_PATH	=	"Textures/item";
	public static	string	STAMP_TEXTURE_PATH	=	"Textures/stamp";	// スタンプ用テクスチャへのパス
	public static	string	PRIZE_TEXTURE_PATH	=	"Textures/prize";	// コンテキスト別プライズ用テクスチャへのパス

	/// <summary>
	/// Splash, Title and Prize pass this to FadeManager.FadeIn as the fade length.
	/// </summary>
	public static	float	FADE_TIME		=	0.5f;			// フェードの時間
	public static	float	FADE_WAIT_TIME	=	0.2f;			// フェード後のウェイト時間
	public static	Color	FADE_COLOR		=	Color.black;	// フェードアウト時のカラー
}
