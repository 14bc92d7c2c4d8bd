/*
 * Runs a hold-to-pull minigame that drags the cat's caught foxtail down the screen, with the whole
 * flow driven by the state code in m_Cond, which Update advances once per frame. Enabled hands it
 * a cat and resets the round; OnPressButton and OnReleaseButton set m_TapFlag, which the states
 * poll. A countdown from the foxtail item's EffectiveTime runs alongside and forces the failure
 * branch when it expires. Success runs AddMoneyEffect, which pays one money per whole second left
 * on the timer, while failure plays a tired or time-over animation. Both branches spend one use of
 * a non-default foxtail, may show an out-of-stock message, and finish with Enabled(null), which
 * deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class Pull : MonoBehaviour
{

	/// <summary>
	/// Indexes the failure animations; Max is the count that sizes both arrays, and Awake binds
	/// Tired to child play_font01_1_ssa and TimeOver to play_font02_1_ssa.
	/// </summary>
	public enum FailuresType	{
		Tired,
		TimeOver,
		Max
	}
	/// <summary>
	/// Y the cat's caught foxtail must reach during a pull (0x0300) to count as success;
	/// FISHING_END_POS2 is where the automatic final drag (0x0400) stops.
	/// </summary>
	private const float	FISHING_END_POS	= -350.0f;//終了位置
	private const float	FISHING_END_POS2	= -708.0f;//終了位置

	/// <summary>
	/// Pixels per frame at 60 fps; 0x0400 scales it by delta, so at 30 fps the tail moves 5 per
	/// frame.
	/// </summary>
	private const float LAST_MOVE_DOTPERFRAME = 2.5f;
	/// <summary>
	/// Distance the old foxtail sinks and the replacement rises, each over FOXTAIL_CHANGE_TIME
	/// seconds.
	/// </summary>
	private const float FOXTAIL_MAXY = 192.0f;
	private const float FOXTAIL_CHANGE_TIME = 1.0f;

	private GameObject[]	playFont_FailuresObj	= new GameObject[(int)FailuresType.Max];
	private SsSprite[]		playFont_Failures		= new SsSprite[(int)FailuresType.Max];
	private GameObject		m_PullButtonObj;
	private bool			m_TapFlag;
	/// <summary>
	/// State code: 0x0xxx play, 0x1xxx failure, 0x2xxx success, 0x3xxx out-of-stock message, after
	/// which 0x3010 jumps to m_NextCond.
	/// </summary>
	private int				m_Cond;
	private float			m_TouchTime;
	private GameObject		m_PullObj;				//プルボタン(引っ張る)
	private GameObject		m_PullSprObj;			//プルボタン画像
	private UISprite 		m_PullSpr;				//プルボタン画像
	private TweenScale 		m_PullTweenSca;			//プルボタンのスケール
	private Vector3			m_PullScaDef;			//プルボタンの初期スケール
	/// <summary>
	/// Elapsed seconds of the round; reaching m_EffectiveTime means time over.
	/// </summary>
	public  float			m_LimitTime;
	/// <summary>
	/// Grows by the preference's m_BadMoodParam after each pull that falls short; at 10 the round
	/// fails.
	/// </summary>
	public float 			m_BadMoodParam;
	/// <summary>
	/// Length of the next pull; starts at the preference's m_MoveLength on each press and grows by
	/// m_Acceleration after each short pull.
	/// </summary>
	private float			m_MoveLength;
	private float			m_PullTime;
	private bool			m_BalloonReqFlag;

	private float			m_FishingMoveStaY;		//釣りでスタート位置のY
	private float			m_FishingMoveEndY;		//釣りでエンド位置のY

	//プレイヤー用
	private Hunting			m_Hunting;
	private Neko 			m_Neko;
	private Foxtail			m_Tail;
	private bool			m_FishingStartFlag;		//釣り開始フラグ
	private bool			m_ResultFlag;
	private GameObject		m_MessagePanelObj;
	private MessagePanel	m_MessagePanel;
	private int				m_OldItemId;
	private int				m_NextCond;

	//プレファレンスの設定
	public JyarashiPreference.Preference				m_Preference;

	//ガイド
	private GameObject		m_GuideObj;
	private UISprite 		m_GuideSpr;			//ガイド画像

	//制限時間タイマー
	private GameObject		m_TimerObj;
	private UISprite[]		m_TimerSpr		= new UISprite[5];
	private float			m_Timer;		//タイマー
	private bool			m_LeftTimerMoveEnd;				//タイマー移動終了フラグ.
	private bool			m_IsAddMoneyEffect;				//獲得エフェクトの再生フラグ.
	private float			m_EffectiveTime = 0.0f;
	private float			m_CountDouwnSeTime = 0.0f;

	private AudioSource[]	 m_Audio	= new AudioSource[2];

	/// <summary>
	/// Clones the Pull prefab under parent and wires in the hunting scene and every AudioSource;
	/// Update plays index 0 on each pull and index 1 as the countdown tick. Returns null if the
	/// prefab can't be loaded.
	/// </summary>
	public static GameObject Load(GameObject parent, Vector3 pos, Hunting hunting)
	{
		GameObject	prefab = Resources.Load("Prefabs/Pull") as GameObject;
		if (prefab != null)
		{
			GameObject	obj = prefab.Clone(parent, pos, Quaternion.identity, Vector3.one);
			Pull pull = obj.GetComponent<Pull>();
			pull.m_Hunting = hunting;
			pull.m_Audio = pull.GetComponents<AudioSource>();

			return obj;
		}

		return null;
	}

	void Awake()
	{
		for (int i = 0; i < (int)FailuresType.Max; i++) {
			playFont_FailuresObj[i] = transform.Find(string.Format("play_font{0:00}_1_ssa", i+1)).gameObject;

			playFont_Failures[i]	= playFont_FailuresObj[i].GetComponent<SsSprite>();

			playFont_FailuresObj[i].SetActive(false);
		}

		m_PullButtonObj = transform.Find("PullButton").gameObject;
		m_PullObj		= transform.Find("PullButton/Pull").gameObject;
		m_PullScaDef	= m_PullObj.transform.localScale;
		m_PullSpr	= m_PullObj.GetComponent<UISprite>();
		m_PullTweenSca	= m_PullObj.GetComponent<TweenScale>();
			m_PullTweenSca.enabled	= false;

		m_PullButtonObj.SetActive(false);

		//制限時間タイマー
		m_TimerObj			= transform.Find("Timer").gameObject;
		m_TimerSpr[0]		= transform.Find("Timer/00").gameObject.GetComponent<UISprite>();
		m_TimerSpr[1]		= transform.Find("Timer/01").gameObject.GetComponent<UISprite>();
		m_TimerSpr[2]		= transform.Find("Timer/dot").gameObject.GetComponent<UISprite>();
		m_TimerSpr[3]		= transform.Find("Timer/02").gameObject.GetComponent<UISprite>();
		m_TimerSpr[4]		= transform.Find("Timer/03").gameObject.GetComponent<UISprite>();

		// The countdown is hidden while the player's tutorial field is 0.
		if (AppData.GetInstance().playerData.tutorial == 0)
		{
			m_TimerObj.SetActive(false);
		}

		m_GuideObj	= transform.Find("Guide").gameObject;
		m_GuideSpr	= m_GuideObj.GetComponent<UISprite>();
		m_GuideObj.SetActive(false);
	}

	/// <summary>
	/// Starts a round for neko: clears timers, mood and flags and sets m_Cond to 0, so the next
	/// Update begins the sequence. With null it hides the timer digits and deactivates the object,
	/// which stops Update.
	/// </summary>
	public void Enabled(Neko neko)
	{
		// Hides the previous cat's reaction before the new cat replaces it.
		if (m_Neko != null)
		{
			m_Neko.reaction.gameObject.SetActive(false);
		}

		m_TouchTime			= 0.0f;
		m_LimitTime			= 0.0f;
		m_BadMoodParam		= 0.0f;
		m_BalloonReqFlag	= false;
		m_FishingStartFlag	= false;
		m_ResultFlag		= false;
		m_TapFlag			= false;
		m_Cond				= 0;
		m_Neko				= neko;

		m_Timer					= 0.0f;
		m_CountDouwnSeTime		= 0.0f;

		if (neko != null)
		{
			m_Neko.reaction.gameObject.SetActive(false);
			m_Tail			= m_Hunting.foxtail;
			m_Preference	= m_Neko.Info.GetJyarashiPreference((ItemInfo.ItemIdType)m_Tail.id);
			// Kept so the out-of-stock message still names the used foxtail after m_Tail has been
			// swapped for the default.
			m_OldItemId		= m_Tail.id;
			gameObject.SetActive(true);
			ItemInfo item	= ItemInfo.GetItemInfoById((ItemInfo.ItemIdType)m_Tail.id);
			m_EffectiveTime	= item.EffectiveTime;

			// m_LimitTime was just reset to 0, so this shows the item's full time.
			ShowTimer(item.EffectiveTime - m_LimitTime);
		}
		else
		{
			for (int i = 0; i < 5; i++)
			{
				m_TimerSpr[i].enabled = false;
			}

			gameObject.SetActive(false);
		}
	}

	void Update()
	{
		//釣り動作チェック
		if (m_FishingStartFlag)
		{
			// Once a result is set the clock freezes, so m_Timer keeps the remaining time that
			// AddMoneyEffect pays out.
			if (m_ResultFlag == false) {
				ItemInfo	item		= ItemInfo.GetItemInfoById((ItemInfo.ItemIdType)m_Tail.id);
				float		limTime		= item.EffectiveTime;

				//チュートリアル
				if (m_Hunting.tutorial != null)
				{
					// In the tutorial the clock does not run while the step is ApproachStart.
					if (m_Hunting.tutorial.GetTutorialStep() != Tutorial.TutorialStep.ApproachStart)
					{
						m_LimitTime += AppData.GetInstance().time.delta;
						limTime -= m_LimitTime;
					}
				}
				else
				{
					m_LimitTime += AppData.GetInstance().time.delta;
					limTime -= m_LimitTime;
				}
				
				if (limTime < 0f)
				{
					limTime = 0f;
				}
				ShowTimer(limTime);

				// Ticks once per whole second in the last five: at 4.7 the value (int)4 differs
				// from the stored one, so it plays and stores 4, and later 4.x frames stay silent.
				// Below one second (int) gives 0, which matches the reset value, so no tick plays
				// there.
				if (limTime <= 5f && m_CountDouwnSeTime != (int)limTime)
				{
					m_CountDouwnSeTime = (int)limTime;
					m_Audio[1].Play();
				}
				// Time over jumps straight to failure from whatever state is current, even
				// mid-pull.
				if (m_LimitTime >= m_EffectiveTime)
				{
					m_ResultFlag = true;
					m_Cond		= 0x1000;
				}
			}
		}

		switch(m_Cond)
		{
		case 0x0000:
			m_Cond = 0x0010;
			break;
		// Shows the pull button and either notifies the tutorial or shows guide info02, then
		// starts the clock.
		case 0x0010://チュートリアルへ通知
			if (m_Hunting.tutorial != null)
			{
				m_Hunting.tutorial.ChangeTutorialStep(Tutorial.TutorialStep.ApproachStart);
			}
			else
			{
				m_GuideSpr.spriteName	= "info02";
				m_GuideObj.SetActive(true);
			}
			m_FishingStartFlag		= true;
			m_PullSpr.spriteName	= "item_back_button";
			m_PullButtonObj.SetActive(true);
			m_Cond					= 0x0100;
			break;
		case 0x0100:
			if (m_TapFlag == false)
			{
				//ガイドオブジェクトの削除
				if (m_GuideSpr.spriteName == "info01")
				{
					m_GuideObj.SetActive(false);
				}

				// 各プレファレンスの気持ち値試行回数分経過したら気持ち値リセット
				if (m_BadMoodParam > 0.0f)
				{
					m_TouchTime	+= AppData.GetInstance().time.delta;
					if (m_TouchTime >= JyarashiPreference.GetInfo(m_Preference).m_GoodMoodTime)
					{
						m_GuideSpr.spriteName	= "info02";
						m_GuideObj.SetActive(true);
						m_TouchTime				= 0.0f;
						m_BadMoodParam			= 0.0f;
						m_BalloonReqFlag		= false;
						m_Neko.reaction.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				m_MoveLength	= JyarashiPreference.GetInfo(m_Preference).m_MoveLength;
				m_TouchTime		= 0.0f;
				m_Cond			= 0x0200;
			}
			break;
		// The button must be held for m_CheckTime seconds without a break; releasing returns to
		// 0x0100 and restarts the wait.
		case 0x0200:
			if (m_TapFlag == false)
			{
				m_TouchTime = 0.0f;
				m_Cond = 0x0100;
				break;
			}
			m_TouchTime	+= AppData.GetInstance().time.delta;
			if (m_TouchTime >= JyarashiPreference.GetInfo(m_Preference).m_CheckTime)
			{
				m_TouchTime			= 0.0f;
				m_FishingMoveStaY	= m_Tail.m_CurrentPos.y;
				m_FishingMoveEndY	= m_Tail.m_CurrentPos.y - m_MoveLength;
				m_PullTime			= JyarashiPreference.GetInfo(m_Preference).m_PullTime;
				m_Audio[0].Play();
				m_Cond 				= 0x0300;
			}
			break;
		// Moves the tail linearly over m_PullTime seconds; releasing does not stop a pull in
		// progress. Example: start 0, m_MoveLength 100, m_PullTime 0.5, after 0.25 s gives par 0.5
		// and y -50.
		case 0x0300:
			m_TouchTime	+= AppData.GetInstance().time.delta;

			float pos = 0.0f;
			float par = m_TouchTime / m_PullTime;
			if (par > 1.0f)
			{
				par = 1.0f;
			}

			ParamOp.GetFloat(par, ParamOp.TYPE.LINEAR, m_FishingMoveStaY, m_FishingMoveEndY, ref pos);
			m_Tail.m_CurrentPos.y = pos;

			Vector3 foxTailPos = m_Neko.GetCaughtFoxtailPos();
			// Success is judged by the cat's caught-foxtail position, not by the tail's own Y.
			if (foxTailPos.y <= FISHING_END_POS)
			{
				//猫が目標位置に達した
				m_Tail.SetState(Foxtail.State.succeed);

				m_ResultFlag			= true;
				m_PullButtonObj.SetActive(false);
				m_GuideObj.SetActive(false);
				m_Cond					= 0x0400;
			}
			else if (par >= 1.0f)
			{
				m_TouchTime		= 0.0f;
				m_MoveLength	+= JyarashiPreference.GetInfo(m_Preference).m_Acceleration;
				//バッドムードパラメーター加算
				m_BadMoodParam	+= JyarashiPreference.GetInfo(m_Preference).m_BadMoodParam;

				if (m_BadMoodParam >= JyarashiPreference.GetInfo(m_Preference).m_BalloonParam)
				{
					m_GuideSpr.spriteName = "info01";
					m_GuideObj.SetActive(true);
					//「ガッカリ」アニメ予約
					m_Neko.reaction.SetAnime(Reaction.ReactionType.tired, 0, m_Neko.ssSprite.GetFlip());
					m_BalloonReqFlag = true;
				}

				if (m_BadMoodParam >= 10.0f)
				{
					//ガッカリ時間終了
					m_ResultFlag	= true;
					m_Cond			= 0x1000;
				}
				else
				{
					// Back to 0x0200, so another full m_CheckTime hold is needed before the next
					// pull.
					m_Cond		= 0x0200;
				}
			}
			break;
		case 0x0400:
			m_Tail.m_CurrentPos.y -= LAST_MOVE_DOTPERFRAME * (AppData.GetInstance().time.delta/(1.0f / 60.0f));
			Vector3 foxTailPos2 = m_Neko.GetCaughtFoxtailPos();
			if (foxTailPos2.y <= FISHING_END_POS2)
			{
				m_Cond		= 0x2000;
			}
			break;
		// The animation is TimeOver if the clock ran out, else Tired. 0x1010 recomputes this from
		// the same fields, and the frozen clock keeps the choice the same.
		case 0x1000://失敗パターン.
			for (int i = 0; i < 5; i++)
			{
				m_TimerSpr[i].enabled = false;
			}

			m_PullTweenSca.enabled = false;
			m_PullObj.transform.localScale = m_PullScaDef;
			m_GuideObj.SetActive(false);

			m_PullButtonObj.SetActive(false);

			m_Neko.SetState(Neko.StateType.rolling);

			m_Tail.SetState(Foxtail.State.wait);

			int playFont_FailuresNumber	= m_LimitTime >= m_EffectiveTime ? (int)FailuresType.TimeOver : (int)FailuresType.Tired;
			playFont_FailuresObj[playFont_FailuresNumber].SetActive(true);
			playFont_Failures[playFont_FailuresNumber].AnimFrame = 0;
			playFont_Failures[playFont_FailuresNumber].PlayCount = 1;
			playFont_Failures[playFont_FailuresNumber].Play();
			m_Cond				= 0x1010;
			break;
		case 0x1010:
			int playNumber = m_LimitTime >= m_EffectiveTime ? (int)FailuresType.TimeOver : (int)FailuresType.Tired;
			if (playFont_Failures[playNumber].IsAnimationFinished() == false) {
				break;
			}
			playFont_Failures[playNumber]._animeFrame = 0;
			playFont_Failures[playNumber].Pause();
			playFont_FailuresObj[playNumber].SetActive(false);

			if (m_Hunting.tutorial != null)
			{
				m_Hunting.tutorial.ChangeTutorialStep(Tutorial.TutorialStep.Failed);
			}

			m_Neko.SetState(Neko.StateType.failed);
			m_Cond				= 0x1020;
			break;
		// If the foxtail just ran out, the message is shown and then 0x1100 swaps in the default
		// foxtail; otherwise it goes straight to cleanup.
		case 0x1020:
			if (DecJyarashiUseCount())
			{
				//猫じゃらし位置リセット
				m_Tail.ResetFoxtail(false);
				m_Tail.SetState(Foxtail.State.wait);

				m_NextCond			= 0x1100;
				m_Cond				= 0x3000;
			}
			else
			{
				m_Cond				= 0x1110;
			}
			break;
		case 0x1100:
			m_TouchTime = 0.0f;
			m_FishingMoveStaY	= m_Tail.m_CurrentPos.y;
			m_FishingMoveEndY	= m_Tail.m_CurrentPos.y - FOXTAIL_MAXY;
			m_Cond				= 0x1200;
			break;
		// Sinks the old tail with easing in over one second, then destroys it and loads id 1, the
		// same id DecJyarashiUseCount selects.
		case 0x1200:
			m_TouchTime	+= AppData.GetInstance().time.delta;

			float pos2 = 0.0f;
			float par2 = m_TouchTime / FOXTAIL_CHANGE_TIME;
			if (par2 > 1.0f)
			{
				par2 = 1.0f;
			}

			ParamOp.GetFloat(par2, ParamOp.TYPE.ACCEL, m_FishingMoveStaY, m_FishingMoveEndY, ref pos2);
			m_Tail.m_CurrentPos.y = pos2;

			if (par2 >= 1.0f)
			{
				//猫じゃらしに置き換える処理
				//古い猫じゃらし削除
				m_Tail.Destroy();
				m_Tail = Foxtail.Load(transform.parent, 1);
				m_Hunting.foxtail = m_Tail;

				m_Tail.ResetFoxtail(false);
				m_Tail.SetState(Foxtail.State.wait);

				//猫じゃらし下から出現
				m_TouchTime = 0.0f;
				m_FishingMoveStaY	= m_Tail.m_CurrentPos.y - FOXTAIL_MAXY;
				m_FishingMoveEndY	= m_Tail.m_CurrentPos.y;
				// Places the new tail FOXTAIL_MAXY below its rest Y so 0x1210 can ease it back up.
				m_Tail.m_CurrentPos.y -= FOXTAIL_MAXY;
				m_Tail.SetPosition();
				m_Cond				= 0x1210;
			}
			break;
		case 0x1210:
			m_TouchTime	+= AppData.GetInstance().time.delta;

			float pos3 = 0.0f;
			float par3 = m_TouchTime / FOXTAIL_CHANGE_TIME;
			if (par3 > 1.0f)
			{
				par3 = 1.0f;
			}

			ParamOp.GetFloat(par3, ParamOp.TYPE.BRAKE, m_FishingMoveStaY, m_FishingMoveEndY, ref pos3);
			m_Tail.m_CurrentPos.y = pos3;

			if (par3 >= 1.0f)
			{
				//終了待ち
				m_Cond				= 0x1110;
			}
			break;
		case 0x1110:
			//終了処理
			m_Tail.ResetFoxtail(false);
			Enabled(null);
			break;
		case 0x2000://成功パターン.
			//獲得エフェクトの実行.
			m_IsAddMoneyEffect = true;
			StartCoroutine (AddMoneyEffect ());
			m_Cond = 0x2010;
			break;

		// Waits until AddMoneyEffect clears m_IsAddMoneyEffect at its end.
		case 0x2010:
			if (m_IsAddMoneyEffect)
			{
				break;
			}

			//消費個数ダイアログ表示
			if (DecJyarashiUseCount())
			{
				m_NextCond			= 0x2100;
				m_Cond				= 0x3000;
			}
			else
			{
				m_Cond				= 0x2100;
			}
			break;
		case 0x2100:
			m_Neko.SetState(Neko.StateType.succeed);

			Enabled(null);
			break;
		// Hides the game timer while the panel is up; 0x3010 polls the panel reference, which
		// compares equal to null once Unity has destroyed the panel.
		case 0x3000:
			//ゲームタイマーを見えなくする.
			m_TimerObj.SetActive(false);

			m_MessagePanelObj	= MessagePanel.Load(gameObject, Vector3.zero);
			m_MessagePanel		= m_MessagePanelObj.GetComponent<MessagePanel>();
			ItemInfo	item2	= ItemInfo.GetItemInfoById((ItemInfo.ItemIdType)m_OldItemId);
			m_MessagePanel.PutString("[0000FF]"+item2.Name+"[000000]が\nなくなりました。");
			m_MessagePanel.Show();
			m_Cond = 0x3010;
			break;
		case 0x3010:	//メッセージパネルが閉じたら次の状態へ.
			if (m_MessagePanel == null)
			{
				m_Cond = m_NextCond;
				//ゲームタイマーを再度、見えるようにする.
				m_TimerObj.SetActive(true);
			}
			break;
		}
	}

	/// <summary>
	/// The sprite-name check keeps repeated press events from restarting the pulse tween, which
	/// runs from 1.1x to 1.15x of the default scale.
	/// </summary>
	public void OnPressButton()
	{
		m_TapFlag = true;

		if (m_PullSpr.spriteName != "item_back_button_touch")
		{
			m_PullSpr.spriteName	= "item_back_button_touch";
			m_PullObj.transform.localScale		= m_PullScaDef * 1.1f;
			m_PullTweenSca.from		= m_PullObj.transform.localScale;
			m_PullTweenSca.to		= m_PullScaDef * 1.15f;
			m_PullTweenSca.Play(true);
			m_PullTweenSca.enabled	= true;
		}
	}

	public void OnReleaseButton()
	{
		m_TapFlag = false;

		if (m_PullSpr.spriteName != "item_back_button")
		{
			m_PullSpr.spriteName = "item_back_button";
			m_PullTweenSca.enabled	= false;
			m_PullObj.transform.localScale		= m_PullScaDef;
		}
	}

	/// <summary>
	/// Spends one use of the current foxtail and returns true only when a non-default one (id not
	/// 1) reaches zero or less; then it selects item 1. Stock is indexed by id - 1, and player data
	/// is marked dirty on every path.
	/// </summary>
	public bool DecJyarashiUseCount()
	{
		if (m_Tail.id != 1)
		{
			int num = AppData.GetInstance().playerData.AddGotJyarashi(m_Tail.id - 1, -1);
	
			if (num <= 0)
			{
				AppData.GetInstance().playerData.selectedItem = 1;
				AppData.GetInstance().playerData.SetDirty(false);
				return true;
			}
		}

		AppData.GetInstance().playerData.SetDirty(false);

		return false;
	}

	/// <summary>
	/// Formats seconds as "00.00"; characters 0, 1, 3 and 4 become digit sprites, and index 2 is
	/// the '.', shown by the fixed dot sprite. Subtracting 0.005 keeps rounding from showing the
	/// next hundredth: 4.998 becomes 4.993, which shows "04.99" rather than "05.00".
	/// </summary>
	public void ShowTimer(float timer)
	{
		float showTimer = timer - 0.0050f;
		if (showTimer < 0.0f)
		{
			showTimer = 0.0f;
		}

		string strTimer = string.Format("{0:00.00}", showTimer);
		// Repeated values skip the sprite updates; the colour test below uses the unadjusted
		// value, so digits turn red below 3 seconds.
		if (m_Timer == timer)
		{
			return ;
		}

		m_Timer = timer;

		for (int i = 0; i < 5; i++)
		{
			if (i == 2)
			{
				if (m_TimerSpr[2].enabled != true)
				{
					m_TimerSpr[2].enabled = true;
				}
			}
			else
			{
				if (m_Timer < 3.0f && m_TimerSpr[i].color != Color.red)
				{
					m_TimerSpr[i].color = Color.red;
					m_TimerSpr[2].color = Color.red;
				}
				else if (m_Timer >= 3.0f && m_TimerSpr[i].color != Color.white)
				{
					m_TimerSpr[i].color = Color.white;
					m_TimerSpr[2].color = Color.white;
				}

				m_TimerSpr[i].enabled = true;
				m_TimerSpr[i].spriteName = string.Format("album_num0{0}", strTimer[i]);
			}
		}
	}

	/// <summary>
	/// AddMoneyEffect
	/// 獲得金額エフェクト.
	/// </summary>
	/// <returns></returns>
	public IEnumerator AddMoneyEffect()
	{
		m_PullButtonObj.SetActive(false);
		m_LeftTimerMoveEnd = false;

		//タイマーを消す. 
		for (int cnt = 2; cnt < 5; ++cnt)
		{
			TweenAlpha Alpha		= m_TimerSpr[cnt].GetComponent<TweenAlpha>();
			Alpha.enabled			= true;
			Alpha.Reset();
			Alpha.Play(true);
		}
			
		//獲得金額の数字を縮小しながら所持金表示の位置へ移動.
		int i = 0;
		while(i < 2)
		{
			//移動.
			TweenPosition position		= m_TimerSpr[i].GetComponent<TweenPosition>();
			Vector3 nowPos				= m_TimerSpr[i].gameObject.transform.localPosition;
			// The target is taken relative to the timer's own local position, because the digits
			// are positioned inside the timer object.
			Vector3 targetPos				= m_Hunting.m_Money.GetPos(1-i) - m_TimerObj.transform.localPosition;
			position.from				= nowPos;
			position.to					= targetPos;
			position.enabled			= true;
			position.Reset();
			position.Play(true);
					
			//数字縮小.
			TweenScale scale			= m_TimerSpr[i].GetComponent<TweenScale>();
			scale.from					= new Vector3(62, 82, 1);
			scale.to					= new Vector3(31, 41, 1);
			scale.Reset();
			scale.Play(true);

			++i;
		}

		//数字位置移動の終了待ちをします.
		while (!m_LeftTimerMoveEnd)
		{			
			yield return null;
		}

		//数字を消します.
		int digit = 0;
		while (digit < 2)
		{
			TweenAlpha Alpha		= m_TimerSpr[digit].GetComponent<TweenAlpha>();
			Alpha.enabled			= true;
			Alpha.Reset();
			Alpha.Play(true);

			++digit;
		}

		//獲得金額の加算.
		int addMoney = (int)m_Timer;
		while (addMoney > 0)
		{
			//プレイヤーデータに獲得金額を入れる.
			AppData.GetInstance().playerData.AddMoney(1);
			AppData.GetInstance().playerData.SetDirty(false);
			m_Hunting.m_Money.Show(AppData.GetInstance().playerData.money);
			--addMoney;

			//エフェクト再生.
			if (!m_Hunting.m_Money.IsPlayEffect())
			{
				m_Hunting.m_Money.PlayEffect();
			}

			//SEの再生.
			m_Hunting.m_Money.PlaySe();

			//ちょいディレイ.
			yield return new WaitForSeconds(0.05f);
		}

		//SEとエフェクトの再生終了を待つ.
		while (m_Hunting.m_Money.IsPlaySe() || m_Hunting.m_Money.IsPlayEffect())
		{
			yield return null;
		}

		// One extra frame after SE and effect end before 0x2010 may move on.
		yield return null;
		m_IsAddMoneyEffect = false;
	}

	/// <summary>
	///  LeftTimerMoveEnd.
	/// </summary>
	private void LeftTimerMoveEnd()
	{
		m_LeftTimerMoveEnd = true;
	}
}
