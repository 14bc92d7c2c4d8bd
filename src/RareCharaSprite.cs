using UnityEngine;

/// <summary>
/// レアキャラスプライト.
/// </summary>
public class RareCharaSprite : SsSprite
{
	#region AnimationCategory
	/// <summary>
	/// none is -1 so that it sits outside the range of real categories.
	/// </summary>
	public enum AnimationCategory
	{
		none = -1,			//Noneアニメ
		look,					//見つめるアニメ
		walk,					//歩くアニメ
		rest,					//休むアニメ
		left,					//左を見るアニメ
		right,				//右を見るアニメ
		wait				//待機
	}
	#endregion
	#region LookType
	public enum FlipType
	{
		LOOK_LEFT,			//左を向いている
		LOOK_RIGHT,			//右を向いている
	}
	#endregion
	#region RareId
	/// <summary>
	/// Member names are also the resource folder and file prefix used in RareCharaLoad, so renaming
	/// one breaks its loading.
	/// </summary>
	public enum RareId
	{
		akina		= 7,	//アキナ
		moaikun	= 14,	//モアイ君
		tsukikoala	= 21,	//ツキコアラ
		karaspy	= 28,	//カラスパイ
		tamatamakun	= 35,	//タマタマくん
	}
	#endregion

	#region AnimationType
	/// <summary>
	/// アニメタイプ
	/// The order here fixes the slot each clip takes in animationArray; max must stay last
	/// because it sizes the array.
	/// </summary>
	public enum AnimationType
	{
		none	= -1	// default
		, look_01		// 見つめる01
		, look_02		// 見つめる02
		, look_03		// 見つめる03
		, rest_01		// 休む01
		, rest_02		// 休む02
		, rest_03		// 休む03
		, walk_01		// 歩く01
		, walk_02		// 歩く02
		, left_01		// 左見る01
		, left_02		// 左見る02
		, right_01		// 右見る01
		, right_02		// 右見る02
		, wait_moon_01	// 待機:モアイくん
		, wait_star_01	// 待機:ほしうら
		, wait			// 待機
		, max //!< 最大.
	};
	#endregion

	private FlipType flipType;					//!< Hフリップ
	private AnimationCategory animeCategory;	//!< アニメーションカテゴリー
	public CatInfo rareCharaInfo;				//!< レアキャラの情報
	public AreaInfo areaInfo;					//!< エリアの情報

	/// <summary>
	/// Gets the type of the anime.
	/// </summary>
	/// <value>The type of the anime.</value>
	public AnimationCategory AnimeCategory {
		get {
			// Worked out from AnimeType on every read; the wait_moon_01 and wait_star_01 types
			// fall to none.
			switch (AnimeType) {
			case AnimationType.look_01:
			case AnimationType.look_02:
			case AnimationType.look_03:
				animeCategory = AnimationCategory.look;
				break;
				
			case AnimationType.rest_01:
			case AnimationType.rest_02:
			case AnimationType.rest_03:
				animeCategory = AnimationCategory.rest;
				break;
			case AnimationType.walk_01:
			case AnimationType.walk_02:
				animeCategory = AnimationCategory.walk;
				break;
				
			case AnimationType.left_01:
			case AnimationType.left_02:
				animeCategory = AnimationCategory.left;
				break;
			case AnimationType.right_01:
			case AnimationType.right_02:
				animeCategory = AnimationCategory.right;
				break;
			case AnimationType.wait:
				animeCategory = AnimationCategory.wait;
				break;
			default :
				animeCategory = AnimationCategory.none;
				break;
			}
			
			return animeCategory;
		}
	}

	private AnimationType animeType;			//!< アニメタイプ

	/// <summary>Gets the type of the anime.</summary>
	/// <value>The type of the anime.</value>
	public AnimationType AnimeType {
		get {	return this.animeType;	}
	}
	
	private AnimationType lastAnimType; //!< 現在最後に行っていたアニメ

	private SsAnimation[] animationArray;		//!< アニメーションの配列

	#region ResetRareChara
	/// <summary>
	/// Resets the rare chara by area identifier.
	/// </summary>
	/// <param name="areaId">Area identifier.</param>
	public void ResetRareCharaByAreaId (int areaId)
	{
		// Unknown area ids leave the character and its animations unchanged.
		if (System.Enum.IsDefined (typeof(AreaInfo.AreaIdType), areaId) == false)
			return;
		
		// エリアIDからエリアのタイプを取得
		this.areaInfo = AreaInfo.GetAreaInfoById (areaId);
		
		// エリアタイプからレアキャラの情報を取得
		switch ((AreaInfo.AreaIdType)areaInfo.Id) {
		case AreaInfo.AreaIdType.top:			//残りもの
			this.rareCharaInfo = CatInfo.GetCatInfoById ( (int)RareId.akina, 1 );
			break;
		case AreaInfo.AreaIdType.shibuya:		//渋谷
			this.rareCharaInfo = CatInfo.GetCatInfoById ( (int)RareId.moaikun, 1 );
			break;
		case AreaInfo.AreaIdType.tamagawa:		//SST
			this.rareCharaInfo = CatInfo.GetCatInfoById ( (int)RareId.tamatamakun, 1 );
			break;
		case AreaInfo.AreaIdType.odaiba:		//お台場
			this.rareCharaInfo = CatInfo.GetCatInfoById ( (int)RareId.tsukikoala, 1 );
			break;
		case AreaInfo.AreaIdType.roppongi:		//六本木
			this.rareCharaInfo = CatInfo.GetCatInfoById ( (int)RareId.karaspy, 1 );
			break;
		default :
			break;
		}
		
		this.RareCharaLoad ();
	}

