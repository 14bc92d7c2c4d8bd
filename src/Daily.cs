/*
 * Runs a one-shot daily coin screen: Load instantiates the prefab and hands it a Hunting, Awake
 * caches four animated children, and Start spawns MAX_COIN DailyCoin objects before starting the
 * Show coroutine. Show plays the window-in animation, shows the message and looping window, then
 * waits for OnClick. After the tap, Update raycasts the press point each frame and sends OnMow to
 * coins on layer 12. Each coin reports back through GetCoin, which sets the shared flag and
 * counter that Show polls. When every coin has reported and the money sound and effect have ended,
 * the object destroys itself.
 */
using UnityEngine;
using System.Collections;

public class Daily : MonoBehaviour {

	/// <summary>
	/// Number of DailyCoin objects Start creates, and also the number of GetCoin calls Show waits
	/// for before it can finish.
	/// </summary>
	public static int MAX_COIN = 30;

	/// <summary>
	/// Filled in Awake as index 0 Message, 1 start_loop_ssa, 2 window_in_ssa and 3 window_loop_ssa;
	/// each m_Spr entry is the SsSprite on the object at the same index.
	/// </summary>
	private GameObject[] m_Obj = new GameObject[4];
	private SsSprite[]   m_Spr = new SsSprite[4];

	/// <summary>
	/// GetCoin sets this and Show clears it after one money effect. Several coins collected while
	/// an effect is playing therefore produce only one more effect, while m_EndCount still counts
	/// each of them.
	/// </summary>
	private bool m_GetCoin;
	public  bool m_TouchStart;
	public  int  m_EndCount;

	public  Hunting m_Hunting;

	/// <summary>
	/// Returns null if the prefab cannot be loaded. Hunting is assigned right after instantiation,
	/// so it is already set when Start passes it on to the coins.
	/// </summary>
	public static GameObject Load(GameObject parent, Vector3 pos, Hunting hunting) {
		GameObject prefab = Resources.Load("Prefabs/Daily") as GameObject;
		if (prefab != null) {
			GameObject clone = prefab.Clone(parent, pos, Quaternion.identity, Vector3.one);
			clone.GetComponent<Daily>().m_Hunting = hunting;
			return clone;
		}
		return null;
	}

	// Use this for initialization
	void Awake () {
		m_Obj[0] = transform.Find("Message").gameObject;
		m_Spr[0] = m_Obj[0].GetComponent<SsSprite>();
		m_Obj[1] = transform.Find("start_loop_ssa").gameObject;
		m_Spr[1] = m_Obj[1].GetComponent<SsSprite>();
		m_Obj[2] = transform.Find("window_in_ssa").gameObject;
		m_Spr[2] = m_Obj[2].GetComponent<SsSprite>();
		m_Obj[3] = transform.Find("window_loop_ssa").gameObject;
		m_Spr[3] = m_Obj[3].GetComponent<SsSprite>();
	}

	void Start()
	{
		for (int i = 0; i < MAX_COIN; i++) {
			GameObject prefab = Resources.Load("Prefabs/DailyCoin") as GameObject;
			if (prefab != null) {
				GameObject clone = prefab.Clone(this.gameObject, Vector3.zero, Quaternion.identity, new Vector3(61f, 62f, 1f));
				clone.GetComponent<DailyCoin>().onFinished = GetCoin;
				clone.GetComponent<DailyCoin>().m_Hunting = m_Hunting;
			}
		}

		StartCoroutine( Show() );
	}
	
	void Update () {
		RaycastHit hit = new RaycastHit();
		// Active only after the start prompt has been tapped. While the drag is pressed, the ray
		// from the drag's raw screen point tests only layer 12 (mask 1 << 12) up to 1000 units.
		if(m_TouchStart && AppData.GetInstance().drag.isPress && Physics.Raycast(Camera.mainCamera.ScreenPointToRay(AppData.GetInstance().drag.raw), out hit, 1000f, 1 << 12))
		{
			hit.transform.gameObject.SendMessage("OnMow", hit.transform.gameObject);
		}
	}

	public IEnumerator Show ()
	{
		// コイン沸き待ち
		m_Obj[2].SetActive(true);
		
		m_Spr[2].AnimFrame = 0;
		m_Spr[2].PlayCount = 1;	// 一回再生
		m_Spr[2].Play ();
		
		yield return null;
		
		// 出現アニメ終了
		while (m_Spr[2].IsAnimationFinished() == false) { 
			yield return null;
		}

		m_Obj[0].SetActive(true);
		m_Obj[3].SetActive(true);
		
		// 黒い枠を消す
		m_Obj[2].SetActive(false);
		
		m_Spr[3].AnimFrame = 0;
		m_Spr[3].PlayCount = 0;	// 無限ループ
		m_Spr[3].Play ();
		
		yield return null;
		yield return new WaitForSeconds(1f);
		m_Obj[1].SetActive(true);
		
		// タッチ待ち
		TouchWall.GetInstance().Enable();
		// OnClick sets this flag, which also switches on the mowing raycast in Update.
		while (m_TouchStart == false) { 
			yield return null;
		}
		TouchWall.GetInstance().Disable();
		
		// 終了処理
		m_Obj[0].SetActive(false);
		m_Obj[1].SetActive(false);
		m_Obj[3].SetActive(false);
		// Exits only after GetCoin has been called MAX_COIN times. For example, with 30 coins, the
		// thirtieth call makes m_EndCount 30 and the loop ends on its next check.
		while (m_EndCount < MAX_COIN) {
			if (m_GetCoin) {
				m_Hunting.m_Money.PlayEffect();
				while (m_Hunting.m_Money.IsPlayEffect()) {
					yield return null;
				}
				m_GetCoin = false;
			}			
			yield return null;
		}
		
		while (m_Hunting.m_Money.IsPlaySe() || m_Hunting.m_Money.IsPlayEffect()) {
			yield return null;
		}
		
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Given to every spawned coin as its onFinished callback.
	/// </summary>
	public void GetCoin()
	{
		m_GetCoin = true;
		m_EndCount++;
	}
	
	public void OnClick()
	{
		m_TouchStart = true;
	}

}
