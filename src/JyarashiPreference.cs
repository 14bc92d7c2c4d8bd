/*
 * Each row holds the pull and mood parameters for one preference level; rows come from AppData's
 * JyarashiPreferences list, and GetInfo returns the first row whose m_Preference equals the level
 * asked for.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// じゃらしの好みごとの釣りのパラメータ（Pull.csが使う）
/// </summary>
public class JyarashiPreference
{
	/// <summary>
	/// 好み。Cat.csvのJ00～J09の値そのもの
	/// </summary>
	public enum Preference
	{
		/// <summary>
		/// The numeric values match the numbers stored in the table, so inserting or reordering
		/// members changes which row each value selects.
		/// </summary>
		e_None = 0,		//	興味なし（じゃれない）
		e_VeryLike,		//	大好き（お気に入りのじゃらし）
		e_Like,			//	好き
	}

	public static String FILE_NAME = "JyarashiPreference";	//	好み情報ファイル名

	public Preference m_Preference { get; set; }	//	どの好みの行か

	public float m_CheckTime { get; set; }		//	押し続けて1回引くまでの時間（秒）
	public float m_PullTime { get; set; }			//	1回引くのにかかる時間（秒）
	public float m_MoveLength { get; set; }		//	最初に1回で引ける距離
	public float m_Acceleration { get; set; }		//	引くごとに増える距離
	public float m_BadMoodParam { get; set; }		//	引くごとに増える不機嫌度（10で失敗）
	public float m_BalloonParam { get; set; }		//	がっかり吹き出しを出す不機嫌度
	public float m_GoodMoodTime { get; set; }		//	離していると不機嫌が直るまでの時間（秒）

	/// <summary>
	/// 好みの情報を返す関数（行がなければnull）
	/// </summary>
	public static JyarashiPreference GetInfo(Preference preference)
	{
		List<JyarashiPreference> infos = AppData.GetInstance().JyarashiPreferences;
		return infos.Find(
			delegate(JyarashiPreference tmp)
			{ return tmp.m_Preference == preference; });
	}
}
