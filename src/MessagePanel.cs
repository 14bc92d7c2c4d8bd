/*
 * Shows queued messages one at a time in a panel cloned from a prefab. Load wires up the label and
 * tweens, then leaves the panel hidden with its collider off. Callers queue text with PutString
 * before calling Show, which displays the entry at messageCount. Each close click advances to the
 * next entry, and after the last one the tweens reverse and the panel destroys itself.
 */
using UnityEngine;

public class MessagePanel : MonoBehaviour
{

	public static Vector3 DefaultSize = new Vector3( 30, 30, 1 );
	public UILabel m_TextLabel;
	private UITweener[] m_TweenArray;
	/// <summary>
	/// Index shared by messageList and fontSizeList, which stay the same length because each
	/// PutString adds to both.
	/// </summary>
	private int messageCount;
	private System.Collections.Generic.List<string> messageList = new System.Collections.Generic.List<string>();
	private System.Collections.Generic.List<Vector3> fontSizeList = new System.Collections.Generic.List<Vector3>();
	public GameObject panelTop;
	private AppData appData;

	/// <summary>
	/// メッセージパネルのPrefabをロードして表示し、そのインスタンスのゲームオブジェクトを返す
	/// </summary>
	/// <param name="parent">親ゲームオブジェクト</param>
	/// <param name="pos">表示する座標</param>
	public static GameObject Load( GameObject parent, Vector3 pos )
	{
		
		GameObject prefab = Resources.Load( "Prefabs/MessagePanel" ) as GameObject;
		if ( prefab != null )
		{
			GameObject clone = prefab.Clone( parent, pos, Quaternion.identity, Vector3.one );
			MessagePanel dialog = clone.GetComponent<MessagePanel>();
			dialog.m_TextLabel = clone.transform.Find("PanelTop/Message").GetComponent< UILabel >();
			dialog.m_TweenArray = clone.GetComponents<UITweener>();
			dialog.appData = AppData.GetInstance();
			// The collider stays off until a forward tween finishes in OnTweenFinished.
			dialog.collider.enabled = false;
			dialog.gameObject.SetActive( false );

			return clone;
		}

		return null;
	}

	public void PutString ( string str )
	{
		// デフォルトのサイズで配列に入れる

		this.messageList.Add( str );
		this.fontSizeList.Add ( DefaultSize );
	}
	public void PutString ( string str, Vector3 fontSize )
	{
		// 第2引数のサイズで配列に入れる
		this.messageList.Add( str );
		this.fontSizeList.Add ( fontSize );
	}
	public void Show ()
	{
		this.gameObject.SetActive ( true );
		// Needs at least one queued message, otherwise indexing throws.
		this.m_TextLabel.text = this.messageList[ this.messageCount ];
		this.m_TextLabel.transform.localScale = this.fontSizeList[ this.messageCount ];
		foreach (UITweener tween in this.m_TweenArray)
		{
			tween.Reset ();
			tween.Play ( true );
		}
	}

	/// <summary>
	/// 指定したメッセージが開閉されているかどうかを判定する
	/// </summary>
	public bool IsShowMessage ( string message )
	{
		// False once every message has been closed.
		if ( this.messageList.Count <= this.messageCount )
		{
			return false;
		}

		if ( this.messageList[ this.messageCount ] == message )
		{
			return true;
		}

		return false;
	}

	public void OnClickClose ()
	{
		// With two messages, the first click shows index 1, and the second makes the count 2 and
		// starts the reverse close.
		this.messageCount ++;
		if ( this.messageList.Count > this.messageCount )
		{
			this.m_TextLabel.text = this.messageList[ this.messageCount ];
			this.m_TextLabel.transform.localScale = this.fontSizeList[ this.messageCount ];

		}
		else
		{
			this.collider.enabled = false;
			foreach (UITweener tween in this.m_TweenArray)
			{
				tween.Play ( false );
				tween.callWhenFinished = "OnTweenFinished";
			}

		}
	}

	private void OnTweenFinished ( UITweener tweener )
	{
		if ( tweener.direction == AnimationOrTween.Direction.Reverse )
		{
			// A reverse finish means the close animation ended.
			Destroy ( this.gameObject );
		}
		else
		{
			this.collider.enabled = true;
		}
	}

}
