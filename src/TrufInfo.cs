using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 縄張り情報クラス：どのエリアのどの時間帯にどの猫がどれくらい出るか
/// </summary>
public class TrufInfo
{
	public static String FILE_NAME = "Truf";	//	縄張り情報ファイル名

	/// <summary>
	/// Rows by area Id; index 0 is never used, as in ChallengeInfo.
	/// </summary>
	private static List<TrufInfo>[] m_AreaList = new List<TrufInfo>[AreaInfo.MAX_AREA_NUM + 1];

	public int AreaId { get; set; }					//	エリアのＩＤ
	public TimePeriod.PeriodType Period { get; set; }	//	時間帯（noon, evening, night）
	public int CatId { get; set; }					//	出る猫のＩＤ
	public int Rate { get; set; }						//	出やすさ（抽選の重み）

	public static void SetUp()
	{
		// Lists are recreated, so calling SetUp again does not duplicate rows.
		for (int i = 1; i < m_AreaList.Length; i++)
			m_AreaList[i] = new List<TrufInfo>();

		foreach (TrufInfo info in AppData.GetInstance().TrufInfos)
		{
			m_AreaList[info.AreaId].Add(info);
		}
	}

	/// <summary>
	/// 抽選表を作る：そのエリア・時間帯の猫のＩＤを重みの数だけ入れる
	/// </summary>
	public static void MakeRandomTable(ref List<int> table, AreaInfo.AreaIdType areaId, TimePeriod.PeriodType period)
	{
		table.Clear();
		foreach (TrufInfo info in m_AreaList[(int)areaId])
		{
			if (info.Period != period)
			{
				continue;
			}
			for (int i = 0; i < info.Rate; i++)
			{
				table.Add(info.CatId);
			}
		}
	}

	/// <summary>
	/// 画面にいる猫を抽選表から外す
	/// </summary>
	public static void SetDoesNotAppear(ref List<int> table, AreaInfo.AreaIdType areaId, int catId)
	{
		table.RemoveAll(delegate(int tmp) { return tmp == catId; });
	}

	/// <summary>
	/// 抽選表から猫を1匹選び、Cat表にあるその猫（このエリアの行）の中からサブＩＤ（アクセサリー）を選ぶ。
	/// An empty table leaves id and subId as they are.
	/// </summary>
	public static void ChoiceAppearCat(ref List<int> table, AreaInfo.AreaIdType areaId, ref int id, ref CatSprite.AccessoryType subId)
	{
		if (table.Count == 0)
		{
			return;
		}
		int catId = table[UnityEngine.Random.Range(0, table.Count)];
		List<CatInfo> variants = AppData.GetInstance().CatInfos.FindAll(
			delegate(CatInfo tmp)
			{ return tmp.Id == catId && tmp.AreaId == (int)areaId; });
		id = catId;
		subId = (CatSprite.AccessoryType)variants[UnityEngine.Random.Range(0, variants.Count)].SubId;
	}
}
