/*
 * Runs an item exchange screen. Awake builds one Item row per ItemInfo.ItemIdType value by cloning
 * a hidden template, then sorts and stacks the rows in a draggable panel. The exchange button
 * opens Window, a confirmation dialog. Confirming deducts the price from the shared player data,
 * saves it and refreshes every row, after which Update counts the money label down and shows
 * scroll arrows while more of the list lies out of view.
 */
using System;

using UnityEngine;


/**
 * @brief   アイテム選択スクリプト
 */
public class ItemSelect : MonoBehaviour
{

  private AppData appData;

  //! ドラッグパネル
  private UIDraggablePanel dragPanel;
  //! ドラッグパネルの当たり判定
  private BoxCollider dragCollider;
  //! ドラッグパネル内のアイテム
  private GameObject objDragItem;
  //! 所持NP
  private UILabel labelMoney;
  //! 一つ上へ行くボタン
  private CommonArrow arrowUp;
  //! 一つ下へ行くボタン
  private CommonArrow arrowDown;

  //! 交換ウィンドウ情報
  private Window window;
  //! 交換アイテム情報
  private Item[] itemArray;

  //! 現在の所持金額
  private int currentMoney;
  //! アイテム交換時に表示を変動させる金額
  private int amountMoney;


  /**
   * @brief   起動処理
   */
  private void Awake()
  {
    appData = AppData.GetInstance();
    dragPanel = transform.Find("DragPanel").GetComponent<UIDraggablePanel>();
    objDragItem = dragPanel.transform.Find("DragItem").gameObject;
    dragCollider = dragPanel.transform.Find("DragCollider").GetComponent<BoxCollider>();

    // 交換アイテムの初期設定
    int index = 0;
    // Enum.GetValues yields every defined ItemIdType, so there is exactly one row per value, and
    // each Item clones objDragItem.
    var enumArray = Enum.GetValues (typeof(ItemInfo.ItemIdType));
    itemArray = new Item[enumArray.Length];
    foreach (ItemInfo.ItemIdType type in enumArray)
    {
      itemArray[index++] = new Item(appData.playerData, ItemInfo.GetItemInfoById(type), objDragItem);
    }

    // Rows go downward from Y 254 in steps of 128. After sorting, the first row sits at 254, the
    // second at 126 and the third at -2, and height ends as 128 times the row count.
    float posY = 254;
    float height = 0;
    Array.Sort (itemArray, (Item x, Item y) => {return x.info.Order - y.info.Order;});
    foreach (Item item in itemArray)
    {
      item.SetPosY(posY - height);
      height += 128;
    }

    dragCollider.transform.SetScaleY(height);
    // The template is hidden only after all clones are made, so it serves purely as their source.
    objDragItem.SetActive(false);

    window = new Window(transform.Find("Window").gameObject);

    arrowUp = transform.Find("ArrowUp").GetComponent<CommonArrow>();
    arrowDown = transform.Find("ArrowDown").GetComponent<CommonArrow>();

    // Starting equal to the real balance keeps Update from touching the label until money changes.
    currentMoney = appData.playerData.money;

    labelMoney = transform.Find("Money").GetComponent<UILabel>();
    labelMoney.text = currentMoney.ToString();
  }


  /**
   * @brief   開始処理
   */
  private void Start()
  {
    // The list starts scrolled to the top, and the clip range keeps its Y, Z and W while its X is
    // forced to 0.
    dragPanel.verticalScrollBar.barSize = 1;
    dragPanel.verticalScrollBar.scrollValue = 0;
    dragPanel.panel.clipRange = 
      new Vector4(0, dragPanel.panel.clipRange.y, dragPanel.panel.clipRange.z, dragPanel.panel.clipRange.w);

    TouchWall.GetInstance().Enable();
    FadeManager.GetInstance().FadeIn(Settings.FADE_TIME, 0.05f);
  }


