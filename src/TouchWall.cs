/*
 * Counts nested Disable calls and keeps the blocking collider enabled while the count is above
 * zero. A surplus Enable is logged and resets the count to zero.
 */
using UnityEngine;

public class TouchWall : MonoBehaviour {
	private static TouchWall instance = null;

	//タッチを無効化する回数
	public int m_DisableCount;

	void Awake()
	{
		instance = this;
		collider.enabled = false;
		m_DisableCount = 0;
	}
	public void Enable()
	{
		--m_DisableCount;
		if (m_DisableCount < 0)
		{
			AppDebug.Log("タッチ禁止判定個数が異常です");
			m_DisableCount = 0;
		}
		
		collider.enabled = m_DisableCount > 0;
	}
	public void Disable(){
		++m_DisableCount;
		collider.enabled = m_DisableCount > 0;
	}
	public static TouchWall GetInstance(){
		return instance;
	}
}
