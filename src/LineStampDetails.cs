/*
 * Detail screen for one LINE stamp. Load stores the 1-based stamp id, and Start reads that stamp's
 * info from LineStampInfos[m_Id - 1], shows its file name and instructions, fades in and loads the
 * image. Tapping Download encodes the displayed texture as JPEG and writes it to the pictures
 * folder, swapping the instructions for a result message. Close or the background returns to the
 * previous scene.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.IO.IsolatedStorage;

/// <summary>
/// LINEスタンプ詳細プレハブ.
/// </summary>
public class LineStampDetails : MonoBehaviour
{
  static int MAX_LINE_STAMP = 6;

  //LINEスタンプ画像
  UILabel description;
  UILabel resultMessage;
  UILabel fileNameLabel;
  UITexture lineStamp;
  UITexture[] buttons;
  LineStampInfo stampInfo;
  public int m_Id;
  /// <summary>
  /// 読み込み時処理
  /// </summary>
  public static GameObject Load(int id)
  {
    // m_Id is set right after instancing, before Start reads it.
    GameObject loadPrefab = AppMain.CorrectInstance("Prefabs/LineStampDetails");
    LineStampDetails details = loadPrefab.GetComponent<LineStampDetails>();
    details.m_Id = id;
    return loadPrefab;
  }

  void Start()
  {
    //LINEスタンプ表示
    lineStamp = transform.Find("Stamp").GetComponent<UITexture>();
    //ボタン郡
    buttons = transform.Find("Buttons").GetComponentsInChildren<UITexture>();
    //ファイル名
    fileNameLabel = transform.Find("FileName").GetComponent<UILabel>();
    //結果表示部
    resultMessage = transform.Find("ResultMessage").GetComponent<UILabel>();
    //説明表示部（結果がダウンロード完了のメッセージになる前）
    description = transform.Find("Description").GetComponent<UILabel>();
    //説明欄
    description.enabled = true;
    //ファイル名
    fileNameLabel.enabled = true;
    //ダウンロード完了部分
    resultMessage.enabled = false;
    // m_Id is 1-based, so id 1 reads element 0.
    stampInfo = AppData.GetInstance().LineStampInfos[m_Id - 1];
    //タイトル変更
    fileNameLabel.text = stampInfo.FileName;
    //説明表示
    description.text = "スタンプをダウンロードします。\n同じファイル名があると上書きされます。\nダウンロードをしない場合は\nもどるをタップしてください。";
    FadeManager.GetInstance().FadeIn(Settings.FADE_TIME, 0.05f);
    StartCoroutine(ShowLineStamp());
  }

  /// <summary>
  /// LINEスタンプ表示処理
  /// </summary>
  IEnumerator ShowLineStamp()
  {
    //直前に読み込んだリソースを開放
    Unload();
    //LINEスタンプの画像ファイルをロードします
    lineStamp.mainTexture = Resources.Load(string.Format("{0}/{1}", Settings.STAMP_TEXTURE_PATH, this.stampInfo.FileName)) as Texture2D;
    yield return null;
  }

  /// <summary>
  /// ボタン押下時処理
  /// </summary>
  /// <param name="obj">押下ボタン</param>
  private void OnClick(GameObject obj)
  {

    // Clicks on the background object itself, whose name matches this object's, count as Close.
    if (obj.name == "Close" || obj.name == gameObject.name)
    {
      AppMain.GetInstance().ReturnScene();
    }
    else if (obj.name == "Download")
    {
      //説明欄
      description.enabled = false;
      //ファイル名が保存先
      fileNameLabel.enabled = false;
      // ダウンロード結果出力部
      resultMessage.enabled = true;

      var fileName = string.Format("{0}/{1}", Settings.STAMP_TEXTURE_PATH, this.stampInfo.FileName);
      AppDebug.Log(fileName);

      Texture2D tex = (Texture2D)lineStamp.mainTexture;
      // Apply uploads pending pixel changes before GetPixels reads the texture for encoding.
      tex.Apply();

      // The quality argument is 100, and doEncoding runs before GetBytes is read below.
      JPGEncoder encoder = new JPGEncoder(tex.GetPixels(), tex.width, tex.height, 100);
      encoder.doEncoding();

      // The success text is set before writing; a failure to make the folder or write the file
      // replaces it.
      resultMessage.text = string.Format("{0}に\nダウンロードしました。\nギャラリーに反映されていない場合は、\n電源を入れなおしてみてください。", Settings.PICTURES_PATH);
      try
      {
        if (!Directory.Exists(Settings.PICTURES_PATH))
        {
          Directory.CreateDirectory(Settings.PICTURES_PATH);
        }
        //ファイルを保存（バイナリ）
        File.WriteAllBytes(string.Format("{0}/{1}.jpg", Settings.PICTURES_PATH, stampInfo.FileName), encoder.GetBytes());
      }
      catch (DriveNotFoundException e)
      {
        AppDebug.Log("error：" + e.Message);
        resultMessage.text = string.Format("保存に失敗しました。\n{0}への書き込みが\n許可されていません。", Settings.PICTURES_PATH);
      }
      catch (DirectoryNotFoundException e)
      {
        AppDebug.Log("error：" + e.Message);
        resultMessage.text = string.Format("保存に失敗しました。\n{0}が\nmicroSD内に存在しません。", Settings.PICTURES_PATH);
      }
      catch (IsolatedStorageException e)
      {
        AppDebug.Log("error：" + e.Message);
        resultMessage.text = string.Format("保存に失敗しました。\n{0}へ書き込み中に\n障害が発生しました。", Settings.PICTURES_PATH);
      }
      catch (System.UnauthorizedAccessException e)
      {
        AppDebug.Log("error：" + e.Message);
        resultMessage.text = string.Format("保存に失敗しました。\n{0}への書き込みが\n許可されていません。", Settings.PICTURES_PATH);
      }
      catch (IOException e)
      {
        AppDebug.Log("error：" + e.Message);
        resultMessage.text = string.Format("保存に失敗しました。\n{0}へ書き込み中に\n障害が発生しました。", Settings.PICTURES_PATH);
      }
    }
  }

  #region リソースの更新
  /// <summary>
  /// Releases the stamp texture that ShowLineStamp loaded from Resources.
  /// </summary>
  public void Unload()
  {
    // resourcesから読むときのみ開放する
    if (lineStamp.mainTexture != null) Resources.UnloadAsset(lineStamp.mainTexture);
    lineStamp.mainTexture = null;
  }

  public void OnDestroy()
  {
    Unload();
  }
  #endregion リソースの更新
}
