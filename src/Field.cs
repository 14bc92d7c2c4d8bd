/*
 * Runs the backdrop of the play screen: two clouds scroll right and wrap, and a field prefab
 * chosen by the selected area's design id and the current time period is built under this object.
 * Update polls the selected area and the time period each frame and restarts ChangeField when
 * either differs from its cached value. Once tutorial equals 1, it also shows the rare character
 * whenever that character is waiting or done.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Field : MonoBehaviour {
	public delegate void OnChange_Field();
	public OnChange_Field OnChangeField;

	private GameObject currentField;
	public AppData appData;
	private List<UISprite> clouds;
	private UISprite rare;
	private static float CLOUD_SCROLL_SPEED_X = 10;
	private static Vector3 INIT_CLOUD_POS = new Vector3(-640, 480, 480 / 2);
	private Vector3 scrollSpeed;
	private Vector3 scrollDelta;
	private TimePeriod.PeriodType period;
	private int currentAreaId;
	private GameObject areaName;
	private UITexture playAreaName;
	public TweenAlpha[] alphas;

	private bool isRare;

	public RareChara rareChara;

	void Awake () {
		// 雲生成
		clouds = new List<UISprite> ();
		clouds.Add (transform.Find ("Cloud1").GetComponent<UISprite> ());
		clouds.Add (transform.Find ("Cloud2").GetComponent<UISprite> ());

		transform.localPosition = new Vector3(0, 0, AppMain.BASE_BG_Z);	// 480:反転ぶん*2　そのぶん下に下げる

		rare = transform.Find ("Rare").GetComponent<UISprite>();
		rare.gameObject.SetActive(false);
		
		// アプリデータ
		appData = AppData.GetInstance ();

		areaName = this.transform.Find("AreaName").gameObject;
		playAreaName = areaName.transform.Find("AreaName").GetComponent<UITexture>();
		alphas = areaName.transform.GetComponentsInChildren<TweenAlpha>();
		
		rareChara = transform.Find("RareChara").GetComponent<RareChara>();
		
		// currentAreaId already matches the selected area before the first load, so OnChangeField
		// does not fire for it.
		currentAreaId = appData.playerData.selectedArea;
		period = TimePeriod.GetCurrentTimePeriod ();

		// 選択中エリアの情報をセットして読み込み
		StartCoroutine ("ChangeField", currentAreaId);

		rareChara.ResetRareChara(appData.playerData.selectedArea);
		
		scrollSpeed.x = CLOUD_SCROLL_SPEED_X;
	}

	void Update () {
		// 雲スクロール
		scrollDelta = scrollSpeed * Time.deltaTime;

		foreach ( UISprite cloud in clouds ) {
			cloud.transform.localPosition += scrollDelta;

			// 画面外にかすかにでたのでリセット
			if ( cloud.transform.localPosition.x > Math.Abs(INIT_CLOUD_POS.x) ) {
				cloud.transform.localPosition = INIT_CLOUD_POS;
			}
		}

		// エリアが変わったら部分更新
		if (currentAreaId != appData.playerData.selectedArea) {
			// エリォア情報読み込み
			StartCoroutine ("ChangeField", appData.playerData.selectedArea);

			currentAreaId = appData.playerData.selectedArea;
		}

		// 時間が変わったら背景ごと更新
		if (period != TimePeriod.GetCurrentTimePeriod ()) {
			// エリォア情報読み込み
			StartCoroutine ("ChangeField", appData.playerData.selectedArea);

			period = TimePeriod.GetCurrentTimePeriod ();
		}

		// キャラの更新
		if (appData.playerData.tutorial == 1) {
			if (rareChara.state == RareChara.State.wait || rareChara.state == RareChara.State.done) {
				rareChara.Show();
				rare.gameObject.SetActive(rareChara.isRareView);
			}
		}
	}

	/// <summary>
	/// フィールド情報をセットして生成
	/// </summary>
	IEnumerator ChangeField (int areaId) {
		// RARE消して画像アンロード
		rare.gameObject.SetActive(false);
		Resources.UnloadAsset(playAreaName.mainTexture);
		
		// フィールドプレファブ更新
		// もともとあったやつを削除
		Destroy (currentField);
		
		// 新規生成
		currentField = GameObjectExtentions.Clone((GameObject)Resources.Load(string.Format (
			"Prefabs/Fields/{0}_{1}", 
			AreaInfo.GetAreaInfoById(areaId).DesignId.ToString("00"),
			TimePeriod.GetCurrentTimePeriod().ToString()
		)), gameObject, Vector3.zero, Quaternion.identity, Vector3.one);

		playAreaName.mainTexture = (Texture2D)Resources.Load(string.Format("{0}/play_area{1:00}", Settings.PLAY_TEXTURE_PATH, areaId));

		GameObject obj = currentField.transform.Find("Object").gameObject;
		foreach (Transform child in obj.transform) {
			Vector3 vec = child.transform.localPosition;
			// Each child's z is rewritten from its own y, offset by BASE_BG_Z.
			vec.z = vec.y - AppMain.BASE_BG_Z;
			child.transform.localPosition = vec;
		}

		if (OnChangeField != null) {
			// True only on the area-change path from Update, before currentAreaId is updated;
			// listeners then also get the rare character reset for the new area.
			if (currentAreaId != appData.playerData.selectedArea) {
				OnChangeField();
				rareChara.ResetRareChara(appData.playerData.selectedArea);
			}
		}

		yield return null;
	}

	public void AreaNameEnabled(bool flag)
	{
		areaName.SetActive(flag);
		
		if ( flag ) {
			// Every fade restarts from its beginning each time the name is shown.
			for ( int i = 0; i < alphas.Length; i++ ) {
				alphas[i].Reset();
				alphas[i].Play(true);
			}
		}
	}
}
