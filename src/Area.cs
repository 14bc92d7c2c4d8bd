/*
 * Shows the area selection screen: Start places one AreaButton per area in a column, and a chosen
 * area is stored as the player's selected area before returning to the previous scene.
 */
using UnityEngine;

public class Area : MonoBehaviour {
	[SerializeField]
	private GameObject m_ButtonRoot;        //エリアボタンの各パネルのルートオブジェクトのprefab
	private static int AREA_ROW_NUM = AreaInfo.MAX_AREA_NUM;
	private AreaButton[] areaButtons = new AreaButton[AREA_ROW_NUM];
	private UITexture[] selecteds = new UITexture[AREA_ROW_NUM];

	[SerializeField]
	UITexture[] m_Buttons;                  //背景の静止画

	//--------------------------
	//基本関数
	//--------------------------
	//ロード
	//return  : 生成したゲームオブジェクト
	public static GameObject Load() {
		GameObject obj = AppMain.CorrectInstance("Prefabs/Area");
		Area area = obj.GetComponent<Area>();
		area.m_ButtonRoot = obj.transform.Find("ButtonRoot").gameObject;
		area.m_Buttons = obj.transform.Find("Buttons").GetComponentsInChildren<UITexture>();
		return obj;
	}
	//初期化
	public void Start() 
	{
		//エリアボタンを全生成
		for (int i=0; i<AREA_ROW_NUM; ++i)
		{
			// Stacks buttons downward 129 units apart, e.g. index 0 at y 310, index 1 at 181,
			// index 2 at 52.
			Vector3 position = new Vector3(0f, 310f - i * 129f, -5f);

			// AreaButtonプレハブを生成
			areaButtons[i] = AreaButton.Load(m_ButtonRoot, i, position, transform.gameObject);
			selecteds[i] = areaButtons[i].transform.Find("FootStamp").GetComponent<UITexture>();
		}
		
		AppData.GetInstance().CustomPlugin.showIconAd();

		FadeManager.GetInstance().FadeIn(Settings.FADE_TIME, 0.05f);
	}
	public void SelectArea(int areaId) {
		// 足あとの管理
		for( int i=0; i<areaButtons.Length; ++i )
		{
			// Area ids are 1-based while button indices are 0-based, so area 1 lights the
			// footprint on button 0.
			if( areaId-1 == i )
				selecteds[i].enabled = true;
			else
				selecteds[i].enabled = false;
		}
		AppData.GetInstance().playerData.selectedArea = areaId;
		// ReturnScene goes back to the scene before this one.
		AppMain.GetInstance().ReturnScene();
	}
	void OnClick( GameObject obj ) {
		// A click here leaves without changing the selected area.
		AppMain.GetInstance().ReturnScene();
	}
}