  /**
   * @brief   更新処理
   */
  private void Update()
  {
    // Money counts down by amountMoney per frame. Buying a 250 NP item from 1000 gives a step of
    // 250 / 100 + 1 = 3, so the label shows 997, 994 and so on until it is clamped at 750. If the
    // real balance is higher, or amountMoney is still 0, the label jumps straight to it.
    if (currentMoney != appData.playerData.money)
    {
      currentMoney -= amountMoney;
      if (currentMoney < appData.playerData.money) { currentMoney = appData.playerData.money; }
      labelMoney.text = currentMoney.ToString();
    }

    // Both arrows show while scrollValue is between 0.1 and 0.9. Near either end, only the arrow
    // pointing away from that end stays visible.
    if (dragPanel.verticalScrollBar.scrollValue > 0.1f)
    {
      arrowUp.Show();
    }
    else
    {
      arrowUp.Hide();
    }

    if (dragPanel.verticalScrollBar.scrollValue < 0.9f)
    {
      arrowDown.Show();
    }
    else
    {
      arrowDown.Hide();
    }
  }


  /**
   * @brief     本文画像をタッチしたとき
   * @param     obj タッチしたオブジェクト
   */
  private void OnClick_Article(GameObject obj)
  {
    // The Item constructor names each row after its item Id, so the clicked child's parent name
    // parses back to that Id.
    int id = int.Parse (obj.transform.parent.name);
    if (appData.playerData.selectedItem != id)
    {
      appData.playerData.selectedItem = id;
      // Every row is refreshed, not just the new one, so the previously selected row drops its
      // marker.
      foreach (Item item in itemArray) { item.Update (appData.playerData); }
    }
  }


  /**
   * @brief     交換ボタンをタッチしたとき
   * @param     obj タッチしたオブジェクト
   */
  private void OnClick_Exchange(GameObject obj)
  {
    int id = int.Parse (obj.transform.parent.name);
    foreach (Item item in itemArray)
    {
      if (item.info.Id == id) { window.Show (item); break; }
    }
  }


  /**
   * @brief     確認ウィンドウのはいボタンをタッチしたとき
   * @param     obj タッチしたオブジェクト
   */
  private void OnClick_WindowYes(GameObject obj)
  {
    // The price is checked again at confirmation. If money falls short, nothing is bought and the
    // window just closes.
    if (window.item.info.Price <= appData.playerData.money)
    {
      // Owned counts are indexed by Id - 1, the same index Item.Update reads them from.
      appData.playerData.AddGotJyarashi (window.item.info.Id - 1, window.item.info.RestCount);
      appData.playerData.money -= window.item.info.Price;
      appData.SavePlayerData();
      // amountMoney is the per-frame step of Update's countdown. Integer division plus 1 keeps it
      // at least 1, so a 50 NP price still steps by 1.
      amountMoney = (window.item.info.Price / 100) + 1;
      appData.playerData.selectedItem = window.item.info.Id;
      foreach (Item item in itemArray) { item.Update (appData.playerData); }
    }

    window.Hide();
  }


  /**
   * @brief     確認ウィンドウのいいえボタンをタッチしたとき
   * @param     obj タッチしたオブジェクト
   */
  private void OnClick_WindowNo(GameObject obj)
  {
    window.Hide();
  }


  /**
   * @brief     上スクロールボタンをタッチしたとき
   * @param     obj タッチしたオブジェクト
   */
  private void OnClick_ArrowUp(GameObject obj) { dragPanel.Scroll(   0.25f); }


  /**
   * @brief     下スクロールボタンをタッチしたとき
   * @param     obj タッチしたオブジェクト
   */
  private void OnClick_ArrowDown(GameObject obj) { dragPanel.Scroll(- 0.25f); }


  /**
   * @brief     閉じるボタンをタッチしたとき
   * @param     obj タッチしたオブジェクト
   */
  private void OnClick_Close(GameObject obj)
  {
    // Routing through OnClick saves the player data and calls ReturnScene when obj is named Close.
    OnClick (obj);
  }


