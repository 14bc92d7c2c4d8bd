/*
 * Holds the player's save state and a lazily created AppData singleton that also carries the
 * loaded tables, touch state and timing. PlayerData setters set isDirty only when a value changes,
 * and Save writes only dirty objects: it serializes to XML in memory, encrypts that into a gzip
 * stream and writes player.dat under the persistent data path. Load runs the same chain backwards.
 * CatData setters mark the singleton's current playerData dirty instead of keeping a flag of their
 * own. LoadPlayerData falls back to fresh data when loading fails, migrates older saves, and
 * resizes the line stamp arrays to the current table size.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Ionic.Zlib;
using UnityEngine;

//セーブデータの親クラス
public abstract class SaveData
{
	//登録日時
	public DateTime registDate;
	//最終更新日時
	public DateTime lastDate;
	/// <summary>
	/// This flag is not written to the file. It starts true, so a newly built object is saved on
	/// its first Save.
	/// </summary>
	[XmlIgnore]
	public bool isDirty = true;
	/// <summary>
	/// XmlSerializer calls this constructor before filling a loaded object, so these times are then
	/// overwritten by the saved values.
	/// </summary>
	public SaveData()
	{
		registDate = DateTime.Now;
		lastDate   = DateTime.Now;
	}
	public void SetDirty(bool flag)
	{
		isDirty = flag;
	}
}
/// <summary>
/// Every property setter compares before assigning, so assigning the current value again leaves
/// isDirty alone and does not cause a write.
/// </summary>
public class PlayerData : SaveData {
	//ゲームの経過時間
	public long playTime
	{
		get {return _playTime;}
		set {
			if(_playTime != value)
			{
				_playTime = value;
				isDirty = true;
			}
		}
	}
	private long _playTime;
	
	//セーブデータのバージョン
	public long SaveVer
	{
		get {return saveVer;}
		set {
			if(saveVer != value)
			{
				saveVer = value;
				isDirty = true;
			}
		}
	}
	private long saveVer;

	//続きから遊ぶを選択した時に立てるフラグ
	public int ContinueSaveFlag
	{
		get {return continueSaveFlag;}
		set {
			if(continueSaveFlag != value)
			{
				continueSaveFlag = value;
				isDirty = true;
			}
		}
	}
	private int continueSaveFlag;

	public long ContinueSaveVer
	{
		get {return continueSaveVer;}
		set {
			if(continueSaveVer != value)
			{
				continueSaveVer = value;
				isDirty = true;
			}
		}
	}
	private long continueSaveVer;


	public int tutorial
	{
		get {return _tutorial;}
		set {
			if(_tutorial != value)
			{
				_tutorial = value;
				isDirty = true;
			}
		}
	}
	private int _tutorial;
	
	//ゲーム終了フラグ
	public int Complete
	{
		get {return complete;}
		set {
			if(complete != value)
			{
				complete = value;
				isDirty = true;
			}
		}
	}
	private int complete;

	//町ステータス
	public Status[] areaStatus;

	/// <summary>
	/// The index-based getters and setters throw IndexOutOfRangeException for an index outside the
	/// array length chosen in the constructor or loaded from the file.
	/// </summary>
	public Status GetAreaStatus(int index)
	{
		return areaStatus[index];
	}
	
	public void SetAreaStatus(int index, Status status)
	{
		if(areaStatus[index] != status)
		{
			areaStatus[index] = status;
			isDirty = true;
		}
	}




	//貢献度達成ステータスを追加
	public Status[] contribution;

	/// <summary>
	/// This returns the live array, so writing through it changes the data without setting isDirty.
	/// </summary>
	public Status[] GetContribution()
	{
		return contribution;
	}
	
	public Status GetContribution(int index)
	{
		return contribution[index];
	}
	
	public void SetContribution(int index, Status status)
	{
		if(contribution[index] != status)
		{
			contribution[index] = status;
			isDirty = true;
		}
	}


	//選んでいる町番号
	public int selectedArea
	{
		get {return _selectedArea;}
		set {
			if(_selectedArea != value)
			{
				_selectedArea = value;
				isDirty = true;
			}
		}
	}
	private int _selectedArea;
	
	//町の獲得状態
	public Status[] gotArea;
	
	public Status GetGotArea(int areaNum)
	{
		return gotArea[areaNum];
	}
	public void SetGotArea(int areaNum, Status status)
	{
		if(gotArea[areaNum] != status)
		{
			gotArea[areaNum] = status;
			isDirty = true;
		}
	}
	
	//選んでいるジャラシ番号
	public int selectedItem
	{
		get {return _selectedItem;}
		set {
			if(_selectedItem != value)
			{
				_selectedItem = value;
				isDirty = true;
			}
		}
	}
	private int _selectedItem;
	
	
	//ジャラシの獲得状態
	public Status[] gotItem;
	
	public Status GetGotItem(int itemNum)
	{
		return gotItem[itemNum];
	}
	
	public void SetGotItem(int itemNum, Status status)
	{
		if(gotItem[itemNum] != status)
		{
			gotItem[itemNum] = status;
			isDirty = true;
		}
	}

	//ラインスタンプの獲得状態
	public Status[] gotLineStamp;
	/// <summary>
	/// The returned array is the stored one, and element writes through it bypass the dirty
	/// tracking in SetGotLineStamp.
	/// </summary>
	public Status[] GetGotLineStamp()
	{
		return gotLineStamp;
	}
	public Status GetGotLineStamp(int stampNum)
	{
		return gotLineStamp[stampNum];
	}
	public void SetGotLineStamp(int stampNum, Status status)
	{
		if(gotLineStamp[stampNum] != status)
		{
			gotLineStamp[stampNum] = status;
			isDirty = true;
		}
	}

	//ラインスタンプの確認状態
	public Status[] checkedLineStamp;
	public Status[] GetCheckedLineStamp()
	{
		return checkedLineStamp;
	}
	public Status GetCheckedLineStamp(int stampNum)
	{
		return checkedLineStamp[stampNum];
	}
	public void SetCheckedLineStamp(int stampNum, Status status)
	{
		if(checkedLineStamp[stampNum] != status)
		{
			checkedLineStamp[stampNum] = status;
			isDirty = true;
		}
	}

	//ギャングの状態
	public Status[] gangAppearance;
	public Status GetGangAppearance(int index)
	{
		return gangAppearance[index];
	}
	public void SetGangAppearance(int index,Status status)
	{
		if(gangAppearance[index] != status)
		{
			gangAppearance[index] = status;
			isDirty = true;
		}
	}
	//ギャングの挑戦数
	public Status[] gangChallenge;
	public Status GetGangChallenge(int index)
	{
		return gangChallenge[index];
	}
	public void SetGangChallenge(int index,Status status)
	{
		if(gangChallenge[index] != status)
		{
			gangChallenge[index] = status;
			isDirty = true;
		}
	}

	//次ジャラシ05追加予定までの残り知ラシ数
	private int nextAddCountForItem05;
	public int NextAddCountForItem05
	{
		get {return nextAddCountForItem05;}
		set 
		{ 
			if(nextAddCountForItem05 != value) 
			{
				nextAddCountForItem05 = value;
				isDirty=true;
			}
		}
	}

	//ジャラシ05の残り個数
	[XmlIgnore]
	public static int MAX_ITEM05_COUNT = 999;
	private int restCountForItem05;
	/// <summary>
	/// Values are only capped from above. For example, 1200 is stored as 999, while a negative
	/// value is stored unchanged.
	/// </summary>
	public int RestCountForItem05
	{
		get {return restCountForItem05;}
		set 
		{ 
			//999を超えすぎないようにしたワン
			if ( value >= MAX_ITEM05_COUNT )
			{
				value = MAX_ITEM05_COUNT;
			}
			if(restCountForItem05 != value) 
			{ 
				restCountForItem05 = value;
				isDirty=true;
			}
		}
	}

	/// <summary>
	/// There is one entry per (Id, SubId) pair when entries are added through CatData.SaveCatData,
	/// which reuses an existing entry.
	/// </summary>
	public List<CatData> cats;

	//ケットスタジアム挑戦状態
	public int[] gotChallenge;
	/// <summary>
	/// The array lengths come from the current table sizes. LoadPlayerData resizes gotLineStamp
	/// and checkedLineStamp when a loaded save has a different length.
	/// </summary>
	public PlayerData()
	{
		// When a save is loaded, the arrays built here are replaced by the arrays read from the
		// file, and Load then clears the isDirty flag these setters raise.
		SaveVer = 0;

		playTime  = 0;
		tutorial = 0;
	
		contribution = new Status[2];
	
		selectedArea = 1;
		gotArea = new Status[AreaInfo.MAX_AREA_NUM];
		// Entry 0 starts owned, so the first area and the first item are available on a new save.
		gotArea[0] = Status.got;
		areaStatus = new Status[AreaInfo.MAX_AREA_NUM];
		areaStatus[0] = Status._checked;

		selectedItem = 1;
		gotItem = new Status[ItemInfo.MAX_ITEM_NUM];
		gotItem[0] = Status.got;

		NextAddCountForItem05 = 50;

		gotLineStamp = new Status[LineStampInfo.MAX_NUM];
		checkedLineStamp = new Status[LineStampInfo.MAX_NUM];
		
		money = FIRST_MONEY;
		DayliBonus = 1;

		gangAppearance = new Status[CatInfo.GANG_MAX];
		gangChallenge = new Status[CatInfo.GANG_MAX];

		cats = new List<CatData>();

		gotChallenge = new int[AreaInfo.MAX_AREA_NUM];

		gotJyarashi = new int[ItemInfo.MAX_ITEM_NUM];
	}
	
	//所持しているお金MAX
	[XmlIgnore]
	public static int MAX_MONEY = 99999;
	//初回起動時のお金
	[XmlIgnore]
	public static int FIRST_MONEY = 500;
	//続きからあそぶ選択時のお金	
	[XmlIgnore]
	public static int CONTINUE_MONEY  = 1000;

	// セーブデータの現在バージョン
	[XmlIgnore]
	public static int SAVE_VER = 1;

	
	
	//所持しているお金
	private int _money;
	public int money
	{
		get {return _money;}
		set 
		{ 
			// Only the upper bound is enforced. For example, 99900 plus 500 gives 100400, which is
			// stored as 99999. A negative result is stored as is.
			if(value > MAX_MONEY)
			{
				value = MAX_MONEY;
			}
			if(_money != value) 
			{ 
				_money = value;
				isDirty=true;
			}
		}
	}
	/// <summary>
	/// This goes through the money setter, so it gets the same cap and the same dirty check, and a
	/// negative param subtracts with no floor.
	/// </summary>
	public void AddMoney(int param)
	{
		money += param;
	}

	//ジャラシの残り本数（デフォルト0を外す）new
	public int[] gotJyarashi;

	//ジャラシの残り本数（GET）
	public int GetGotJyarashi(int jyarashiNum)
	{
		return gotJyarashi [jyarashiNum];
	}
	//ジャラシの残り本数（SET）
	public void SetGotJyarashi(int jyarashiNum,int Count)
	{
		if(gotJyarashi[jyarashiNum] != Count) 
		{ 
			gotJyarashi[jyarashiNum] = Count;
			isDirty=true;
		}
	}
	//ジャラシの残り本数（増減）
	public int AddGotJyarashi(int jyarashiNum,int Param)
	{
		if (Param != 0) 
		{

			int befor = gotJyarashi[jyarashiNum];
			gotJyarashi[jyarashiNum] += Param;
			if (gotJyarashi[jyarashiNum] < 0)
			{
				gotJyarashi[jyarashiNum] = 0;
			}
			if(gotJyarashi[jyarashiNum] > MAX_ITEM05_COUNT)
			{ 
				gotJyarashi[jyarashiNum] = MAX_ITEM05_COUNT;
			}
			if(befor != gotJyarashi[jyarashiNum])
			{
				isDirty=true;
			}
		}
		return gotJyarashi [jyarashiNum];


	}

	//３日連続ログインボーナスの残り初期値
	private int dayliBonus;
	public int DayliBonus
	{
		get {return dayliBonus;}
		set {
			if(dayliBonus != value) {
				dayliBonus = value;
				isDirty=true;
			}
		}

	}

	/// <summary>
	/// param is ignored, and the counter always rises by exactly one.
	/// </summary>
	public void IncGotChallenge(int areaNum, int param)
	{ 
		gotChallenge[areaNum]++;
		isDirty = true;
	}

	public int GetGotChallenge(int areaNum)
	{
		return gotChallenge[areaNum];
	}
	
	public void SetGotChallenge(int areaNum, int param)
	{ 
		if(gotChallenge[areaNum] != param) 
		{ 
			gotChallenge[areaNum] = param;
			isDirty = true;
		}
	}
	/// <summary>
	/// The enum order matters: none &lt; got &lt; _checked.
	/// </summary>
	public enum Status
	{
		none=0,		//獲得できていない
		got,		//獲得した
		_checked,	//移動
	}
}

/**
  捕まえた猫情報クラス
*/
public class CatData
{
	[XmlIgnore]
	public static int MAX_CATCH_COUNT = 999;

