/*
 * Drives the cat toy the player drags: Load clones the prefab for an item's design id, wires its
 * audio, body and head objects, and places it at its start position. In the shake state, Update
 * follows the finger and clamps it to the screen. It turns horizontal drag speed into a swing
 * value bounded by the item's Coefficient and otherwise lets that value decay. SetPosition then
 * writes the position, the rotation, the animation's normalized time and the depth of the three
 * colliders. OnPress switches to shake unless the toy is waiting or caught, and Pause keeps the
 * collider off until it is lifted.
 */
using UnityEngine;

public class Foxtail : MonoBehaviour {
	public enum State
	{
		none = -1,
		idle = 0,
		shake,
		wait,
		succeed
	};

	public enum Audio
	{
		tm2_swing002,
		buyobuyo
	};
	
	public State state {get; private set;}

	private AppData appData;
	
	// 現在のフレーム
	private int m_Cond;
	
	public int id;

	/// <summary>
	/// Public, so a prefab's saved values may replace the initializers; Load assigns both again.
	/// </summary>
	public Vector3 m_CurrentPos = INIT_POS;
	public Quaternion m_CurrentRot = INIT_ROTATE;
	
	public bool m_IsTouch = false;
	public Vector2 m_TouchOffset;

	private bool m_IsFirstTouch = true;

	private static string ANIME_NAME = "Take 001";
	
	// ねこじゃらしのアニメーションフレーム
	private GameObject m_FoxTail;
	private float m_CurrentFrame;
	private float m_FoxtailFrame;
	
	// ゆらし操作時の振り力
	private float m_ShakePower;
	
	private static Quaternion INIT_ROTATE = Quaternion.Euler(0.0f, 180.0f, 0.0f);
	
	public static float FOXTAIL_FISHING_TIME = 0.2f;		// 釣りとしての振りはじめからのじかん
	public static float FOXTAIL_FISHING_MOVE = 32.0f;		// 最大の振り

	private float m_FishingMoveStaY;
	private float m_FishingMoveEndY;
	private float m_FishingStartTime;

	/// <summary>
	/// SetPosition overwrites z, so only x and y of this start position take effect; its y, 32
	/// below the screen's bottom edge, is also the lowest y the drag clamp allows.
	/// </summary>
	private static Vector3 INIT_POS = new Vector3(0.0f, -AppMain.BASE_SCREEN_HEIGHT / 2 - 32, -AppMain.BASE_SCREEN_HEIGHT / 2 - 1.0f);
	
	// 猫じゃらし先頭
	private GameObject m_HeadTopObj;
	public SphereCollider m_ShakeHeadTopCollider;
	public SphereCollider m_StopHeadTopCollider;

	private AudioSource[] foxtailAudio;

	// アイテム情報
	private ItemInfo info;
	
	private bool pause;

	public static Foxtail Load(Transform parent, int id) {
		ItemInfo itemInfo = ItemInfo.GetItemInfoById((ItemInfo.ItemIdType)id);

		// オブジェクトを生成
		string resourceName = "Prefabs/Foxtails/Foxtail" + itemInfo.DesignId.ToString("00");
		
		Foxtail foxTail = GameObjectExtentions.Clone((GameObject)Resources.Load(resourceName), parent.gameObject, Vector3.zero, INIT_ROTATE, Vector3.one).GetComponent<Foxtail>();
		foxTail.id = id;
		foxTail.appData = AppData.GetInstance();
		foxTail.foxtailAudio = foxTail.GetComponents<AudioSource>();
		
		// ねこじゃらし本体とヘッドトップを取得
		foxTail.m_FoxTail = foxTail.transform.Find("jarashi").gameObject;
		foxTail.m_HeadTopObj = foxTail.transform.Find("HeadPos").gameObject;
		
		// アイテム情報
		foxTail.info = itemInfo;
		
		foxTail.m_CurrentPos = INIT_POS;
		foxTail.m_CurrentRot = INIT_ROTATE;
		// SetPosition needs m_FoxTail and the colliders, so it must come after they are assigned.
		foxTail.SetPosition();

		return foxTail;
	}
	
	// リセット処理をもう一度実行させたいときに呼ぶための関数
	public void ResetFoxtail(bool flag = false) {
		if (!flag) {
			// アニメーションフレーム
			m_CurrentFrame = 0;
			m_FoxtailFrame = 0;
			
			m_CurrentPos = INIT_POS;
			m_CurrentRot = INIT_ROTATE;
			
			// Playing with speed 0 holds the clip, so its frame is set only through normalizedTime
			// in SetPosition.
			m_FoxTail.animation.Play(ANIME_NAME);
			m_FoxTail.animation[ANIME_NAME].speed = 0;
			
			SetState(State.idle);
		}
		
		// This runs even when flag is true, so callers can re-enable the colliders without
		// resetting the pose or the state.
		collider.enabled = true;
		m_StopHeadTopCollider.enabled = true;
	}

