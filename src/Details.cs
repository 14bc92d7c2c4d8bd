/*
 * Shows one cat's album page. Load creates the prefab and sets the cat, and Start caches the child
 * widgets and starts Show. Show builds the paging list of seen cats in the same area, draws the
 * sprite according to the cat's status and fades the screen in. Accessory tabs (OnClickTab, then
 * MoveTabs) redraw the same cat in another variant, and Prev/Next (OnClick, then PageTurning) fade
 * out and run Show again for a neighbouring cat. displayCatInfo and ShowNewIcon refresh the text,
 * medals and NEW badges from the shared catInfo field, which these steps keep reading and
 * replacing.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class Details : MonoBehaviour {

  /// <summary>
  /// Medal thresholds on GotCount: 0 shows no medal, 1 to 9 bronze, 10 to 99 silver, and 100 or
  /// more gold.
  /// </summary>
  public static int BRONZE_COUNT = 1;
  public static int SILVER_COUNT = 10;
  public static int GOLD_COUNT = 100;

  /// <summary>
  /// 右下の猫に抱き着かれてるネコちゃん
  /// </summary>
  Neko neko;

  public RareChara RareChara;
  public UITexture Name;
  public UILabel accessoryName;
  public UILabel Area;
  public UILabel AreaTitle;
  public UILabel Description;
  public UILabel Item;
  public UILabel itemTitle;
  public UILabel noLook;
  public UILabel PlayCount;
  public UILabel playTitle;
  public GameObject ObjNew;
  UITexture[] medals;
  UITweener[] tweenArray;
  int arrayNum;
  AppData appData;

  public GameObject AccessoriesObj;
  public UITexture[] noteBooks;

  /// <summary>
  /// Sets appData and catInfo right after instancing and before Start runs, because Start reads
  /// catInfo.Id and catInfo.SubId to start Show.
  /// </summary>
  public static GameObject Load(int id) {
    GameObject tmpObj = AppMain.CorrectInstance("Prefabs/Details");

    Details tmpDetails = tmpObj.GetComponent<Details>();
    tmpDetails.appData = AppData.GetInstance();
    tmpDetails.catInfo = CatInfo.GetCatInfoById(id, 1);
    return tmpObj;
  }

  /// <summary>
  /// Caches every child widget before Show starts, since Show, Silhouette and displayCatInfo all
  /// use these references.
  /// </summary>
  void Start() {
    balloon = transform.Find("NPBalloon").GetComponent<NPBalloon>();
    tweenArray = ObjNew.GetComponents<UITweener>();
    neko = transform.Find("Neko").GetComponent<Neko>();
    buttons = transform.Find("Buttons").GetComponentsInChildren<UITexture>();
    //メモ書きの画像の名前
    noteBooks = transform.Find("NoteBooks").GetComponentsInChildren<UITexture>();
    accessories = transform.Find("Accessories").GetComponentsInChildren<UITexture>();
    accessoryTween = transform.Find("Accessories").GetComponentsInChildren<TweenScale>();
    neko.enabled = false;
    RareChara.enabled = false;

    secret = Shader.Find("GUI/Text Shader");


    //メモ書きの背景をいじるところ
    foreach (var noteBook in noteBooks) {
      // Only the note page named Normalpage stays active, and every other note background is
      // hidden.
      noteBook.gameObject.SetActive(noteBook.name == "Normalpage");
    }

    news = transform.Find("News").GetComponentsInChildren<UITexture>();
    for (int i = 0; i < news.Length; ++i) {
      news[i].enabled = false;
    }
    medals = transform.Find("Medals").GetComponentsInChildren<UITexture>();
    attention = transform.Find("Attention").GetComponent<UITexture>();

    // Moves the sprite's shadow to a fixed offset under the cat on this screen.
    neko.m_ShadowObj.transform.localPosition = new Vector3(10, -55, 0);
    StartCoroutine(Show(catInfo.Id, catInfo.SubId));
  }

  /// <summary>
  /// Reloads catInfo and catData for the given id and subId and rebuilds the paging list. It sets
  /// Prev/Next visibility, the heading, info and NEW badges, then picks the sprite state from
  /// CatStatus. The method does all its work before its single yield.
  /// </summary>
  IEnumerator Show(int id, int subId) {
    CatData catData;
    catInfo = CatInfo.GetCatInfoById(id, 1);
    catData = CatData.GetCatDataById(id, subId);
    currentPage = (CatSprite.AccessoryType)subId;

    {
      // Only cats whose SubId equals currentPage, the variant shown, are listed.
      List<CatData> catDataAtSameArea = CatData.GetCatDataFiltered(x => (x.Area == catInfo.AreaId) && (x.SubId == (int)currentPage));
      List<int> catsAtSameArea = new List<int>();
      List<CatInfo> catInfosAtSameArea = new List<CatInfo>();
      foreach (var tmp in catDataAtSameArea) {
        catInfosAtSameArea.Add(CatInfo.GetCatInfoById(tmp.Id, 1));
      }
      // All entries already share catInfo.AreaId, so the sort keys are equal.
      catInfosAtSameArea.Sort((a, b) => a.AreaId - b.AreaId);
      catDataAtSameArea.Clear();
      foreach (var tmp in catInfosAtSameArea) {
        catDataAtSameArea.Add(CatData.GetCatDataById(tmp.Id));
      }

      foreach (var tmp in catDataAtSameArea) {
        // Cats never seen (none) are left out, so paging skips them.
        if (tmp.CatStatus != CatData.Status.none) {
          catsAtSameArea.Add(tmp.Id);
        }
      }
      this.catsAtSameArea = catsAtSameArea.ToArray();
      
      // 猫３匹の時は、中キャラが最後でなく中に入る。
      if (this.catsAtSameArea.Length == 3) {
        // Swapping slots 1 and 2 turns [a, b, c] into [a, c, b].
        int middle = this.catsAtSameArea[1];
        this.catsAtSameArea[1] = this.catsAtSameArea[2];
        this.catsAtSameArea[2] = middle;
      }
    }
    // If the shown cat is not in the list, for example when it is unseen, IndexOf gives -1. Prev
    // is then hidden, and Next shows whenever the list is not empty.
    int index = Array.IndexOf(catsAtSameArea, catInfo.Id);
    currentIndex = index;
    buttons.Where(button => button.name == "Prev").First().gameObject.SetActive(index > 0);
    buttons.Where(button => button.name == "Next").First().gameObject.SetActive(index < catsAtSameArea.Length - 1);

    // UIの読み込み
    Name.mainTexture = AppMain.LoadAsset(catInfo.HeadingFileName);
    Name.MakePixelPerfect();
    displayCatInfo();
    ShowNewIcon();
    // The sprite is reset before the status branch, so Silhouette or SetAnime below act on a fresh
    // cat.
    neko.ssSprite.ResetCat(catInfo.Id, catInfo.SubId, CatSprite.AnimationType.none, CatSprite.FlipType.LOOK_MAX);
    // animeFlag plays the NEW tweens (caught only), activeFlag allows a random pose (not for none
    // or missing data), and isPlayedAnimeFlag enables sharing and the balloon (caught or checked).
    bool animeFlag = false;
    bool activeFlag = true;
    bool isPlayedAnimeFlag = false;
    if (catData == null) {
      // 猫の情報がない時の処理
      Silhouette();
      activeFlag = false;
    } else {
      switch (catData.CatStatus) {
        case CatData.Status.none:
          Silhouette();
          activeFlag = false;
          break;
        case CatData.Status.looked:
          ObjNew.SetActive(false);
          attention.gameObject.SetActive(true);
          break;
        case CatData.Status.caught:
          ObjNew.SetActive(true);
          attention.gameObject.SetActive(false);
          animeFlag = true;
          isPlayedAnimeFlag = true;
          break;
        case CatData.Status._checked:
          ObjNew.SetActive(false);
          attention.gameObject.SetActive(false);
          isPlayedAnimeFlag = true;
          break;
      }
      neko.ssSprite.Accessory = (CatSprite.AccessoryType)catInfo.SubId;
      if (activeFlag == true && catInfo.IsRare == false) {
        // Range with ints excludes 5, so the result is 0 to 4. A 0, or a 1 for a cat without run
        // animation, keeps sit_01.
        int animeNumber = UnityEngine.Random.Range(0, 5);
        CatSprite.AnimationType anime = CatSprite.AnimationType.sit_01;
        switch (animeNumber) {
          case 1:
            if (catInfo.IsRunAnime == 1) {
              anime = CatSprite.AnimationType.run_01;
            }
            break;
          case 2:
            anime = CatSprite.AnimationType.sleep_01;
            break;
          case 3:
            anime = CatSprite.AnimationType.attack_01;
            break;
          case 4:
            anime = CatSprite.AnimationType.slip_01;
            break;
        }

        neko.ssSprite.SetAnime(anime, 0);
      }
    }
    neko.ssSprite.gameObject.SetActive(true);
    if (animeFlag == true) {
      foreach (var tween in tweenArray) {
        tween.Reset();
        tween.Play(true);
      }
    }
    // Sharing buttons and the balloon are offered only for cats whose status is caught or
    // _checked.
    if (isPlayedAnimeFlag == true) {
      SetEnableTransmission(true);
      balloon.Show();
    } else {
      SetEnableTransmission(false);
      balloon.Hide();
    }
    FadeManager.GetInstance().FadeIn(Settings.FADE_TIME, 0.05f);
    yield return null;
  }

  /// <summary>
  /// Enables or disables both sharing buttons together, finding each by its object name in buttons.
  /// </summary>
  void SetEnableTransmission(bool isEnabled) {
    Array.Find(buttons, button => button.name == "Twitter").GetComponent<UIButton>().isEnabled = isEnabled;
    Array.Find(buttons, button => button.name == "Line").GetComponent<UIButton>().isEnabled = isEnabled;
  }

  /// <summary>
  /// アクセサリタブの切り替え
  /// </summary>
  /// <param name="obj">Switchを格納したオブジェクト</param>
  ///
  void OnClickTab(GameObject obj) {
    // Touch is blocked while the tab switches. Every tab collider is re-enabled and every scale
    // tween is stopped and reset to 1, and then the clicked tab's collider is disabled and its
    // parent's tween is started.
    TouchWall.GetInstance().Disable();
    for (int i = 0; i < accessories.Length; ++i) {
      AccessoriesObj.GetComponentsInChildren<Collider>()[i].enabled = true;
      accessoryTween[i].enabled = false;
      accessoryTween[i].transform.localScale = new Vector3(1, 1, 1);
    }
    obj.GetComponent<Collider>().enabled = false;
    obj.transform.parent.GetComponent<TweenScale>().enabled = true;
    // The tab's object name is parsed as an AccessoryType member, so tab names must match the enum
    // names exactly or Enum.Parse throws.
    catInfo = CatInfo.GetCatInfoById(catInfo.Id, (int)Enum.Parse(typeof(CatSprite.AccessoryType), obj.name));
    CatData catData = CatData.GetCatDataById(catInfo.Id, catInfo.SubId);
    MoveTabs(catInfo, catData); //   タブの移動

    // 情報欄の切り替え
    displayCatInfo();

    // The saved status changes only after MoveTabs has drawn the caught variant, so the NEW tweens
    // play this once. On later views the variant reads as _checked.
    if (catData != null && catData.CatStatus == CatData.Status.caught) {
      CatData.SaveCatData(catInfo.Id, catInfo.SubId, CatData.Status._checked);
    }

    ShowNewIcon();
    TouchWall.GetInstance().Enable();
  }

  /// <summary>
  /// タブ切り替え時の猫の表示更新
  /// </summary>
  /// <param name="catInfo">CatInfo class.</param> 
  /// <param name="catData">CatData class.</param>
  void MoveTabs(CatInfo catInfo, CatData catData) {
    neko.ssSprite.gameObject.SetActive(false);
    neko.ssSprite.ResetCat(this.catInfo.Id, this.catInfo.SubId, CatSprite.AnimationType.none, CatSprite.FlipType.LOOK_MAX);
    bool animeFlag = false;
    bool activeFlag = true;
    bool isPlayedAnimeFlag = false;
    if (catData == null) {
      // 猫の情報がない時の処理
      Silhouette();
      activeFlag = false;
    } else {
      // Silhouette here still falls through into the switch, and none matches no case there.
      if (catData.CatStatus == CatData.Status.none) {
        Silhouette();
        activeFlag = false;
      }
      switch (catData.CatStatus) {
        case CatData.Status.looked:
          ObjNew.SetActive(false);
          attention.gameObject.SetActive(true);
          break;
        case CatData.Status.caught:
          ObjNew.SetActive(true);
          attention.gameObject.SetActive(false);
          animeFlag = true;
          isPlayedAnimeFlag = true;
          break;
        case CatData.Status._checked:
          ObjNew.SetActive(false);
          attention.gameObject.SetActive(false);
          isPlayedAnimeFlag = true;
          break;
      }
      neko.ssSprite.Accessory = (CatSprite.AccessoryType)catInfo.SubId;
      if (activeFlag == true && !this.catInfo.IsRare) {
        int animeNumber = UnityEngine.Random.Range(0, 5);
        CatSprite.AnimationType anime = CatSprite.AnimationType.sit_01;
        switch (animeNumber) {
          case 1:
            if (this.catInfo.IsRunAnime == 1) {
              anime = CatSprite.AnimationType.run_01;
            }
            break;
          case 2:
            anime = CatSprite.AnimationType.sleep_01;
            break;
          case 3:
            anime = CatSprite.AnimationType.attack_01;
            break;
          case 4:
            anime = CatSprite.AnimationType.slip_01;
            break;
        }
        neko.ssSprite.SetAnime(anime, 0);
      }
    }
    neko.ssSprite.gameObject.SetActive(true);
    if (animeFlag == true) {
      foreach (var tween in tweenArray) {
        tween.Reset();
        tween.Play(true);
      }
    }
    if (isPlayedAnimeFlag == true) {
      SetEnableTransmission(true);
      balloon.Show();
    } else {
      SetEnableTransmission(false);
      balloon.Hide();
    }
  }

  /// <summary>
  /// Draws the cat as a black shape: sit pose, every material switched to the text shader and
  /// coloured black, and the NEW and attention marks hidden.
  /// </summary>
  private void Silhouette() {
    neko.ssSprite.SetAnime(CatSprite.AnimationType.sit_01, 0);
    ObjNew.SetActive(false);
    for (int i = 0; i < neko.ssSprite.renderer.materials.Length; ++i) {
      neko.ssSprite.renderer.materials[i].shader = secret;
      neko.ssSprite.renderer.materials[i].color = Color.black;
    }
    if (catInfo.Id == 33) {
      // Only the cat with Id 33 also silhouettes its smoke part.
      neko.ssSprite.smoke.Silhouette();
    }
    attention.gameObject.SetActive(false);
  }

  /// <summary>
  /// Blocks touch, saves a screenshot, then opens the LINE or Twitter share with the cat's message,
  /// and re-enables touch two frames later.
  /// </summary>
  IEnumerator Transmission(GameObject obj) {
    TouchWall.GetInstance().Disable();
    string message = OpenUrl.GetMessage(catInfo.Name);
    string fileName = String.Empty;

    if (!Directory.Exists(Settings.PICTURES_PATH)) {
      Directory.CreateDirectory(Settings.PICTURES_PATH);
    }

    // The capture component is added to the main camera, and the coroutine waits frame by frame
    // until it disables itself, then removes it.
    ScreenCapture sc = transform.root.FindChild("Camera/Main").gameObject.AddComponent<ScreenCapture>();
    sc.Capture(Settings.SCREEN_SHOT_FILE);
    while (sc.enabled) {
      yield return null;
    }
    Destroy(sc);
    yield return null;
    fileName = Settings.SCREEN_SHOT_FILE;

    if (obj.name == "Line") {
      // The first share on each channel adds 50 money once. The flag set to got stops any repeat
      // reward.
      if (appData.playerData.GetContribution((int)OpenUrl.Contribution.LINE) == PlayerData.Status.none) {
        appData.playerData.AddMoney(50);
        appData.playerData.SetContribution((int)OpenUrl.Contribution.LINE, PlayerData.Status.got);
      }
      OpenUrl.OpenLineURL(message, fileName);
    } else {
      if (appData.playerData.GetContribution((int)OpenUrl.Contribution.Twitter) == PlayerData.Status.none) {
        appData.playerData.AddMoney(50);
        appData.playerData.SetContribution((int)OpenUrl.Contribution.Twitter, PlayerData.Status.got);
      }
      OpenUrl.OpenTwitterURL(message, fileName);
    }
    balloon.SetPosition(obj);
    yield return null;
    TouchWall.GetInstance().Enable();
    yield return null;
  }

  /// <summary>
  /// Fills the info panel for catInfo's current variant. Without data it shows placeholder text,
  /// hides all medals and shows the not-seen label.
  /// </summary>
  void displayCatInfo() {
    CatData catData = CatData.GetCatDataById(catInfo.Id, catInfo.SubId);
    if (catData != null) {
      playTitle.gameObject.SetActive(true);
      itemTitle.gameObject.SetActive(true);
      Description.text = catInfo.Description;
      Item.text = catInfo.AlbumFavorite;
      // Full-width spaces in the area text become line breaks.
      Area.text = catInfo.GetAlbumAreaText().Replace('　', '\n');
      AreaTitle.gameObject.SetActive(true);
      PlayCount.text = String.Format("{0}回", catData.GotCount);
      // Example: GotCount 12 fails bronze (12 < 10 is false), passes silver (10 to 99) and fails
      // gold, so only Silver shows.
      Array.Find(medals, tex => tex.name == "Bronze").enabled = (catData.GotCount >= BRONZE_COUNT) && (catData.GotCount < SILVER_COUNT);
      Array.Find(medals, tex => tex.name == "Silver").enabled = (catData.GotCount >= SILVER_COUNT) && (catData.GotCount < GOLD_COUNT);
      Array.Find(medals, tex => tex.name == "Gold").enabled = (catData.GotCount >= GOLD_COUNT);
      noLook.enabled = false;
    } else {
      Description.text = String.Empty;
      Item.text = "まだわからないにゃ";
      Area.text = String.Empty;
      AreaTitle.gameObject.SetActive(false);
      for (int i = 0; i < medals.Length; ++i) {
        medals[i].enabled = false;
      }
      PlayCount.text = "0回";
      noLook.enabled = true;
    }
    // Variant 1 shows no accessory name, and any other SubId shows its name in parentheses.
    if (catInfo.SubId != 1) {
      accessoryName.text = String.Format("({0})", AccessoryInfo.GetAccessoryName(catInfo.SubId));
    } else {
      accessoryName.text = String.Empty;
    }
  }

  void OnClick(GameObject obj) {
    switch (obj.name) {
      case "Next":
        // currentIndex is changed before the coroutine starts, and Show later sets it again from
        // the new cat's position.
        StartCoroutine(PageTurning(++currentIndex));
        break;
      case "Prev":
        StartCoroutine(PageTurning(--currentIndex));
        break;
      case "Line":
      case "Twitter":
        StartCoroutine(Transmission(obj));
        break;
      // Any other clicked object, including the background, leaves the screen.
      default:
        AppMain.GetInstance().ReturnScene();
        break;
    }
  }

  /// <summary>
  /// Fades out and waits, then shows the cat at index in variant 1. Show runs up to its yield
  /// inside StartCoroutine, so the button states set below replace the ones Show set.
  /// </summary>
  IEnumerator PageTurning(int index) {
    TouchWall.GetInstance().Disable();
    FadeManager.GetInstance().SetColor(Settings.FADE_COLOR);
    FadeManager.GetInstance().FadeOut(Settings.FADE_TIME);
    while (FadeManager.GetInstance().IsFade()) {
      yield return null;
    }
    yield return new WaitForSeconds(Settings.FADE_WAIT_TIME);
    StartCoroutine(Show(catsAtSameArea[index], 1));

    Array.Find(buttons, button => button.name == "Prev").gameObject.SetActive(index > 0);
    Array.Find(buttons, button => button.name == "Next").gameObject.SetActive(index < catsAtSameArea.Length - 1);
    TouchWall.GetInstance().Enable();
    yield return null;
  }


  /// <summary>
  /// Badge i stands for variant SubId i + 1. It shows only for cats that are neither gang nor rare
  /// and whose variant status is caught.
  /// </summary>
  void ShowNewIcon() {
    CatData catData = null;
    for (int i = 0; i < news.Length; ++i) {
      news[i].enabled = false;     
      if (!catInfo.IsGang && !catInfo.IsRare) {
        news[i].enabled = true;
        catData = CatData.GetCatDataById(catInfo.Id, i + 1);
        if (catData == null) {
          news[i].enabled = false;
        }
        else if (catData.CatStatus == CatData.Status.caught) {//ここにくるのって獲得した時だけ
          news[i].enabled = true;
        }
        else{
          news[i].enabled = false;
        }
      }
    }
  }

  #region リソースの更新
  UITexture[] news;
  NPBalloon balloon;
  UITexture[] accessories;
  TweenScale[] accessoryTween;
  public UITexture[] buttons;
  int currentIndex;
  /// <summary>
  /// Ids of seen cats in the current area and variant, in paging order.
  /// </summary>
  int[] catsAtSameArea;
  /// <summary>
  /// Text shader used by Silhouette to draw the cat in solid black.
  /// </summary>
  Shader secret;

  UITexture attention;
  public CatInfo catInfo;
  CatSprite.AccessoryType currentPage;
  private GameObject m_ChangeTabObj = null;
  /// <summary>
  /// Unloads the heading texture that Show loaded through AppMain.LoadAsset, and clears the
  /// reference.
  /// </summary>
  public void Unload() {
    // resourcesから読むときのみ開放する
    if (Name.mainTexture != null) Resources.UnloadAsset(Name.mainTexture);
    Name.mainTexture = null;
  }

  void OnDestroy() {
    Unload();
  }
  #endregion リソースの更新
}