	/// <summary>
	/// A change here marks whatever PlayerData the singleton currently holds. While XmlSerializer
	/// is filling a loaded object, that is the previous playerData, not the one being built.
	/// </summary>
	public int Id
	{
		get { return id; }
		set
		{
			if( id != value )
			{
				id = value;
				AppData.GetInstance ().playerData.isDirty = true;
			}
		}
	}
	public int SubId
	{
		get { return subId; }
		set
		{
			if( subId != value )
			{
				subId = value;
				AppData.GetInstance ().playerData.isDirty = true;
			}
		}
	}
	/// <summary>
	/// The count is capped at MAX_CATCH_COUNT. For example, setting 1000 stores 999.
	/// </summary>
	public int GotCount
	{
		get { return gotCount; }
		set
		{
			if ( value >= MAX_CATCH_COUNT )
			{
				value = MAX_CATCH_COUNT;
			}
			if( gotCount != value )
			{
				gotCount = value;
				AppData.GetInstance ().playerData.isDirty = true;
			}
		}
	}
	public Status CatStatus
	{
		get { return catStatus; }
		set
		{
			if( catStatus != value )
			{
				catStatus = value;
				AppData.GetInstance ().playerData.isDirty = true;
			}
		}
	}

	/// <summary>
	/// The cat's area, from its CatInfo row (0 when the table has no such row). Read-only, so it
	/// is not saved.
	/// </summary>
	public int Area
	{
		get
		{
			CatInfo info = CatInfo.GetCatInfoById(id, subId);
			return (info == null) ? 0 : info.AreaId;
		}
	}

