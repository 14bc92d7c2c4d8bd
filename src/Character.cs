/*
 * Displays one cat cell of the album grid. Load clones the cell prefab and records the player data
 * and the owning collection object. Awake hides the shadow and every accessory and looks up the
 * silhouette shader. Each Show(id) loads the frame, scans every saved entry for the id to decide
 * the new badge, the accessories and whether the cat was ever got, and switches between the rare
 * and regular sprite. It then calls standby, and draws a black silhouette when nothing was got.
 * Clicks reach the Collection component only for a cat that was got.
 */
using UnityEngine;
using System.Collections.Generic;

public class Character : MonoBehaviour
{
    public GameObject characterObj;
    public Neko neko;
    public RareChara RareChara;
    public UITexture Background;
    public UIButtonSound ButtonSound;
    private int id = 0;
    private int arrayNum = 0;
    private PlayerData playerData;
    private CatData catData;
    public UITexture newGet;
    /// <summary>
    /// Shader given to every sprite material, with black colour, to draw the silhouette.
    /// </summary>
    private Shader secret;
    private UITexture[] accessories;
    private GameObject collection;
    private CatInfo info;
    public delegate void Standby();
    /// <summary>
    /// Called once near the end of every Show, before any silhouette is applied.
    /// </summary>
    public Standby standby;
    
    
    public static Character Load(Transform parent, Vector3 pos, GameObject obj)
    {
        GameObject clone = GameObjectExtentions.Clone((GameObject)Resources.Load("Prefabs/Character"), parent.gameObject, pos, Quaternion.identity, Vector3.one);
        Character character = clone.GetComponent<Character>();
        character.playerData = AppData.GetInstance().playerData;
        // Kept so that OnClickCharacter can reach the Collection component on this object.
        character.collection = obj;
        return character;
    }

    void Awake()
    {
        neko.enabled = false;
        neko.m_ShadowObj.gameObject.SetActive(false);
        Background.mainTexture = null;
        ButtonSound = Background.GetComponent<UIButtonSound>();
        secret = Shader.Find("GUI/Text Shader");
        // Child names must parse as integers, because Show matches them against SubId.
        accessories = transform.Find("CharacterObj/Accessories").GetComponentsInChildren<UITexture>();
        foreach (UITexture accessory in accessories)
        {
            accessory.gameObject.SetActive(false);
        }
    }

    public void LoadFrame(bool isGang)
    {
        // Releases the previous frame texture before loading the next one.
        Unload();
        // A gang cat uses frame 3 and any other cat frame 2, so a gang cat loads
        // "album_nekowaku3".
        int frameIndex = isGang ? 3 : 2;
        Background.mainTexture = (Texture2D)Resources.Load(string.Format("{0}/album_nekowaku{1}",Settings.ALBUM_TEXTURE_PATH,frameIndex));
    }
      
    public void Show(int id)
    {
        characterObj.SetActive(true);
        this.id = id;
        arrayNum = id - 1;
        info = CatInfo.GetCatInfoById(id, 1);
        
        LoadFrame(info.isGang());
        
        Background.color = Color.white;
        List<CatData> datas = CatData.GetCatDatasById(this.id);
        bool caught = false;
        bool isGot = false;
        // After the loop this holds the last entry in the list, or null when the list is empty,
        // and OnClickCharacter tests only that entry.
        catData = null;
        // Cells are reused across pages, so accessories left on by the previous cat are cleared
        // first.
        foreach (UITexture accessory in accessories)
        {
            accessory.gameObject.SetActive(false);
        }
        foreach (CatData data in datas)
        {
            catData = data;
            
            if(data.CatStatus.Equals(CatData.Status.caught)) { caught = true; }
            if(!info.IsRare && data.GotCount>0)
            {
                // Shows the accessory whose name parses to this entry's SubId, for non-rare cats
                // got at least once.
                System.Array.Find<UITexture>(accessories, tmp => int.Parse(tmp.name) == data.SubId).gameObject.SetActive(true); 
            }
            // A single entry with any status other than none counts the whole id as got.
            if(!data.CatStatus.Equals(CatData.Status.none)) { isGot = true; }
        }
        newGet.enabled = caught;
        
        if(info.IsRare)
        {
            RareChara.gameObject.SetActive(true);
            neko.gameObject.SetActive(false);
            RareChara.WaitAnime(info.Id);
            RareChara.shadow.gameObject.SetActive(false);
        }
        else
        {
            RareChara.gameObject.SetActive(false);
            neko.gameObject.SetActive(true);
            neko.ssSprite.ResetCat(info.Id,1,CatSprite.AnimationType.sit_01,CatSprite.FlipType.LOOK_LEFT);
            // IsSitAnime 0 selects the wait animation; any other value keeps the sit animation.
            if(0==info.IsSitAnime)
            {
                neko.ssSprite.SetAnime(CatSprite.AnimationType.wait_01, 0);
            }else
            {
                neko.ssSprite.SetAnime(CatSprite.AnimationType.sit_01, 0);
            }
        }
        
        if(standby != null)
        {
            standby();
        }
        // Runs after standby, so the ready callback never waits for the silhouette.
        if(!isGot)
        {
            Silhouette();
        }
        ButtonSound.enabled = isGot;
    }

    public void Hide()
    {
        Background.color = Color.clear;
        characterObj.SetActive(false);
        newGet.enabled = false;
    }

    /// <summary>
    /// Gives every material of the visible sprite the silhouette shader and black colour; for a
    /// rare character the koala renderer is darkened too.
    /// </summary>
    void Silhouette()
    {
        newGet.enabled = false;
        if(!info.IsRare)
        {
            for (int i = 0; i < neko.ssSprite.renderer.materials.Length; i++)
            {
                neko.ssSprite.renderer.materials [i].shader = secret;
                neko.ssSprite.renderer.materials[i].color = Color.black;
            }
            // For id 33 the sprite's smoke is silhouetted as well.
            if(33 == info.Id)
            {
                neko.ssSprite.smoke.Silhouette();
            }
        }else
        {
            for (int i = 0; i < RareChara.ssSprite.renderer.materials.Length; i++)
            {
                RareChara.ssSprite.renderer.materials [i].shader = secret;
                RareChara.ssSprite.renderer.materials[i].color = Color.black;
            }
            for (int i = 0; i < RareChara.koala.renderer.materials.Length; i++)
            {
                RareChara.koala.renderer.materials [i].shader = secret;
                RareChara.koala.renderer.materials[i].color = Color.black;
            }
        }
    }

    void OnClickCharacter()
    {
        // The click goes through only when the kept entry exists and its status is not none.
        if(null!=catData && !catData.CatStatus.Equals(CatData.Status.none))
        {
            collection.GetComponent<Collection>().OnClickCharacter(id);
            newGet.enabled = false;
        }
    }
    
    public void Unload()
    {
        // Resources.UnloadAsset releases the texture itself, and clearing the reference stops a
        // second call from releasing it again.
        if(null!=Background.mainTexture){Resources.UnloadAsset(Background.mainTexture);}
        Background.mainTexture = null;
    }
    
    public void OnDestroy()
    {
        Unload();
    }
}
