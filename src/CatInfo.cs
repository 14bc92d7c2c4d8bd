/*
 * Holds one row of per-cat tuning from AppData's shared CatInfos list, with static lookups over
 * that list by id and sub id, area, rarity or gang status. GetCatInfoByAreaAndTime picks a cat to
 * spawn. TrufInfo builds a candidate table for the area and time period, cats already present are
 * struck from it, and one id and accessory sub id are chosen. Optional arguments can override that
 * choice, and the pair is then resolved through GetCatInfoById. Instance getters expose the loaded
 * values to behaviour code. GetRegTopPos mirrors its offset for facing direction, and
 * GetJyarashiPreference maps the J00–J09 columns onto toy item types.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Ionic.Zip;

/// <summary>
/// エリアの猫の情報クラス
/// </summary>
public class CatInfo
{
	/// <summary>
	/// 性別
	/// </summary>
	public enum SexType
	{
		unknown = 0,	//	不明
		male,			//	男の子
		female,			//	女の子
		rare,			//	レア
		gang,			//	たまり場ボス猫
	}
	/// <summary>
	/// 威嚇する猫
	/// </summary>
	public enum SeType
	{
		none = 0,		//	威嚇する猫、なし
		neko = 1,		//	威嚇する猫として「ねこ」　がいる
		tanuki,			//	威嚇する猫として「たぬき」がいる
		inu,			//	威嚇する猫として「いぬ」　がいる
		saru,			//	威嚇する猫として「さる」　がいる
	}

	private static int[] MACHIDA_DEC_CATID = { 1, 3 }; 		// 町田うけのはんぞう・足軽  TIPS: 1体のみで出現してほしいなら、間違って2つとも選ばれないように対策が必要
	private static int[] SHIBUYA_DEC_CATID = { 10, 11 }; 	// 渋谷のコギャル・チャラ男 TIPS: 性別が違うのに、カットインしかえられない
	private static int[] TAMAGAWA_DEC_CATID = { 30, 32 };	// 多摩川の虚無僧・跪 TIPS: 1体のみで出現してほしいなら、間違って2つとも選ばれないように対策が必要
	private static int[] ODAIBA_DEC_CATID = { 18 };		// お台場の少年 TIPS: 1体のみ出現させたい場合正しく出来てない
    private static int[] ROPPONGI_DEC_CATID = { 23 };     // 六本木のソーランパーティ TIPS: 1体のみ出現させたい場合正しく出来てない


	public static int MAX_CAT_NUM = 35;		//	エリアの(子供~就活生)最大数

    public static int TUTORIAL_ID = 36;     //  チュートリアル猫のサブID

	public static int ALL_CAT_NUM = 160;		//	全エリアの(子供~たまり場)最大数
	
	public static int GANG_MAX = 5;			//	たまり場の最大数

    public static String FILE_NAME = "Cat";	//	データベースファイル名

	//	***************** templファイルから受け取るデータ *****************

	public int Id { get; set; }			//	猫のＩＤ
	/// <summary>
	/// Rows are keyed by the pair Id and SubId, and GetCatInfoById needs both to match, so several
	/// rows may share an Id and differ only in SubId.
	/// </summary>
	public int SubId { get; set; }		//	猫のサブＩＤ
	public String Name { get; set; }		//	猫の名前

	//	カットイン
	public int IsSitAnime { get; set; }	//	座りカットインのフラグ（0:ループしない,-1:ループする）
	public int IsRunAnime { get; set; }	//	走るカットインのフラグ（0:ループしない,-1:ループする）
	public int IsWashAnime { get; set; }	//	洗うカットインのフラグ（0:ループしない,-1:ループする）
	
	//	じゃらしの好みの割合
	public int J00 { get; set; }			//	じゃらし０が好みの割合
	public int J01 { get; set; }			//	じゃらし１が好みの割合
	public int J02 { get; set; }			//	じゃらし２が好みの割合
	public int J03 { get; set; }			//	じゃらし３が好みの割合
	public int J04 { get; set; }			//	じゃらし４が好みの割合
	public int J05 { get; set; }			//	じゃらし５が好みの割合
	public int J06 { get; set; }			//	じゃらし６が好みの割合
	public int J07 { get; set; }			//	じゃらし７が好みの割合
	public int J08 { get; set; }			//	じゃらし８が好みの割合
	public int J09 { get; set; }			//	じゃらし９が好みの割合

	public int WashAnimeLoop { get; set; }	//	洗うカットインのループ回数

	public int IsDefaultSunglasses { get; set; }	//	サングラスのデフォルト邪魔フラグ（1で邪魔）

	//	鳴き声
	public int FlipFlag { get; set; }	//	鳴くカットインでの反転フラグ（1で反転）
	public int AccessoriesFlag { get; set; }	//	アクセサリーのフラグ
	public SeType SeFlag { get; set; }	//	威嚇するカットイン時にならす音の猫
	public int NoteFlag { get; set; }	//	イベント成功時に吹き出しモードで顔をＵＰするフラグ（1で上げる）

    public float LoveCatLength { get; set; }	//	近づく猫を考慮の為近づかない猫設定（この距離以内に近づく猫がいない時なつく）
    public float HateCatLength { get; set; }	//	この距離より近づく猫がいたら怒る

    //	反応
    public float RegTopPosX { get; set; }	//	寝床の相対位置Ｘ
    public float RegTopPosY { get; set; }	//	寝床の相対位置Ｙ
    public float ReactionArea { get; set; }	//	あたり判定半径
    public float Fov { get; set; }			//	視野角、カットインを見切れさせる調整にもつかう
    public float Dir { get; set; }			//	方向ベクトルの回転量、カットインで重要
    public float ReactionTime { get; set; }	//	じゃらしエリア内反応時間
    public float FoxtailShakePower { get; set; }	//	じゃらしをふるパワー
    public float AreaTime { get; set; }		//	どのエリアにいるか（町田は何分以上とか都内男性は何分以内にくるとか）

    //	隅から隅まで
    public float FoxtailPlayLength { get; set; }	//	つんつん猫振るときの距離 tipes 0で猫の位置のじゃらしを振る 大きくすると反対側の方にふる
	public int JyareCount { get; set; }				//	これ以上つんつんすると機嫌が悪くなる
    public float SnatchSpeed { get; set; }			//	奪われた場合の加速度の倍数
    public int AnimeChangeWait { get; set; }		//	アニメが変化するまでのウエイト

    //	釣り
    public float RetryInterval { get; set; }	//	釣り失敗直後は何秒追わないか（0で上書きされる）

    //	制限値
    public float FishingTimeLimit { get; set; }		//	釣り続けられる時間の制限
    public float FishingLengthLimit { get; set; }	//	釣り続けられる距離の制限

    //	好き嫌い
	public String LoveCats { get; set; }	//	好きな猫達（＆で区切る）
	public String HateCats { get; set; }	//	嫌いな猫達（＆で区切る）

    public SexType Sex { get; set; }	//	性別フラグ（0:不明,1:男,2:女,3:レア,4:たまり場ボス猫）
    public int AreaId { get; set; }	//	エリアのＩＤ

	public String Description { get; set; }	//	猫の説明文
	public String AlbumArea { get; set; } //	アルバム専用エリア
	public String HeadingFileName { get; set; }	//	図鑑の見出し画像（Resources内のパス）

    public String AlbumFavorite { get; set; }
	public int GraphicId { get; set; }		//	どのディレクトリの猫のグラフィックを使うか（該当する画像がないとき、古い画像データを使う）tipes: おなじgraphicIdでもあるエフェクトを使えば、全然違うほかの猫になりすますことができる(あまり使わない)
	public float PullEnableTime { get; set; }	//	背中をひっぱれるようになるモーションフレーム
	public float PullDisableTime { get; set; }  //	背中を引っ張れなくなるまでのモーションフレーム
	
	public float AngerMax { get; set; }		//	怒り度の最大値（最終的に怒り状態になる基準）
	public float AngerDec { get; set; }		//	怒り度を減らす加算値
	public int np { get; set; }			//	発動するネタ頭

    public float StayTime { get; set; }     //  画面上にとどまることができる時間（-1のときは制限なし）

	/// <summary>
	/// 猫がたまり場か
	/// </summary>
	public bool IsGang
	{
		// IsGang and IsRare depend only on Sex, so GetAllGangInfo, GetAllRareCatInfo and
		// GetGangInfo all filter on this one field.
		get { return Sex == SexType.gang; }
	}

	/// <summary>
	/// 猫がレア猫か
	/// </summary>
	public bool IsRare
	{
		get { return Sex == SexType.rare; }
	}

	/// <summary>
	/// 猫の情報（CatInfo）を返す関数
	/// </summary>
	public static CatInfo GetCatInfoByAreaAndTime(int areaId, TimePeriod.PeriodType period, List<CatInfo> currentCats, int id = -1, int SubId = -1)
	{
		// Candidate cat ids for this area and period; TrufInfo fills and prunes this list through
		// ref calls before one is chosen.
		List<int> retCatIds = new List<int>();
		TrufInfo.MakeRandomTable(ref retCatIds, (AreaInfo.AreaIdType)areaId, period);

		// Each cat already present is struck from the candidates by its Id alone, not its SubId.
		for (int i = 0; i < currentCats.Count; i++)
		{
			TrufInfo.SetDoesNotAppear(ref retCatIds, (AreaInfo.AreaIdType)areaId, currentCats[i].Id);
		}

		int retId = 0;
		int retSubId = 0;
		// The chooser reports the sub id as a CatSprite.AccessoryType, so its numeric value is
		// cast to int and used as the SubId.
		CatSprite.AccessoryType tempSubId = 0;
		TrufInfo.ChoiceAppearCat(ref retCatIds, (AreaInfo.AreaIdType)areaId, ref retId, ref tempSubId);
		retSubId = (int)tempSubId;

		// An id or SubId other than -1 replaces the drawn value independently, and the random draw
		// still runs first. For example, id 5 with SubId -1 looks up cat 5 with whatever sub id
		// was drawn.
		if (id != -1)
		{
			retId = id;
		}
		if (SubId != -1)
		{
			retSubId = SubId;
		}
		CatInfo catInfo = GetCatInfoById(retId, retSubId);
		// A null result is logged but still returned, so callers must handle null when no row has
		// this Id and SubId pair.
		if (catInfo == null)
		{
			AppDebug.Log("Error! (catInfo == null)");
		}
		return catInfo;
	}

    /// <summary>
    /// 猫の情報（CatInfo）を返す関数
    /// </summary>
    public static CatInfo GetCatInfoById(int id, int subId)
	{
        // Linear search of the shared list; Find returns the first row matching both values, or
        // null when none does.
        List<CatInfo> catInfos = AppData.GetInstance().CatInfos;
        CatInfo retCatInfo = catInfos.Find(
			delegate(CatInfo tmp)
			{ return tmp.Id == id && tmp.SubId == subId; });
		return retCatInfo;
	}

	/// <summary>
	/// LoveCats holds ids joined by '&amp;'. For example, "3&amp;10&amp;x" appends 3 and 10 to
	/// results. Pieces that are not integers, including empty ones, are skipped. The list is
	/// appended to, not cleared, so the caller decides whether it starts empty.
	/// </summary>
	public void GetLoveCats(List<int> results)
	{
		string[] tmpStrs = LoveCats.Split('&');
		int tmp = 0;
		foreach (string str in tmpStrs)
		{
			if (results == null)
			{
				results = new List<int>();
			}
			if(int.TryParse(str, out tmp))
			{
				results.Add(tmp);
			}
		}
    }
    /// <summary>
    /// Same parsing as GetLoveCats, applied to HateCats.
    /// </summary>
    public void GetHateCats(List<int> results)
    {
        string[] tmpStrs = HateCats.Split('&');
        int tmp = 0;
        foreach (string str in tmpStrs)
        {
            if (results == null)
            {
                results = new List<int>();
            }
            if (int.TryParse(str, out tmp))
            {
                results.Add(tmp);
            }
        }
	}

	/// <summary>
	/// テキストの文書を返す関数
	/// </summary>
	public string GetAlbumAreaText()
	{
		return AlbumArea;
	}
	/// <summary>
	/// たまり場か
	/// </summary>
	public bool isGang()
	{
		return this.IsGang;
	}

	/// <summary>
	/// 指定したエリアの猫情報を返す
	/// </summary>
	public static List<CatInfo> GetCatInfosByAreaId(int areaId)
	{
		// FindAll returns a new list, which is empty when no row has this AreaId; rare and gang
		// rows of the area are included too.
		List<CatInfo> catInfos = AppData.GetInstance().CatInfos;
		List<CatInfo> retCatInfo = catInfos.FindAll(
				delegate(CatInfo tmp)
				{ return tmp.AreaId == areaId; });

		return retCatInfo;
	}

	/// <summary>
	/// 全レア猫の情報リストを返す
	/// </summary>
	public static List<CatInfo> GetAllRareCatInfo()
	{
		List<CatInfo> catInfos = AppData.GetInstance().CatInfos;
		List<CatInfo> retCatInfo = catInfos.FindAll(
				delegate(CatInfo tmp)
				{ return tmp.IsRare; });

		return retCatInfo;
	}

	/// <summary>
	/// 全たまり場の情報リストを返す
	/// </summary>
	public static List<CatInfo> GetAllGangInfo()
	{
		List<CatInfo> catInfos = AppData.GetInstance().CatInfos;
		List<CatInfo> retCatInfo = catInfos.FindAll(
				delegate(CatInfo tmp)
				{ return tmp.IsGang; });

		return retCatInfo;
	}

	/// <summary>
	/// エリアのたまり場の情報を返す
	/// </summary>
	public static CatInfo GetGangInfo(int areaId)
	{
		// Returns the first gang row of the area, or null when the area has none.
		List<CatInfo> catInfos = AppData.GetInstance().CatInfos;
		CatInfo retCatInfo = catInfos.Find(
				delegate(CatInfo tmp)
				{ return tmp.AreaId == areaId && tmp.IsGang; });

		return retCatInfo;
	}

	/// <summary>
	/// 猫が現れたことがあるかを返す
	/// </summary>
	public static bool IsCatAppeared(int catId)
	{
		bool isCatAppeared = false;
		// GetCatDatasById returns the saved rows for this id, so any one of them having a status
		// other than none is enough.
		List<CatData> catDatas = CatData.GetCatDatasById(catId);
		foreach (CatData catData in catDatas)
		{
            // A cat counts as appeared once any of its rows has a status other than none; an
            // empty list gives false.
            if (catData != null && catData.CatStatus != CatData.Status.none)
            {
                isCatAppeared = true;
				break;
			}
		}
		return isCatAppeared;		
	}

	/// <summary>
	/// 基点の座標（ローカル座標）を得る関数
	/// </summary>
	public Vector3 GetRegTopPos(CatSprite.FlipType flip)
	{
		// Mirrors the horizontal offset when the cat faces right. For example, RegTopPosX 0.3 and
		// RegTopPosY 0.5 give (-0.3, 0.5, 0) facing right and (0.3, 0.5, 0) otherwise; Z is always
		// 0.
		Vector3 temp;
		if (flip == CatSprite.FlipType.LOOK_RIGHT)
		{
			temp = new Vector3(-RegTopPosX, RegTopPosY, 0.0f);
		}
		else
		{
			temp = new Vector3(RegTopPosX, RegTopPosY, 0.0f);
		}
		return temp;
	}

	/// <summary>
	/// 反応エリアの半径
	/// </summary>
	public float GetCollisionRadious()
	{
		return ReactionArea;
	}
	/// <summary>
	/// じゃらしを振る間隔
	/// </summary>
	public float GetPlayFoxtailInterval()
	{
		return RetryInterval;
	}
	/// <summary>
	///	敵描画エリア
	/// </summary>
	public float GetIsAreaTime()
	{
		return AreaTime;
	}

	/// <summary>
	/// //	敵の反応時間
	/// </summary>
	public float GetReactionTime()
	{
		return ReactionTime;
	}

	/// <summary>
	/// //	アニメが変化するまでのウエイト
	/// </summary>
	public int GetAnimeChangeWait()
	{
		return AnimeChangeWait;
	}

	/// <summary>
	/// //	追っかけ距離
	/// </summary>
	public float GetFoxtailPlayLength()
	{
		return FoxtailPlayLength;
	}

	/// <summary>
	/// //	何回いじれるか
	/// </summary>
	public int GetJyareCount()
	{
		return JyareCount;
	}

	/// <summary>
	/// //	じゃらしを振った時にそのじゃらしに向かうバネの強さ
	/// </summary>
	public float GetFoxtailShakePower()
	{
		return FoxtailShakePower;
	}

	/// <summary>
	/// //	視野角からの視覚による反応
	/// </summary>
	public float GetFov()
	{
		return Fov;
	}
	/// <summary>
	/// //	視線方向ベクトルの回転量
	/// </summary>
	public float GetDir()
	{
		return Dir;
	}
	/// <summary>
	/// //	奪われた時につける加速の倍数(じゃらし∧ねずみ>町田の人って感じ)
	/// </summary>
	public float GetSnatchSpeed()
	{
		return SnatchSpeed;
	}
	/// <summary>
	/// //	釣りのリミット
	/// </summary>
	public float GetFishingTime()
	{
        // Returns a fixed 5 for every cat; the loaded FishingTimeLimit is not read here.
        return 5;
	}

	public JyarashiPreference.Preference GetJyarashiPreference(ItemInfo.ItemIdType type)
	{
		// Each toy type selects its column, neko giving J00 through tomato giving J09. Any other
		// type leaves 0, and the stored int is cast directly to Preference.
		int tmp = 0;
		switch (type)
		{
		case ItemInfo.ItemIdType.neko:
			tmp = J00;
			break;
		case ItemInfo.ItemIdType.sakana:
			tmp = J01;
			break;
		case ItemInfo.ItemIdType.nezumi:
			tmp = J02;
			break;
		case ItemInfo.ItemIdType.kedama:
			tmp = J03;
			break;
		case ItemInfo.ItemIdType.matatabi:
			tmp = J04;
			break;
		case ItemInfo.ItemIdType.happa:
			tmp = J05;
			break;
		case ItemInfo.ItemIdType.hone:
			tmp = J06;
			break;
		case ItemInfo.ItemIdType.banana:
			tmp = J07;
			break;
		case ItemInfo.ItemIdType.jewel:
			tmp = J08;
			break;
		case ItemInfo.ItemIdType.tomato:
			tmp = J09;
			break;
		}
		return (JyarashiPreference.Preference)tmp;
	}
	/// <summary>
	/// //	好みの割合が１になっている最初のじゃらしを返す
	/// </summary>
	public ItemInfo.ItemIdType GetLoveJyarashi()
	{
		// Puts the ten values in item order and finds the first one equal to 1, then adds 1 to
		// turn the array index into an item value. For example, J02 == 1 gives index 2 and item
		// value 3. If no entry is 1, IndexOf gives -1 and the result is item value 0.
		int[] jyaraInt = new int[]{ J00, J01, J02, J03, J04, J05, J06, J07, J08, J09 };
		return (ItemInfo.ItemIdType)((Array.IndexOf(jyaraInt, 1)) + 1);
	}

    /// <summary>
   /// レア猫に対応した名前を返す
   /// </summary>
    public static string GetRareCharaName(RareCharaSprite.RareId id)
    {
        // A RareId not listed below falls through and yields the empty string.
        string ret = string.Empty;
        switch (id)
        {
            case RareCharaSprite.RareId.akina:
                ret = "akina";
                break;
            case RareCharaSprite.RareId.moaikun:
                ret = "moai";
                break;
            case RareCharaSprite.RareId.tsukikoala:
                ret = "tukikoara";
                break;
            case RareCharaSprite.RareId.karaspy:
                ret = "karasu";
                break;
            case RareCharaSprite.RareId.tamatamakun:
                ret = "tamatama";
                break;
        }
        return ret;
    }
    
    /// <summary>
    /// レア猫に対応したＩＤを返す
    /// </summary>
    public static int GetRareCharaId(RareCharaSprite.RareId id)
    {
        // Three rare ids map to fixed cat ids. Every other RareId uses its own enum value as the
        // cat id, so akina returns (int)RareId.akina.
        int ret = 0;
        switch (id)
        {
            case RareCharaSprite.RareId.tsukikoala:
                ret = 35;
                break;
            case RareCharaSprite.RareId.karaspy:
                ret = 21;
                break;
            case RareCharaSprite.RareId.tamatamakun:
                ret = 28;
                break;
            default:
                ret = (int)id;
                break;
        }
        return ret;
    }
}
