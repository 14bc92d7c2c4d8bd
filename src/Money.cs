/*
 * Shows the player's money as up to five right-aligned digit sprites and moves the NP label right
 * by 28 units for each missing digit, publishing its world position in NpPos. Also plays a sound
 * and a one-shot sparkle effect.
 */
using UnityEngine;

public class Money : MonoBehaviour
{
	private int m_Money = 0;
	
	private UISprite[] m_Sprites;
	private GameObject m_NpObj;

	public static Vector3 NpPos = Vector3.zero;
	private  Vector3 m_NpPos = Vector3.zero;
	
	public static GameObject Load(GameObject parent, Vector3 pos)
	{

		GameObject obj = Resources.Load("Prefabs/Money") as GameObject;
		return obj.Clone(parent, pos, Quaternion.identity, Vector3.one);
	}
	private AudioSource m_Audio;
	private GameObject m_Obj;
	private SsSprite m_Spr;

	void Awake()
	{
		m_Sprites = transform.GetComponentsInChildren<UISprite>();
		m_NpObj = transform.Find("NP").gameObject;
		m_NpPos = m_NpObj.transform.localPosition;
		m_Audio = gameObject.GetComponent<AudioSource>();
		m_Obj = transform.Find("ef_kira_1_ssa").gameObject;
		m_Spr = m_Obj.GetComponent<SsSprite>();

		int money = AppData.GetInstance().playerData.money;
		// Starting one above the real value keeps Show's equality check from skipping the first
		// draw.
		m_Money = money + 1;
		Show(money );

	}

	public void Show(int money)
	{
		if(m_Money == money )
		{
			return;
		}

		
		m_Money = money;
		string str_money = m_Money.ToString();
		int keta = str_money.Length;

		Vector3 pos = m_NpPos;

		// For 340 keta is 3: NP moves right 56, sprites 0 and 1 are hidden, and sprites 4, 3, 2
		// show 0, 4 and 3 via names like album_num03.
		pos.x += 28 * (5 - keta);
		m_NpObj.transform.localPosition = pos;
		NpPos = m_NpObj.transform.position;
		
		for(int i = 0 ; i < (5 - keta) ; i++)
		{
			m_Sprites[i].enabled = false;
		}
		
		for(int i = 0 ; i < keta ; i++)
		{
			m_Sprites[5 - i - 1].enabled = true;
			m_Sprites[5 - i - 1].spriteName =string.Format("album_num0{0}", str_money[keta - i -1]);

		}

	}

	/// <summary>
	/// KetaNum 0 selects the ones digit at sprite 4 and -1 selects sprite 5; the object's world
	/// position is divided by AppMain's scale before adding the sprite's local offset.
	/// </summary>
	public Vector3 GetPos(int KetaNum)
	{
		int spriteIndex = 0;
		if(KetaNum == -1)
		{
			spriteIndex = 5;
		}
		else
		{
			spriteIndex = 5 - KetaNum - 1;
		}

		Vector3 returnPos;

		returnPos.x = gameObject.transform.position.x / AppMain.GetInstance().transform.localScale.x + m_Sprites[spriteIndex].gameObject.transform.localPosition.x;
		returnPos.y = gameObject.transform.position.y / AppMain.GetInstance().transform.localScale.y + m_Sprites[spriteIndex].gameObject.transform.localPosition.y;
		returnPos.z = 0;

		return returnPos;

	}

	public void PlaySe()
	{
		m_Audio.Play();
	}
	
	public bool IsPlaySe()
	{
		return m_Audio.isPlaying;
	}

	public void PlayEffect()
	{
		// Effect sits 16 units below sprite 5 and 10 units nearer in z, and plays once from frame
		// 0.
		Vector3 pos = m_Sprites[5].gameObject.transform.localPosition;
		pos.y -= 16;
		pos.z -= 10;

		m_Obj.transform.localPosition = pos;
		m_Spr.enabled = true;
		m_Spr.AnimFrame = 0;
		m_Spr.PlayCount = 1;
		m_Spr.Play();
	}

	public bool IsPlayEffect()
	{
		// A disabled effect sprite counts as not playing.
		if( !m_Spr.enabled)
		{
			return false;
		}
		return m_Spr.IsPlaying();
	}
}
