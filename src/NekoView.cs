/*
 * Character viewer. Start loads a Neko under this transform and highlights the default action and
 * accessory labels. OnTap dispatches on the tapped object's name: it steps the character id, flips
 * the sprite, or selects an action or accessory, and SetChr reloads the cat info and sprite. Label
 * selection is shown by colouring the chosen UILabel red and the previous one white.
 */
using UnityEngine;
using System.Collections;

public class NekoView : MonoBehaviour
{
	public Neko m_Neko;
	public Vector3 m_Pos = new Vector3(0, -280, 0);
	public CatSprite.FlipType flip;
	public CatSprite.AccessoryType m_Acc = CatSprite.AccessoryType.none;
	public CatSprite.AnimationType m_Act = CatSprite.AnimationType.wait_01;
	/// <summary>
	/// Character id, kept in the range 1 to 36 by the wrap-around in OnTap.
	/// </summary>
	public int m_ChrId = 1;
	public bool m_DartyFlag = false;

	public UILabel m_NameLabel;
	public string m_SelectActObjName;
	public string m_SelectAccObjName;

	IEnumerator Start()
	{
		m_Neko = Neko.Load(transform, null, 0);
		// m_Acc starts as none, so the first lookup uses the sub-id that none converts to.
		m_Neko.Info = CatInfo.GetCatInfoById(m_ChrId, (int)m_Acc);
		m_Neko.ssSprite.ResetCat(m_Neko.Info.Id, m_Neko.Info.SubId, CatSprite.AnimationType.none, CatSprite.FlipType.LOOK_MAX);

		m_NameLabel = transform.Find("Name").GetComponent<UILabel>();
		m_NameLabel.text = m_Neko.Info.Name;

		// These names must match the ones OnTap selects, so the first tap can reset their colour
		// to white.
		m_SelectActObjName = "Obj01";
		SetSelectAct(m_SelectActObjName, Color.red);
		m_SelectAccObjName = "acc00";
		SetSelectAcc(m_SelectAccObjName, Color.red);
		
		m_Neko.m_Pos = new Vector3(0, -280, 0);
		m_Neko.ssSprite.ResetCat(m_Neko.Info.Id, m_Neko.Info.SubId, CatSprite.AnimationType.none, CatSprite.FlipType.LOOK_MAX);
		m_Neko.ssSprite.SetAnime(m_Act, 0);

		yield return null;
	}

	void Update()
	{
	}