  /**
   * @brief     画面をタッチしたとき
   * @param     obj タッチしたオブジェクト
   */
  private void OnClick(GameObject obj)
  {
    // Player data is saved on every click that reaches here, whether or not the screen is left.
    appData.SavePlayerData();

    if (obj.name == "Close" || obj.name == gameObject.name)
    {
      AppMain.GetInstance().ReturnScene();
    }
  }


  /**
   * @brief     アイテム選択プリファブの取得
   */
  public static GameObject Load()
  {
    return AppMain.CorrectInstance ("Prefabs/ItemSelect");
  }


  /**
   * @brief   交換アイテムに紐づく情報
   */
  //! 交換アイテム情報
  public class Item
  {
    //! 交換アイテム
    public GameObject obj;
    //! 交換アイテムのテクスチャ
    public Texture2D texture;
    //! 交換アイテムの本文に紐づく情報
    public Article article;
    //! 交換アイテムの交換ボタンに紐づく情報
    public Exchange exchange;
    //! 交換アイテムの選択中オブジェクト
    public UITexture selected;
    //! アイテム情報
    public ItemInfo info;

    public Item(PlayerData playerData, ItemInfo info, GameObject baseObject)
    {
      obj = baseObject.Clone(baseObject.transform.parent.gameObject);
      this.info = info;

      article.obj = obj.transform.Find("Article").gameObject;
      article.background = article.obj.transform.Find("Background").GetComponent<UITexture>();
      article.haveCount = article.obj.transform.Find("HaveCount").GetComponent<UILabel>();

      exchange.obj = obj.transform.Find("Exchange").gameObject;
      exchange.background = exchange.obj.transform.Find("Background").GetComponent<UITexture>();
      exchange.priceNP = exchange.obj.transform.Find("PriceNP").GetComponent<UILabel>();

      selected = obj.transform.Find("Selected").GetComponent<UITexture>();

      // Naming the row by Id lets the ItemSelect click handlers recover which item was touched.
      obj.name = this.info.Id.ToString();
      // The design Id is zero-padded to two digits, so DesignId 5 loads
      // Textures/Item/item_select_05.
      texture = Resources.Load (string.Format("Textures/Item/item_select_{0:00}", this.info.DesignId)) as Texture2D;
      article.background.mainTexture = texture;

      selected.gameObject.SetActive(false);

      Update(playerData);
    }


    /**
     * @brief   交換アイテムのY座標を設定
     * @param posY  Y座標
     */
    public void SetPosY(float posY)
    {
      obj.transform.SetPosY(posY);
    }


    /**
     * @brief   交換アイテムの状態を更新
     * @param playerData  プレイヤー情報
     */
    public void Update(PlayerData playerData)
    {
      // Priced items show their owned count and can be exchanged only while affordable and below
      // the cap. Items with a price of 0 hide the count and keep the exchange button grey and
      // disabled.
      if (info.Price > 0)
      {
        int existCount = playerData.GetGotJyarashi (info.Id - 1);
        article.haveCount.text = String.Format ("x{0}", existCount);

        // The article can be clicked to select the item only while at least one is owned.
        if (existCount > 0)
        {
          article.background.color = Color.white;
          article.obj.collider.enabled = true;
        }
        else
        {
          article.background.color = Color.gray;
          article.obj.collider.enabled = false;
        }

        // PlayerData.MAX_ITEM05_COUNT caps the owned count for every item, not just one.
        if (info.Price > playerData.money || 
          existCount >= PlayerData.MAX_ITEM05_COUNT)
        {
          exchange.background.color = Color.gray;
          exchange.obj.collider.enabled = false;
        }
        else
        {
          exchange.background.color = Color.white;
          exchange.obj.collider.enabled = true;
        }

        exchange.priceNP.text = String.Format ("{0}NP", info.Price);
      }
      else
      {
        article.haveCount.gameObject.SetActive(false);

        exchange.priceNP.text = "無料";
        exchange.background.color = Color.gray;
        exchange.obj.collider.enabled = false;
      }

      if (info.Id == playerData.selectedItem)
      {
        if (!selected.gameObject.activeSelf)
        {
          selected.gameObject.SetActive(true);
        }
      }
      else
      {
        if (selected.gameObject.activeSelf)
        {
          selected.gameObject.SetActive(false);
        }
      }
    }

