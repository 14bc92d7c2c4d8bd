/*
 * Runs the hunting screen, where up to MAX_NEKO Neko objects are kept in fixed slots and their ids
 * and positions are restored from and saved back to StageDatas for the selected area. Load sets
 * the stage data and field-change flag on a fresh prefab instance, Start builds the Pull panel,
 * field and money display, and the ShowEnum coroutine then plays the opening sequence: daily
 * bonus, spawning into slots, tutorial, fade-in, new-area and completion panels. Each Neko reports
 * state changes to Neko_OnStateChanged, which respawns it, opens the catch scene, starts pulling
 * or resets the foxtail. OnDestroy writes every slot back so the next visit resumes from it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Ionic.Zip;


public class Hunting : MonoBehaviour
{
	private AppData appData;
	private Neko[] nekoArray;
	private Transform nekoRoot;
	public Foxtail foxtail;
	public Tutorial tutorial;
	private GameObject m_PullObj;
	private Field field;
	private StageDatas m_StageDatas;
	public Daily m_Daily;
	public GameObject m_MoneyObj;
	public Money m_Money;
	public bool tutorialFlag = false;
	public bool m_ChangeField = false;
	public SsSprite bossIn = null;
	public enum LineType
	{
		back,
		middle,
		front,
	}
	private bool newAreaFlag = false;

	/// <summary>
	/// Sizes nekoArray and bounds every slot loop, so slot indices run from 0 to MAX_NEKO-1.
	/// </summary>
	public static int MAX_NEKO = 3;

	/// <summary>
	/// The fields are assigned right after instantiation, before Unity calls Start, so ShowEnum
	/// already sees this stage data and flag.
	/// </summary>
	public static GameObject Load(StageDatas stageDatas, bool ChangeField)
	{
		GameObject obj;

		obj = AppMain.CorrectInstance("Prefabs/Hunting");
		obj.GetComponent<Hunting>().m_StageDatas = stageDatas;
		obj.GetComponent<Hunting>().m_ChangeField = ChangeField;

		return obj;
	}

	/// <summary>
	/// Touch input stays disabled here and is enabled again only after the fade-in in ShowEnum.
	/// </summary>
	private void Start()
	{
		appData = AppData.GetInstance();

		m_PullObj = Pull.Load(this.gameObject, new Vector3(0.0f, 0f, -1000f), this);
		
		field = transform.Find("Field").GetComponent<Field>();
		field.AreaNameEnabled(false);

		m_MoneyObj = transform.Find("Money").gameObject;
		m_Money = m_MoneyObj.GetComponent<Money>();

		TouchWall.GetInstance().Disable();
		StartCoroutine(ShowEnum());
	}
	public IEnumerator ShowEnum()
	{
		bool dailyBonus = false;
		// selectedArea is 1-based while the gang prize, appearance and challenge lookups take a
		// 0-based index, so area 3 reads entry 2; GetGangInfo and the boss asset name use the
		// 1-based value.
		bool gangPrizeFlag = ChallengeInfo.IsGangPrized(appData.playerData.selectedArea - 1);
		bool appearanceGangFlag = appData.playerData.GetGangAppearance(appData.playerData.selectedArea - 1) == PlayerData.Status.got;
		bool challengeGangFlag = appData.playerData.GetGangChallenge(appData.playerData.selectedArea - 1) == PlayerData.Status.got;
		
		if(gangPrizeFlag && !appearanceGangFlag)
		{
			// Asset name uses two digits, so area 3 loads boss_in_03_ssa; the sprite is kept
			// inactive here.
			bossIn.Animation = (SsAnimation)Resources.Load(string.Format("Sprites/boss_in/exp/assets/boss_in_{0:00}_ssa", appData.playerData.selectedArea));
			bossIn.PlayCount = 1;
			bossIn.gameObject.SetActive(false);
		}

		// The bonus is offered only once the tutorial is finished (tutorial == 1) and the stored
		// bonus flag is 1.
		if (appData.playerData.tutorial == 1 && AppData.GetInstance().playerData.DayliBonus == 1)
		{
			dailyBonus = true;
		}
		if(dailyBonus)
		{
			foreach(UIButton child in transform.Find ("Menu").GetComponentsInChildren<UIButton> ())
			{
				child.isEnabled = false;
			}
			GameObject daily_obj = Daily.Load(this.gameObject, new Vector3(0.0f, 0f, -512f), this);
			m_Daily = daily_obj.GetComponent<Daily>();
			FadeManager.GetInstance().FadeIn(Settings.FADE_TIME, 0.05f);
			while(FadeManager.GetInstance().IsFade())
			{
				yield return null;
			}
			// Unity compares a destroyed object equal to null, so this waits until the daily panel
			// removes itself.
			while(daily_obj != null)
			{
				yield return null;
			}
			m_Daily = null;
			AppData.GetInstance().playerData.SetDirty(true);
			// Clearing and saving the flag keeps the bonus from showing again on the next visit.
			AppData.GetInstance().playerData.DayliBonus = 0;
			AppData.GetInstance().SavePlayerData();
			foreach (UIButton child in transform.Find ("Menu").GetComponentsInChildren<UIButton> ())
			{
				child.isEnabled = true;
			}
			// Every slot is cleared to id -1 with enterFlag set, so both spawn passes below treat
			// all slots as empty and pick new Neko.
			for(int i = 0; i < Hunting.MAX_NEKO; ++i)
			{
				m_StageDatas.SetCatData((AreaInfo.AreaIdType)AppData.GetInstance().playerData.selectedArea, i, -1, -1, true, Vector3.zero);
			}
		}

		int foxtailId = appData.playerData.selectedItem;
		foxtail = Foxtail.Load(transform, foxtailId);

		ResetFoxtail();

		nekoRoot = transform.Find("NekoRoot");
		nekoArray = new Neko[MAX_NEKO];
		int id = -1;
		int subId = -1;
		bool enterFlag = false;
		Vector3 pos = Vector3.zero;
		// Collects the Info of each placed Neko; ResetForHunting receives it so each new choice
		// can take the ones already present into account.
		List<CatInfo> cats = new List<CatInfo>(MAX_NEKO);
		// First pass restores slots that have a saved id; the second pass fills empty ones, so
		// saved Neko are in cats before fresh ones are chosen.
		for(int i = 0; i < MAX_NEKO; ++i)
		{
			m_StageDatas.GetCatData((AreaInfo.AreaIdType)AppData.GetInstance().playerData.selectedArea, i, ref id, ref subId, ref enterFlag, ref pos);
			if(id != -1)
			{
				nekoArray[i] = Neko.Load(nekoRoot, this, i);
				nekoArray[i].onStateChanged = Neko_OnStateChanged;
				m_StageDatas.SetEnterFlag((AreaInfo.AreaIdType)AppData.GetInstance().playerData.selectedArea, i, false);
				// While the gang prize is active and the challenge not yet got, enterFlag is true
				// only until the appearance is got, and the Neko with m_Id 0 takes the gang's Id
				// and SubId; otherwise the stored enterFlag is used. ResetForHunting receives its
				// negation.
				if(gangPrizeFlag && !challengeGangFlag)
				{
					if(gangPrizeFlag && !appearanceGangFlag)
					{
						enterFlag = true;
					}
					else
					{
						enterFlag = false;
					}
					if(nekoArray[i].m_Id == 0)
					{
						CatInfo gangCat = CatInfo.GetGangInfo(appData.playerData.selectedArea);
						id = gangCat.Id;
						subId = gangCat.SubId;
					}
				}
				
				nekoArray[i].ResetForHunting(!enterFlag, cats, -1, id, subId, pos);
				cats.Add(nekoArray[i].Info);
			}
		}

		// Second pass handles empty slots; id stays -1 here unless the gang branch below replaces
		// it.
		for(int i = 0; i < MAX_NEKO; ++i)
		{
			m_StageDatas.GetCatData((AreaInfo.AreaIdType)AppData.GetInstance().playerData.selectedArea, i, ref id, ref subId, ref enterFlag, ref pos);
			if(id == -1)
			{
				nekoArray[i] = Neko.Load(nekoRoot, this, i);
				nekoArray[i].onStateChanged = Neko_OnStateChanged;
				m_StageDatas.SetEnterFlag((AreaInfo.AreaIdType)AppData.GetInstance().playerData.selectedArea, i, false);
				if(gangPrizeFlag && !challengeGangFlag)
				{
					if(gangPrizeFlag && !appearanceGangFlag)
					{
						enterFlag = true;
					}
					else
					{
						enterFlag = false;
					}
					if(nekoArray[i].m_Id == 0)
					{
						CatInfo gangCat = CatInfo.GetGangInfo(appData.playerData.selectedArea);
						id = gangCat.Id;
						subId = gangCat.SubId;
					}
				}
				nekoArray[i].ResetForHunting(!enterFlag, cats, -1, id, subId, pos);
				cats.Add(nekoArray[i].Info);
			}
		}

		// Tutorial not yet done: slot 0 is replaced by the tutorial Neko, checked against the
		// other slots' Info.
		if(appData.playerData.tutorial == 0)
		{//tutorial
			tutorial = Tutorial.Load(transform.gameObject, this.gameObject);
			nekoArray[0].ResetForHunting(true, GetCurrentCatsInfo(nekoArray[0]), 1, CatInfo.TUTORIAL_ID, 1, Vector3.zero);
			nekoArray[0].onStateChanged = Neko_OnStateChanged;
		}

		foxtail.collider.enabled = false;
		// With the daily bonus the fade already ran before the panel, so only one frame is
		// yielded.
		if(!dailyBonus)
		{
			FadeManager.GetInstance().FadeIn(Settings.FADE_TIME, 0.25f);
			while(FadeManager.GetInstance().IsFade())
			{
				yield return null;
			}
		}
		else
		{
			yield return null;
		}
		TouchWall.GetInstance().Enable();
		// Array.IndexOf finds whether any area has status got; each such area i, which is area id
		// i+1, gets a line in the panel and is marked _checked so it is announced once.
		if(Array.IndexOf(appData.playerData.areaStatus,PlayerData.Status.got) != -1)
		{
			GameObject messageObj = MessagePanel.Load(this.gameObject, new Vector3(0.0f, 0f, -1000f));
			MessagePanel panel = messageObj.GetComponent<MessagePanel>();
			for(int i = 0; i < AreaInfo.MAX_AREA_NUM; i++)
			{
				if( appData.playerData.GetAreaStatus(i) == PlayerData.Status.got)
				{
					panel.PutString( AreaInfo.GetAreaInfoById(i+1).Name + "に" + "\n"+ "行けるようになりました");
					appData.playerData.SetAreaStatus(i,PlayerData.Status._checked);
				}
			}
			newAreaFlag = true;
			panel.Show();
			
			while(panel != null)
			{
				yield return null;
			}
		}

		// Grants the completion stamp when Complete is already 1 but the stamp was never recorded.
		if(appData.playerData.Complete == 1 && appData.playerData.GetGotLineStamp(LineStampInfo.COMPLETE_ID) == PlayerData.Status.none)
		{
			appData.playerData.SetGotLineStamp(LineStampInfo.COMPLETE_ID, PlayerData.Status.got);
		}

		// First completion: sets Complete and the stamp before showing the Complete panel, then
		// waits until it is destroyed.
		if(EventInfo.IsGetLineId13() && appData.playerData.Complete == 0 && appData.playerData.tutorial == 1)
			{
			appData.playerData.Complete = 1;
			appData.playerData.SetGotLineStamp(LineStampInfo.COMPLETE_ID, PlayerData.Status.got);
			GameObject completeObj = Complete.Load(this.gameObject, new Vector3(0f,0f,-1500f));
			Complete completePanel = completeObj.GetComponent<Complete>();

			while(completePanel != null)
			{
				yield return null;
			}
		}
		// Area name is shown only at the very end, and only when the field was changed on entry.
		field.AreaNameEnabled(m_ChangeField);
	}
	/// <summary>
	/// Returns Info of all other slots, skipping the given Neko, empty slots and Neko without Info.
	/// </summary>
	public List<CatInfo> GetCurrentCatsInfo(Neko neko)
	{
		List<CatInfo> infos = new List<CatInfo>(MAX_NEKO);
		for(int i = 0; i < nekoArray.Length; ++i)
		{
			if(nekoArray[i] == neko)
			{
				continue;
			}

			if(nekoArray[i] != null && nekoArray[i].Info != null)
			{
				infos.Add(nekoArray[i].Info);
			}
		}
		return infos;
	}

	/// <summary>
	/// No bounds check: Id must be a slot index from 0 to MAX_NEKO-1.
	/// </summary>
	public Neko GetNekoInstance(int Id)
	{
		return nekoArray[Id];
	}

	/// <summary>
	/// Finds the first other slot in fishing state and returns true if it lies within 64 units of
	/// slot id0, using x and y only; a difference of (30, 40) gives 50 and returns true. Only that
	/// first fishing Neko is tested.
	/// </summary>
	public bool HitChkToFishingCats(int id0)
	{
		bool fishingFlag = false;
		int i = 0;
		for(; i < MAX_NEKO; ++i)
		{
			if(id0 == i)
			{
				continue;
			}
			if(nekoArray[i].state == Neko.StateType.fishing)
			{
				fishingFlag = true;
				break;
			}
		}
		if(!fishingFlag)
		{
			return false;
		}

		Vector3 diff = nekoArray[i].m_Pos - nekoArray[id0].m_Pos;
		float distance = Mathf.Sqrt(diff.x * diff.x + diff.y * diff.y);
		if(distance <= 64f)
		{
			return true;
		}
		return false;
	}

	public void Neko_OnStateChanged(Neko neko)
	{
		if(neko.state == Neko.StateType.finished)
		{
			// Finished Neko respawn at their current position; the gang variant is used while the
			// gang prize is active and its challenge not yet got.
			if(ChallengeInfo.IsGangPrized(appData.playerData.selectedArea-1) && appData.playerData.GetGangChallenge(appData.playerData.selectedArea-1) != PlayerData.Status.got)
			{
				CatInfo gangCat = CatInfo.GetGangInfo(appData.playerData.selectedArea);
				neko.ResetForHunting(false, GetCurrentCatsInfo(neko), appData.playerData.selectedArea, gangCat.Id, gangCat.SubId, neko.m_Pos);
			}
			else
			{
				neko.ResetForHunting(false, GetCurrentCatsInfo(neko), -1, -1, -1, neko.m_Pos);
			}
		}
		else if(neko.state == Neko.StateType.succeed)
		{
			// Ids are stored before the scene change so GetHuntingNekoId can return them
			// afterwards.
			m_GetNekoId = neko.Info.Id;
			m_GetNekoSubId = neko.Info.SubId;
			
			AppMain.GetInstance().ChangeScene(AppMain.Scene.GetNeko);
		}
		else if(neko.state == Neko.StateType.fishing)
		{
			// Menu buttons stay disabled during pulling; ResetFoxtail re-enables them after a
			// failed state.
			foreach(UIButton child in transform.Find ("Menu").GetComponentsInChildren<UIButton> ())
			{
				child.isEnabled = false;
			}
			m_PullObj.GetComponent<Pull>().Enabled(neko);
		}
		else if(neko.state == Neko.StateType.rolling)
		{
			AppMain.MemClean();
		}
		else if(neko.state == Neko.StateType.failed)
		{
			// Failure moves the tutorial to its Failed step when a tutorial is running.
			if(tutorial != null)
			{
				tutorial.ChangeTutorialStep(Tutorial.TutorialStep.Failed);
			}

			foxtail.enabled = true;
			ResetFoxtail();
		}
	}

	/// <summary>
	/// Re-enables every Menu button and resets the foxtail.
	/// </summary>
	private void ResetFoxtail()
	{
		foreach(UIButton child in transform.Find ("Menu").GetComponentsInChildren<UIButton> ())
		{
			child.isEnabled = true;
		}
		foxtail.ResetFoxtail(false);
	}

	/// <summary>
	/// Sound fading runs for every active Neko first; a click on this object returns to the
	/// previous scene only after the tutorial, and any other name not listed below does nothing.
	/// </summary>
	public void OnClick(GameObject obj)
	{
		if(nekoArray != null)
		{
			for(int i = 0; i < nekoArray.Length; ++i)
			{
				if(nekoArray[i] != null && nekoArray[i].Info != null && nekoArray[i].gameObject.activeInHierarchy)
				{
					nekoArray[i].SeFade();
				}
			}
		}
		if(obj.name == this.gameObject.name && 
		   appData.playerData.tutorial == 1)
		{
			AppMain.GetInstance().ReturnScene();
		}
		else
		{
			switch(obj.name)
			{
			case "Area":
                    AppMain.GetInstance().ChangeScene(AppMain.Scene.Area);
				break;
			case "Item":
				AppMain.GetInstance().ChangeScene(AppMain.Scene.ItemSelect);
				break;
			case "Zukan":
				AppMain.GetInstance().ChangeScene(AppMain.Scene.CollectionArea);
				break;
			case "Prize":
				AppMain.GetInstance().ChangeScene(AppMain.Scene.Prize);
				break;
			}
		}
	}

	/// <summary>
	/// nekoArray is null when ShowEnum never reached the spawn step, and then nothing is saved.
	/// </summary>
	private void OnDestroy()
	{
		if(nekoArray == null)
		{
			return;
		}

		for(int i = 0; i < nekoArray.Length; ++i)
		{
			bool delFlag = false;
			bool reTryFlag = false;
			bool enterFlag = false;
			int id = -1;
			int subId = -1;
			Vector3 pos = nekoArray[i].m_Pos;
			// Leaving, finished, failed, rolling and succeed states all free the slot: id -1,
			// enterFlag true and a position pushed to the screen edge.
			if(nekoArray[i].state == Neko.StateType.leave
			   || nekoArray[i].state == Neko.StateType.finished
			   || nekoArray[i].state == Neko.StateType.failed
			   || nekoArray[i].state == Neko.StateType.rolling)
			{
				delFlag = true;
				reTryFlag = true;
			}
			else if(nekoArray[i].state == Neko.StateType.playful)
			{
				// An owned playful or threatening Neko stops its round trip and its move end point
				// is saved as the position.
				if(nekoArray[i].m_OwnerFlag)
				{
					nekoArray[i].move.isRoundTrip = false;
					nekoArray[i].SetEndPos(this);
					pos = nekoArray[i].move.end;
				}
			}
			else if(nekoArray[i].state == Neko.StateType.threat)
			{
				if(nekoArray[i].m_OwnerFlag)
				{
					nekoArray[i].move.isRoundTrip = false;
					nekoArray[i].SetEndPos(this);
					pos = nekoArray[i].move.end;
				}
			}
			else if(nekoArray[i].state == Neko.StateType.enter || nekoArray[i].state == Neko.StateType.gangEnter)
			{
				// An entering Neko is saved at its destination x and y, keeping its current z.
				pos.x = nekoArray[i].move.end.x;
				pos.y = nekoArray[i].move.end.y;

			}
			else if(nekoArray[i].state == Neko.StateType.succeed)
			{
				delFlag = true;
				reTryFlag = true;
			}

			if(reTryFlag)
			{
				nekoArray[i].move.isRoundTrip = false;
				nekoArray[i].SetEndPos(this);
				// End x snaps to the edge on the same side; end x 120 gives +NEKO_LIMIT_X, and 0
				// gives the negative edge.
				nekoArray[i].move.end.x = nekoArray[i].move.end.x > 0 ? Neko.NEKO_LIMIT_X : -Neko.NEKO_LIMIT_X;
				pos = nekoArray[i].move.end;
			}

			if(delFlag)
			{
				id = -1;
				subId = -1;
				enterFlag = true;
			}
			else
			{
				// Kept slots save the Neko's current Info ids with enterFlag false.
				id = nekoArray[i].Info.Id;
				subId = nekoArray[i].Info.SubId;
			}
			m_StageDatas.SetCatData((AreaInfo.AreaIdType)AppData.GetInstance().playerData.selectedArea, i, id, subId, enterFlag, pos);
		}
	}
	/// <summary>
	/// Stays -1 until a Neko reaches the succeed state.
	/// </summary>
	private int m_GetNekoId = -1;
	private int m_GetNekoSubId = -1;
	public void GetHuntingNekoId(ref int id, ref int subId)
	{
		id = m_GetNekoId;
		subId = m_GetNekoSubId;
	}

	private void OnFinishedAreaNameFade()
	{
		// Advances the tutorial to its Shake step when a tutorial is running.
		if(tutorial != null)
		{
			tutorial.ChangeTutorialStep(Tutorial.TutorialStep.Shake);
		}
	}
}
