/*
 * このスクリプトはスプレッドシートから生成されました。
 * 作成日：2013/09/26 19:02:35
 * 新規作成ときのみファイル名は自動生成、それ以外は固定で各プロジェクトにあわせてください。
 */

/// <summary>
/// データ読み込み時につくられます。
/// </summary>
public class AccessoryInfo
{
	/// <summary>
	/// Id, Name and Description are public writable properties, so a header-driven loader such as
	/// TextLoader can set them by column name.
	/// </summary>
	public int Id
	{
		get;
		set;
	}

	//アイテム名
	public string Name
	{
		get;
		set;
	}

	//説明文
	public string Description
	{
		get;
		set;
	}

	public static int MAX_ACCESSORY_NUM = 6;

	public static string FILE_NAME = "Accessory";


	/// <summary>
	/// Any subId that no case lists falls to default, and the method returns an empty string rather
	/// than null.
	/// </summary>
	public static string GetAccessoryName( int subId )
	{
		string	name = string.Empty;

		switch ( subId ) 
		{
			case (int)CatSprite.AccessoryType.ac_ribon :	name = "りぼん";			break;
			case (int)CatSprite.AccessoryType.ac_megane :	name = "サングラス";		break;
			case (int)CatSprite.AccessoryType.ac_hat :		name = "ぼうし";			break;
			case (int)CatSprite.AccessoryType.ac_egg :		name = "ペンダント";		break;
			case (int)CatSprite.AccessoryType.ac_nekutai :	name = "ネクタイ";			break;
			default :																	break;
		}

		return name;
	}
}
