using System.Collections.Generic;
using System;

/// <summary>
/// じゃらし（アイテム）情報クラス
/// </summary>
public class ItemInfo
{
	/// <summary>
	/// じゃらしのＩＤ（Item.csvのIdと同じ値）
	/// </summary>
	public enum ItemIdType
	{
		neko = 1,	//	無料のじゃらし
		sakana,
		nezumi,
		kedama,
		matatabi,
		happa,
		hone,
		banana,
		jewel,
		tomato,
	}

	/// <summary>
	/// A plain number rather than the table's row count: PlayerData sizes its arrays with it before
	/// the tables are loaded.
	/// </summary>
	public static int MAX_ITEM_NUM = 10;		//	じゃらしの数

	public static String FILE_NAME = "Item";	//	じゃらし情報ファイル名

	public int Id { get; set; }				//	じゃらしのＩＤ
	public String Name { get; set; }			//	じゃらしの名前
	public String Description { get; set; }	//	交換画面の説明文
	public int DesignId { get; set; }			//	画像・プレハブの番号
	public int Price { get; set; }			//	交換に必要なNP（0で無料）
	public int RestCount { get; set; }		//	1回の交換で増える使用回数
	public int Order { get; set; }			//	交換画面での並び順
	public float Coefficient { get; set; }	//	じゃらしの振れ幅の上限
	public float EffectiveTime { get; set; }	//	釣りの制限時間（秒、100未満）

	/// <summary>
	/// じゃらしの情報（ItemInfo）を返す関数
	/// </summary>
	public static ItemInfo GetItemInfoById(ItemIdType itemId)
	{
		// Find returns null when no loaded item has this Id.
		List<ItemInfo> itemInfos = AppData.GetInstance().ItemInfos;
		return itemInfos.Find(
			delegate(ItemInfo tmp)
			{ return tmp.Id == (int)itemId; });
	}
}