    //! 交換アイテムの本文に紐づく情報
    public struct Article
    {
      //! 本文オブジェクト
      public GameObject obj;
      //! 本文のテクスチャ
      public UITexture background;
      //! 所持数
      public UILabel haveCount;
    }

    //! 交換アイテムの交換ボタンに紐づく情報
    public struct Exchange
    {
      //! 交換ボタンオブジェクト
      public GameObject obj;
      //! 交換ボタンのテクスチャ
      public UITexture background;
      //! 交換に必要なNP
      public UILabel priceNP;
    }
  }

  /**
   * @brief   確認ウィンドウの情報
   */
  public class Window
  {
    //! 確認ウィンドウ
    public GameObject obj;
    //! 交換に必要なNP
    public UILabel price;
    //! 説明文
    public UILabel explain;
    //! 確認ウィンドウ背景のアニメーション
    public TweenAlpha tweenAlpha;
    //! 確認ウィンドウ本体のアニメーション
    public TweenScale tweenScale;
    //! はいボタン
    public GameObject objYes;
    //! いいえボタン
    public GameObject objNo;
    //! 交換アイテム
    public Item item;
    //! 交換アイテム本文の複製
    public GameObject objArticle;

    public Window(GameObject objWindow)
    {
      obj = objWindow;
      tweenAlpha = obj.transform.Find("Mask").GetComponent<TweenAlpha>();

      tweenScale = obj.transform.Find("Contents").GetComponent<TweenScale>();
      explain = tweenScale.transform.Find("Explain").GetComponent<UILabel>();
      price = tweenScale.transform.Find("Price").GetComponent<UILabel>();
      objYes = tweenScale.transform.Find("Yes").gameObject;
      objNo = tweenScale.transform.Find("No").gameObject;

      // Yes and No start unclickable and are enabled only by Show's tween callback, so they can't
      // be pressed while the dialog is animating or hidden.
      objYes.collider.enabled = false;
      objNo.collider.enabled = false;

      obj.SetActive(false);
    }


    /**
     * @brief   ウィンドウの表示
     * @param item  交換アイテムの情報
     */
    public void Show(Item item)
    {
      this.item = item;
      // Each Show clones the row's article into the dialog, with its collider off and its
      // background forced white even if the row is grey. Hide destroys this clone once its tween
      // finishes.
      objArticle = this.item.article.obj.Clone(tweenScale.gameObject);
      objArticle.transform.localPosition = new Vector3(0, 160, -500);
      objArticle.collider.enabled = false;
      objArticle.transform.Find("Background").GetComponent<UITexture>().color = Color.white;
      objArticle.AddComponent<UIPanel>();
      explain.text = this.item.info.Description;
      price.text = String.Format("[000FF0]{0}NP[-]と交換しますか？", this.item.info.Price);
      obj.SetActive(true);

      // Assigning onFinished replaces the previous callback. After Show, the buttons are enabled
      // when the forward tween ends, and after Hide, the clone is removed instead.
      tweenScale.onFinished = (UITweener tween) => 
      {
        objYes.collider.enabled = true;
        objNo.collider.enabled = true;
      };

      tweenScale.Play(true);
      tweenAlpha.Play(true);
    }


    /**
     * @brief   ウィンドウのを消去
     */
    public void Hide()
    {
      objYes.collider.enabled = false;
      objNo.collider.enabled = false;

      tweenScale.onFinished = (UITweener tween) => 
      {
        if (objArticle != null) { Destroy (objArticle); objArticle = null; }
        obj.SetActive(false);
      };

      tweenScale.Play(false);
      tweenAlpha.Play(false);
    }
  }
}
