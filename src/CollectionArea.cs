/*
 * Drives the paged area-selection screen, with three CollectionAreaButton rows per page. Start
 * creates the rows once, shows the icon ad, fills the page and draws the overall completion
 * percentage and the total caught count as digit textures. Each button reports through Standby;
 * when all rows on the page have reported, the screen fades in, Prev and Next are set and
 * TouchWall is enabled. A tile click ends in SelectArea, which stores the id and opens the
 * Collection scene.
 */
using UnityEngine;
using System.Linq;
public class CollectionArea : MonoBehaviour
{
    private bool isDisableScreen = false;
    /// <summary>
    /// Buttons compare their 0-based slot plus one against this id to spot the special page.
    /// </summary>
    public static int SPECIAL_ID = 6;
	private GameObject[] areaButton = new GameObject[MAX_AREA_ROW];
	public int m_AreaId = -1;
    GameObject buttonRoot;
    UITexture[] buttons;
    UITexture[] percents;
    UITexture[] caughtCounts;
    private int m_InitCount = 0;
    public int m_PageNum;
	private static int MAX_AREA_ROW = 3;
	private static int MAX_CAUGHT_COUNT = 9999;
	/// <summary>
	/// Adds one slot to AreaInfo.MAX_AREA_NUM for the special page.
	/// </summary>
	private static int MAX_AREA_NUM = AreaInfo.MAX_AREA_NUM+1;
	/// <summary>
	/// Rounds up, so if AreaInfo.MAX_AREA_NUM were 5, the 6 slots would fill 2 pages.
	/// </summary>
	private static int MAX_PAGE_NUM = (int)Mathf.Ceil(MAX_AREA_NUM/(float)MAX_AREA_ROW);

    public static GameObject Load(int pageNum)
    {
        GameObject obj = AppMain.CorrectInstance("Prefabs/CollectionArea");
        CollectionArea iScript = obj.GetComponent<CollectionArea>();
        iScript.m_PageNum = pageNum;
        return obj;
    }
    
    void Start()
    {
        buttonRoot = transform.Find("ButtonRoot").gameObject;
        buttons = transform.Find("Buttons").GetComponentsInChildren<UITexture>();
        percents = transform.Find("Percents").GetComponentsInChildren<UITexture>();
        caughtCounts = transform.Find("CaughtCounts").GetComponentsInChildren<UITexture>();
        for(int i=0; i < MAX_AREA_ROW; i++)
        {
            Vector3 pos = new Vector3(10,130-i*140,-10);
            areaButton[i] = CollectionAreaButton.Load(buttonRoot,pos,this.gameObject);
        }
        AppData.GetInstance().CustomPlugin.showIconAd(); 
        ShowContents();
        ShowPercent();
        ShowCaughtCount();
    }

    private void ShowContents()
    {
        TouchWall.GetInstance().Disable();
        for(int i=0; i < MAX_AREA_ROW; i++)
        {
			// Counted before each button's Show; that Show waits a frame before calling Standby,
			// so the count reaches three before any callback.
			m_InitCount ++;
            CollectionAreaButton button = areaButton[i].GetComponent<CollectionAreaButton>();
            button.m_Standby = new CollectionAreaButton.Standby(Standby);
            // Slot id is page × 3 + row and 0-based, so page 1, row 2 gives 5.
            button.Show(m_PageNum*MAX_AREA_ROW+i);
        }
    }
    
    public void Standby()
    {
        m_InitCount --;
        if(0>=m_InitCount)
        {
            m_InitCount = 0;
            if(FadeManager.GetInstance().GetAlpha()==1.0f)
            {
                FadeManager.GetInstance().FadeIn(Settings.FADE_TIME, 0.05f);
            }
            System.Array.Find<UITexture>(buttons, tmp => tmp.name.Equals("Prev")).gameObject.SetActive(m_PageNum > 0);
            System.Array.Find<UITexture>(buttons, tmp => tmp.name.Equals("Next")).gameObject.SetActive(m_PageNum < MAX_PAGE_NUM - 1);
            TouchWall.GetInstance().Enable();
        }
    }

    void ShowPercent()
    {
        //原因不明だが、少数（13.9~14.8%）になると0になってしまう。少数の場合は切り上げる。      
        System.Collections.Generic.List<CatData> cats = AppData.GetInstance().playerData.cats;
        
        int gotCatNum = 0;
        foreach(CatData data in cats)
        {
            if(0!=data.GotCount)
            {
                gotCatNum++;
            }
        }
        
        float ratio = (float)gotCatNum/(float)(CatInfo.ALL_CAT_NUM)*100.0f;
        
        int percent;
        

        // At 50 or more the ratio is rounded down and below 50 rounded up, so 72.6 shows 72 and
        // 14.3 shows 15.
        if(50.0f<=ratio )
        {
            percent = (int)Mathf.Floor(ratio);
        }
        else
        {
            percent = (int)Mathf.Ceil(ratio);
        }


        if(100 < percent){ percent = 100;}
        
        string strPercent = string.Format("{0:000}", percent);
        
        for (int i=0; i<percents.Length; i++)
        {
            // Each digit picks a two-digit texture name, so 7 loads "album_num07".
            string fileName = string.Format("{0}/album_num{1:00}", Settings.ALBUM_TEXTURE_PATH,int.Parse(strPercent.Substring(i,1)));
            percents[i].mainTexture = (Texture2D)Resources.Load (fileName);
            percents[i].transform.localPosition = new Vector3(180+i*30,315,-10);
        }
    }
    
    void ShowCaughtCount()
    {
        System.Collections.Generic.List<CatData> cats = AppData.GetInstance().playerData.cats;
        
        int caughtCount = 0;
        foreach(CatData data in cats)
        {
            CatInfo info = CatInfo.GetCatInfoById(data.Id,data.SubId);
            if(null != info && info.IsRare)
            {
                continue;
            }
            
            // Entries with no CatInfo are counted as well; only known rare cats are skipped.
            caughtCount += data.GotCount;
        }
        
        if(caughtCount>MAX_CAUGHT_COUNT)
        {
            caughtCount = MAX_CAUGHT_COUNT;
        }
        
        // Padded to four digits and reversed so that index 0 is the ones digit; 42 gives "0042",
        // then "2400".
        string strCaughtCount = caughtCount.ToString("D4");
        char[] cStrCaughtCount = strCaughtCount.ToCharArray();
        System.Array.Reverse(cStrCaughtCount);
        
        for (int i=0; i<caughtCounts.Length; i++)
        {
            // Only as many slots as the unpadded number has digits get a texture, so 42 fills
            // slots 0 and 1 and loads no leading zeros.
            if(caughtCount.ToString().Length>i)
            {
                string fileName = string.Format("{0}/album_num0{1:0}", Settings.ALBUM_TEXTURE_PATH,cStrCaughtCount[i]);
                caughtCounts[i].mainTexture = (Texture2D)Resources.Load (fileName);
            }
        }
    }

    void OnClick(GameObject obj)
    {
        if(obj.name.Equals("Close"))
        {
            AppMain.GetInstance().ReturnScene();
        }
        else if(obj.name.Equals("Line"))
        {
            AppMain.GetInstance().ChangeScene(AppMain.Scene.LineStampList);
        }
        else
        {   
            // ボタンに応じてインスタンス利用中のページーを切り替える
            m_PageNum += obj.name.Equals("Prev") ? -1 : 1;
            ShowContents();
        }
    }

	public void SelectArea(int areaId){
		m_AreaId = areaId;
		AppMain.GetInstance().ChangeScene(AppMain.Scene.Collection);
	}
}
