/*
 * Shows one page of the album as a 3×3 grid of Character cells. Start builds the grid once and
 * lists the pages that can be browsed: each area the player has got, as a 1-based id, with the
 * special page last. Show chooses the cats for the current page (all rare cats on the special
 * page), swaps the title texture, fills the cells and draws the completion percentage. Each cell
 * reports through Standby; when the pending count reaches zero the screen fades in, Prev and Next
 * are set and TouchWall is enabled again. Clicking a cell stores its id and opens the Details
 * scene.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
public class Collection : MonoBehaviour
{
    private bool isDisableScreen = false;
	public static int CAT_COL_NUM = 3;
	public static int CAT_ROW_NUM = 3;
    /// <summary>
    /// Indexed [row, column].
    /// </summary>
    Character[,] characters = new Character[CAT_ROW_NUM, CAT_COL_NUM];
    Transform charaRoot;
    UITexture title;
    AppData appData;
    public int areaId;
    List<CatInfo> catInfos;
    public int currentIndex;
    List<int> currentAreas;

    UITexture[] buttons;
    UISprite[] percents;
    /// <summary>
    /// Number of cells whose Show has not yet called Standby.
    /// </summary>
    int initCount = 0;
    public int characterId = 0;

	public static GameObject Load(int pageNum)
    {
        GameObject obj = AppMain.CorrectInstance("Prefabs/Collection");
        Collection iScript = obj.GetComponent<Collection>();
        iScript.appData = AppData.GetInstance();
        // The number passed in is used as an area id, and Start looks it up in currentAreas to
        // find the page index.
        iScript.areaId = pageNum;
        return obj;
    }

    void Start()
    {
        buttons = transform.Find("Buttons").GetComponentsInChildren<UITexture>();
        charaRoot = transform.Find("CharaRoot");
        title = transform.Find("Title").GetComponent<UITexture>();
        percents = transform.Find("Percents").GetComponentsInChildren<UISprite>();

        currentAreas = new List<int>();
        
        for(int i=0; i < CAT_ROW_NUM; i++)
        {
            for(int j = 0; j < CAT_COL_NUM; j++)
            {
                // Column j sits at x = -120 + 260j and row i at y = 150 - 185i, and z grows by 0.1
                // per cell; for i = 1, j = 2 this gives (400, -35, -19.5).
                Vector3 pos = new Vector3(-120.0f+j*260.0f,150.0f-i*185.0f,-20.0f+(i*CAT_COL_NUM+j)*0.1f);
                characters[i,j] = Character.Load(charaRoot,pos,this.gameObject);
            }
        }
        
        currentAreas.Clear();
        for (int n = 0; n < AreaInfo.MAX_AREA_NUM; n++) {
            if(appData.playerData.GetGotArea(n) == PlayerData.Status.got)
            {
                // GetGotArea takes a 0-based index while page ids are 1-based, so n + 1 is stored.
                currentAreas.Add(n+1);
            }
        }
        currentAreas.Add(CollectionArea.SPECIAL_ID);

        currentIndex = currentAreas.IndexOf(areaId);

        Show();
    }
    
    public void Show()
    {
        areaId = currentAreas[currentIndex];
        
        if(areaId != CollectionArea.SPECIAL_ID)
        {
            catInfos = CatInfo.GetCatInfosByAreaId(areaId);
        }else
        {
            catInfos = CatInfo.GetAllRareCatInfo();
        }

        int designId;
        if (areaId == CollectionArea.SPECIAL_ID)
        {
            designId = CollectionArea.SPECIAL_ID;
        }else
        {
            designId = AreaInfo.GetAreaInfoById(areaId).DesignId;
        }
        // designId is written with two digits, so design 4 loads "album_area_04".
        string fileName = string.Format("{0}/album_area_{1:00}", Settings.ALBUM_TEXTURE_PATH,designId);
        // Releases the previous title before loading the one for the new page.
        Resources.UnloadAsset(title.mainTexture);
        title.mainTexture = (Texture2D)Resources.Load (fileName);

        ShowCharacter();
        ShowPercent();
    }
    
    private void ShowPercent()
    {
        int percent = 0;
        int cat_num = 0;
        int gotCat=0;
        
        foreach(CatInfo info in catInfos)
        {   
            if(CatInfo.TUTORIAL_ID==info.Id)
            {//Skip tutorial cat.
                continue;
            }
            
            // Area pages count only non-rare cats and the special page only rare cats, which
            // matches what ShowCharacter places in the grid.
            if(areaId != CollectionArea.SPECIAL_ID && info.IsRare || areaId == CollectionArea.SPECIAL_ID && !info.IsRare)
            {
                continue;
            }
            
            cat_num++;
            CatData data = CatData.GetCatDataById(info.Id, info.SubId);
            if(null!=data)
            {
                if(0!=data.GotCount)
                {
                    gotCat++;
                }
            }
        }

        // Rounds up, so 1 got out of 7 gives 14.28 and shows 15.
        percent = (int)Mathf.Ceil((float)gotCat/(float)cat_num*100.0f);

        if(100 < percent){ percent = 100;}
        
        // Padded to three digits, so 7 becomes "007" and each character selects one digit sprite.
        string strPercent = string.Format("{0:000}", percent);
        
        // The loop is bounded by buttons.Length, so the Buttons and Percents children must match
        // in count and be at most three.
        for (int i=0; i<buttons.Length; i++)
        {
            percents[i].spriteName = string.Format ("album_num0{0}", int.Parse (strPercent.Substring (i, 1)));
            percents[i].transform.localPosition = new Vector3(180+i*30,305,-20);
        }
    }

    public void Standby()
    {
        initCount --;
        if(0>=initCount)
        {
            initCount = 0;
            // Fades in only when the screen is fully faded out, that is when alpha is 1.
            if(FadeManager.GetInstance().GetAlpha()==1.0f)
            {
                FadeManager.GetInstance().FadeIn(Settings.FADE_TIME, 0.05f);
            }
            System.Array.Find<UITexture>(buttons, tmp => tmp.name.Equals("Prev")).gameObject.SetActive(currentIndex > 0);
            System.Array.Find<UITexture>(buttons, tmp => tmp.name.Equals("Next")).gameObject.SetActive(currentIndex < currentAreas.Count - 1);
            TouchWall.GetInstance().Enable();
        }
    }

    private void ShowCharacter()
    {
        // Touch stays disabled until the last cell reports through Standby.
        TouchWall.GetInstance().Disable();
        List<int> catIds = new List<int>();
        foreach (CatInfo info in catInfos) {
            if(info.Id == CatInfo.TUTORIAL_ID){ continue;}
            // Area pages keep each non-rare id once and then sort them; the special page maps each
            // rare info through GetRareCharaId and keeps list order.
            if(areaId != CollectionArea.SPECIAL_ID)
            {
                if(!info.IsRare && !catIds.Contains(info.Id))
                {
                    catIds.Add(info.Id);
                }
            }else
            {
                catIds.Add(CatInfo.GetRareCharaId((RareCharaSprite.RareId)info.Id));
            }
        }

        if(areaId != CollectionArea.SPECIAL_ID)
        {
            catIds.Sort();
        }

        // Set before the loop because Character.Show calls Standby synchronously, and at most nine
        // cells can report.
        initCount = Mathf.Min(catIds.Count, CAT_ROW_NUM * CAT_COL_NUM);

        for(int i=0; i < CAT_ROW_NUM; i++)
        {
            for(int j = 0; j < CAT_COL_NUM; j++)
            {
                int num = i*CAT_COL_NUM+j;
                
                if(catIds.Count>num)
                {
                    characters[i,j].standby = new Character.Standby(Standby);
                    int id = catIds[num];
                    characters[i,j].Show(id);
                }else
                {
                    characters[i,j].Hide();
                }
            }
        }
    }

    void OnClick(GameObject obj)
    {
        if (obj.name == gameObject.name)
        {
            AppMain.GetInstance().ReturnScene();
        }else
        if (obj.name == "Close")
        {
            AppMain.GetInstance().ReturnScene();
        }else
        {
            // "Next" moves one page forward and any other name moves one page back.
            currentIndex += obj.name.Equals("Next") ? 1 : -1;
            Show();
        }
    }

    public void OnClickCharacter(int id)
    {
        // Stores the id in public characterId before the scene changes.
        characterId = id;
        AppMain.GetInstance().ChangeScene(AppMain.Scene.Details);       
    }
    
    public void Unload()
    {
        if(null!=title.mainTexture){Resources.UnloadAsset(title.mainTexture);}
        title.mainTexture = null;
    }
    
    public void OnDestroy()
    {
        Unload();
    }
}
