/*
 * Shows the splash prefab: it fades in, waits until the fade ends, holds for DISPLAY_TIME seconds
 * and then switches to the title scene.
 */
using System.Collections;
using UnityEngine;

public class Splash : MonoBehaviour
{
	private static float DISPLAY_TIME = 2.0f;	// 表示時間

	public static GameObject Load()
	{
		return AppMain.CorrectInstance( "Prefabs/Splash" );
	}

	void Start(){
		StartCoroutine(ChangeToTitle(DISPLAY_TIME));
	}
	
	private IEnumerator ChangeToTitle(float time){

		FadeManager.GetInstance().SetColor( Settings.FADE_COLOR );
		FadeManager.GetInstance().FadeIn( Settings.FADE_TIME, .05f );

		// Polls once per frame, so the hold time counts from the end of the fade.
		while( FadeManager.GetInstance().IsFade() )
		{
			yield return null;
		}

		yield return new WaitForSeconds(time);
		AppMain.GetInstance().ChangeScene(AppMain.Scene.Title);
	}
}
