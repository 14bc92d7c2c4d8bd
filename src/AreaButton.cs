/*
 * One area button: Load instantiates it under a parent and binds it to the area at its index,
 * Start picks an unlocked picture for the current time period or a hidden one, and clicking an
 * unlocked button sends the area id to the owning Area.
 */
using UnityEngine;

public class AreaButton : MonoBehaviour {
	[SerializeField]
	GameObject areaView;
	[SerializeField]
	UITexture footStamp;
	int			arrayNum;
	
	AppData appData;
	AreaInfo areaInfo;

    GameObject m_AreaObj;

	public static AreaButton Load(GameObject parent, int index, Vector3 pos, GameObject areaObj) {
		AreaButton obj = parent.Load<AreaButton> ("Prefabs/AreaButton", parent);
		obj.transform.localPosition = pos;

		if (obj != null) {
			obj.appData = AppData.GetInstance ();
			obj.arrayNum = index;
			obj.areaInfo = obj.appData.AreaInfos [obj.arrayNum];
            obj.m_AreaObj = areaObj;
            return obj;
		}
		return null;
	}
	
	// Use this for initialization
	void Start () {
        // Start looks the children up by name, replacing whatever the serialized fields held.
        areaView = transform.Find("AreaView").gameObject;
        footStamp = transform.Find("FootStamp").GetComponent<UITexture>();
        
        string path;
		bool isEnabled = appData.playerData.GetGotArea (arrayNum) == PlayerData.Status.got; 

		if (isEnabled) {
			// 開放済みの時は画像を読み込みに行く
            path = string.Format("{0}/area_select_{1:00}_{2}", Settings.AREA_TEXTURE_PATH, areaInfo.DesignId, TimePeriod.GetCurrentTimePeriod().ToString());
		}
		else {
			// 未開放の時は覆面の画像を読み込みに行く
			path = string.Format ("{0}/area_select_secret", Settings.AREA_TEXTURE_PATH);
		}
        // Releases any texture already assigned before loading the new one, so the old asset is
        // not left loaded.
        Unload();
        //テクスチャをセットし直す
        areaView.GetComponent<UITexture>().mainTexture = (Texture2D)Resources.Load(path);
		// 触れる画像を制限する
		areaView.GetComponent<UIButtonScale> ().enabled = isEnabled;
		// Locked buttons lose their scale and sound feedback as well as their picture.
		areaView.GetComponent<UIButtonSound> ().enabled = isEnabled;
		// 選択中のエリアだけ足あとを表示する
		footStamp.enabled = areaInfo.Id == appData.playerData.selectedArea;
	}
	void OnClick_Area() {
		// Clicks on locked areas do nothing.
		if (appData.playerData.GetGotArea (arrayNum) == PlayerData.Status.got) {
            m_AreaObj.GetComponent<Area>().SelectArea(areaInfo.Id);
		}
	}
	public void SetEnableScreen(bool isEnabled) {
		areaView.collider.enabled = isEnabled;
	}
	public void Unload()
	{
		Resources.UnloadAsset(areaView.GetComponent<UITexture>().mainTexture);
	}
	public void OnDestroy()
	{
		// Unloads the texture when the button is destroyed, such as when the area scene is torn
		// down.
		Unload();
	}
}