	void Update () {
		if (pause) {
			collider.enabled = false;
			return;
		}
		else {
			collider.enabled = true;
		}
		
		switch (state)
		{
			// 無操作時
			case State.idle:
				break;
			
			// ゆらし操作時
			case State.shake:
				float swipe = 0;
				m_ShakePower = 0;
				
				if (appData.drag.isPress && m_IsTouch)
				{
					// ねここじゃらしがタッチ位置から離脱しないように位置を調整
					// 初めのタッチ位置と猫じゃらし位置の距離を計測
					if (m_IsFirstTouch) {
						// Captured once per press, so the toy keeps its distance from the finger
						// instead of jumping under it.
						m_TouchOffset.x = appData.drag.pos.x - m_CurrentPos.x;
						m_TouchOffset.y = appData.drag.pos.y - m_CurrentPos.y;
						
						m_IsFirstTouch = false;
					}
					
					// ヘッドトップ位置を解決
					float headTopY = m_HeadTopObj.transform.localPosition.y;
					// The head's top is its local y plus half the sphere radius; the top clamp
					// uses it to keep the head below the screen edge.
					headTopY += ((SphereCollider)m_HeadTopObj.collider).radius * 0.5f;
					
					// 指の位置と差
					if (appData.drag.pos.x - m_TouchOffset.x >= AppMain.BASE_SCREEN_WIDTH / 2 - 8) {
						appData.drag.pos.x = AppMain.BASE_SCREEN_WIDTH / 2 - 8 + m_TouchOffset.x;
					}
					if (appData.drag.pos.x - m_TouchOffset.x < -AppMain.BASE_SCREEN_WIDTH / 2 + 8) {
						appData.drag.pos.x = -AppMain.BASE_SCREEN_WIDTH / 2 + 8 + m_TouchOffset.x;
					}
					if (appData.drag.pos.y - m_TouchOffset.y + headTopY >= AppMain.BASE_SCREEN_HEIGHT / 2) {
						appData.drag.pos.y = AppMain.BASE_SCREEN_HEIGHT / 2 + m_TouchOffset.y - headTopY;
					}
					if (appData.drag.pos.y - m_TouchOffset.y < -AppMain.BASE_SCREEN_HEIGHT / 2 - 32) {
						appData.drag.pos.y = -AppMain.BASE_SCREEN_HEIGHT / 2 - 32 + m_TouchOffset.y;
					}

					

					// 振り力計算
					m_CurrentPos = appData.drag.pos - m_TouchOffset;

					Vector2 swipeSpeed = appData.drag.delta;
					
					// The square root of x squared is the absolute horizontal delta; vertical
					// motion adds nothing.
					m_ShakePower = Mathf.Sqrt(swipeSpeed.x * swipeSpeed.x);

					// Deltas under 2 units count as no swing, so a resting finger lets the swing
					// decay.
					if (m_ShakePower < 2f) {
						m_ShakePower = 0f;
					}

					// A delta of 32 gives power 32 and swipe 32, which adds 0.5 to the swing
					// below.
					swipe = swipeSpeed.x >= 0 ? m_ShakePower : -m_ShakePower;
				}
				else
				{
					m_IsFirstTouch = true;
				}

				if (swipe != 0) {
					// Each 64 units of swipe adds 1 to the swing, capped at plus or minus the
					// item's Coefficient.
					// うごかる値
					m_FoxtailFrame += swipe / 64;
					
					if (m_FoxtailFrame > info.Coefficient)
					{
						m_FoxtailFrame = info.Coefficient;
					}
					if (m_FoxtailFrame < -info.Coefficient)
					{
						m_FoxtailFrame = -info.Coefficient;
					}
				}
				else
				if (m_FoxtailFrame != 0)
				{
					// With the finger still, the swing eases back by 0.025 per frame; from 1.0
					// that takes 40 frames, against 10 frames at the 0.1 rate used outside the
					// shake state.
					if (m_FoxtailFrame >= 0)
					{
						m_FoxtailFrame -= 0.025f;
						if (m_FoxtailFrame < 0.00f)
						{
							m_FoxtailFrame = 0.00f;
						}
					}
					else
					{
						m_FoxtailFrame += 0.025f;
						if (m_FoxtailFrame > 0.00f)
						{
							m_FoxtailFrame = 0.00f;
						}
					}
				}

				// ゆらしているときは値を固定
				m_CurrentFrame = -m_FoxtailFrame * 0.25f;
				break;

			// なでなで待機状態
			case State.wait:
				break;
				
			// GETされた
			case State.succeed:
				break;
		}
		
		if (state != State.shake)
		{
			if (m_FoxtailFrame != 0)
			{
				if (m_FoxtailFrame >= 0)
				{
					m_FoxtailFrame -= 0.1f;
					if (m_FoxtailFrame < 0.0f)
					{
						m_FoxtailFrame = 0.0f;
					}
				}
				else
				{
					m_FoxtailFrame += 0.1f;
					if (m_FoxtailFrame > 0.0f)
					{
						m_FoxtailFrame = 0.0f;
					}
				}
			}
						
			// A swing of 2 maps to a normalized time of -0.5; the sign is the reverse of the drag
			// direction.
			m_CurrentFrame = -m_FoxtailFrame * 0.25f;
		}
		
		SetPosition();
	}
	