	private int id;
	private int subId;
	private int gotCount;
	private Status catStatus;

	/// <summary>
	/// Each assigned value equals the field default, so no setter sees a change and the singleton's
	/// data is not marked dirty.
	/// </summary>
	public CatData()
	{
		Id = 0;
		SubId = 0;
		GotCount = 0;
		CatStatus = Status.none;
	}
	//ID で検索
	public static CatData GetCatDataById(int id, int subId )
	{
		List<CatData> cats = AppData.GetInstance().playerData.cats;
		// List.Find returns null when no cat has both this Id and this SubId.
		CatData catData = cats.Find(delegate(CatData tmp )
		                              {
											return (tmp.Id == id && tmp.SubId == subId );
		                              } );

		return catData;
	}

	//ID で検索（サブIDが1の素の猫）
	public static CatData GetCatDataById(int id)
	{
		return GetCatDataById(id, 1);
	}

	//条件に合う猫をすべて返す
	public static List<CatData> GetCatDataFiltered(Predicate<CatData> match)
	{
		return AppData.GetInstance().playerData.cats.FindAll(match);
	}

	public static List<CatData> GetCatDatasById(int id)
	{
		List<CatData> cats = AppData.GetInstance().playerData.cats;
		// This matches on Id only, so all SubId variants are returned. The result is an empty list
		// if there are none.
		List<CatData> catDatas = cats.FindAll(delegate(CatData tmp )
		                                      {
			return (tmp.Id == id  );
		} );
		return catDatas;
	}

