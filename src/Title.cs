using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ionic.Zip;

public class Title : MonoBehaviour
{
	private TweenAlpha				touchTweenAlpha;	// 「Touch」の点滅用
	private	bool					m_PauseReq	=	false;

	public static GameObject Load()
	{
		GameObject prefab = AppMain.CorrectInstance( "Prefabs/Title" );

		Title title				= prefab.GetComponent<Title>();
		Transform titleMenu		= title.transform.Find( "Menu" );

		title.touchTweenAlpha	= titleMenu.Find( "TouchStart" ).GetComponent< TweenAlpha >();

		return prefab;
	}

	void Start()
	{
		FadeManager.GetInstance().FadeIn( Settings.FADE_TIME, .05f );
		
		// 「Touch」を点滅させます.
		touchTweenAlpha.Reset();
		touchTweenAlpha.Play( true );
	}

	private void OnClick( GameObject obj )
	{
		if ( obj.name == this.gameObject.name ) {
			// 広告を押しても遷移しないように、トンネルをぬけたとき.
			AppMain.GetInstance().ReturnScene();
		} else
		{
			switch( obj.name )
			{
			case "Background":
				touchTweenAlpha.duration = 0.01f;	// 即座に切り替えるため
				obj.collider.enabled = false;

				StartCoroutine( StartWait() );
				break;

			case "OtherGames":
				m_PauseReq = true;
				TouchWall.GetInstance().Disable();
				AndroidJavaClass	GamefeatClass		= new AndroidJavaClass("jp.basicinc.gamefeat.android.sdk.controller.GameFeatAppController");
				AndroidJavaClass	unityPlayerClass	= new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject	currentActivity		= unityPlayerClass.GetStatic<AndroidJavaObject> ("currentActivity");
				GamefeatClass.CallStatic( "show", currentActivity );
				break;

			case "Review"://レビュー
				m_PauseReq = true;
				TouchWall.GetInstance().Disable();
				string url = string.Empty;
				#if UNITY_ANDROID
				url = Settings.ANDROID_APP_URL;
				#endif
				Application.OpenURL(url);
				break;

			case "Twitter":
				m_PauseReq = true;
				TouchWall.GetInstance().Disable();
				string twitterURL = string.Format( "https://twitter.com/{0}", WWW.EscapeURL( Settings.TWITTER_ACCOUNT ) );
				Application.OpenURL( twitterURL );
				break;

			case "Delete":
				Transform Debug = transform.Find( "Debug" );
				UILabel DeleteLabel = Debug.Find( "DelteLabel" ).GetComponent< UILabel >();
				if( AppData.GetInstance().DeletePlayerData() )
				{
					DeleteLabel.text = "削除しました。";
				} else
				{
					DeleteLabel.text = "削除失敗！";
				}
				break;

			case "Update":
				Transform Debug2	= transform.Find( "Debug" );
				UILabel UpdateLabel	= Debug2.Find( "DelteLabel" ).GetComponent< UILabel >();

				SaveDataHandler.ChangeSaveData();

				UpdateLabel.text = "保存データを更新しました。";
				break;
			}
		}
	}

	void OnApplicationPause(bool pause)
	{
		if( m_PauseReq && !pause ) 
		{
			m_PauseReq = false;
			TouchWall.GetInstance().Enable();
		}
	}

	// 0.5秒間ボタンを押せないようにする
	private IEnumerator StartWait()
	{
		yield return new WaitForSeconds(0.5f);

		// 猫を見る
		AppMain.GetInstance().ChangeScene( AppMain.Scene.Hunting );

		yield return null;
	}
}