	public void SetPosition() {
		// カメラ位置から猫じゃらしが見えなくなる現象への対応
		m_CurrentPos.z = -(AppMain.BASE_SCREEN_HEIGHT / 2 + 64);
		this.transform.localPosition = m_CurrentPos;
		this.transform.localRotation = m_CurrentRot;
		
		m_FoxTail.animation[ANIME_NAME].normalizedTime = m_CurrentFrame;
		
		// ヘッドトップのコライダーの位置を補正する（本体の位置が変わると、当たり判定もずれてしまうため、アニメーションとオブジェクトの位置を合わせるのを一緒にする必要がある
		Vector3 pos = m_ShakeHeadTopCollider.center;
		// Each collider center is offset in z from the body's depth by a fixed constant, so the
		// hit areas follow the body as it moves.
		pos.z = m_CurrentPos.z - AppMain.BASE_COLLIDER_Z;
		
		m_ShakeHeadTopCollider.center = pos;
		
		pos = m_StopHeadTopCollider.center;
		pos.z = m_CurrentPos.z - AppMain.BASE_COLLIDER2_Z;
		
		m_StopHeadTopCollider.center = pos;

		// 本体タッチ判定
		BoxCollider touchCollider = GetComponent<BoxCollider>();
		pos = touchCollider.center;
		pos.z = m_CurrentPos.z - AppMain.TOUCH_COLLIDER_Z;

		touchCollider.center = pos;
	}
	
	// 祖先ゲームオブジェクトから呼ばれる
	private void OnPress(bool isPress)
	{
		m_IsTouch = isPress;
		
		// Presses while waiting or caught only update m_IsTouch and leave the state alone.
		if (this.state != State.wait && this.state != State.succeed) {
			this.SetState(Foxtail.State.shake);
		}
	}
	
	public void SetState(State state)
	{
		this.state = state;
		m_Cond = 0;
		
		if (state == State.idle)
		{			
			m_IsTouch = false;
			m_IsFirstTouch = true;
		}
	}
	
	// ねこじゃらしを破棄する
	public void Destroy()
	{
		Destroy(gameObject);
	}
	
	// FoxTailCharaシェーダ用、振り先端の位置を取得する
	public Vector3 GetShakeFoxTailPos()
	{
		// コライダーの位置を、データが持っている値に対応した相対値に変換
		Vector3 pos;
		// World offsets from the toy are divided by AppMain's scale to get local units, then added
		// to the toy's local position; z copies y.
		pos.x = (m_ShakeHeadTopCollider.transform.position.x - this.transform.position.x) / AppMain.GetInstance().transform.localScale.x + this.transform.localPosition.x;
		pos.y = (m_ShakeHeadTopCollider.transform.position.y - this.transform.position.y) / AppMain.GetInstance().transform.localScale.y + this.transform.localPosition.y;
		pos.z = pos.y;
		pos += m_ShakeHeadTopCollider.center;
		
		return pos;
	}
	
	// FoxTailCharaシェーダ用、なでなで先端の位置を取得する
	public Vector3 GetStopFoxTailPos()
	{
		// コライダーの位置を、データが持っている値に対応した相対値に変換
		Vector3 pos;
		pos.x = (m_StopHeadTopCollider.transform.position.x - this.transform.position.x) / AppMain.GetInstance().transform.localScale.x + this.transform.localPosition.x;
		pos.y = (m_StopHeadTopCollider.transform.position.y - this.transform.position.y) / AppMain.GetInstance().transform.localScale.y + this.transform.localPosition.y;
		// Unlike GetShakeFoxTailPos, this does not add the collider center.
		pos.z = pos.y;
		
		return pos;
	}
	
	/// <summary>
	/// ねこじゃらし振り力取得
	/// </summary>
	/// <returns>つるし力</returns>
	public float GetShakePower() {
		// A shake power of 32 returns 0.5, the same amount per frame that the swing gains from
		// that delta.
		return Mathf.Abs(m_ShakePower / 64);
	}

	public void Pause(bool pause)
	{
		this.pause = pause;
	}
}
