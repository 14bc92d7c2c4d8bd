/*
 * Runs one cat in the hunting scene as a per-frame state machine. Update reads the frame delta and
 * runs the handler for the current StateType. It then copies m_Pos and m_Rot to the transform and
 * realigns the colliders, catch area and shadow. Each handler steps through m_Cond, which SetState
 * resets to 0 together with the movers, jump values, looping sounds and any partner link. Motion
 * comes from the Move, ApproachMove and JumpMove structs, and foxtail trigger callbacks and
 * CheckFriskCat move cats into play or pairing states. Load must run before ResetForHunting,
 * because SetAudios fills the nekoAudio array that Load allocates.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Neko: MonoBehaviour
{
	public static string PATH = "Sprites/Neko";
	
	/// <summary>
	/// ApproachMove divides the x-y distance by this speed to get its duration, and clamps its peak
	/// body tilt to the degree limit below.
	/// </summary>
	private static float MOVESPEED_FOXTAIL_PERSEC = 240.0f;		// 猫じゃらしで移動する速度
	private static float MOVE_FOXTAIL_MAX_DEGREE = 20.0f;		// 猫じゃらしで移動するときの最大角度
	
	/// <summary>
	/// Move.Start turns SPEED_WALK or SPEED_RUN into a duration of distance / speed. FRISK_DIST is
	/// the x gap a playful approacher keeps from its partner.
	/// </summary>
	private static float SPEED_WALK = 200.0f;	// 猫の歩く速度
	private static float FRISK_DIST = 120.0f;	// お触り状態の位置
	private static float SPEED_RUN = 400.0f;	// 走るモーションの速度


	/// <summary>
	/// Update dispatches on these. wait, succeed, finished and none have no handler, so a cat in
	/// them only keeps its position and collider alignment.
	/// </summary>
	public enum StateType
	{
		none = -1,

		wait,
		enter,
		idle,
		walk,

		playfoxtail,
		jumpedWait,
		fishing,
		succeed,
		rolling,
		failed,

		playful,
		threat,
		tapRolling,

		gangEnter,
		leave,
		finished,
	}
	 
	/// <summary>
	/// Coarser activity tag. SetState maps some states onto it, and CheckFriskCat refuses to start
	/// a pairing while it is foxtail, threat or playful.
	/// </summary>
	public enum ActionType
	{
		none = -1,
		
		stay,
		walk,
		run,
		sit,
		
		notice,
		foxtail,
		threat,
		playful,
		roll,
		
		appr,
		escape,
	}

	/// <summary>
	/// Indexes into nekoAudio. SetAudios fills slot i from the i-th AudioSource found on the chosen
	/// child, so component order has to follow this enum; max sizes the array.
	/// </summary>
	public enum Audio
	{
		none = -1,

		notice,		// 猫ジャらしに気付いて反応する
		foxtail,	// 猫じゃらしで遊んでいるときにじゃらしを振る
		catch_,		// 猫じゃらしを捕まえようとする
		fail,		// 猫じゃらし捕獲失敗
		threat,		// 威嚇する
		wash,		// 顔を洗う
		playful,	// お触りしているときに遊んでくる

		max,
	}

	/// <summary>
	/// Set by SetEndPos from the target row; an approaching frisk owner copies its partner's value.
	/// </summary>
	public enum HeightType
	{
		top,
		middle,
		buttom,
	}
	
	/// <summary>
	/// Only SetState writes state and oldState, and it fires onStateChanged afterwards.
	/// </summary>
	public StateType state { get; private set; }
	public StateType oldState { get; private set; }

	private HeightType heightType = Neko.HeightType.top;

	/// <summary>
	/// Per-cat parameters picked in ResetForHunting. Most timings, thresholds and animation flags
	/// below are read from it.
	/// </summary>
	public CatInfo Info;
	
	public ActionType action;
	
	/// <summary>
	/// Value-type movers kept in fields so their progress persists across frames. Handlers call
	/// Start once and Update each frame; SetState clears their isBusy.
	/// </summary>
	public Move move;
	public ApproachMove approachMove;
	public JumpMove m_JumpMove;
	 
	private Hunting.LineType lineType;

//delegateの宣言
	public delegate void OnStateChanged(Neko neko);
	 
//Nekoの状態遷移が変わったときに呼ばれるデリゲートを登録しておくための変数
	public OnStateChanged onStateChanged;

	/// <summary>
	/// Counts down every unpaused frame from Info.StayTime. Once it is at or below zero, FuncIdle
	/// stops choosing new idle actions.
	/// </summary>
	private float stayTime;
	
	/// <summary>
	/// Delay in seconds before FuncEnter starts walking in: 3 for a replacement cat, 1 for cats
	/// recalled by FuncFailed.
	/// </summary>
	public float enterTime;

	/// <summary>
	/// Shared timer. FuncIdle uses it as the dwell time of the current pose. After a pairing,
	/// FuncWalk sets it to 10–16 s and FuncFrisk counts it down until EndFrisk ends the encounter.
	/// </summary>
	public float idleTime;

	/// <summary>
	/// Instance slot. It offsets depth in Update, marks the gang lead (0) and is passed to
	/// hunting.HitChkToFishingCats.
	/// </summary>
	public int m_Id;

//当たり判定のRadius
	public float CollisionRadius	{ get; set; }

    public CatSprite ssSprite;
    public SphereCollider sphereCollider;
    public BoxCollider boxCollider;

	public Reaction reaction;

	/// <summary>
	/// Clones the prefab under parent with SCALE and stores the back references. nekoAudio gets
	/// Audio.max empty slots here and is filled later by SetAudios.
	/// </summary>
	public static Neko Load(Transform parent, Hunting hunting, int id)
	{
		var neko = GameObjectExtentions.Clone(
			Resources.Load("Prefabs/Neko") as GameObject, parent.gameObject,
			Vector3.zero, Quaternion.identity, SCALE
		).GetComponent<Neko>();
		neko.appData = AppData.GetInstance();
		neko.m_Id = id; 
		neko.hunting = hunting;
	    
	    neko.nekoAudio = new AudioSource[(int)Neko.Audio.max];
	    
//リソースのロード
	    neko.m_CatchAreaObj		= neko.transform.Find("TopObj/CatchArea").gameObject;
	    neko.m_NekoObj			= neko.transform.Find("TopObj/Neko").gameObject;
//============ここまで
	    
		return neko;
	}
	
	private AppData appData;
	 
	public Hunting hunting;

	// お触り相手
	public bool m_PartnerMoveEnd;
	/// <summary>
	/// Pairing links. Both cats point at each other while in playful or threat, and m_OwnerFlag
	/// marks the cat that walks over. The owner's m_PartnerMoveEnd tells the partner it has
	/// arrived. SetState on either cat nulls both links.
	/// </summary>
	public Neko m_PartnerNeko;
	public bool m_OwnerFlag;

	// じゃらし関連
	public bool m_IsCatchStart;
	/// <summary>
	/// Completed swats in the current foxtail session; exceeding Info.GetJyareCount() triggers the
	/// catch jump.
	/// </summary>
	private int m_JyareCount;
	private float m_ReactionTime;
	/// <summary>
	/// Seconds the cat keeps playing after the tip leaves its hit zone; refilled from
	/// Info.GetIsAreaTime() on every hit.
	/// </summary>
	private float m_OutOfAreaGraceTime;
	/// <summary>
	/// Sum and frame count of foxtail shake power over one reaction window, averaged in
	/// FuncPlayFoxtail step 1040.
	/// </summary>
	private float m_ShakePowerSum;
	private int m_ShakeCountTotal;
	private float m_AnimeChangeWait;
	/// <summary>
	/// Cooldown after a foxtail session. checkCollision ignores the shaking tip until Update has
	/// brought it down to 0.
	/// </summary>
	private float m_PlayInterval;
	/// <summary>
	/// Vertical offset of the inner sprite object, applied each frame by Update; only JumpMove
	/// raises it.
	/// </summary>
	private float m_JumpHeight;
	private bool m_Flip;
	private int m_SubCond;
	/// <summary>
	/// True on the first pass of the play loop after noticing; that pass skips the reaction delay,
	/// the shake-power test and the capture branch.
	/// </summary>
	private bool m_FoxtailFirstPlay;
	private float m_PullLimitTime;
	private bool m_PullButtonCond = true;

	// タップ関連
	public float m_TapCountWait;
	/// <summary>
	/// Seconds FuncTap holds a reaction before its next step; each branch of step 0 sets its own
	/// value.
	/// </summary>
	private float m_TapTimeWork;

	// お触りアニメ関連
	private bool m_FriskAnimeMode;
	/// <summary>
	/// Turn-taking state for the playful pairing. The owner's m_FriskAnimeMode tells whose turn it
	/// is, and m_FriskAnimeTimeInterval is the 0.1–0.3 s pause between turns. The partner's
	/// m_FriskAnimeChgReq and m_FriskAnimeReqType carry the requested animation.
	/// </summary>
	private float m_FriskAnimeTimeInterval;
	private CatSprite.AnimationType m_FriskAnimeReqType;
	private bool m_FriskAnimeChgReq = true;

	
	#region - Update -
	
	/// <summary>
	/// Logical position in the parent's space; Update copies it to the transform after forcing z to
	/// y.
	/// </summary>
	public Vector3 m_Pos = new Vector3(0.0f, 0.0f, 0.0f);
	public Quaternion m_Rot = Quaternion.Euler(0, 0, 0);

	/// <summary>
	/// 1 on the ground. JumpMove varies it between 1 and 0.8 during a jump, and Update scales the
	/// 130×80 shadow by it.
	/// </summary>
	float m_ShadowScale = 1.0f;
	
	/// <summary>
	/// Step label of whichever state handler runs. SetState resets it to 0, so every state begins
	/// at its step 0.
	/// </summary>
	int   m_Cond = 0;
	
	/// <summary>
	/// Frame delta cached once per Update so all handlers and movers advance by the same amount.
	/// </summary>
	float deltaTime;


	private void Update()
	{
		deltaTime = AppData.GetInstance().time.delta;

		// While paused, the sprite and bubble are paused again every frame and nothing else runs.
		// The one exception is the tutorial's ApproachStart step, where the cat keeps updating.
		if (pause == true)
		{
			ssSprite.Pause();
            reaction.Pause();

			if (hunting.tutorial == null || hunting.tutorial.GetTutorialStep() != Tutorial.TutorialStep.ApproachStart)
				return;
		}
		
		stayTime -= deltaTime;

		m_PlayInterval -= deltaTime;
		if (m_PlayInterval < 0.0f)
			m_PlayInterval = 0.0f;
		
		//イライラ動く
		if (state != StateType.tapRolling)
		{
			// Anger meter. FuncTap adds 1 per tap, and it drains at Info.AngerDec per second
			// except during the tap reaction. With AngerDec 0.5, one tap is forgotten after 2 s.
			m_TapCountWait -= deltaTime * Info.AngerDec;
			if (m_TapCountWait < 0)
				m_TapCountWait = 0;
		}

		// One handler runs per frame, chosen by state. A SetState call inside a handler takes
		// effect on the next frame's dispatch.
		switch (this.state)
		{
			//待機中
			case StateType.idle:
				FuncIdle();
			break;
			
			case StateType.walk:
				FuncWalk();
			break;
			
			case StateType.enter:
				FuncEnter();
			break;
			
			case StateType.leave:
				FuncLeave();
			break;
			
			//じゃらしで遊んでもらっている
			case StateType.playfoxtail:
				FuncPlayFoxtail();
			break;
			
			case StateType.fishing:
				FuncFoxtailFishing();
			break;
			
			case StateType.rolling:
				FuncFoxtailRolling();
			break;
			
			case StateType.failed:
				FuncFailed();
			break;

				//色々触ってもらう
			case StateType.playful:
				FuncFrisk(Neko.StateType.playful);
			break;
			
			case StateType.threat:
				FuncFrisk(Neko.StateType.threat);
			break;
			
			
//捕獲
			case StateType.jumpedWait:
				FuncJumpedWait();
			break;
			
			
//タップ
			case StateType.tapRolling:
				FuncTap();
			break;
			
			case StateType.gangEnter:
				FuncGangEnter();
			break;
		}


		//回転を伝える
		this.transform.localRotation = m_Rot;
		
		// Depth follows height (z = y), and m_Id * 0.3 separates cats standing at the same y.
		// Example: m_Id 2 at y -101 gets local z -100.4.
		m_Pos.z = m_Pos.y;
		
		this.transform.localPosition = m_Pos + Vector3.forward * (m_Id * 0.3f);
		
		float z = this.transform.localPosition.z;

		// Subtracting the cat's own z cancels the depth offset above, so the trigger depth is set
		// by BASE_COLLIDER_Z rather than by the cat's height or id.
		sphereCollider.center = new Vector3(0.0f, 0.0f, -(this.transform.localPosition.z) + AppMain.BASE_COLLIDER_Z);

		
		// Neko のジャンプの高さ
		Vector3 nekopos = m_NekoObj.transform.localPosition;
		// Only the inner TopObj/Neko object is lifted, so m_Pos and the collider centres set here
		// stay on the ground line during a jump.
		nekopos.y = m_JumpHeight;
		m_NekoObj.transform.localPosition = nekopos;
		

		// ボックスコライダーの位置補正
		if (state != Neko.StateType.playful && state != Neko.StateType.threat) {
			// Skipped during playful and threat, so the box collider keeps the centre it had when
			// the pairing began.
			Vector3 boxCapos = sphereCollider.center;		// ボックスコライダー移動
			boxCapos.z = -(z) + AppMain.TOUCH_COLLIDER_Z;
			boxCollider.center = boxCapos;
		}

		
		// 捕獲エリアを設置 一番上基準
		Vector3 catTopPos = Info.GetRegTopPos(ssSprite.GetFlip());
		// The catch area sits at the leg-top point for the current facing, on its own z plane
		// offset by -y.
		catTopPos.z = -m_Pos.y + AppMain.BASE_COLLIDER2_Z;
		m_CatchAreaObj.transform.localPosition = catTopPos;
		
		
// 影にも影響を与える
		Vector3 shadowpos;
		// Shadow size is 130×80 at scale 1; at 0.8 it becomes 104×64.
		shadowpos.x = m_ShadowScale * 130.0f;
		shadowpos.y = m_ShadowScale * 80.0f;
		shadowpos.z = 1.0f;
		m_ShadowObj.transform.localScale = shadowpos;
		
		shadowpos = m_ShadowObj.transform.localPosition;
		// The shadow shifts 10 units left when facing right and 10 units right otherwise.
		shadowpos.x = (ssSprite.GetFlip() == CatSprite.FlipType.LOOK_RIGHT) ? -10 : 10;
		m_ShadowObj.transform.localPosition = shadowpos;
	}
	
	private GameObject m_CatchAreaObj;
	private GameObject m_NekoObj;		// 45度傾ける用
	public GameObject m_ShadowObj;		// 影オブジェ
	
	
	#endregion
	
	
#region - Collision -
	
	//じゃらし捕獲用当たり判定
	private bool m_IsShakeFoxtailHit = false;
	
	//じゃらし位置取得用当たり判定
	private bool m_IsStopFoxtailHit = false;
	
	/// <summary>
	/// Enter and Stay both run checkCollision, so the test repeats on every physics step of an
	/// overlap; Exit clears the hit flags.
	/// </summary>
	private void OnTriggerEnter(Collider collider)
	{
		checkCollision(collider);
	}
	private void OnTriggerStay(Collider collider)
	{
		checkCollision(collider);
	}
	
	private void OnTriggerExit(Collider collider)
	{
		if (collider == hunting.foxtail.m_ShakeHeadTopCollider)
		{
			m_IsShakeFoxtailHit = false;
		}
		if (collider == hunting.foxtail.m_StopHeadTopCollider)
		{
			m_IsStopFoxtailHit = false;
		}
	}
	
	/// <summary>
	/// Only the shaking tip can start play, and only once the play cooldown is over and the foxtail
	/// is in its shake state. m_IsShakeFoxtailHit is set in that case whether or not the cat
	/// reacts, and FuncPlayFoxtail reads it as the tip overlap.
	/// </summary>
	private void checkCollision(Collider collider)
	{
		if (collider == hunting.foxtail.m_ShakeHeadTopCollider)
		{
			//じゃらし反応のクールタイム
			if (m_PlayInterval <= 0)
			{
				JyarashiPreference.Preference preference = Info.GetJyarashiPreference((ItemInfo.ItemIdType)hunting.foxtail.id);
				if (hunting.foxtail.state == Foxtail.State.shake)
				{
					// Idle, threat and playful cats can be lured, and leaving threat or playful
					// through SetState also breaks the pairing. Sleeping cats ignore the tip, as
					// do cats whose view cone (ChkFoxTailAngle) misses it.
					if (state == StateType.idle || state == StateType.threat || state == StateType.playful)
					{
						if(ssSprite.AnimeCategory != CatSprite.AnimationCategory.sleep)
						{
							if (ChkFoxTailAngle())
							{
								// A preference above zero starts play, and the top preference also
								// pops a playful bubble. Otherwise an idle cat shows a silence
								// bubble and stays where it is.
								if (preference > 0)
								{
									if (preference == JyarashiPreference.Preference.e_VeryLike)
									{
										reaction.SetAnime (Reaction.ReactionType.playful,1, ssSprite.GetFlip ());
									} 
									SetState(Neko.StateType.playfoxtail);
								} else if (state == StateType.idle)
								{
									reaction.SetAnime(Reaction.ReactionType.silence, 1, ssSprite.GetFlip());
								}
							}
						}
					}
					m_IsShakeFoxtailHit = true;
				}
			}
		}
		
		if (collider == hunting.foxtail.m_StopHeadTopCollider)
		{
			// Set on any overlap with the stop-state tip, with no cooldown or state check.
			m_IsStopFoxtailHit = true;
		}
	}
	#endregion - Collision -

#region - 初期化 -
	//ハンティング開始・猫の入れ替え時の初期化
	public void ResetForHunting(bool isInit, List<CatInfo> currentCats, int areaId, int id, int SubId, Vector3 pos)
	{
		// Per-cat timers, collider shape, rotation and bubble are reset first, so nothing from the
		// instance's previous cat carries into the new pick.
		idleTime = 0.0f;
		m_PlayInterval = 0.0f;
		ssSprite.HitId = -1;
		boxCollider.size = new Vector3(128, 128, 10);
		boxCollider.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		m_Rot = Quaternion.Euler(0, 0, 0);
		m_TapCountWait = 0.0f;
		m_TapTimeWork = 0.0f;
		reaction.gameObject.SetActive(false);

		// -1 means use the player's currently selected area.
		if (areaId == -1)
		{
			areaId = AppData.GetInstance().playerData.selectedArea;
		}

		TimePeriod.PeriodType period = TimePeriod.GetCurrentTimePeriod();
		// The cat is picked by area and current time period, with currentCats, id and SubId passed
		// on to CatInfo. SetAudios has to follow this line because it switches on Info.SeFlag.
		Info = CatInfo.GetCatInfoByAreaAndTime(areaId, period, currentCats, id, SubId);
		stayTime = Info.StayTime;
		ssSprite.ResetCat(Info.Id, Info.SubId, CatSprite.AnimationType.none, CatSprite.FlipType.LOOK_MAX);
		CollisionRadius = Info.GetCollisionRadious();
		SetAudios();
		sphereCollider.radius = CollisionRadius;
		move.isRoundTrip = false;
		m_Pos = pos;

		// The gang flags are indexed by playerData.selectedArea - 1, not by the areaId argument.
		bool isGangPrized = ChallengeInfo.IsGangPrized(appData.playerData.selectedArea - 1);
		bool isGangAppeared = appData.playerData.GetGangAppearance(appData.playerData.selectedArea - 1) == PlayerData.Status.got;
		bool isGangChallenged = appData.playerData.GetGangChallenge(appData.playerData.selectedArea - 1) == PlayerData.Status.got;

		warning = transform.GetComponent<AudioSource>();
		// bossIn is found under BossIn two levels up. warning is the AudioSource on this object,
		// which FuncGangEnter also plays directly.
		bossIn = transform.parent.parent.Find("BossIn").GetComponent<SsSprite>();

		if (isInit)
		{
			// id -1 places the cat straight onto a free grid cell from SetEndPos instead of at
			// pos.
			if (id == -1)
			{
				SetEndPos(hunting);
				m_Pos.x = move.end.x;
				m_Pos.y = move.end.y;
			}

			// With a non-zero tutorial value, the cat is marked looked unless the area's gang is
			// prized but not yet challenged. In that case every instance except m_Id 0 is hidden.
			if (appData.playerData.tutorial != 0)
			{
				if (!isGangPrized)
				{
					CatData.SaveCatData(Info.Id, Info.SubId, CatData.Status.looked);
				}
				else if (isGangChallenged)
				{
					CatData.SaveCatData(Info.Id, Info.SubId, CatData.Status.looked);
				}
				else if (m_Id != 0)
				{
					this.gameObject.SetActive(false);
				}
			}

			ssSprite.SetAnime(CatSprite.AnimationType.wait_01, 0);
			// Initial facing is a 50/50 pick.
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				ssSprite.SetFlip(CatSprite.FlipType.LOOK_LEFT);
			}
			else
			{
				ssSprite.SetFlip(CatSprite.FlipType.LOOK_RIGHT);
			}
			SetState(StateType.idle);
		}
		else
		{
			SetEndPos(hunting);
			// A replacement cat starts at ±NEKO_LIMIT_X on the same side as its target and keeps
			// pos.y. Example: end.x 96 starts it at x 450, and it walks in leftwards.
			m_Pos.x = (move.end.x > 0) ? NEKO_LIMIT_X : -NEKO_LIMIT_X;
			enterTime = 3.0f;

			// A prized gang that has not appeared yet replaces the normal entrance.
			if (isGangPrized && !isGangAppeared)
			{
				SetState(StateType.gangEnter);
			}
			else
			{
				SetState(StateType.enter);
			}
		}
	}
#endregion
	
#region - 行動パターン -
	//数速上げるために定数をここでいれておきます
	static int MOVE_MIN_X				= -(AppMain.BASE_SCREEN_WIDTH / 2) + 96;
	/// <summary>
	/// The field is a grid of 8 columns, 64 apart, starting at MOVE_MIN_X, and 3 rows at y =
	/// MOVE_MAX_Y - row*100 (-1, -101, -201, the MOVE_Y values). MOVE_MIN_X equals -MOVE_MAX_X,
	/// which GetNekoPoint relies on to map positions back to cells.
	/// </summary>
	static int MOVE_MAX_X				= (AppMain.BASE_SCREEN_WIDTH / 2) - 96;
	static int MOVE_MAX_Y				= -1;
	public static float[] MOVE_Y 		= new float[] { -1.0f, -101.0f, -201.0f };
	static int MOVE_POINT_NUM_X			= 8;
	static int MOVE_POINT_NUM_Y			= 3;
	
	/// <summary>
	/// NEKO_LIMIT_X is the x used to enter from and leave to. A cat at or below NEKO_FISHING_MAX_Y
	/// is outside the grid rows, and FuncIdle and FuncWalk bring it back up.
	/// </summary>
	public static float NEKO_LIMIT_X		= 450.0f;
	public static float NEKO_FISHING_MAX_Y = -320.0f;

	/// <summary>
	/// Idle dwell ranges in seconds: 3–6 s for sit and wait poses, 10–16 s for wash or sleep.
	/// </summary>
	static float IDLE_01_MIN_TIME			= 3.0f;
	static float IDLE_01_MAX_TIME			= 6.0f;
	static float IDLE_02_MIN_TIME			= 10.0f;
	static float IDLE_02_MAX_TIME			= 16.0f;

	/// <summary>
	/// Added to m_TapCountWait on every tap reaction.
	/// </summary>
	static float ANGER_WAIT_PARAM			= 1.0f;	// タップしてから怒り収まるまでパラメータ

	private static Vector3 SCALE	= new Vector3(0.8f, 0.8f, 1.0f);		// スケールを少し変更しておきます

//movestructを使った行動パターン
	//通常時の行動パターン
	public struct Move
	{
		/// <summary>
		/// Straight-line mover. Start derives the duration from distance and speed, and Update
		/// lerps by elapsed time. With isRoundTrip set, it turns at end, travels once to flap and
		/// raises isFlap for the caller.
		/// </summary>
		public Vector3 start;
		public Vector3 end;
		public Vector3 flap;
		public bool  isRoundTrip;	//往復運動するかしないか
		public bool  isFlap;	//到着したら次の座標へいくかのフラグ
		public bool  isBusy;

		private float elapsed;
		private float time;
		private float speed;
		
		/// <summary>
		/// Duration is |end - start| / speed, measured before z is overwritten with y; e.g. 400
		/// units at SPEED_WALK 200 take 2 s. Equal start and end give a duration of 0, so Update
		/// finishes on its first call.
		/// </summary>
		public void Start( float speed )
		{
			this.speed   = speed;
			this.time    = ( end - start ).magnitude / speed;
			
			start.z = start.y;
			end.z   = end.y;
			flap.z  = flap.y;
			
			elapsed  = 0;
			isBusy   = true;
			isFlap = false;
			
		}
		
		/// <summary>
		/// Returns the interpolated point while moving. On the frame elapsed reaches the duration,
		/// it clears isBusy and returns end; for a round trip it instead restarts toward flap and
		/// returns the turning point.
		/// </summary>
		public Vector3 Update( float deltaTime )
		{
			if ( isBusy )
			{
				elapsed += deltaTime;
				
				if ( elapsed < time )
				{
					return Vector3.Lerp( start, end, elapsed / time );
				}
				else
				{
					isBusy = false;
				}
			}
			
			//往復するなら到着点を折り返し点に設置しなおして・・・
			if(isRoundTrip)
			{
				// Cleared before restarting so the return leg ends normally instead of turning
				// again.
				isRoundTrip = false;
				this.start = this.end;
				this.end = flap;
				Start(speed);
				isFlap = true;
				
				return this.start;
			}
			
			return end;
		}
	}
	
	public struct ApproachMove
	{
		/// <summary>
		/// Mover for the frisk approach. Position follows a ParamOp WAVE curve, while the tilt
		/// rises from 0 to endAngle over the first half and returns to 0 over the second.
		/// </summary>
		public Vector3 start;
		public Vector3 end;
		
		public bool isBusy;

		private float elapsed;
		private float time;
		private float endAngle;
		
		public void Start(bool flip)
		{
			start.z = start.y;
			end.z = end.y;
			
			elapsed = 0;
			isBusy = true;
			
			//時間を決めます
			Vector2 tempPos = end - start;
			// Only x and y count. Duration is distance / MOVESPEED_FOXTAIL_PERSEC, so 120 units
			// take 0.5 s.
			float distance = Mathf.Sqrt(tempPos.x * tempPos.x + tempPos.y * tempPos.y);
			
			time = distance / MOVESPEED_FOXTAIL_PERSEC;
			
			//移動中回転するように走る方向から判断して角度を決定します
			float angle = Mathf.Atan2(tempPos.y, tempPos.x) * Mathf.Rad2Deg;
			// When not flipped, the angle is measured from the leftward direction. Example: a run
			// toward (-100, 36) is about 160° raw, becomes 180 - 160 = 20, and is negated to -20
			// because y is positive.
			if(flip == false)
			{
				float tempAngle = 180 - Mathf.Abs(angle);
				angle = (tempPos.y >= 0) ? -tempAngle : tempAngle;
			}

//制限つき
			if (Mathf.Abs (angle) >= MOVE_FOXTAIL_MAX_DEGREE) {
				// Tilt is clamped to ±MOVE_FOXTAIL_MAX_DEGREE; e.g. a flipped 45° run tilts only
				// 20°.
				angle = (angle < 0) ? - MOVE_FOXTAIL_MAX_DEGREE : MOVE_FOXTAIL_MAX_DEGREE;
			}

			endAngle = angle;
		}
		
		public void Update( float deltaTime, ref Vector3 pos, ref float rot)
		{
			if ( isBusy )
			{
				float calcRot = 0.0f;
				float elapsedPos = 0.0f;		// 座標計算の割合
				
				elapsed += deltaTime;
				elapsedPos = elapsed / time;
				// Progress is clamped to 1, so a long frame lands exactly on end instead of
				// overshooting.
				if (elapsedPos > 1)
				{
					elapsedPos = 1;
				}
				
				//座標の計算です
				ParamOp.GetVector3(elapsedPos, ParamOp.TYPE.WAVE, start, end, ref pos);

				//回転の計算です
				if(elapsedPos < 0.5f)
				{
					ParamOp.GetFloat (elapsedPos*2.0f, ParamOp.TYPE.ACCEL, 0, endAngle, ref calcRot);
				}
				else
				{
					ParamOp.GetFloat ((elapsedPos-0.5f)*2.0f, ParamOp.TYPE.BRAKE, endAngle, 0, ref calcRot);
				}
				rot = calcRot;
				
				// On completion pos snaps to end and isBusy clears, which FuncFrisk step 48 waits
				// for.
				if ( elapsedPos >= 1 )
				{
					pos = end;
					isBusy = false;
				}
			}
		}
	}
	
	//ジャンプ
	public struct JumpMove
	{
		/// <summary>
		/// Short hop. x and y move linearly from start to end, while jumpHeight follows a PARABOLA
		/// curve scaled by 64 and shadowScale a PARABOLA between 1 and 0.8. Start sets now to end,
		/// so Update returns end before any progress is made and after isBusy clears.
		/// </summary>
		public Vector3 start;
		public Vector3 end;
		public Vector3 now;
		
		public bool isBusy;
		
		private float elapsed;
		private float time;
		
		public void Start( float time )
		{
			start.z = start.y;
			end.z   = end.y;
			
			elapsed  = 0;
			isBusy   = true;
			
			// キャラの座標
			now      = end;
			this.time = time;
		}
		
		public Vector3 Update( float deltaTime, ref float jumpHeight, ref float shadowScale)
		{
			if ( isBusy )
			{
				float elapsedPos = 0.0f;		// 座標計算の割合
				
				elapsed += deltaTime;
				elapsedPos = elapsed / time;
				if ( elapsedPos > 1 )
				{
					elapsedPos = 1;
				}
				
				//ジャンプ
				ParamOp.GetVector3(elapsedPos, ParamOp.TYPE.LINEAR, start, end, ref now);
				
				//ジャンプの高さ
				ParamOp.GetFloat(elapsedPos, ParamOp.TYPE.PARABOLA, 0, 1, ref jumpHeight);
				jumpHeight *= 64;
				
				//影の大きさを変更する
				ParamOp.GetFloat(elapsedPos, ParamOp.TYPE.PARABOLA, 1f, 0.8f, ref shadowScale);
				
				if ( elapsedPos >= 1 )
				{
					now = end;
					isBusy = false;
				}
			}
			
			return now;
		}
	}
	#endregion - 行動パターン -

#region - State -

	//ゲームスタート時に登場するときの処理
	private void FuncEnter()
	{
		// Step 0 waits out enterTime, and step 16 aims at move.end (already picked by SetEndPos)
		// and faces the walk direction. Step 32 walks there, marks the cat looked and switches to
		// idle.
		switch ( m_Cond )
		{
			case 0:	// 最初登場するときに待ち時間を設ける
				enterTime -= deltaTime;
				if (enterTime < 0) {
					m_Cond = 16;
				}
				break;
			case 16:	// 移動方向ごとの表示向きを決める
				move.start.x = m_Pos.x;
				move.start.y = m_Pos.y;
				
				action = ActionType.walk;
				ssSprite.SetAnime(CatSprite.AnimationType.walk_01, 0); 
				if (move.start.x < move.end.x)
				{
					ssSprite.SetFlip(CatSprite.FlipType.LOOK_RIGHT);
					
				}
				else
				{
					ssSprite.SetFlip(CatSprite.FlipType.LOOK_LEFT);
				}
				move.Start(SPEED_WALK);
				m_Cond = 32;
				break;
			case 32:
				m_Pos = move.Update(deltaTime);
				if (move.isBusy == false) {
					CatData.SaveCatData(Info.Id, Info.SubId, CatData.Status.looked);
					// move.start keeps the arrival point for later trips.
					move.start = m_Pos;
					SetState(StateType.idle);
				}
				break;
		}
	}

	private void FuncIdle()
	{
		// Reduced every frame, including in steps that do not read it.
		idleTime -= deltaTime;
		switch ( m_Cond )
		{
			case 0:
				// A cat off screen, or below the fishing line, is sent back through the entrance
				// walk to a free cell.
				if (Math.Abs (m_Pos.x) > AppMain.BASE_SCREEN_WIDTH / 2)
				{
					SetEndPos (hunting);
					SetState (StateType.enter);
				}
				else if (m_Pos.y < NEKO_FISHING_MAX_Y)
				{
					SetEndPos (hunting);
					SetState (StateType.enter);
				}
				else
				{
					CatData cd = CatData.GetCatDataById(Info.Id, Info.SubId);
					if (cd == null || cd.GotCount == 0)
					{
						// The like bubbles are laid out in enum order by wand type, so item01
						// plus (favourite - 1) picks the bubble for the favourite wand. This
						// assumes GetLoveJyarashi returns 1 or more.
						reaction.SetAnime(Reaction.ReactionType.item01 + ((int)Info.GetLoveJyarashi() - 1), 0, ssSprite.GetFlip());
					}
					
					// Pose choice: a cat already in wait_01 sits if it can sit. Otherwise a cat
					// that can sit waits half the time, and in every remaining case sit_01 is
					// used.
					if (ssSprite.AnimeType == CatSprite.AnimationType.wait_01 && Info.IsSitAnime == 1)
					{
						ssSprite.SetAnime(CatSprite.AnimationType.sit_01,0);
					}
					else if (UnityEngine.Random.Range(0, 2) == 0 && Info.IsSitAnime == 1)
					{
						ssSprite.SetAnime(CatSprite.AnimationType.wait_01,0);
					}
					else
					{
						//顔は洗わない
						ssSprite.SetAnime(CatSprite.AnimationType.sit_01,0);
					}
					// After 3–6 s, step 48 decides what comes next.
					idleTime = UnityEngine.Random.Range(IDLE_01_MIN_TIME, IDLE_01_MAX_TIME);
					m_Cond = 48;
				}
				break;
			case 16: 
				// Half the time the cat walks to a free cell on its current row, though FuncWalk
				// may still change the row. Otherwise it washes or sleeps (step 32) only when no
				// animation is set, and in every other case goes back to step 0.
				if (UnityEngine.Random.Range(0, 2) == 0)
				{
					//端まで移動する
					SetEndPos(hunting);
					SetState (StateType.walk);
					// SetState does not touch move, so this row override is still in place when
					// FuncWalk step 0 runs.
					move.start.y = move.end.y = m_Pos.y;
				}
				else
				{
					//アニメーションがなければ顔洗い・眠りへ
					if (ssSprite.AnimeType == CatSprite.AnimationType.none)
					{
						m_Cond = 32;
					}
					else
					{
						//一回目の処理に戻る
						m_Cond = 0;
					}
				}
				break;				
			case 32:
				reaction.gameObject.SetActive(false);
				// Washing needs IsWashAnime and a 50% roll. WashAnimeLoop 1 plays it with count 0,
				// otherwise with count 1; step 48 handles the end of a single play.
				if (UnityEngine.Random.Range(0, 2) == 0 && Info.IsWashAnime == 1)
				{
					if (Info.WashAnimeLoop == 1)
						ssSprite.SetAnime(CatSprite.AnimationType.wash_face_01, 0); 
					else
						ssSprite.SetAnime(CatSprite.AnimationType.wash_face_01, 1); 
				}
				else
				{
					ssSprite.SetAnime(CatSprite.AnimationType.sleep_01, 0); 
				}
				// Wash or sleep lasts 10–16 s.
				idleTime = UnityEngine.Random.Range(IDLE_02_MIN_TIME, IDLE_02_MAX_TIME); 
				m_Cond = 48;
				break;
			case 48:
				if (idleTime < 0)
				{
					// Once stay time is used up, the cat leaves when playerData.tutorial equals 1.
					// Otherwise it remains in this step.
					if (stayTime <= 0.0f)
					{
						if (AppData.GetInstance ().playerData.tutorial == 1)
							SetState(StateType.leave);
					}
					else
					{
						// Seated or waiting cats move on to step 16 and may walk, while washing,
						// noticing or sleeping cats pick a new pose in step 0. Any other animation
						// keeps the cat in this step.
						switch (ssSprite.AnimeType)
						{
							case CatSprite.AnimationType.sit_01:
							case CatSprite.AnimationType.wait_01:
								m_Cond = 16;
							break;
							case CatSprite.AnimationType.wash_face_01:
							case CatSprite.AnimationType.notice_01:
							case CatSprite.AnimationType.sleep_01:
								m_Cond = 0;
							break;
						}
					}
				}
				else if(ssSprite.AnimeType == CatSprite.AnimationType.wash_face_01
					&& !ssSprite.IsPlaying() 
					&& Info.WashAnimeLoop == 0)//1回づつ再生に変えた動物の処理
				{
					// A single wash ended before idleTime ran out, so the cat sits and uncaught
					// cats get the favourite-wand bubble again after step 32 hid it.
					ssSprite.SetAnime(CatSprite.AnimationType.sit_01,0);
					CatData data = CatData.GetCatDataById(Info.Id, Info.SubId); 
					if (data == null || data.GotCount == 0)
					{
						reaction.SetAnime(Reaction.ReactionType.item01 + ((int)Info.GetLoveJyarashi() - 1), 0, ssSprite.GetFlip());
					}
				}
				break;
		}
	}
	
	#endregion
	#region - FuncWalk -
	
	void FuncWalk() 
	{ 
		switch ( m_Cond )
		{
			case 0:
			{
				// Step 0 builds the trip from the current position to move.end, which SetEndPos,
				// EndFrisk or FuncIdle set before the state change.
				move.start = m_Pos;

				//下画面にいたら複数の座標もとめてひとつの座標に設定させます
				bool minusFlag = false;
				// At or below the fishing line the trip is one-way and upward: to a random row
				// when tutorial equals 1, otherwise to the bottom row (-201).
				if (m_Pos.y <= NEKO_FISHING_MAX_Y)
				{
					minusFlag = true;
					move.isRoundTrip = false;
				}

				// When tutorial equals 1, an ordinary walk also changes row half the time.
				if (AppData.GetInstance().playerData.tutorial == 1)
				{
					if (minusFlag || UnityEngine.Random.Range(0, 2) == 0)
					{
						move.end.y = MOVE_Y[UnityEngine.Random.Range(0, MOVE_POINT_NUM_Y)];
					}
				}
				else
				{
					if (minusFlag)
					{
						move.end.y = MOVE_Y[2];
					}
				}

				action = ActionType.walk;
					
				//走るモーションをランダムで設定させます
				if (Mathf.Abs (move.end.x - move.start.x) >= AppMain.BASE_SCREEN_WIDTH / 2)
				{
					// A run needs a horizontal distance of at least half the screen, a 50% roll
					// and a run animation; shorter trips always walk.
					if (UnityEngine.Random.Range(0, 2) == 0 && Info.IsRunAnime == 1)
					{
// ランモーション
						ssSprite.SetAnime(CatSprite.AnimationType.run_01,0);
						move.Start(SPEED_RUN);
					}
					else
					{
//通常モーション
						ssSprite.SetAnime(CatSprite.AnimationType.walk_01,0);
						move.Start(SPEED_WALK);
					}
				}
				else
				{
					//短い距離だったら絶対に走らないでゆっくり歩く
					move.Start(SPEED_WALK);
					ssSprite.SetAnime(CatSprite.AnimationType.walk_01,0);
				}
				
				//移動方向ごとの表示を決める
				if (move.start.x < move.end.x)
				{
					ssSprite.SetFlip(CatSprite.FlipType.LOOK_RIGHT);
					
				}
				else
				{
					ssSprite.SetFlip(CatSprite.FlipType.LOOK_LEFT);
				}
				
				//まだ捕まえていない猫なら好きなじゃらしを表示します
				CatData cd = CatData.GetCatDataById(Info.Id, Info.SubId);
				if (cd == null || cd.GotCount == 0)
				{
					reaction.SetAnime(Reaction.ReactionType.item01 + ((int)Info.GetLoveJyarashi() - 1), 0, ssSprite.GetFlip());
				}

				m_Cond = 16;
			}
			break;
			//往路
			case 16: 
	    		m_Pos = move.Update(deltaTime);
		
				// Move.Update raises isFlap at the turn of a round trip. The sprite flips, its
				// current animation restarts and the flag is consumed.
				if (move.isFlap)
				{
					if ((ssSprite.GetFlip() == CatSprite.FlipType.LOOK_LEFT))
					{
						ssSprite.SetFlip(CatSprite.FlipType.LOOK_RIGHT);
					}
					else
					{
						ssSprite.SetFlip(CatSprite.FlipType.LOOK_LEFT);
					}
					ssSprite.SetAnime(ssSprite.AnimeType,0);
					move.isFlap = false;
				}
				
				// On arrival, threat is tried before playful. A successful CheckFriskCat has
				// already called SetState, so the idleTime set afterwards becomes the 10–16 s
				// encounter length that EndFrisk checks.
				if (!move.isBusy) 
				{	
					//モーション変更
					if (!CheckFriskCat(StateType.threat, ActionType.threat))
					{
						if (!CheckFriskCat (StateType.playful, ActionType.playful))
						{
							SetState(StateType.idle);		// タスク　→　SetState 対応
						}
						else
						{
							reaction.gameObject.SetActive(false);
							idleTime = UnityEngine.Random.Range(IDLE_02_MIN_TIME, IDLE_02_MAX_TIME);
						}
					}
					else
					{
						reaction.gameObject.SetActive(false);
						idleTime = UnityEngine.Random.Range(IDLE_02_MIN_TIME, IDLE_02_MAX_TIME);
					}
				}
	    	break;
    	}
    }
	
	#endregion - FuncWalk -
 	
	#region - FuncLeave -
	private void FuncLeave()
	{	 
		switch ( m_Cond )
		{
			case 0:
			{
			//画面の端を指定して移動をさせる
				move.start = m_Pos;

				// The exit side is opposite the current facing: a left-facing cat turns right and
				// heads to +NEKO_LIMIT_X, and the reverse. The cat stays on its row and runs if it
				// has a run animation.
				if ((ssSprite.GetFlip() == CatSprite.FlipType.LOOK_LEFT))
				{
					move.end.x = NEKO_LIMIT_X;
					ssSprite.SetFlip(CatSprite.FlipType.LOOK_RIGHT);
				}
				else
				{
					move.end.x = -NEKO_LIMIT_X;
					ssSprite.SetFlip(CatSprite.FlipType.LOOK_LEFT);
				}
				move.end.y = m_Pos.y;
				
				//走れる猫は走って帰る
				if (Info.IsRunAnime == 1)
				{
					action = ActionType.run;
					ssSprite.SetAnime(CatSprite.AnimationType.run_01,0);
					move.Start(SPEED_RUN);
				}
				else
				{
					action = ActionType.walk;
					ssSprite.SetAnime(CatSprite.AnimationType.walk_01,0);
					move.Start(SPEED_WALK);
				}

				m_Cond = 16;
			}
			break;
			//往路
			case 16: 
	    		m_Pos = move.Update(deltaTime);
		
				// finished has no handler, so the cat simply stays at the exit point.
				if ( move.isBusy == false )
				{
					SetState(StateType.finished);		// タスク　→　SetState 対応
				}
	    	break;
    	}
	}
	#endregion
	
	#region - PlayFoxtail -
	private void FuncPlayFoxtail()
	{
		// length stays 0 without tip overlap, because ChkFoxTailLengthEx writes it only on a hit.
		float length = 0.0f;
		bool isHitHead = ChkFoxTailLengthEx(ref length);
		
		//範囲外の時の猶予時間
		if (isHitHead)
		{
			// A hit refills the grace time. While the grace time runs out, the cat counts as hit
			// but with length 9999, which can never pass the capture test length <=
			// CollisionRadius.
			m_OutOfAreaGraceTime = Info.GetIsAreaTime();
		}
		else
		{
			m_OutOfAreaGraceTime -= deltaTime;
			if (m_OutOfAreaGraceTime > 0)
			{
				isHitHead = true;
				length = 9999.0f;
			}
			else
			{
				m_OutOfAreaGraceTime = 0;
			}
		}
		
		switch ( m_Cond )
		{
 			// Step 0 plays the notice sound and one notice animation, and marks the first play
 			// pass.
 			case 0:	//じゃらしに気付く
				m_FoxtailFirstPlay = true;
				m_JyareCount = 0;
				if (nekoAudio[(int)Audio.notice] != null)
				{
					nekoAudio[(int)Audio.notice].Play();
				}
				ssSprite.SetAnime(CatSprite.AnimationType.notice_01, 1);
				action = ActionType.notice;
 				m_Cond = 16;
			break;
			
			case 16: // ねこがじゃらしに反応する: 反応アニメが終わったら次へ
				if (ssSprite.IsAnimationFinished() == false)
					break;

				m_Cond = 32;
			break;
			
			case 32:
				m_Cond = 256;
				break;
			
			//アニメーションを選択
			case 256:
				// If the tip is still in range the cat turns toward it; if not, the session ends
				// (0x9999).
				if(isHitHead)
				{
					m_Cond = 512;
				}
				else
				{
					m_Cond = 0x9999;
				}
				break;

			case 512:
                // watch_2_01 is used when the tip is inside the view cone of the current facing,
                // and watch_01 otherwise.
                if (GetFoxTailDir() == false)
				{
					if (ssSprite.GetAnime () != CatSprite.AnimationType.watch_01)
                    	ssSprite.SetAnime (CatSprite.AnimationType.watch_01, 0);
                }
                else
				{
					if (ssSprite.GetAnime() != CatSprite.AnimationType.watch_2_01)
                    	ssSprite.SetAnime(CatSprite.AnimationType.watch_2_01, 0);
                }
				m_Cond = 1024;
			break;
	
			case 1024: //反応時間と揺れの集計を初期化します
				// After the first pass, the cat waits Info.GetReactionTime() seconds before
				// deciding. The first pass uses 0, so its decision comes on the first frame of
				// step 1040.
				if(m_FoxtailFirstPlay == false)
				{
					m_ReactionTime = Info.GetReactionTime();
				}
				else
				{
					m_ReactionTime = 0.0f;
				}
				
				m_ShakePowerSum = 0.0f;
				m_ShakeCountTotal = 0;
				m_AnimeChangeWait = 0;
				m_Cond = 1040;
			break;
			
			// Entry after a swat. The reset is the same, but the look update waits
			// Info.GetAnimeChangeWait() frames at 60 per second; e.g. 30 gives 0.5 s.
			case 1029: //反応時間と揺れの集計を初期化します
				m_ReactionTime = Info.GetReactionTime();
				m_ShakePowerSum = 0.0f;
				m_ShakeCountTotal = 0;
				m_AnimeChangeWait = (1.0f / 60.0f) * Info.GetAnimeChangeWait();
				m_Cond = 1040;
			break;
			
			case 1040: //じゃらしで遊んでいる
				if(isHitHead)
				{
					// When the look timer runs out, the look direction is re-evaluated.
					m_AnimeChangeWait -= deltaTime;
					if (m_AnimeChangeWait < 0)
					{

                        if (GetFoxTailDir() == false)
                        {
                            if (ssSprite.GetAnime() != CatSprite.AnimationType.watch_01)
                                ssSprite.SetAnime(CatSprite.AnimationType.watch_01, 0);
                        }
                        else
                        {
                            if (ssSprite.GetAnime() != CatSprite.AnimationType.watch_2_01)
                                ssSprite.SetAnime(CatSprite.AnimationType.watch_2_01, 0);
                        }
                        m_AnimeChangeWait = (1.0f / 60.0f) * Info.GetAnimeChangeWait();
					}

					//平均パワー情報を取得
					m_ShakePowerSum += hunting.foxtail.GetShakePower();
					m_ShakeCountTotal++;

					//反応時間が経過したら次の行動を決めます
					m_ReactionTime -= deltaTime;
					if (m_ReactionTime < 0)
					{
                        float averagePower = m_ShakePowerSum / m_ShakeCountTotal;
                        if (m_FoxtailFirstPlay == false && averagePower <= Info.GetFoxtailShakePower())
                        {
							AppDebug.Log ("じゃらしがゆれていない");
                            //遊ばなかった
                            m_Cond = 0x9999;
                            break;
                        }
						// Decision order: a tip within reach of the leg top leads to a swat
						// (1280), and the first pass otherwise waits again (1024). A tip inside
						// the body radius leads to the catch jump (1536), and anything else waits
						// again.
						AppDebug.Log ("じゃらし平均揺れ:" + (averagePower));

						//じゃらしに届く位置ならじゃれる演出を開始させます
						if (ChkReg2FoxTailLength() <= Info.GetFoxtailPlayLength())
						{
							m_Cond = 1280;
						}
						else if (m_FoxtailFirstPlay)
						{
							m_Cond = 1024;
						}
						//当たり判定内なら捕獲演出
						else if (length <= CollisionRadius)
						{
							m_Cond = 1536;
						}
						else
						{
							m_Cond = 1024;
						}
                    }
                }
                else
                {
					AppDebug.Log ("範囲外に出た");

					// 遊んでいない
					m_Cond = 0x9999;
				}
				// Cleared on every pass through 1040, so only the first pass gets the special
				// treatment.
				m_FoxtailFirstPlay = false;
				break;

			case 1280:
				m_SubCond = 0;
				m_Cond = 1296;
				break;
			
			case 1296:
				// PlayFoxTail returns false when its swat is done. More swats than
				// Info.GetJyareCount() lead to the catch jump; e.g. a count of 2 jumps after the
				// third swat.
				if (PlayFoxTail() == false)
				{
					++m_JyareCount;

					if (m_JyareCount > Info.GetJyareCount())
					{
						m_Cond = 1536;
					}
					else
					{
						m_Cond = 1029;
					}
				}
				break;
				
			//猫を飛ばした状態にしておく
			case 1536:
				// m_IsCatchStart is public and true only during this jump; landing and SetState
				// clear it.
				m_IsCatchStart = true;
				
				m_JumpHeight = 0;		// キャッチ連打したとき対策
				m_ShadowScale = 1.0f;

				ssSprite.SetFlip( ChkFoxTailFlip() );

				m_JumpMove.start = m_Pos;
				// The jump aims at the point where the leg top meets the tip, limited by
				// GetDestJumpedCorrect to CollisionRadius, and lasts 0.25 s.
				m_JumpMove.end   = GetDestJumpedCorrect (m_Pos, CollisionRadius);

				m_JumpMove.Start(0.25f);
				ssSprite.SetAnime(CatSprite.AnimationType.catch_01,0);
				m_Cond = 1552;
				break;
			
			// Every jump frame asks hunting whether another cat's capture collides with this one.
			// If it does, the cat slips (1792, slip_01 with count 6) and then leaves.
			case 1552:
				// キャッチしている最中に他の猫が捕獲を行なっていないか判定します
				if( hunting.HitChkToFishingCats( m_Id ) == true )
				{
					// 他の猫が捕獲を行なっていたら失敗処理へ
					m_JumpHeight = 0;		// キャッチ連打したとき対策
					m_ShadowScale = 1.0f;
					m_Cond = 1792;
				}
				else
				{
					//ジャンプ中の座標を更新します
					m_Pos = m_JumpMove.Update(deltaTime, ref m_JumpHeight, ref m_ShadowScale);
					if (m_JumpMove.isBusy == false)
					{
						// After landing, the swat count restarts. A landing at or below the
						// fishing line walks the cat back up; otherwise play resumes at 1024.
						m_IsCatchStart = false;
						m_JyareCount = 0;

						// 目標座標が画面の下にあったら
						if (m_JumpMove.end.y <= NEKO_FISHING_MAX_Y) {
							SetState(Neko.StateType.walk);
						}
						else
						{
							m_Cond = 1024;
						}
					}
				}
				break;
			
//捕獲失敗
			case 1792:
				ssSprite.SetAnime(CatSprite.AnimationType.slip_01, 6);		// タスク→モーション切り替え
				m_Cond = 1808;
				
				break;
			
			case 1808:
				if (ssSprite.IsAnimationFinished() == false)
					break;
				
				// じゃらしで捕獲失敗した場合は退場処理へ
				SetState(Neko.StateType.leave);
				break;
			
			case 0x9999:
				// The exit waits until the notice sound has finished. It then starts the cooldown
				// that checkCollision reads and returns to idle.
				if(nekoAudio[(int)Audio.notice] != null && nekoAudio[(int)Audio.notice].isPlaying)
					break;
				//終了時は待機状態に戻すようにしておきます
				m_PlayInterval = Info.GetPlayFoxtailInterval();
				SetState(Neko.StateType.idle);		// タスク　→　SetState 対応
				break;
		}
	}
	
	//目的の猫じゃらしを検出しながらモーションを制御します
	bool PlayFoxTail()
	{
		// Returns true while the swat sequence is still running.
		bool func = true;
		
		switch (m_SubCond)
		{
			//先にどれを選択するかを決めます
			case 0:
				int random = UnityEngine.Random.Range (0, 2);
				// m_Flip selects the fish_3/fish_4 pair when the cat does not face left, and
				// fish_5/fish_6 otherwise.
				m_Flip = ssSprite.GetFlip () != CatSprite.FlipType.LOOK_LEFT;
				
				// Half the swats are a single play stretched over 0.5–1.5 s. The other half loop
				// 2–4 times (the integer Random.Range excludes its upper bound) over 1–2.5 s and
				// add a follow-up in step 16.
				if (random <= 0)
				{
					//不規則だったら演出
					float playTime = UnityEngine.Random.Range (0.5f, 1.5f);
					int loopCount = UnityEngine.Random.Range (1, 2);
					
					ssSprite.SetAnime (((m_Flip) ? CatSprite.AnimationType.fish_3_01 : CatSprite.AnimationType.fish_5_01), 1, playTime);
					AppDebug.Log ("TYPE:0");
					m_SubCond = 256;
				}
				else
				{
					//一定だったら演出する
					float playTime = UnityEngine.Random.Range (1f, 2.5f);
					int loopCount = UnityEngine.Random.Range (2, 5);
					
					ssSprite.SetAnime (((m_Flip) ? CatSprite.AnimationType.fish_3_01 : CatSprite.AnimationType.fish_5_01), loopCount, playTime);
					AppDebug.Log ("TYPE:1");
					m_SubCond = 16;
				}
				break;
				
			//一定だったら演出する
			case 16:
				if (ssSprite.IsAnimationFinished() == false)
					break;
				
				ssSprite.SetAnime (((m_Flip) ? CatSprite.AnimationType.fish_4_01 : CatSprite.AnimationType.fish_6_01), 1);
				m_SubCond = 256;
				break;
				
			//次のモーションにいって処理を終わる判定を行う
			case 256:
				if (ssSprite.IsAnimationFinished() == false)
					break;

				m_SubCond = 512;
				break;
			
			//じゃらしの方向をむきます
			case 512:
				// Step 512 turns the cat toward the tip, as FuncPlayFoxtail step 512 does, and
				// reports completion.
				if (GetFoxTailDir() == false)
				{
					if (ssSprite.GetAnime () != CatSprite.AnimationType.watch_01)
						ssSprite.SetAnime (CatSprite.AnimationType.watch_01, 0);
				}
				else
				{
					if (ssSprite.GetAnime() != CatSprite.AnimationType.watch_2_01)
						ssSprite.SetAnime(CatSprite.AnimationType.watch_2_01, 0);
				}
				
				//遊ぶ演出終了
				func = false;
				break;
		}
		return func;
	}

	#endregion
	
	#region - jumpAnime -
	private void FuncJumpedWait()
	{
		switch ( m_Cond )
		{
			//じゃらしを掴んだＳＥを再生しておきます
			case 0:
			{
				// Step 0 plays the catch sound and starts a fast move at speed 1024 from the
				// current position. Its duration uses whatever move.end holds at that moment.
				if (nekoAudio[(int)Audio.catch_] != null)
				{
					nekoAudio[(int)Audio.catch_].Play();
				}
				
				//じゃらしに吸い込まれる
				this.move.start = m_Pos;
				this.move.isRoundTrip = false;
				this.move.Start(1024.0f);
				
				m_Cond = 16;
			}
			break;
			
			//じゃらしをとっている
			case 16:
			{
				// The target is re-read every frame so the cat follows a moving tip. Move.Update
				// lerps toward this end using the duration fixed in step 0.
				this.move.end = GetCaughtFoxtailPos();
				
				this.m_Pos = this.move.Update(deltaTime);
				
				if(this.move.isBusy == false)
				{
//振動を開始させます
					VibrateScript.vibrate(500);
					SetState(Neko.StateType.fishing);
				}
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Returns the caught position for the current tip when it lies within MaxLength in x-y; e.g.
	/// 80 away with MaxLength 100 returns it unchanged. Beyond that, the target is pulled back
	/// along the direction from sta.
	/// </summary>
	private Vector3 GetDestJumpedCorrect (Vector3 sta, float MaxLength) {
		
		// このねこを飛ばした位置
		var newPos = GetCaughtFoxtailPos ();
		// z mirrors y, matching the depth rule in Update.
		newPos.z = newPos.y;
		
		// じゃらしから対象ネコまでのベクトル
		Vector3 vec = newPos - sta;
		// じゃらしから対象ネコまでの距離
		float   len = Mathf.Sqrt (vec.x * vec.x + vec.y * vec.y);
		
		// 距離が移動距離以上だったら
		if (len > MaxLength) {
			
			// ベクトル単位化・向きだけの値に
			vec.Normalize ();
			// 移動距離をかけて、最大移動距離の分だけ移動
			newPos = sta + vec * MaxLength;
		}
		
		return newPos;
	}
	
	#endregion
	
	#region - action -
	//じゃらしの先端に捕獲中のネコの座標を持ってくる
	private void FuncFoxtailFishing()
	{
		//距離の計算もふくめて捕獲中の座標に持ってきます
		m_Pos = GetCaughtFoxtailPos ();
	}
	
	//じゃらしを取り終わった！
	private void FuncFoxtailRolling()
	{
		switch ( m_Cond )
		{
			//しばらくじゃらしを掴んだ演出を挿入で
			case 0:
			{
				// Step 0 plays the fail sound and the slip animation once. Step 16 then holds the
				// cat until another SetState.
				if (nekoAudio[(int)Audio.fail] != null)
				{
					nekoAudio[(int)Audio.fail].Play();
				}	
				
				action = ActionType.roll;
				ssSprite.SetAnime(CatSprite.AnimationType.slip_01, 0);
				m_Cond = 16;
			}
			break;
			
			case 16:
			{
				break;
			}
		}
	}

	//じゃらし取得失敗時の演出
	private void FuncFailed()
	{
		// Runs every frame in the failed state. When tutorial equals 1, the cat leaves on the
		// first frame, so the fail sound starts only once.
		if (nekoAudio[(int)Audio.fail] != null)
		{
			nekoAudio[(int)Audio.fail].Play();
		}
		if(AppData.GetInstance().playerData.tutorial == 1)
		{
			// Failing against a prized, not yet challenged gang records the challenge and brings
			// the other instances back. m_Id 1 enters from x 400 and the others from -400, on the
			// top row, 1 s later.
			if (Info.IsGang)
			{
		    bool isPrized = ChallengeInfo.IsGangPrized(appData.playerData.selectedArea - 1);
		    bool isChallenged = appData.playerData.GetGangChallenge(appData.playerData.selectedArea - 1) == PlayerData.Status.got;
				
				if(isPrized && !isChallenged)
				{
			        appData.playerData.SetGangChallenge(appData.playerData.selectedArea - 1, PlayerData.Status.got);
			        
					for (int i = 0 ; i < Hunting.MAX_NEKO ; i++) {
						Neko n = hunting.GetNekoInstance(i);
						if (n != this) {
							
							n.m_Pos = n.m_Id == 1 ? new Vector3 (400, MOVE_Y[0], 0) : new Vector3 (-400, MOVE_Y[0], 0);
							n.gameObject.SetActive(true);
							n.SetEndPos(hunting);
							n.enterTime = 1.0f;
							n.SetState(StateType.enter);
						}
					}
				}
			}
			SetState(Neko.StateType.leave);		// タスク　→　SetState 対応
		}
	}
	#endregion - action -
	
#region - 猫ともだち処理 -
	//お触り中の処理
	private void FuncFrisk(Neko.StateType state)
	{
		// Counts down the encounter time set by FuncWalk; only the owner's EndFrisk reads it.
		idleTime -=	deltaTime;
		// A null partner means SetState on the other cat broke the pairing, so this cat walks off
		// to a free cell.
		if (m_PartnerNeko == null)
		{
			SetEndPos(hunting);
			SetState(Neko.StateType.walk);		// タスク　→　SetState 対応

			return;
		}
		else
		{
			//お触りを仕掛けた側が相手に近づき、相方はその場で待機しています
			if (m_OwnerFlag)
			{
				//相方のお触りが終わったのか判定
				if (EndFrisk(state))
				{
					//確認用
					m_OwnerFlag = false;
					return;
				}
				
				// Owner steps: 0 sets the target beside the partner, 16 cancels if another cat
				// hits the sprite, 32 starts the run after the notice animation, 48 approaches and
				// 64 runs the playful turns. Threat ends in step 256, which has no case and holds
				// until EndFrisk.
				switch (m_Cond)
				{
					case 0:
					{
						move.start = m_Pos;

						float tempOffset;
						if (state == Neko.StateType.playful)
						{
							// The owner stops on its own side of the partner: FRISK_DIST (120)
							// away for playful, 128 for threat. Example: owner at x -200 and
							// partner at 100 give a target of x -20.
							tempOffset = (m_Pos.x < m_PartnerNeko.m_Pos.x) ? -FRISK_DIST : FRISK_DIST;
						}
						else
						{
							tempOffset = (m_Pos.x < m_PartnerNeko.m_Pos.x) ? -128 : 128;
						}
						
						approachMove.start = m_Pos;
						approachMove.end.x = move.end.x = m_PartnerNeko.m_Pos.x + tempOffset;
						approachMove.end.y = move.end.y = m_PartnerNeko.m_Pos.y;
						
						//回転にそって移動を位置を決定する道を見つけます
						float rot = 0.0f;
						Vector3 pos = new Vector3(0.0f, 0.0f, 0.0f);
						// SetState has already cleared approachMove.isBusy and Start has not run
						// yet, so this call leaves pos and rot at zero and m_Rot starts untilted.
						approachMove.Update(deltaTime, ref pos, ref rot);

						//以前の向きと回転を設定しておきます
						m_Rot = Quaternion.Euler(0, 0, rot);

						m_Cond = 16;
					}
					break;
					
					case 16:	//他の猫に触られていたらキャンセル処理
						// SetState and EndFrisk reset HitId to -1. Any other value that is not the
						// partner's id returns both cats to idle.
						if (ssSprite.HitId != -1 && ssSprite.HitId != m_PartnerNeko.m_Id)
						{
							m_PartnerNeko.SetState(StateType.idle);
							this.m_Rot = Quaternion.Euler(0, 0, 0);
							SetState(Neko.StateType.idle);
						}
						else
						{
							ssSprite.SetAnime(CatSprite.AnimationType.notice_01, 1);
							m_Cond = 32;
						}
	    		    break;
					
		    	    case 32:
						//気付きモーションが終わったら相手に向かって走ります
						if (ssSprite.IsAnimationFinished())
						{
							bool isFlip = false;
							
							//座標にあわせて向きをかえます
							if (m_Pos.x < m_PartnerNeko.m_Pos.x)
							{
								ssSprite.SetFlip(CatSprite.FlipType.LOOK_RIGHT);
								isFlip = true;
							}
							else
							{
								ssSprite.SetFlip(CatSprite.FlipType.LOOK_LEFT);
								isFlip = false;
							}
						
							// The partner's row type is copied before the approach starts; isFlip
							// tells ApproachMove that the cat faces right.
							heightType = m_PartnerNeko.heightType;
							approachMove.Start(isFlip);
							
							ssSprite.SetAnime(CatSprite.AnimationType.run_01, 0);
							m_Cond = 48;
						}
					    break;
					
					case 48:
					{
						//今回だけmoveアニメーションに
						float rot = 0.0f;
						Vector3 pos = new Vector3(0.0f, 0.0f, 0.0f);
						approachMove.Update(deltaTime, ref pos, ref rot);
						
						m_Pos = pos;
						m_Rot = Quaternion.Euler(0, 0, rot);
						
						if (approachMove.isBusy == false)
						{
							// Signals the waiting partner, in its step 0, that the approach is
							// done.
							this.m_PartnerMoveEnd = true;
							
							if (state == Neko.StateType.playful)
							{
								if (nekoAudio[(int)Audio.playful] != null)
								{
									nekoAudio[(int)Audio.playful].loop = true;
									nekoAudio[(int)Audio.playful].Play();
								}

								m_FriskAnimeMode = false;
								m_FriskAnimeTimeInterval = 0;
								// The partner ignores requests until the owner's first play turn
								// ends.
								m_PartnerNeko.m_FriskAnimeChgReq = false;
								
								// The integer Range(1, 3) gives 1 or 2 loops.
								float friskPlayTime = UnityEngine.Random.Range(0.5f, 2f);
								int friskLoopCount = UnityEngine.Random.Range(1, 3);

								reaction.SetAnime(Reaction.ReactionType.playful, 0, ssSprite.GetFlip());
								ssSprite.SetAnime(CatSprite.AnimationType.play_01, friskLoopCount, friskPlayTime);
								m_Cond = 64;
							}
							else
							{
								if(nekoAudio[(int)Audio.threat] != null)
								{
									nekoAudio[(int)Audio.threat].loop = true; 
									nekoAudio[(int)Audio.threat].Play();
								}

								reaction.SetAnime(Reaction.ReactionType.threat, 0, ssSprite.GetFlip());
								ssSprite.SetAnime(CatSprite.AnimationType.threat_01, 0);
								// Threat has no further owner step; the looping threat sound and
								// animation continue until EndFrisk or another SetState.
								m_Cond = 256;
							}
						}
					}
						break;
					
			    	case 64:
						// On the owner's turn, its play animation ends, 0.1–0.3 s pass, and it
						// sleeps and asks the partner to play. On the partner's turn, once the
						// partner has taken the request and its animation has ended, another pause
						// passes. The owner then plays again and asks the partner to sleep.
						if (m_FriskAnimeMode == false)
						{
							if (ssSprite.IsAnimationFinished())
							{
								m_FriskAnimeTimeInterval -= deltaTime;
	
								if (m_FriskAnimeTimeInterval < 0)
								{
									ssSprite.SetAnime(CatSprite.AnimationType.sleep_01, 0);
									m_FriskAnimeTimeInterval = UnityEngine.Random.Range(0.1f, 0.3f);
									
									m_FriskAnimeMode = true;
									m_PartnerNeko.m_FriskAnimeChgReq = true;
									m_PartnerNeko.m_FriskAnimeReqType = CatSprite.AnimationType.play_01;
								}
							}
						}
						else
						{
							if (m_PartnerNeko.m_FriskAnimeChgReq == false)
							{
								//相方のモーション終了とクールタイムを待ちます
								if (m_PartnerNeko.ssSprite.IsAnimationFinished())
								{
									m_FriskAnimeTimeInterval -= deltaTime;
		
									if (m_FriskAnimeTimeInterval < 0)
									{
										float friskPlayTime = UnityEngine.Random.Range (0.75f, 2.0f);
										int friskLoopCount = UnityEngine.Random.Range (1, 3);
										
										ssSprite.SetAnime (CatSprite.AnimationType.play_01, friskLoopCount, friskPlayTime);
										m_FriskAnimeTimeInterval = UnityEngine.Random.Range (0.1f, 0.3f);
										
										m_FriskAnimeMode = false;
										m_PartnerNeko.m_FriskAnimeChgReq = true;
										m_PartnerNeko.m_FriskAnimeReqType = CatSprite.AnimationType.sleep_01;
									}
								}
							}
						}
						break;
				}
			}
			else
			{
				// Partner steps: 0 waits for the owner's m_PartnerMoveEnd, 16 faces the owner
				// after a notice, and 32 applies animation requests. Threat parks in step 256,
				// which has no case.
				switch (m_Cond)
				{
					case 0:
						//相方が近づき終わったら反応します
						if (m_PartnerNeko.m_PartnerMoveEnd)
						{
							ssSprite.SetAnime(CatSprite.AnimationType.notice_01, 1);
							m_Cond = 16;
						}
						break;
					
					case 16:
						//気付きモーションが終わったら相方の方を向きます
						if (ssSprite.IsAnimationFinished())
						{
							if (m_Pos.x < m_PartnerNeko.m_Pos.x)
							{
								ssSprite.SetFlip(CatSprite.FlipType.LOOK_RIGHT);
							}
							else
							{
								ssSprite.SetFlip(CatSprite.FlipType.LOOK_LEFT);
							}

							// Holds the last frame of walk_01 as a still pose.
							ssSprite.SetAnimeLastFrame(CatSprite.AnimationType.walk_01);
	
							if (state == Neko.StateType.playful)
							{
								reaction.SetAnime(Reaction.ReactionType.playful, 0, ssSprite.GetFlip());
								m_Cond = 32;
							}
							else
							{
								reaction.SetAnime(Reaction.ReactionType.threat, 0, ssSprite.GetFlip());
								
								if(nekoAudio[(int)Audio.threat] != null)
								{
									nekoAudio[(int)Audio.threat].loop = true; 
									nekoAudio[(int)Audio.threat].Play();
								}

								ssSprite.SetAnime(CatSprite.AnimationType.threat_01, 0);
								m_Cond = 256;
							}
						}
						break;
					
					case 32:
						//変更情報がはいっていたらモーションを変更
						if (m_FriskAnimeChgReq)
						{
							// A play_01 request gets a random 0.75–2 s play with 1–2 loops, and
							// any other request starts with count 0. Clearing the flag tells the
							// owner the request was taken.
							if (m_FriskAnimeReqType == CatSprite.AnimationType.play_01)
							{
								float friskPlayTime = UnityEngine.Random.Range (0.75f, 2f);
								int friskLoopCount = UnityEngine.Random.Range (1, 3);
								ssSprite.SetAnime (m_FriskAnimeReqType, friskLoopCount, friskPlayTime);
							}
							else
							{
								ssSprite.SetAnime (m_FriskAnimeReqType, 0);
							}
							m_FriskAnimeChgReq = false;
						}
						break;
				}
			}
		}
	}

	//猫同士が近づいたときの処理
	public bool CheckFriskCat (StateType state, ActionType action) {
		
		// じゃらし中・威嚇中・お触り中は発動させない
		if (this.action == ActionType.foxtail || this.action == ActionType.threat || this.action == ActionType.playful)
			return false;
		
		// Candidate partner ids come from Info: the love list and LoveCatLength for playful, the
		// hate list and HateCatLength for threat. Any other state leaves the list empty and
		// returns false.
		List<int> partnerCats = new List<int> ();
		float areaSize = 0;
		
		//猫確認判定幅を取得
		if (state == StateType.playful)
		{
			//隣り合わせに判定
			Info.GetLoveCats(partnerCats);
			areaSize = Info.LoveCatLength;
		}
		else if (state == StateType.threat)
		{
			//もうちょっとだけ離れた距離に判定
			Info.GetHateCats(partnerCats);
			areaSize = Info.HateCatLength;
		}

		if (partnerCats.Count == 0)	// ねこがいなければ実行しない
			return false;
		
		//ここから探索
		for (int c = 0 ; c < partnerCats.Count ; c++) {
			
			// Partner ids are searched in list order, then instance slots. The first active, idle
			// cat with a matching id that passes the position test wins.
			for (int i = 0; i < Hunting.MAX_NEKO; i++)
			{
				Neko neko = hunting.GetNekoInstance(i);

				// 自分。自分とは絡まない
				if (neko == this)
					continue;

				//今在籍してない猫ともだち候補は次
				if (neko.gameObject.activeInHierarchy == false)
					continue;

				//IDが違う場合も次
				if (neko.Info.Id != partnerCats[c])
					continue;
				
				// 条件違うねこは除くよ
				if (neko.state != StateType.idle)
					continue;
				
				// 発生条件…
				bool fire = false;
				
				// 座標の位置判定計算
				if (move.end.y + areaSize > neko.move.end.y && move.end.y - areaSize < neko.move.end.y) {
					// Both cats are compared by move.end. The partner must be less than areaSize
					// above or below, and ahead in the facing direction by less than areaSize.
					// Example: areaSize 150, this cat at (0, -101) facing right, a partner at
					// (120, -101) fires; one at (-120, -101) is behind and ignored.
					if (ssSprite.GetFlip() == CatSprite.FlipType.LOOK_RIGHT &&
					    move.end.x < neko.move.end.x){
						if (move.end.x + areaSize > neko.move.end.x) {
							fire = true;
						}
					} else if (ssSprite.GetFlip() == CatSprite.FlipType.LOOK_LEFT &&
					           move.end.x > neko.move.end.x) {
						if (move.end.x - areaSize < neko.move.end.x) {
							fire = true;
						}
					}
				}

				//発生したらタスク終了・タスク「発動」を先に登録しておく
				if (fire)
				{
					// SetState runs before the links are written because it nulls m_PartnerNeko.
					// action is assigned afterwards because SetState maps no action for threat.
					SetState (state);
					this.action = action;
					
					// この猫と、絡んだ猫のState をこれに
					m_PartnerNeko = neko;
					m_OwnerFlag = true;
					m_PartnerMoveEnd = false;
					
					// ねこの方にもパートナー
					neko.SetState (state);
					neko.action = action;
					neko.m_PartnerNeko = this;
					neko.m_OwnerFlag = false;
					neko.m_PartnerMoveEnd = false;
					
					return true;
				}
			}
		}
		
		return false;
	}
	#endregion
	
	#region - State -
	public Vector2 GetNekoPoint(Vector2 pos)
	{
		// Maps a position to cell indices using integer truncation. x index = (x + MOVE_MAX_X) /
		// 64, the inverse of MOVE_MIN_X + index*64. y index = (-y - 1) / 100, so -1, -101 and -201
		// give 0, 1 and 2, and any y ≥ 0 gives 0.
		Vector2 temp;
		temp.x = ((int)pos.x + MOVE_MAX_X) / 64;
		temp.y = (int)pos.y >= 0 ? 0 : (-(int)pos.y + MOVE_MAX_Y) / 100;
		return temp;
	}
	
	public void SetEndPos(Hunting hunting)
	{
		// Also rebinds hunting, so later calls on this cat use this reference.
		this.hunting = hunting;

		
//今いる座標以外の設置できる場所を探してエンド設定を行なっています
		List<int> templistX = new List<int>();
		List<int> templistY = new List<int>();
		
//使用中の場所を配列から削除します(foreachで削除できなかったのでここでつくっておきます)
		for (int j = 0; j < MOVE_POINT_NUM_X; j++)
		{
			templistX.Add(j);
		}
		for (int j = 0; j < MOVE_POINT_NUM_Y; j++)
		{
			templistY.Add(j);
		}

		// Occupancy is read from instances 0–2. A round-tripping cat reserves its flap cell, an
		// idle cat its current cell, and any other cat its move.end cell. Another cat removes both
		// its column and its row from the candidates; this cat removes only its current column.
		Neko[] neko = new Neko[] {
			hunting.GetNekoInstance (0),
			hunting.GetNekoInstance (1),
			hunting.GetNekoInstance (2)
		};

		foreach(Neko n in neko)
		{
			if (n != null)
			{
				Vector2 temp;
				if (n.move.isRoundTrip)
				{
					temp = GetNekoPoint (n.move.flap);
				}
				else if (n.state == StateType.idle)
				{
					temp = GetNekoPoint(n.m_Pos);
				}
				else
				{
					temp = GetNekoPoint(n.move.end);
				}

				// Cells outside the 8×3 grid, such as an off-screen x, reserve nothing, and
				// List.Remove ignores values already taken out.
				if (temp.x >= 0 && temp.x < MOVE_POINT_NUM_X && temp.y >= 0 && temp.y < MOVE_POINT_NUM_Y)
				{
					if (n != this)
					{
								templistX.Remove((int)temp.x);
								templistY.Remove((int)temp.y);
					}
					else
					{
						temp = GetNekoPoint(m_Pos);
						templistX.Remove((int)temp.x);
					}
				}
			}
		}
 
		//残りの候補からひとつ選ばせます
		if(move.isRoundTrip)
		{
			// Other cats take at most two rows, and all cats together at most three columns. So
			// when this cat is among instances 0–2, at least one row and five columns remain to
			// pick from.
			move.flap.x = MOVE_MIN_X + templistX[UnityEngine.Random.Range(0, templistX.Count)] * 64;
			move.flap.y = MOVE_MAX_Y - templistY[UnityEngine.Random.Range(0, templistY.Count)] * 100;
		}
		else
		{
			move.end.x = MOVE_MIN_X + templistX[UnityEngine.Random.Range(0, templistX.Count)] * 64;
			move.end.y = MOVE_MAX_Y - templistY[UnityEngine.Random.Range(0, templistY.Count)] * 100;
		}

		//移動先が決まったので上段か中段か下段かを切り替えます
		if (move.end.y == MOVE_Y[0])
		{
			// move.end.y matches a MOVE_Y entry exactly because both come from MOVE_MAX_Y -
			// row*100 in whole numbers.
			this.heightType = Neko.HeightType.top;
		}
		else if (move.end.y == MOVE_Y[1])
		{
			this.heightType = Neko.HeightType.middle;
		}
		else
		{
			this.heightType = Neko.HeightType.buttom;
		}
	}
	
	public void SetState(Neko.StateType state)
	{
		// Every transition records the previous state and stops looping sounds; one-shot sounds
		// such as notice keep playing.
		oldState = this.state;
//今再生中のＳＥを止めておきます
		for (int i = 0; i < nekoAudio.Length; i++)
		{
			if (nekoAudio[i] != null && nekoAudio[i].loop)
			{
				nekoAudio[i].Stop();
			}
		}
		
		// Movers, catch flag, jump height, shadow and tilt are reset so a new state never inherits
		// a half-finished trip or arc. move.start and move.end keep their values for the next
		// handler.
		this.move.isBusy			= false;
		this.approachMove.isBusy	= false;
		this.m_JumpMove.isBusy		= false;

		this.m_IsCatchStart			= false;
		
//念のためにジャンプ用変数を初期化しておきます
		this.m_JumpHeight			= 0.0f;
		this.m_ShadowScale			= 1.0f;

		this.m_Rot					= Quaternion.Euler(0, 0, 0);

		//アクションを変更します
		switch(state)
		{
			// States not listed here (walk, threat, tapRolling, gangEnter, wait, none) keep the
			// previous action; callers such as FuncWalk and CheckFriskCat set it themselves.
			case Neko.StateType.enter:
			case Neko.StateType.idle:
				this.action = Neko.ActionType.stay;
			break;
			case Neko.StateType.playfoxtail:
			case Neko.StateType.jumpedWait:
			case Neko.StateType.fishing:
			case Neko.StateType.succeed:
			case Neko.StateType.rolling:
			case Neko.StateType.failed:
				this.action = Neko.ActionType.foxtail;
			break;
			case Neko.StateType.playful:
				this.action = Neko.ActionType.playful;
			break;
			case Neko.StateType.leave:
				this.action = Neko.ActionType.escape;
			break;
			case Neko.StateType.finished:
			break;
		}
		
		// The new state's handler therefore starts at its step 0.
		m_Cond = 0;
		
		//相手側をクリアしておきます
		if(m_PartnerNeko != null)
		{

			// Breaking a pairing from either side hides both bubbles, stops the partner's playful
			// and threat loops, and clears both HitIds. It also restores the box collider and
			// unlinks both cats; the partner then finds a null link in FuncFrisk and walks off.
			this.reaction.gameObject.SetActive(false);
			this.m_PartnerNeko.reaction.gameObject.SetActive(false);
			
			if (m_PartnerNeko.nekoAudio[(int)Audio.playful] != null)
			{
				m_PartnerNeko.nekoAudio[(int)Audio.playful].Stop();
			}
			if (m_PartnerNeko.nekoAudio[(int)Audio.threat] != null)
			{
				m_PartnerNeko.nekoAudio[(int)Audio.threat].Stop();
			}
			
			ssSprite.HitId = -1;
			m_PartnerNeko.ssSprite.HitId = -1;
			
			boxCollider.size = new Vector3(128, 128, 10);
			boxCollider.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
			
			m_PartnerNeko.m_PartnerNeko			= null;
			m_PartnerNeko						= null;
		}
		
		this.state = state;
    
		if (onStateChanged != null)
		{
			// Listeners see the new state only after every reset above.
			onStateChanged(this);
		}
	}
	#endregion - State -
	
#region - Tap -
	//タップ成分を整えておきます
	private void FuncTap()
	{
		switch(m_Cond)
		{
		case 0:
			//まずは威嚇カウンタをすすめておく
			m_TapCountWait += ANGER_WAIT_PARAM;
				
				// Reaching Info.AngerMax while tutorial equals 1 makes the cat threaten and then
				// leave. Example: with AngerMax 2 and AngerDec 0.5, a second tap after 1 s outside
				// the tap reaction finds 0.5 and raises it only to 1.5.
				if (m_TapCountWait >= Info.AngerMax
					 && AppData.GetInstance ().playerData.tutorial == 1)// チュートリアル開始前は威嚇させない
				{
					// Cats with a hate range play a threat animation with sound and wait 1 s more
					// after it; others show a threat bubble over a wait pose. Both then leave from
					// step 768.
					if (Info.HateCatLength > 0.0f)
					{
						m_TapTimeWork = 1.0f;
						ssSprite.SetAnime(CatSprite.AnimationType.threat_01, 1);
						if (nekoAudio[(int)Audio.threat] != null)
						{
							nekoAudio[(int)Audio.threat].Play();
						}
					}
					else
					{
						ssSprite.SetAnime(CatSprite.AnimationType.wait_01, 1);
						reaction.SetAnime(Reaction.ReactionType.threat, 1, ssSprite.GetFlip());
					}
					m_Cond = 768;
				}
                else
                {
					// The favourite-wand bubble plays with count 1 for cats caught before, and
					// with count 0 for uncaught cats or cats with no data.
					CatData cd = CatData.GetCatDataById(Info.Id, Info.SubId);
					
					bool react = true;
					if (cd != null)
					{
						if (cd.GotCount > 0)
						{
							reaction.SetAnime(Reaction.ReactionType.item01 + ((int)Info.GetLoveJyarashi() - 1), 1, ssSprite.GetFlip());
						}
						else
						{
							react = false;
						}
					}
					else
					{
						react = false;
					}
					
					if (!react)
					{
						reaction.SetAnime(Reaction.ReactionType.item01 + ((int)Info.GetLoveJyarashi() - 1), 0, ssSprite.GetFlip());
					}

					// タップしたカテゴリーごとに反応が変わる
					if (ssSprite.AnimeCategory == CatSprite.AnimationCategory.sleep ||
					    ssSprite.AnimeCategory == CatSprite.AnimationCategory.washface) {
						// Sleeping or washing cats wake with a notice and return to idle 0.5 s
						// after it ends.
						m_TapTimeWork = 0.5f;
						ssSprite.SetAnime(CatSprite.AnimationType.notice_01, 1);
						if (nekoAudio[(int)Audio.fail] != null)
						{
							nekoAudio[(int)Audio.fail].Play();
						}
						m_Cond = 256;
                    }
					else if (ssSprite.AnimeCategory == CatSprite.AnimationCategory.wait ||
					         ssSprite.AnimeCategory == CatSprite.AnimationCategory.walk ||
					         ssSprite.AnimeCategory == CatSprite.AnimationCategory.play ||
					         ssSprite.AnimeCategory == CatSprite.AnimationCategory.threat ||
					         ssSprite.AnimeCategory == CatSprite.AnimationCategory.none ||
					         ssSprite.AnimeCategory == CatSprite.AnimationCategory.run) {
						// Awake cats roll once, then after 0.1 s slip 4–7 times (the integer Range
						// excludes 8) before returning to idle. Other animation categories go
						// straight back to idle.
						m_TapTimeWork = 0.1f;
						ssSprite.SetAnime(CatSprite.AnimationType.roll_01, 1);
						if (nekoAudio[(int)Audio.fail] != null)
						{
							nekoAudio[(int)Audio.fail].Play();
						}
						m_Cond = 512;
                    }
                    else
                    {
						SetState(Neko.StateType.idle);		// タスク　→　SetState 対応
                    }
				}
				break;
				
			//反応する演出をいれておく
			case 256:
				if (ssSprite.IsAnimationFinished() == false)
					break;

				m_TapTimeWork -= deltaTime;
				if (m_TapTimeWork < 0.0f)
				{
					SetState(Neko.StateType.idle);		// タスク　→　SetState 対応
				}
				break;
			
			//ねこがのたうちまわる
			case 512:
				// This step waits only on m_TapTimeWork, not on the roll animation finishing.
				m_TapTimeWork -= deltaTime;
				if (m_TapTimeWork > 0.0f)
				{
					break;
				}
				
				int random = UnityEngine.Random.Range(4, 8);
				ssSprite.SetAnime(CatSprite.AnimationType.slip_01, random);
				m_Cond = 528;
				break;
				
			case 528:
				if (ssSprite.IsAnimationFinished() == false)
					break;
				SetState(Neko.StateType.idle);		// タスク　→　SetState 対応
				break;
		
			case 768:
				if (ssSprite.IsAnimationFinished() == false)
					break;
				
				m_TapTimeWork -= deltaTime;
				if(m_TapTimeWork < 0.0f)
				{
					SetState(StateType.leave);
				}
				break;
		}
	}
#endregion
	
#region - お触り終了 -
	//お触り終了時にパートナーの処理も終了させて、両方を歩き状態に戻します
	bool EndFrisk(Neko.StateType state)
	{
		// Runs only for the owner, once the encounter time is up. Both cats get new free cells,
		// and this cat's x is then mirrored from the partner's new x (partner 96 gives this cat
		// -96). The partner stays on its current row.
		if (idleTime < 0 && m_PartnerNeko != null)
		{
			if (state == Neko.StateType.playful)
			{
				if (m_PartnerNeko.nekoAudio[(int)Audio.playful] != null)
				{
					m_PartnerNeko.nekoAudio[(int)Audio.playful].Stop();
				}
				if (nekoAudio[(int)Audio.playful] != null)
				{
					nekoAudio[(int)Audio.playful].Stop();
				}
			}
			else if (state == Neko.StateType.threat)
			{
				if (m_PartnerNeko.nekoAudio[(int)Audio.threat] != null)
				{
					m_PartnerNeko.nekoAudio[(int)Audio.threat].Stop();
				}
				if (nekoAudio[(int)Audio.threat] != null)
				{
					nekoAudio[(int)Audio.threat].Stop();
				}
			}
			
			ssSprite.HitId = -1;
			m_PartnerNeko.ssSprite.HitId = -1;
			
			boxCollider.size = new Vector3(128, 128, 10);
			boxCollider.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
			
			SetEndPos(hunting);
			m_PartnerNeko.SetEndPos(m_PartnerNeko.hunting);
			
			move.start.x = move.end.x = -m_PartnerNeko.move.end.x;
			m_PartnerNeko.move.end.y = m_PartnerNeko.m_Pos.y;
			
			// The partner's SetState unlinks both cats, so this cat's own SetState has no partner
			// left to clear.
			m_PartnerNeko.SetState (Neko.StateType.walk);
			SetState (Neko.StateType.walk);
			
			return true;
		}
		return false;
	}
#endregion
	
#region - Check -
	public bool ChkFoxTailAngle()
	{
		// Takes the Atan2 angle of the vector from the cat to the tip. Facing left, it hits for
		// angles from -180 to -(180 - fov); facing right, from -fov to 0. So only tips at or below
		// the cat's y count. Example: fov 45 and a tip at (-100, -50) from a left-facing cat give
		// -153.4°, inside [-180, -135].
		bool hit = false;
		
		Vector3 foxposition = hunting.foxtail.GetShakeFoxTailPos();
		Vector3 checkpos = foxposition - m_Pos;
		
		// じゃらしから対象ネコまでの角度
		float degree = Mathf.Atan2 (checkpos.y, checkpos.x) * Mathf.Rad2Deg;
		
		float fov = Info.GetFov();
		if (ssSprite.GetFlip() == CatSprite.FlipType.LOOK_LEFT)
		{
			if (degree >= -180 && degree <= -(180 - fov)) {
				hit = true;
			}
		}
		else if (degree >= -fov && degree <= 0) {
			hit = true;
		}
	  
		return hit;
	}
	
	//向いている方向にじゃらしがいるかどうか確認する
	public bool GetFoxTailDir()
	{
        // Uses the same cone test as ChkFoxTailAngle; true selects watch_2_01 in FuncPlayFoxtail
        // and PlayFoxTail.
        bool foxtailAngle = false;

        Vector3 foxposition = hunting.foxtail.GetShakeFoxTailPos();
        Vector3 checkpos = foxposition - m_Pos;

        // じゃらしから対象ネコまでの角度
        float degree = Mathf.Atan2(checkpos.y, checkpos.x) * Mathf.Rad2Deg;

        float fov = Info.GetFov();
        if (ssSprite.GetFlip() == CatSprite.FlipType.LOOK_LEFT)
        {
            if (degree >= -180 && degree <= -(180 - fov))
            {
                foxtailAngle = true;
            }
        }
        else if (degree >= -fov && degree <= 0)
        {
            foxtailAngle = true;
        }
		
	    return foxtailAngle;
	}
	
	public float ChkFoxTailLength()
	{
		// Distance in x and y only, so the depth stored in z does not count.
		Vector3 foxposition = hunting.foxtail.GetShakeFoxTailPos();
		Vector3 checkpos = foxposition - m_Pos;
		float length = Mathf.Sqrt(checkpos.x * checkpos.x + checkpos.y * checkpos.y);
		
		return length;
	}
	
	public float ChkReg2FoxTailLength()
	{
		// Distance from the leg-top point (m_Pos plus GetRegTopPos for the current facing) to the
		// tip. FuncPlayFoxtail compares it with Info.GetFoxtailPlayLength() to decide on a swat.
		Vector3 foxposition = hunting.foxtail.GetShakeFoxTailPos();
		Vector3 pos = m_Pos;
		pos += Info.GetRegTopPos(ssSprite.GetFlip());
		Vector3 checkpos = foxposition - pos;
		float length = Mathf.Sqrt(checkpos.x * checkpos.x + checkpos.y * checkpos.y);
		
		return length;
	}

	//じゃらしの位置から左右どちらを向くか計算しておきます
	public CatSprite.FlipType ChkFoxTailFlip()
	{
		Vector3 foxposition = hunting.foxtail.GetShakeFoxTailPos();
		
		// A tip directly above or below counts as right.
		if(m_Pos.x <= foxposition.x)
		{
			return CatSprite.FlipType.LOOK_RIGHT;
		}
		else
		{
			return CatSprite.FlipType.LOOK_LEFT;
		}
	}
	
	//じゃらしの先端に当たっていたら距離を取得し、向きの判定を返します
	public bool ChkFoxTailLengthEx(ref float length)
	{
		// Without tip overlap it returns false and leaves length as the caller set it.
		if(m_IsShakeFoxtailHit == false)
			return false;
		
		length = ChkFoxTailLength();
		return ChkFoxTailAngle();
	}
#endregion
	
#region - 捕獲・当たり判定その他色々 -
	
	//取得した猫じゃらしの座標を持ってくる
	public Vector3 GetCaughtFoxtailPos()
	{
		// 座標取得
		Vector3 pos = hunting.foxtail.GetShakeFoxTailPos();
		
		// 猫の上端からの差分を引く
		pos -= Info.GetRegTopPos(ssSprite.GetFlip());
		
		// The result is the cat position that puts its leg top on the tip, the reverse of the
		// offset added in ChkReg2FoxTailLength; z follows y for depth.
		pos.z = pos.y;		// Zも保存しておかないと
		return pos;
	}
	
	public void TapCat()
	{
		// Only idle, walking or frisking cats react. From threat or playful, SetState also breaks
		// the pairing.
		if (state == StateType.idle ||
		    state == StateType.walk || 
		    state == StateType.threat ||
		    state == StateType.playful)
		{
			SetState(StateType.tapRolling);
		}
	}
#endregion
	
#region - ゲーム開始モーション -
	//ゲーム開始前のモーション用の処理
	public void GetNekoWalking()
	{
		// Pre-game loop that paces between x -100 and 100 at y -90, turning at each end. It writes
		// the transform directly instead of m_Pos and cycles between steps 16 and 32.
		switch ( m_Cond )
		{
			case 0:
				ssSprite.SetAnime(CatSprite.AnimationType.walk_01,0);
				m_Cond = 16;
			break;
																						
			case 16:
				if(ssSprite.GetFlip() == CatSprite.FlipType.LOOK_LEFT)
				{
					this.move.start = new Vector3(100.0f, -90.0f, -10.0f);
					this.move.end = new Vector3(-100.0f, -90.0f, -10.0f);
				}
				else
				{
					this.move.start = new Vector3(-100.0f, -90.0f, -10.0f);
					this.move.end = new Vector3(100.0f, -90.0f, -10.0f);
				}
				this.move.Start(SPEED_WALK);
				m_Cond = 32;
			break;
			
			case 32:
				this.transform.localPosition = this.move.Update(deltaTime);
				
				if(this.move.isBusy == false)
				{
					if(ssSprite.GetFlip() == CatSprite.FlipType.LOOK_LEFT)
					{
						ssSprite.SetFlip(CatSprite.FlipType.LOOK_RIGHT);
					}
					else
					{
						ssSprite.SetFlip(CatSprite.FlipType.LOOK_LEFT);
					}
					m_Cond = 16;
				}
			break;
			
			case 48:
			break;
		}
	}
#endregion
 
#region - ポーズ時の処理 -
	public void Pause(bool pause)
	{
		// Resuming restarts the sprite and bubble here. Pausing only sets the flag, and Update
		// pauses them again every frame while it is set.
		if (pause == false)
		{
			ssSprite.Play();
            reaction.Play();
		}
		
		this.pause = pause;
	}
#endregion
	
#region - 動物ごとのＳＥ設定 -
	//猫の鳴き声やじゃらしで遊んでいる音などを動物の種類ごとに設定させておく
	AudioSource[]	nekoAudio;
	private bool pause = false;
	
	public void SetAudios ()
	{
		AudioSource[] temp;
		// Chooses the AudioSource set by Info.SeFlag. none, or any unlisted value, gets an array
		// of nulls, so every guarded Play is skipped.
		switch (Info.SeFlag) {
			
			case CatInfo.SeType.neko:
				temp = transform.Find ("TopObj/Audio").GetComponents<AudioSource> ();
				break;
			case CatInfo.SeType.inu:
				temp = transform.Find ("TopObj/InuAudio").GetComponents<AudioSource> ();
				break;
			case CatInfo.SeType.saru:
				temp = transform.Find ("TopObj/SaruAudio").GetComponents<AudioSource> ();
				break;
			case CatInfo.SeType.tanuki:
				temp = transform.Find ("TopObj/TanukiAudio").GetComponents<AudioSource> ();
				break;
			default:
			case CatInfo.SeType.none:
				temp = new AudioSource[(int)Neko.Audio.max];
				break;
		}

		// Slots are copied by index in component order. Slots beyond the components found are
		// nulled, so nothing from the previous cat remains.
		for (int i = 0 ; i < nekoAudio.Length ; i++) {
			if (i < temp.Length)
			{
				nekoAudio [i] = temp [i];
			}
			else
			{
				nekoAudio[i] = null;
			}
		}
	}
	
#endregion
	
#region - ギャン用の出現処理 -
	//ギャンのエンターだけマジックナンバー
	private SsSprite					bossIn;
	private bool						warningFlag;
	private AudioSource					warning;
	
	private void FuncGangEnter()
	{
		// Runs before the step switch each frame. While warningFlag is set, the warning sound
		// restarts whenever it stops. Once the sound is silent and the bossIn animation has ended,
		// the wait in step 144 moves on to step 32.
		if ((warning.isPlaying == false))
		{
			if (warningFlag)
			{
				warning.Play();
			}
			if (bossIn.IsAnimationFinished() && m_Cond == 144)
			{
				m_Cond = 32;
			}
		}

		switch ( m_Cond )
		{
			case 0:
			{
				// Only instance 0 performs the entrance and the others are hidden. TouchWall is
				// disabled here and enabled again when step 64 completes.
				if (m_Id != 0)
				{
					//ギャン以外の猫は非表示にしておく
					this.gameObject.SetActive(false);
				}
				else
				{
					//ギャン登場の演出をさせておく
					bossIn.EndFrame = 80;	// マジックナンバー
					warningFlag = true;
					
					TouchWall.GetInstance().Disable();	// ギャンが画面内にあるうちは片付け画面に行かせない
					
					m_Cond = 16;
				}
			}
			break;
			
			case 16:
				this.bossIn.gameObject.SetActive (true);
				this.bossIn.Play ();
				transform.GetComponent<AudioSource>().Play ();
				
				// The cat starts at x 430 on the middle row and, once the intro animation ends,
				// walks to x 0.
				move.start = m_Pos = new Vector3(430, MOVE_Y[1], 0);//画面外
				move.end = new Vector3 (0, MOVE_Y[1], 0);
				
				reaction.gameObject.SetActive(false);
				ssSprite.SetAnime (CatSprite.AnimationType.walk_01, 0);
				ssSprite.SetFlip (CatSprite.FlipType.LOOK_LEFT);
				
				//登場演出のアニメが終わるまで待つ
				m_Cond = 144;
				break;
				
			case 32:
				move.Start (SPEED_WALK);
				
				m_Cond = 48;
				break;
				
			case 48:
				// 移動
				m_Pos = move.Update (deltaTime);
				
				if (move.isBusy == false)
				{
					// On arrival the warning loop stops and bossIn continues from its previous end
					// frame. The cat is then marked looked and threatens once.
					warningFlag = false;
					bossIn.StartFrame = bossIn.EndFrame;
					bossIn.EndFrame = 89;
					bossIn.Play();
					CatData.SaveCatData (Info.Id, Info.SubId , CatData.Status.looked);
					
					//威嚇スタート
					ssSprite.SetAnime (CatSprite.AnimationType.threat_01, 1);
					nekoAudio [(int)Audio.threat].Play ();
					
					m_Cond = 64;
				}
				break;
				
			//登場演出が終了したか確認
			case 64:
				if (bossIn != null)
				{
					// Finishes only after the warning sound, the bossIn animation and the threat
					// animation have all ended. The appearance is then saved, so ResetForHunting
					// will not repeat this entrance.
					if (transform.GetComponent<AudioSource>().isPlaying) {
						break;
					}
					
					if (bossIn.IsAnimationFinished() && ssSprite.IsAnimationFinished())
					{
						TouchWall.GetInstance().Enable();
						appData.playerData.SetGangAppearance(appData.playerData.selectedArea - 1, PlayerData.Status.got);
						SetState(Neko.StateType.idle);
					}
				}
				break;

			case 144:
				//登場演出待ち
				break;
		}
	}
#endregion
	
#region - SE フェード用とか -
	
	float				m_SeFadeTim;
	
	// HuntingMainから呼ぶ
	public void SeFade () {
		// Starts the fade coroutine. Volume is 1 - elapsed / fade time, clamped at 0, and is
		// applied to every non-null slot each frame; e.g. with a 2 s fade time, volume is 0.75
		// after 0.5 s.
		StartCoroutine (SeFade_ ());
	}
	
	IEnumerator SeFade_ () {

		// フェードの許容時間
		float param = 1.0f;
		
		// Loops until the volume reaches 0; the frame at 0 is still applied before the loop exits.
		while (param > 0) {
			m_SeFadeTim    += AppData.GetInstance().time.delta;
			param = 1.0f - m_SeFadeTim / FadeManager.GetInstance ().GetFadeTime ();
			if (param < 0) {
				param = 0;
			}
			
			int cnt = 0;
			while (cnt < nekoAudio.Length)
			{
				if (nekoAudio[cnt] != null)
				{
					nekoAudio[cnt].volume = param;
				}
				cnt++;
			}
			yield return null;
		}

		yield return null;
	}

#endregion
}
