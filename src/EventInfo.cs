/// <summary>
/// ゲームの進行イベントの判定
/// </summary>
public class EventInfo
{
	/// <summary>
	/// コンプリートのスタンプ（13番目）を獲得しているか。The stamp is the reward of the last
	/// area's final challenge (Prize sets it); Hunting then marks the game complete and shows the
	/// Complete screen once.
	/// </summary>
	public static bool IsGetLineId13()
	{
		return AppData.GetInstance().playerData.GetGotLineStamp(LineStampInfo.COMPLETE_ID) != PlayerData.Status.none;
	}
}