	/// <summary>
	/// The total sums each entry's GotCount, and each of those is capped at 999.
	/// </summary>
	public static int GetTotalCatchCount()
	{
		int total = 0;
		List<CatData> cats = AppData.GetInstance().playerData.cats;
		foreach( CatData cat in cats )
		{
			total += cat.GotCount;
		}
		return total;
	}

	/// <summary>
	/// Finds or creates the entry for (id, subId) and only raises its status along none &lt; looked
	/// &lt; caught &lt; _checked. GotCount grows only when status is caught. For example, a new cat
	/// reported as caught goes from none to caught with GotCount 1, and a later looked report
	/// leaves it caught.
	/// </summary>
	public static void SaveCatData( int id, int subId, Status status )
	{
		CatData data = GetCatDataById( id, subId );
		if ( data == null )
		{
			data = new CatData();
			data.Id = id;
			data.SubId = subId;
			AppData.GetInstance().playerData.cats.Add( data );
		}

		if ( status > data.CatStatus )
		{
			data.CatStatus = status;
		}

		if ( status == Status.caught )
		{
			++data.GotCount;
		}
	}

	//猫の状態
	[XmlType("CatStatus")]
	public enum Status
	{
		none=0,				//出会っていない
		looked,				//出会った
		caught,				//補まえた
		_checked,
	}
}