	public void ResetRareCharaById (int id)
	{
		// Only ids in RareId are accepted, because loading turns the id back into a RareId name.
		if (System.Enum.IsDefined (typeof(RareId), id) == false)
			return;
		
		// IDから情報を取得
		this.rareCharaInfo = CatInfo.GetCatInfoById (id, 1);
		// The area is taken from the character, the reverse of ResetRareCharaByAreaId.
		this.areaInfo = AreaInfo.GetAreaInfoById (this.rareCharaInfo.AreaId);
		
		this.RareCharaLoad ();
	}
	
	/// <summary>
	/// Needs rareCharaInfo to be set first; it loads one clip per AnimationType slot, and a missing
	/// resource leaves that slot null.
	/// </summary>
	private void RareCharaLoad ()
	{
		this.animationArray = new SsAnimation[(int)AnimationType.max];
		for (int i = 0; i < this.animationArray.Length; i++) {
			// For slot 0 this gives look_01, so the path becomes
			// PATH/akina/assets/akina_look_01_ssa for akina.
			string labelStr = System.Enum.GetName (typeof(AnimationType), i);
			// The wait slot loads the "_01_ssa" file rather than one named wait.
			if ( labelStr.Equals (AnimationType.wait.ToString())){
				// キャラの3つのアニメのうち、1つをローダブル.
				labelStr =  "01";
			}
			this.animationArray[i] = (SsAnimation)Resources.Load (string.Format("{0}/{1}/assets/{1}_{2}_ssa",
			                                                                    Neko.PATH,
			                                                                    ((RareId)this.rareCharaInfo.Id).ToString(),
			                                                                    labelStr	));
		}	
	}
	#endregion

	private void Awake ()
	{
		// Starts at none so the first SetAnime records none as the last animation.
		this.animeType = AnimationType.none;
	}

	/// <summary>
	/// アニメを再生します。
	/// </summary>
	/// <param name="anime">Anime.</param>
	/// <param name="playCount">Play count.</param>
	public void SetAnime (AnimationType anime, int playCount )
	{
		// MEMO 現在の状態を先に保存しておく
		this.lastAnimType = this.animeType;

		this.animeType = anime;

		this.SetAnimeType (anime, playCount);
	}

	/// <summary>
	/// アニメを再生します。[速度指定]
	/// </summary>
	/// <param name="anime">アニメID</param>
	/// <param name="playCount">Play count.</param>
	/// <param name="speed">アニメの再生速度</param>
	public void SetAnime (AnimationType anime, int playCount, float speed)
	{
		// MEMO 現在の状態を先に保存しておく
		this.lastAnimType = this.animeType;
		
		this.animeType = anime;
		
		this.SetAnimeType (anime, playCount, speed);
	}

	/// <summary>
	/// フリップを設定.
	/// </summary>
	public void SetFlip (FlipType dir)
	{
		this.flipType = dir;
				
		if ( this.flipType == FlipType.LOOK_RIGHT){
			// Right turns on hFlip, which implies the source art faces left.
			this.hFlip = true;
		}else{
			this.hFlip = false;
		}
	}
	
	/// <summary>
	/// Gets the flip.
	/// </summary>
	/// <returns>The flip.</returns>
	public FlipType GetFlip (){
		return flipType;
	}

	/// <summary>
	/// Sets the type of the anime.
	/// </summary>
	/// <param name="anime">Anime.</param>
	/// <param name="playCount">Play count.</param>
	/// <param name="speed">Speed.</param>
	private void SetAnimeType (AnimationType anime, int playCount, float speed=1.0f)
	{
		// Each character keeps its idle clip in a different slot, so wait is mapped per character.
		if ( anime == AnimationType.wait){
			Animation = null;
			//待機アニメは3種類存在するので、キャラのIDから判断して振り分けを行う。
			switch(((RareId)rareCharaInfo.Id)){
			case RareId.akina :
				Animation = animationArray[(int)AnimationType.look_02]; 
				break;
			case RareId.moaikun :
				Animation = animationArray[(int)AnimationType.rest_02]; 
				break;
			case RareId.karaspy :
			case RareId.tamatamakun :
				Animation = animationArray[(int)AnimationType.wait]; 
				break;
			case RareId.tsukikoala:
				//ツキコアラは待機アニメを持っていないため、処理なし
				break;
			}
		}else{
			Animation = null;
			Animation = animationArray[(int)anime];
		}
		// Called after the clip changes so the mesh fits the new animation before frame 0 plays.
		UpdateVertex();
		
		// アニメーション設定
		AnimFrame = 0.0f;
		PlayCount = playCount;
		Speed = speed;

		// アニメーション再生
		Play ();

	}
}
