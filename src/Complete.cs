/*
 * Plays a completion effect: Load clones the Complete prefab under a parent and gives it the
 * shared AppData, Start plays the compIn and compHubuki sprites, and Update starts the compLoop
 * sprite once compIn is gone. Clicking is enabled after a second of looping, and a click destroys
 * the object.
 */
using UnityEngine;

public class Complete : MonoBehaviour {

  // アニメーションの部品群
  public SsSprite compIn;
  public SsSprite compLoop;
  public SsSprite compHubuki;
  private AppData appData;

  // 経過時間
  private float elapsedTime;

  /*
   * プレハブからインスタンスを作成
   */
  public static GameObject Load(GameObject objParent, Vector3 pos){
    GameObject prefab = (GameObject)Resources.Load("Prefabs/Complete");
    GameObject clone = prefab.Clone(objParent, pos, Quaternion.identity, Vector3.one);
    Complete component = clone.GetComponent<Complete>();
    
    // AppDataの呼び出し
    component.appData = AppData.GetInstance();
    
    return clone;
  }


  void Start () {
    collider.enabled = false;

    // アニメーションの開始
    compIn.gameObject.SetActive(true);
    compHubuki.gameObject.SetActive(true);
    compIn.Play();
    compHubuki.Play();
  }
  

  void Update () 
  {
    // 演出の終わり、常駐演出への移行
    if(compIn == null && !compLoop.gameObject.activeInHierarchy){
      compLoop.gameObject.SetActive(true);
      compLoop.Play();
      compLoop.LateUpdate();
    }

    if (compLoop.IsPlaying())
    {
      // 経過時間
      elapsedTime += appData.time.delta;
      collider.enabled = elapsedTime > 1f;
    }
  }

  void OnClickComplete()
  {
    // オブジェクトを削除
    Destroy(gameObject);
  }
}
