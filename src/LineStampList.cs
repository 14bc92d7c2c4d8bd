/*
 * Pages LINE stamps in a 3 by 3 grid. Start creates nine LineStampButton cells, loads all stamp
 * infos and computes the last page. ShowStampList fills or hides each cell for currentPageNum.
 * Each filled cell calls Standby when ready, and the last call shows Prev/Next, fades in and
 * unblocks touch. A stamp click stores its id and changes to the details scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// LINEスタンプリストプレハブ.
/// </summary>
public class LineStampList : MonoBehaviour
{
    static int MAX_STAMP_COL = 3;
    static int MAX_STAMP_ROW = 3;

    //Buttons
    private UITexture[] buttons;

    //Buttons Pos
    private GameObject buttonRoot;

    //GameObject SatmpButton
    private LineStampButton[] stampButton = new LineStampButton[MAX_STAMP_ROW * MAX_STAMP_COL];

    //srampInfos
    private List<LineStampInfo> stampInfos;

    //Counter
    private int pageMax;

    //Current Page
    public int currentPageNum;

    public int m_StampId;

    private int m_InitCount;

    /// <summary>
    /// 読み込み時処理
    /// </summary>
    public static GameObject Load(int pageNum)
    {
        //文字列からprefabを作る
        GameObject loadPrefab = AppMain.CorrectInstance("Prefabs/LineStamp");
        LineStampList stampList = loadPrefab.GetComponent<LineStampList>();

        //ボタン位置調整用
        stampList.buttonRoot = loadPrefab.transform.Find("ButtonRoot").gameObject;

        //子要素を取得
        stampList.buttons = loadPrefab.transform.Find("Buttons").GetComponentsInChildren<UITexture>();

        //現在のページ
        stampList.currentPageNum = pageNum;

        return loadPrefab;
    }

    /// <summary>
    /// 開始時処理
    /// </summary>
    public void Start()
    {
        AppData.GetInstance().CustomPlugin.showIconAd();

        for (int row = 0; row < MAX_STAMP_ROW; row++)
        {
            for (int col = 0; col < MAX_STAMP_COL; col++)
            {
                // Cells are numbered row by row, so index runs from 0 to 8.
                int index = row * MAX_STAMP_COL + col;

                // Columns sit at x = -150, 0 and 150, and rows at y = 190, 20 and -150.
                Vector3 pos = new Vector3(-150 + (col * 150), 190 - (row * 170), -100);
                this.stampButton[index] = LineStampButton.Load(buttonRoot, pos, this.gameObject);
            }
        }

        //LINEスタンプの一覧をメモリ空間につくります。
        this.stampInfos = LineStampInfo.GetLineStampInfos();

        //マックスページ
        this.pageMax = (stampInfos.Count - 1) / (MAX_STAMP_COL * MAX_STAMP_ROW);
        //リストを表示する
        ShowStampList();
    }

    /// <summary>
    /// リストを表示
    /// </summary>
    private void ShowStampList()
    {
        TouchWall.GetInstance().Disable();


        //表示するのは(MAX_STAMP_ROW*MAX_STAMP_COL)分です
        int count = MAX_STAMP_ROW * MAX_STAMP_COL;
        // Number of cells that will call Standby on this page. With 20 stamps, page 0 gets 9 and
        // page 2 gets 20 % 9 = 2. A full page when Count is a multiple of 9 still gets 9.
        this.m_InitCount = ((currentPageNum + 1) * count <= stampInfos.Count ? count : stampInfos.Count % count);

        if (this.m_InitCount != 0)
        {
            for (int index = 0; index < count; index++)
            {
                var lineStampIndex = currentPageNum * count + index;
                // The callback is set again on every page before Show, so each shown cell
                // decrements m_InitCount once.
                stampButton[index].m_Standby = new LineStampButton.Standby(Standby);
                if (lineStampIndex < stampInfos.Count)
                {
                    //スタンプ情報を取得し表示する
                    stampButton[index].Show(stampInfos[lineStampIndex].SubId - 1);
                }
                else
                {
                    //範囲外のボタンは非表示にする
                    stampButton[index].Hide();
                }
            }
        }
        else
        {
            // With no stamps on the page, no cell will call back, so the ready step runs here
            // directly.
            Standby();
        }
    }

    /// <summary>
    /// Counts down one per ready cell. When the count reaches zero or below it is clamped to 0,
    /// Prev/Next follow the page bounds, the screen fades in only if fully dark, and touch is
    /// enabled.
    /// </summary>
    public void Standby()
    {
        this.m_InitCount--;
        if (this.m_InitCount <= 0)
        {
            this.m_InitCount = 0;
            //戻る・次へボタンを出すか判定を行う
            buttons.Where(tmp => tmp.name.Equals("Prev")).First().gameObject.SetActive(currentPageNum > 0);
            buttons.Where(tmp => tmp.name.Equals("Next")).First().gameObject.SetActive(currentPageNum < this.pageMax);
            //必要なものが揃ったのでフェードを明けてタッチを有効にする
            if (FadeManager.GetInstance().GetAlpha() == 1f) FadeManager.GetInstance().FadeIn(Settings.FADE_TIME, 0.05f);

            TouchWall.GetInstance().Enable();
        }
    }

    /// <summary>
    /// ボタン押下時処理
    /// </summary>
    /// <param name="obj">押下したボタン</param>
    private void OnClick(GameObject obj)
    {
        //背景・閉じる
        if (obj.name == gameObject.name)
        {
            AppMain.GetInstance().ReturnScene();
        }
        else
        {
            switch (obj.name)
            {
                // 前ページ
                case "Prev":
                    // Touch stays blocked from here until every cell on the new page has called
                    // Standby.
                    currentPageNum--;
                    this.ShowStampList();
                    break;
                // 次ページ
                case "Next":
                    currentPageNum++;
                    this.ShowStampList();
                    break;
                case "Close":
                    AppMain.GetInstance().ReturnScene();
                    break;
            }
        }
    }

    /// <summary>
    /// Stores the clicked stamp's SubId in m_StampId, then opens the details scene.
    /// </summary>
    public void OnClickStamp(int id)
    {
        m_StampId = id;
        AppMain.GetInstance().ChangeScene(AppMain.Scene.LineStampDetails);
    }
}