public class AppData
{
	//ドラッグ管理用
	public class Drag
	{
		public TouchPhase		phase;		// 状態
		public Vector2			raw, point;	// 生の座標 / カメラ座標
		public Vector2			pos;		// 前回のタッチ座標
		public Vector2			last;		// 前回のデルタ座標
		public Vector2			delta;		// 移動量
		public Vector2			begin;		// 開始座標
		public bool				isPress;	// 押下状態
	}
	//時間管理用
	public class Time
	{
		public float			delta;		// 経過時間
		public float			elapsed;	// ゲームの位置時間
		public float			scale = 1.0f;
	}
	
	//AppData
	public PlayerData			playerData = new PlayerData();
	public Time					time	   = new Time();
	public Drag					drag	   = new Drag(); 
	
	/// <summary>
	/// This uses Unity's JNI bridge to ask Android for the public Pictures directory and stores the
	/// screenshot path in Settings, so the first GetInstance call needs the Android runtime.
	/// </summary>
	private AppData()
	{
		
		//スクリーンショットに使用するパスを初期化（テキトー）
		using(AndroidJavaObject environment = new AndroidJavaObject("android.os.Environment"))
		{
			AndroidJavaObject directory = environment.CallStatic<AndroidJavaObject>("getExternalStoragePublicDirectory", "Pictures");
			Settings.PICTURES_PATH = directory.Call<string>("getPath");
			Settings.SCREEN_SHOT_FILE = string.Format("{0}/screenShot.jpg", Settings.PICTURES_PATH);
		}
	}

	private static AppData instance = null;

	public List<ItemInfo> ItemInfos
	{
		get; set;
	}
	public List<CatInfo> CatInfos
	{
		get; set;
	}
	public List<AreaInfo> AreaInfos
	{
		get; set;
	}

	public List<AccessoryInfo> AccessoryInfos
	{
		get; set;
	}
	public List<LineStampInfo> LineStampInfos
	{
		get; set;
	}
	public List<TrufInfo> TrufInfos
	{
		get; set;
	}
	public List<JyarashiPreference> JyarashiPreferences
	{
		get; set;
	}
	public List<ChallengeInfo> ChallengeInfos
	{
		get; set;
	}
	public AdsPlugin CustomPlugin
	{
		get; set;
	}



	public static string PATH_DATA = Application.persistentDataPath;

	private static readonly string FILE_SAVE   = "player.dat";
	private static readonly string FILE_NAME   = "player";
	private static readonly string FILE_EXT    = "dat";

	/// <summary>
	/// The same key is passed to CryptData for both writing and reading. A file written with
	/// another key fails in Load, which then yields null.
	/// </summary>
	private static readonly string PASSWORD    = "SAVE_DATA_PASSWORD_PLACEHOLDER";

