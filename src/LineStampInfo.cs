using System.Collections.Generic;
using System;

/// <summary>
/// LINEスタンプ情報クラス
/// </summary>
public class LineStampInfo
{
	/// <summary>
	/// Plain numbers: PlayerData sizes its stamp arrays with MAX_NUM before the tables are loaded.
	/// </summary>
	public static int MAX_NUM = 13;			//	スタンプの数
	public static int COMPLETE_ID = 12;		//	コンプリートでもらえるスタンプ（0から数えた番号、SubId 13）

	public static String FILE_NAME = "LineStamp";	//	スタンプ情報ファイル名

	public int Id { get; set; }				//	スタンプのグループＩＤ
	/// <summary>
	/// 1-based number of the stamp across the whole table: rows are kept in SubId order, so row
	/// SubId - 1 is this stamp, and the player's stamp flags use the same index.
	/// </summary>
	public int SubId { get; set; }
	public String FileName { get; set; }		//	スタンプ画像のファイル名

	/// <summary>
	/// グループＩＤのスタンプをすべて返す
	/// </summary>
	public static List<LineStampInfo> GetLineStampInfoById(int id)
	{
		List<LineStampInfo> lineStampInfos = AppData.GetInstance().LineStampInfos;
		return lineStampInfos.FindAll(
			delegate(LineStampInfo tmp)
			{ return tmp.Id == id; });
	}

	/// <summary>
	/// 獲得済みのスタンプを SubId 順に返す（スタンプ一覧に出すもの）
	/// </summary>
	public static List<LineStampInfo> GetLineStampInfos()
	{
		PlayerData playerData = AppData.GetInstance().playerData;
		List<LineStampInfo> lineStampInfos = AppData.GetInstance().LineStampInfos;
		return lineStampInfos.FindAll(
			delegate(LineStampInfo tmp)
			{ return playerData.GetGotLineStamp(tmp.SubId - 1) != PlayerData.Status.none; });
	}
}
