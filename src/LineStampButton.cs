/*
 * A single stamp cell in the LINE stamp list. Load clones the prefab under a parent and remembers
 * the list object. Show loads the stamp image and NEW badge and then calls m_Standby, so the list
 * can count ready cells. A click marks the stamp checked and passes its SubId to the list.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// LINEスタンプ表示ボタン.
/// </summary>
internal class LineStampButton : MonoBehaviour
{
    //Delegate
    public delegate void Standby();

    //LINEスタンプ情報保持変数
    private LineStampInfo info;

    //LINEスタンプ
    private UITexture stamp;

    //NEW表示
    private UITexture newIcon;

    private AppData appData;
    private GameObject m_LineStampList;
    public LineStampButton.Standby m_Standby;

    /// <summary>
    /// LINEスタンプデータ読み込み.
    /// </summary>
    /// <param name="parent">ボタン格納先GameObject</param>
    public static LineStampButton Load(GameObject parent, Vector3 pos, GameObject pobj)
    {
        //文字列からprefabを作る
        GameObject res = Resources.Load("Prefabs/LineStampButton") as GameObject;
        // Returns null when the prefab is not found, so the caller must not assume a button
        // exists.
        if (res != null)
        {
            GameObject obj = res.Clone(parent);//ゲームオブジェクトを作る
            LineStampButton lineStampButton = obj.GetComponent<LineStampButton>();
            lineStampButton.transform.localPosition = pos;

            lineStampButton.appData = AppData.GetInstance();
            lineStampButton.m_LineStampList = pobj;
            return lineStampButton;
        }
        return null;
    }

    /// <summary>
    /// 起動
    /// </summary>
    private void Awake()
    {
        //LINEスタンプボタン
        stamp = transform.Find("Stamp").GetComponent<UITexture>();

        //NEW表示ボタン
        newIcon = transform.Find("New").GetComponent<UITexture>();
    }

    /// <summary>
    /// 表示
    /// </summary>
    /// <param name="id">表示するLINEスタンプのid</param>
    public void Show(int id)
    {
        //LINEスタンプ情報を取得する
        info = this.appData.LineStampInfos[id];
        // info is cached before the coroutine so OnClickStamp can use it, and the same id indexes
        // appData.LineStampInfos in both places.
        StartCoroutine(this.ShowEnum(id));
    }

    /// <summary>
    /// Unloads the previous texture before loading the new one, so reusing a cell across pages does
    /// not keep old textures. The frame wait comes before the NEW check and the m_Standby callback.
    /// </summary>
    public IEnumerator ShowEnum(int id)
    {
        //LINEスタンプボタン表示
        stamp.gameObject.SetActive(true);

        //直前に読み込んだリソースを開放
        Unload();

        //LINEスタンプの画像ファイルをロードします
        var fileName = string.Format("{0}/{1}", Settings.STAMP_TEXTURE_PATH, this.appData.LineStampInfos[id].FileName);
        stamp.mainTexture = Resources.Load(fileName) as Texture2D;
        yield return null;

        //未チェックのLINEスタンプの場合のみ NEW マークを表示
        this.newIcon.enabled = false;
        // NEW shows only while this stamp's checked flag is none.
        if (this.appData.playerData.GetCheckedLineStamp(id) == PlayerData.Status.none)
            newIcon.enabled = true;
        // m_Standby is called only after the image and badge are set, which is how the list counts
        // finished cells.
        if (m_Standby != null)
        {
            m_Standby();
        }
        yield return null;
    }

    /// <summary>
    /// ボタン押下時処理
    /// </summary>
    private void OnClickStamp()
    {
        // Marks this stamp as seen and hides NEW at once, then asks the list to open the details
        // screen for info.SubId.
        this.appData.playerData.SetCheckedLineStamp(info.SubId - 1, PlayerData.Status.got);
        this.newIcon.enabled = false;
        m_LineStampList.GetComponent<LineStampList>().OnClickStamp(info.SubId);
    }

    /// <summary>
    /// 非表示
    /// </summary>
    public void Hide()
    {
        // A hidden cell never calls m_Standby, so it does not count toward the list's ready count.
        stamp.gameObject.SetActive(false);
        newIcon.enabled = false;
    }

    #region リソース更新
    /// <summary>
    /// Unloads only a texture that is actually set, then clears it.
    /// </summary>
    public void Unload()
    {
        // resourcesから読むときのみ開放する
        if (stamp.mainTexture != null) Resources.UnloadAsset(stamp.mainTexture);
        stamp.mainTexture = null;
    }

    public void OnDestroy()
    {
        Unload();
    }

    #endregion リソース更新
}