	public void OnTap(GameObject obj)
	{
		m_DartyFlag = false;
		if (obj.name == "Down")
		{
			m_ChrId--;
			// Wraps downward: from id 1, Down gives 36.
			if (m_ChrId <= 0) {
				m_ChrId = 36;
			}
			SetChr();
		}
		else if (obj.name == "Up")
		{
			m_ChrId++;
			// Wraps upward: from id 36, Up gives 1.
			if (m_ChrId > 36) {
				m_ChrId = 1;
			}
			SetChr();
		}
		else if (obj.name == "Left")
		{
			flip = CatSprite.FlipType.LOOK_LEFT;
			m_Neko.ssSprite.SetFlip(flip);
		}
		else if (obj.name == "Right")
		{
			flip = CatSprite.FlipType.LOOK_RIGHT;
			m_Neko.ssSprite.SetFlip(flip);
		}
		else
		{
			// Any other tapped name must be at least three characters long. Names starting with
			// Obj or acc also need two digits at positions 3 and 4, or Convert.ToInt32 throws.
			string header = obj.name.Substring(0,3);
			if (header == "Obj")
			{
				// The old label is whitened before m_SelectActObjName is overwritten below.
				SetSelectAct(m_SelectActObjName, Color.white);

				string actStr = obj.name.Substring(3, 2);
				int actNum = System.Convert.ToInt32(actStr);
				// A number outside 0 to 17 leaves m_Act unchanged, but the tapped label is still
				// marked as selected. Example: Obj12 gives sleep_01.
				switch (actNum) {
					case  0: m_Act = CatSprite.AnimationType.sit_01; break;
					case  1: m_Act = CatSprite.AnimationType.wait_01; break;
					case  2: m_Act = CatSprite.AnimationType.wash_face_01; break;
					case  3: m_Act = CatSprite.AnimationType.attack_01; break;
					case  4: m_Act = CatSprite.AnimationType.attack_02; break;
					case  5: m_Act = CatSprite.AnimationType.attack_2_01; break;
					case  6: m_Act = CatSprite.AnimationType.attack_2_02; break;
					case  7: m_Act = CatSprite.AnimationType.watch_01; break;
					case  8: m_Act = CatSprite.AnimationType.watch_2_01; break;
					case  9: m_Act = CatSprite.AnimationType.slip_01; break;
					case 10: m_Act = CatSprite.AnimationType.catch_01; break;
					case 11: m_Act = CatSprite.AnimationType.notice_01; break;
					case 12: m_Act = CatSprite.AnimationType.sleep_01; break;
					case 13: m_Act = CatSprite.AnimationType.run_01; break;
					case 14: m_Act = CatSprite.AnimationType.roll_01; break;
					case 15: m_Act = CatSprite.AnimationType.play_01; break;
					case 16: m_Act = CatSprite.AnimationType.walk_01; break;
					case 17: m_Act = CatSprite.AnimationType.threat_01; break;
				}

				// Restarts the sprite on the chosen action from frame 0.
				m_Neko.ssSprite.SetAnime(m_Act, 0);

				m_SelectActObjName = obj.name;
				SetSelectAct(m_SelectActObjName, Color.red);
			}
			else if (header == "acc")
			{
				SetSelectAcc(m_SelectAccObjName, Color.white);

				string accStr = obj.name.Substring(3, 2);
				int accNum = System.Convert.ToInt32(accStr);
				switch (accNum) {
					case  0: m_Acc = CatSprite.AccessoryType.none; break;
					case  1: m_Acc = CatSprite.AccessoryType.ac_ribon; break;
					case  2: m_Acc = CatSprite.AccessoryType.ac_megane; break;
					case  3: m_Acc = CatSprite.AccessoryType.ac_hat; break;
					case  4: m_Acc = CatSprite.AccessoryType.ac_egg; break;
					case  5: m_Acc = CatSprite.AccessoryType.ac_nekutai; break;
				}

				// The accessory changes the cat info sub-id, so the whole character is rebuilt
				// instead of only the animation.
				SetChr();

				m_SelectAccObjName = obj.name;
				SetSelectAcc(m_SelectAccObjName, Color.red);
			}
		}
	}

	public void SetChr()
	{
		// Looks up sub-id 1 first to read AccessoriesFlag. If the flag is 0, the accessory panel
		// is hidden and that info is kept; otherwise the info is fetched again with the selected
		// accessory as sub-id.
		m_Neko.Info = CatInfo.GetCatInfoById(m_ChrId, 1);
		if (m_Neko.Info.AccessoriesFlag == 0)
		{
			transform.Find("AccessoryType").gameObject.SetActive(false);
			m_Neko.Info = CatInfo.GetCatInfoById(m_ChrId, 1);
		}
		else
		{
			transform.Find("AccessoryType").gameObject.SetActive(true);
			m_Neko.Info = CatInfo.GetCatInfoById(m_ChrId, (int)m_Acc);
		}
		m_Neko.ssSprite.ResetCat(m_Neko.Info.Id, m_Neko.Info.SubId, CatSprite.AnimationType.none, CatSprite.FlipType.LOOK_MAX);
		// Reapplies the current action, since ResetCat starts the sprite with AnimationType.none.
		m_Neko.ssSprite.SetAnime(m_Act, 0);
		m_NameLabel.text = m_Neko.Info.Name;
	}

	public void SetSelectAct(string objName, Color color)
	{
		UILabel uiLabel;
		string actStr = objName.Substring(3, 2);
		int actNum = System.Convert.ToInt32(actStr);
		// Actions 0 to 8 are under ActionType00, and 9 and above under ActionType01. Example:
		// Obj12 is looked up as ActionType01/Obj12.
		if (actNum < 9) {
			uiLabel = transform.Find("ActionType00/" + objName).GetComponent<UILabel>();
			uiLabel.color = color;
		}
		else {
			uiLabel = transform.Find("ActionType01/" + objName).GetComponent<UILabel>();
			uiLabel.color = color;
		}
	}

	public void SetSelectAcc(string objName, Color color)
	{
		UILabel uiLabel;
		// objName must be the name of a direct child of AccessoryType, or Find returns null and
		// GetComponent throws.
		uiLabel = transform.Find("AccessoryType/" + objName).GetComponent<UILabel>();
		uiLabel.color = color;
	}
}
