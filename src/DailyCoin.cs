/*
 * A coin placed at a random spot that, once the daily touch phase has begun, times itself: after 3
 * seconds it starts its alpha tween, and at 5 seconds it calls onFinished and destroys itself.
 * OnMow instead plays scale, position and alpha tweens that carry it from its spawn point toward
 * the money display. EndTween adds 10 money, refreshes that display and finishes the same way.
 */
using UnityEngine;
using System.Collections;

public class DailyCoin : MonoBehaviour {
	public Hunting m_Hunting;

	public OnFinished onFinished;
	public delegate void OnFinished();

	private TweenScale m_TweenScale;
	private TweenPosition m_TweenPosition;
	private TweenAlpha m_TweenAlpha;

	private float m_Time;
	private bool m_FlashFlag;

	// Use this for initialization
	void Start () {
		m_TweenScale = gameObject.GetComponent<TweenScale>();
		m_TweenPosition = gameObject.GetComponent<TweenPosition>();
		m_TweenAlpha = gameObject.GetComponent<TweenAlpha>();
		
		Vector3 pos = new Vector3();
		pos.x = Random.Range(-288, 288);
		pos.y = Random.Range(64, -448);
		// Depth follows height: a y of -200 gives a z of 312, and the tween's target below uses
		// the same rule.
		pos.z = pos.y + 512;
		transform.localPosition = pos;
		m_TweenPosition.from = pos;

		pos = Money.NpPos;
		pos.y -= 31f;
		pos.z = pos.y + 512;
		m_TweenPosition.to = pos;
	}

	// Update is called once per frame
	void Update () {
		if (!m_Hunting.m_Daily.m_TouchStart)
			return;

		// 切られたらスルー	
		if (!collider.enabled)
			return;

		m_Time += AppData.GetInstance().time.delta;

		// Time only builds up while touch has started and the collider is on, so the 5-second
		// limit counts active play only.
		if (m_Time >= 5.0f)
		{
			if (collider.enabled)
			{
				if (onFinished != null)
					onFinished();

				Destroy(gameObject);
			}
		}
		else
		if (m_Time >= 3.0f)
		{
			if (!m_FlashFlag)
			{
				m_FlashFlag = true;
				m_TweenAlpha.Reset();
				m_TweenAlpha.Play(true);
			}
		}
	}

	public void OnMow(GameObject hitobj)
	{
		hitobj.collider.enabled = false;

		m_TweenScale.Reset();
		m_TweenScale.Play(true);

		m_TweenPosition.Reset();
		m_TweenPosition.Play(true);

		m_TweenAlpha.Reset();
		m_TweenAlpha.Play(true);
		m_TweenAlpha.enabled = false;
	}

	private IEnumerator EndTween()
	{
		AppData.GetInstance().playerData.AddMoney(10);
		AppData.GetInstance().playerData.SetDirty(false);
		m_Hunting.m_Money.Show(AppData.GetInstance().playerData.money);
		m_Hunting.m_Money.PlaySe();

		if (onFinished != null)
			onFinished();

		Destroy(gameObject);

		yield return null;
	}
}