	//Gameクラスの初期化時に呼び出される
	public static AppData GetInstance()
	{
		if (instance == null) 
		{
			instance = new AppData ();
		}
		return instance;
	}

	/// Save Data 

	//プレーヤー情報の読み込み
	public bool LoadPlayerData()
	{
		// Load returns null for a missing file and for any read, decrypt or parse error. In that
		// case a fresh PlayerData with isDirty true is used, so the next SavePlayerData writes it.
		playerData = Load<PlayerData>(string.Format("{0}/{1}", PATH_DATA, FILE_SAVE));
		
		//存在しないかも。
		if(playerData == null)
		{
			playerData = new PlayerData();
			playerData.SaveVer = PlayerData.SAVE_VER;
			return false;
		}
		
		//更新が必要
		if(playerData.SaveVer < PlayerData.SAVE_VER)
		{
			//続きから再生ができるかどうかフラグを格納
			playerData.ContinueSaveFlag = 1;
			//セーブしたデータを初期化（情報を取ったｎ）
			playerData.tutorial = 0;
			playerData.ContinueSaveVer = playerData.SaveVer;
			//最初の町番号は1で固定
			playerData.selectedArea = 1;
			playerData.selectedItem = 1;

			
			string fromFilePath  = string.Format("{0}/{1}", PATH_DATA, FILE_SAVE);
			// The version is zero-padded to four digits. For example, SaveVer 0 gives
			// player0000.dat next to player.dat.
			string toFilePath    = string.Format("{0}/{1}{3:0000}.{2}", PATH_DATA, FILE_NAME, FILE_EXT, playerData.SaveVer);
			
			//セーブファイルをその時使用しているバージョンのものに退避
			CopySaveData(fromFilePath, toFilePath);

			//ジャラシの初期化（10本vs5本)
			//ジャラシ１０本→５本に減らす。ジャラシ０５の特別処理を実施。

			for(int cnt = 0; cnt < ItemInfo.MAX_ITEM_NUM; cnt++)
			{
				//ジャラシ05（特別の）個数格納時の特別処理
				if(cnt == 4)
				{
					//ジャラシ０５だけを、切り出して、着放置本数を保持しておく
					int ExRestCount =  playerData.RestCountForItem05;
					playerData.RestCountForItem05 = 0;
						playerData.SetGotJyarashi(cnt,ExRestCount  );
				}
				else
				{
						if (playerData.GetGotItem(cnt) == PlayerData.Status.got) 
						{
							playerData.SetGotItem (cnt,PlayerData.Status.none);
							playerData.SetGotJyarashi(cnt, 5);
						}
				}
			}
			// Money is reset to CONTINUE_MONEY whatever the previous amount was.
			playerData.money = PlayerData.CONTINUE_MONEY;
			//ラインスタンプ個数を増加に伴いマイナスにならないように
			if(playerData.gotLineStamp.Length != LineStampInfo.MAX_NUM)
			{
				PlayerData.Status[] tempLineStamp = new PlayerData.Status[LineStampInfo.MAX_NUM];
				for(int cnt = 0; cnt < playerData.gotLineStamp.Length; cnt++)
				{
					List<LineStampInfo> stampInfos = LineStampInfo.GetLineStampInfoById((cnt+1));
					for(int i = 0 ; i < stampInfos.Count; i++)
					{
						if(playerData.gotLineStamp[cnt] == PlayerData.Status.got)
						{
							tempLineStamp[(stampInfos[i].SubId-1)  ] = PlayerData.Status.got;
						}
						else
						{
							tempLineStamp[(stampInfos[i].SubId-1)  ] = PlayerData.Status.none;
						}
					}

				}
				playerData.gotLineStamp = tempLineStamp;
			}
			
			playerData.SaveVer = PlayerData.SAVE_VER;
			
			SavePlayerData();
		}
		//ラインスタンプ個数を増加に伴いマイナスにならないように
		if(playerData.gotLineStamp.Length != LineStampInfo.MAX_NUM)
		{
			PlayerData.Status[] tempLineStamp = new PlayerData.Status[LineStampInfo.MAX_NUM];
			for(int cnt = 0; cnt < playerData.gotLineStamp.Length; cnt++)
			{
				tempLineStamp[cnt] = playerData.gotLineStamp[cnt];
			}
			playerData.gotLineStamp = tempLineStamp;
			
			SavePlayerData();
		}
		//確認済みのスタンプも同じ個数にそろえる
		Array.Resize(ref playerData.checkedLineStamp, LineStampInfo.MAX_NUM);
		return true;
	}
	//ゲーム終了時のプレイヤー情報の保存
	public bool SavePlayerData()
	{
		return Save<PlayerData>(string.Format("{0}/{1}", PATH_DATA, FILE_SAVE), playerData);
	}
	//初めからあそぶ時はプレイヤー情報を削除
	public bool DeletePlayerData()
	{
		// The file is overwritten with fresh data rather than removed.
		playerData = new PlayerData();
		playerData.isDirty = true;
		return SavePlayerData();
	}

