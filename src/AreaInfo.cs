using UnityEngine;
using System.Collections.Generic;
using System;
using Ionic.Zip;

/// <summary>
/// エリア情報クラス
/// </summary>
public class AreaInfo
{
	/// <summary>
	/// エリアのID
	/// top shares the value 1 with machida, so casting 1 back yields either name; max follows
	/// roppongi and is 6, one past the last area.
	/// </summary>
	public enum AreaIdType
	{
		top = 1,	//	初期化用。町田
		machida = 1,
		shibuya,
		tamagawa,
		odaiba,
		roppongi,
		max,		// 最大値
	}
	
	public static int MAX_AREA_NUM = 5;		//	生成するエリアの数

	public static String FILE_NAME = "Area";	//	エリア情報ファイル名
	
	public int Id { get; set; }				//	エリアのＩＤ
	public String Name { get; set; }			//	エリアの名前
	public int DesignId { get; set; }			//	エリア固有の座標をもったエリアのＩＤ

	/// <summary>
	/// エリアの情報（AreaInfo）を返す関数
	/// </summary>
	public static AreaInfo GetAreaInfoById(int areaId)
	{
		// Find returns null when no loaded area has this Id.
		List<AreaInfo> areaInfos = AppData.GetInstance().AreaInfos;
		return areaInfos.Find(
			delegate(AreaInfo tmp)
			{ return tmp.Id == areaId; });
	}
}
