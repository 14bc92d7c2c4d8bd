/*
 * Shows one area tile on the area-selection screen. Load clones the prefab under the given parent
 * and caches the tile texture and the owning screen, returning null if the prefab is missing. Show
 * starts a coroutine that picks the special, daytime area or secret picture, waits a frame with
 * the tile hidden, then loads it. It allows scale and sound feedback only for a tile that can be
 * opened, then calls m_Standby. Clicks apply the same test before calling
 * CollectionArea.SelectArea.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CollectionAreaButton : MonoBehaviour
{
	public int m_Id;
    private UITexture areaView;
    private AppData appData;
    private GameObject m_CollectionAreaObj;
    
    public delegate void Standby();
    
    public Standby m_Standby;

    public static GameObject Load(GameObject parent, Vector3 pos, GameObject collectionAreaObj)
    {
        GameObject prefab = Resources.Load("Prefabs/CollectionAreaButton") as GameObject;
        if(null!=prefab)
        { 
            GameObject button = GameObjectExtentions.Clone(prefab, parent, pos, Quaternion.identity, Vector3.one);
            CollectionAreaButton buttonScr = button.GetComponent<CollectionAreaButton>();
            buttonScr.areaView = buttonScr.transform.Find("CollectionAreaButton").GetComponent<UITexture>();
            buttonScr.appData = AppData.GetInstance();
            buttonScr.m_CollectionAreaObj = collectionAreaObj;
            return button;
        }
        return null;
    }
    
    public void Show(int id)
    {
        StartCoroutine(ShowEnum(id));
    }
    
    public System.Collections.IEnumerator ShowEnum (int id)
    {
        m_Id = id;
        
        // m_Id is the 0-based slot; the special slot can always be opened, and any other slot only
        // when its area is got.
        bool isAlreadyGot = m_Id + 1 == CollectionArea.SPECIAL_ID || appData.playerData.GetGotArea (m_Id) == PlayerData.Status.got;
        string areaViewFileName;
        
        if (m_Id + 1 == CollectionArea.SPECIAL_ID) {
            areaViewFileName = string.Format ("{0}/area_select_special", Settings.AREA_TEXTURE_PATH);
        } else if (isAlreadyGot) {
            // The design id is written with two digits, so design 3 loads "area_select_03_noon".
            areaViewFileName = string.Format ("{0}/area_select_{1:00}_noon",Settings.AREA_TEXTURE_PATH, AreaInfo.GetAreaInfoById (m_Id + 1).DesignId);
        } else {
            areaViewFileName = string.Format ("{0}/area_select_secret",Settings.AREA_TEXTURE_PATH);
        }
       
        Unload();
        areaView.enabled = false;
        // The tile stays hidden for one frame, so m_Standby fires at least a frame after Show
        // returns.
        yield return null;
        
        areaView.mainTexture =  (Texture2D)Resources.Load (areaViewFileName);
        areaView.enabled = true;
        areaView.GetComponent<UIButtonScale> ().enabled = isAlreadyGot;
        areaView.GetComponent<UIButtonSound> ().enabled = isAlreadyGot;

        if(m_Standby != null)
        {
            m_Standby();
        }
        
        yield return null;
    }

    
    void OnClick_Area()
    {
        // Repeats the test from ShowEnum at click time, so a locked tile does nothing.
        if (m_Id + 1 == CollectionArea.SPECIAL_ID || appData.playerData.GetGotArea(m_Id) == PlayerData.Status.got)
        {
			m_CollectionAreaObj.GetComponent<CollectionArea>().SelectArea(m_Id);
		}
    }

    public void Unload()
    {
        if(null!=areaView.mainTexture){Resources.UnloadAsset(areaView.mainTexture);}
        areaView.mainTexture = null;
    }
    
    public void OnDestroy()
    {
        Unload();
    }
}