	public static bool Save<Type>(string filePath, Type obj) where Type : SaveData
	{
		// A clean object is skipped and false is returned, so false means either nothing to write
		// or a failed write.
		if(obj.isDirty)
		{
			obj.lastDate = DateTime.Now;
			
			AppDebug.Log ("Save:" + filePath);

			try
			{
				//XMLの整理？
				XmlWriterSettings settings = new XmlWriterSettings()
				{
					Indent   = true,
					Encoding = Encoding.UTF8
				};
				
				// Serializing into memory first means a serialization error happens before
				// FileMode.Create opens and truncates the existing file.
				using(MemoryStream mStream = new MemoryStream())
				{
					using(XmlWriter   writer  = XmlWriter.Create(mStream, settings))
					{
						//シリアライズするための変換クラスの実体化。
						XmlSerializer xml = new XmlSerializer(obj.GetType());
						//シリアライズしてデータを変換
						xml.Serialize(writer, obj);
					}
					
					using(FileStream fStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
						using(GZipStream zStream = new GZipStream(fStream, CompressionMode.Compress))
					{
						// The serializer leaves the position at the end, so it is rewound before
						// Encrypt reads the XML bytes, which then pass through gzip into the file.
						mStream.Position = 0L;
						CryptData.Encrypt(zStream, mStream, PASSWORD);
					}
				}

				// This is reached only after a successful write. On an exception the flag stays
				// true, so a later Save tries again.
				obj.isDirty = false;
				return true;
			}
			catch( Exception ex )
			{
				AppDebug.Log (ex.Message);
			}
		}
		return false;
	}
	public static Type Load<Type>( string filePath ) where Type : SaveData
	{
		AppDebug.Log ("Load:" + filePath);
		try
		{
			using( FileStream fStream = new FileStream(filePath, FileMode.Open, FileAccess.Read) )
				using( GZipStream zStream = new GZipStream( fStream, CompressionMode.Decompress ) )
					using( MemoryStream mStream = new MemoryStream() )
			{
				// This reverses Save: the file is gunzipped, decrypted into memory and rewound
				// before parsing.
				CryptData.Decrypt(mStream, zStream, PASSWORD);
				
				//ポジション優先軸を初期化。(メモリーストリーム)ファイルストリームの内容を格納したメモリストリームのことね
				mStream.Position = 0L;
				
				XmlSerializer xml = new XmlSerializer( typeof(Type) );
				Type obj = (Type)xml.Deserialize(mStream);
				// Setters raise isDirty while XmlSerializer fills the object, so it is cleared
				// here to treat the loaded state as already saved.
				obj.isDirty = false;
				return obj;
			}
		}
		catch( Exception ex )
		{
			AppDebug.Log (ex.Message);
		}
		return null;
	}
	
	//fromFilePathの内容をtoFilePathにコピーする
	public void CopySaveData(string inputFileName, string outputFileName)
	{
		try
		{
			// File.Copy does not overwrite, so an existing backup of the same name throws. That
			// exception is only logged, and migration continues.
			File.Copy(inputFileName, outputFileName);
		}
		catch(Exception e)
		{
			AppDebug.Log (e.Message);
		}
	}

	public void IncChallengeNum()
	{
		
	}

}
