/*
 * Shows the prize page for areas marked as got, one area at a time: the area's current challenge,
 * its hint, its reward and the cats it requires with progress per cat. Load sets the data and the
 * starting area before Start runs. Start builds the list of got area ids, and ShowContacts redraws
 * everything for gotAreaList[currentIndex], which Prev and Next step through. When ShowContacts
 * finds the current challenge met, it advances and saves the progress and sets clearChallengeFlag.
 * ShowPrize, PrizeTween and the tween callbacks read that flag to grant the reward and to pick
 * between the cleared popup and the new-challenge popup. Loaded textures are unloaded on every
 * redraw and on destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Prize : MonoBehaviour
{
	public	UITexture		areaName;			//エリア名
	public	UITexture		prizeTexture;		//もらえるアイテム
	public	UILabel			challenge;			//標札説明
	public	GameObject		congratulations;	//エリア達成で猫でなくて何かもらえるとき
	public	UILabel			prizeMessage;		//もらえるアイテムの名前
	public	UILabel			hint;				//ヒント
	public	BoxCollider		clearCollider;
	public	UITexture		npMark;				// 00をかたどったマークテクスチャ

	private AppData			appData;

	/// <summary>
	/// NEKO_MAX is the number of rows of a challenge's cat table that are counted for layout.
	/// AREA_PRIZE_MAX caps the progress value up to which challenges are still loaded and checked.
	/// </summary>
	public	static int		NEKO_MAX = 5;		//猫族最大数
	public	static int		AREA_NEKO_MAX = 6;	//エリアの猫最大数
	public	static int		AREA_PRIZE_MAX = 16;//標札獲得最大数
	public	static int		TOTAL_PRIZE = 50;	//標札最大数
	public	Neko			prizeCat;			//エリアに1匹しかいない子用のスプライト

	//初期化系
	public	UIButton[]		buttons;			//すべてのボタン
	/// <summary>
	/// numbers, cats and achieves are filled in Awake from child objects and indexed in parallel by
	/// cat slot, so each needs at least as many entries as cats.
	/// </summary>
	private	UILabel[]		numbers;			//獲得進捗数(obj)
	/// <summary>
	/// This is a position in gotAreaList, not an area id; Prev and Next move it by one.
	/// </summary>
	private	int				currentIndex;		//現在のエリアの配列番号
	private	List<int>		gotAreaList = new List<int>();	//OpenAreaリストのIdを格納したリスト
	private	Neko[]			cats;				//流す時に使用する猫族(obj)
	private	Challenge		challengeInfo;		//現在のチャレンジ情報
	/// <summary>
	/// Stays true from the moment ShowContacts advances progress until the next ShowContacts call.
	/// ShowPrize, PrizeTween, ShowPrizeObj and the click and tween handlers read it.
	/// </summary>
	private	bool			clearChallengeFlag;	//クリア判定フラグ
	private	UITexture[]		achieves;			//チャレンジをクリアしたときに猫の頭に付くマーク
	private	Tutorial		tutorial;			//チュートリアルクラス
	public	GameObject		newPrizeObj;		//クリア時のチャレンジの表示用
	public	GameObject		getPrizeObj;		//クリア時に以前のチャレンジを表示
	private	AreaInfo		areaInfo;			//AreaInfo
	private AudioSource		prizeAudio;			//SE鳴らす用

	/// <summary>
	/// Instantiates the prefab and sets appData and areaInfo at once. Start reads both, so they
	/// must be set before the first frame; Awake needs neither.
	/// </summary>
	public static GameObject Load( int areaId )
	{
		GameObject obj = AppMain.CorrectInstance( "Prefabs/Prize" );
		Prize	prize	= obj.GetComponent< Prize >();

		prize.appData	= AppData.GetInstance();
		prize.areaInfo	= AreaInfo.GetAreaInfoById( areaId );

		return obj;
	}

	/// <summary>
	/// Caches the child components. The Neko components are disabled and their shadows hidden, so
	/// the cats show only what ShowCats sets.
	/// </summary>
	void Awake()
	{
		//初期化系
		buttons			= transform.Find( "Buttons" ).GetComponentsInChildren< UIButton >();
		numbers			= transform.Find( "Numbers" ).GetComponentsInChildren< UILabel >();
		cats			= transform.Find( "NekoRoot" ).GetComponentsInChildren< Neko >();
		achieves		= transform.Find( "Achieves" ).GetComponentsInChildren< UITexture >();

		foreach( Neko tmpCat in cats )
		{
			tmpCat.enabled = false;
			tmpCat.m_ShadowObj.gameObject.SetActive( false );
		}
		prizeCat.enabled		= false;
		clearCollider.enabled	= false;
	}

	void Start()
	{
		// While playerData.tutorial is 0, the tutorial is loaded, every button is disabled and the
		// tutorial is put at its ShowPrize step.
		if( appData.playerData.tutorial == 0 )
		{
			tutorial = Tutorial.Load( gameObject, gameObject );
			foreach( UIButton tmpBtn in buttons )
			{
				tmpBtn.isEnabled = false;
			}
			tutorial.ChangeTutorialStep( Tutorial.TutorialStep.ShowPrize );
		}

		CreateGotAreaList();

		// Both popups start hidden with their tweens off; PrizeTween turns them on later.
		newPrizeObj.GetComponentInChildren< TweenAlpha >().enabled	= false;
		newPrizeObj.GetComponentInChildren< TweenScale >().enabled	= false;
		getPrizeObj.GetComponentInChildren< TweenAlpha >().enabled	= false;
		getPrizeObj.GetComponentInChildren< TweenScale >().enabled	= false;
		newPrizeObj.SetActive( false );
		getPrizeObj.SetActive( false );

		prizeAudio		= GetComponent< AudioSource >();
		// areaInfo still holds the area passed to Load here. Its id is expected to be in
		// gotAreaList, since ShowContacts indexes the list with currentIndex.
		currentIndex	= gotAreaList.IndexOf( areaInfo.Id );
		// Clears any texture already on the two widgets before the first page loads its own.
		UnloadArea();
		UnloadPrizeTexture();
		ShowContacts();

		FadeManager.GetInstance().FadeIn( Settings.FADE_TIME, .05f );
	}

	//OpenAreaListに準じてチャレンジ達成済みのエリアを抽出して
	//gotAreaListに格納する関数
	public void CreateGotAreaList()
	{
		// Slot i of the player's area table maps to area id i + 1; for example, slots 0 and 2
		// marked got give [1, 3].
		gotAreaList.Clear();
		for( int i = 0; i < AreaInfo.MAX_AREA_NUM; i++ )
		{
			if( appData.playerData.GetGotArea( i ) == PlayerData.Status.got )
			{
				gotAreaList.Add( i + 1 );	//Idを入れるが配列にはしたいので1を足す
			}
		}
	}

	//連絡帳の中身を見せる
	public void ShowContacts()
	{
		areaInfo = AreaInfo.GetAreaInfoById( gotAreaList[ currentIndex ] );
		StartCoroutine( ShowAreaName() );
		congratulations.gameObject.SetActive( false );

		// nextArea remembers whether the previous call cleared a challenge, so the page that
		// follows can open with the new-challenge popup.
		bool	nextArea	= clearChallengeFlag;
		clearChallengeFlag	= false;

		// The progress value is the index of the area's current challenge. While it is at most
		// AREA_PRIZE_MAX, that challenge is loaded and, once the tutorial is finished, checked. If
		// it is met, progress moves on by one and is saved. challengeInfo stays on the cleared
		// challenge, so ShowPrize shows and grants its reward.
		if( appData.playerData.GetGotChallenge( areaInfo.Id - 1 ) <= AREA_PRIZE_MAX )
		{
			challengeInfo = ChallengeInfo.
				GetChallengeInfo( areaInfo.Id, appData.playerData.GetGotChallenge( areaInfo.Id - 1 ) );
			if( ChallengeInfo.IsGotChallenge(   areaInfo.Id, 
												appData.playerData.GetGotChallenge( areaInfo.Id - 1 ) ) &&
				appData.playerData.tutorial == 1 )
			{
				appData.playerData.IncGotChallenge( areaInfo.Id - 1, 1 );
				appData.SavePlayerData();
				clearChallengeFlag = true;
			} else {
				clearChallengeFlag = false;
			}
		}

		// A just-cleared challenge starts the cleared popup. The touch wall stays disabled until
		// OnFinishedPrizeAlpha enables it.
		if( clearChallengeFlag == true )
		{
			if( appData.playerData.tutorial == 1 )
			{
				PrizeTween( false );
				TouchWall.GetInstance().Disable();
			}
		} else
		{
			// Progress equal to the challenge count means every challenge of the area is done.
			// Only the congratulations object is shown; the cats and the reward are not drawn.
			if( appData.playerData.GetGotChallenge( areaInfo.Id - 1 ) == 
				ChallengeInfo.GetChallengeCount( areaInfo.Id ) )
			{
				if( tutorial != null )
				{
					tutorial.ChangeTutorialStep( Tutorial.TutorialStep.NewPrize );
				}
			congratulations.gameObject.SetActive( true );

				ClearAreaChallenge();

				return;
			} else if( nextArea )
			{ 
				// The previous call cleared a challenge, so the next one is introduced with the
				// new-challenge popup.
				PrizeTween( false );
				TouchWall.GetInstance().Disable();
			}
		}

		StartCoroutine( ShowPrize() );

		ShowCats();
	}

	//エリア名の表示コルーチン
	IEnumerator ShowAreaName()
	{
		// Frees the previous area's name texture before the new one is loaded.
		UnloadArea();
		// The texture is picked by DesignId padded to two digits, so DesignId 3 loads
		// prize_area_03 under PRIZE_TEXTURE_PATH. The coroutine sets it before its first yield,
		// within the StartCoroutine call.
		areaName.mainTexture = (Texture2D)Resources.Load (string.Format("{0}/prize_area_{1:00}", Settings.PRIZE_TEXTURE_PATH, areaInfo.DesignId));

		yield return null;
	}

	void ShowCats()
	{
		CatData	catData = null;

		int		catCount = 0;
		// Counts the filled rows, where -1 in column 0 marks an empty slot, to centre the row of
		// cats.
		for( int i = 0; i < NEKO_MAX; i++ )
		{
			if( challengeInfo.m_CatData[ i, 0 ] != -1 )
			{
				catCount++;
			}
		}
		// Cats are spaced 120 apart starting at x, so 3 cats give x = -120 and positions -120, 0
		// and 120. The spacing uses the slot index, so the centring holds when the filled slots
		// come first.
		float	x = ( catCount - 1 ) * -60;

		for( int i = 0; i < cats.Length ; i++ )
		{
			if( challengeInfo.m_CatData[ i, 0 ] != -1 )
			{
				cats[ i ].gameObject.SetActive( true );
				cats[ i ].ssSprite.ResetCat( challengeInfo.m_CatData[ i, 0 ],
											 challengeInfo.m_CatData[ i, 1 ],
											 CatSprite.AnimationType.sit_01,
											 CatSprite.FlipType.LOOK_LEFT );
				cats[ i ].ssSprite.SetAnime( CatSprite.AnimationType.sit_01, 0 );

				// 強制的にUpdateを回して状態を反映.
				cats[ i ].ssSprite.LateUpdate();

				// The small z step per slot gives each cat its own depth, while the achieve marks
				// sit at a fixed -20.
				cats[ i ].transform.localPosition	= new Vector3( x + i * 120, 0.0f, -15f + i * 0.1f );
				achieves[ i ].transform.localPosition = new Vector3( x + i * 120, 0.0f, -20f );

				numbers[ i ].gameObject.SetActive( true );
				numbers[ i ].transform.localPosition = cats[ i ].transform.localPosition;

				catData	= CatData.GetCatDataById( challengeInfo.m_CatData[ i, 0 ], challengeInfo.m_CatData[ i, 1 ] );
				// For challenges that need a cat more than once, progress is shown clamped to the
				// required count. For example, GotCount 7 with m_Count 5 shows 5/5回 along with the
				// achieve mark.
				if( challengeInfo.m_Count != 1 )
				{
					if( catData != null )
					{
						int	gotCount = ( catData.GotCount > challengeInfo.m_Count ) ?
										challengeInfo.m_Count : catData.GotCount;
						achieves[i].gameObject.SetActive( gotCount == challengeInfo.m_Count);
						numbers[ i ].text = string.Format( "{0}/{1}回", gotCount, challengeInfo.m_Count );
					} else
					{
						numbers[ i ].text			= string.Format( "{0}/{1}回", 0, challengeInfo.m_Count );
						achieves[ i ].gameObject.SetActive( false );
					}
				} else
				{
					// When only one sighting is required, no counter is shown. The mark appears
					// once the cat has been got at least once and the tutorial is finished.
					numbers[ i ].gameObject.SetActive( false );

					if( catData == null )
					{
						achieves[ i ].gameObject.SetActive( false );
					} else {
						achieves[ i ].gameObject.SetActive( catData.GotCount > 0 && appData.playerData.tutorial == 1 );
					}

				}
			} else
			{
				cats[ i ].gameObject.SetActive( false );
				numbers[ i ].gameObject.SetActive( false );
				achieves[ i ].gameObject.SetActive( false );
			}
		}
	}

	IEnumerator ShowPrize()
	{
		// Prev shows for area ids above 1, and Next shows while the area id is below the number of
		// got areas. For example, id 1 with three got areas shows only Next.
		Array.Find(buttons, tmp => tmp.name.Equals("Prev")).gameObject.SetActive( ( areaInfo.Id - 1 ) > 0 );
		Array.Find(buttons, tmp => tmp.name.Equals("Next")).gameObject.SetActive( ( areaInfo.Id ) < gotAreaList.Count );
		challenge.text = challengeInfo.m_ChallengeStr;
		hint.text = challengeInfo.m_HintStr;
		prizeMessage.text = challengeInfo.m_RewardStr;

		prizeTexture.gameObject.SetActive( false );
		npMark.gameObject.SetActive( false );
		prizeCat.gameObject.SetActive( false );

		// m_RewardType -1 means the reward is the area's gang cat. Otherwise 0 is an area, 1 is a
		// line stamp and 2 is money.
		if( challengeInfo.m_RewardType != -1 )
		{
			UnloadPrizeTexture();

			switch( challengeInfo.m_RewardType )
			{
			case 0:	//エリア
				prizeTexture.gameObject.SetActive( true );
				// Here m_RewardId is a zero-based area slot: id m_RewardId + 1 picks the picture.
				// On clear, that slot is marked got in the area table, and so is the current
				// area's status.
				prizeTexture.mainTexture = (Texture2D)Resources.Load(string.Format("{0}/area_select_{1:00}_noon", Settings.AREA_TEXTURE_PATH, AreaInfo.GetAreaInfoById(challengeInfo.m_RewardId + 1).DesignId));
				prizeTexture.transform.localScale = new Vector3( 538.0f, 126.0f, 1.0f );
				if( clearChallengeFlag )
				{
					appData.playerData.SetAreaStatus( areaInfo.Id, PlayerData.Status.got );
					appData.playerData.SetGotArea( challengeInfo.m_RewardId, PlayerData.Status.got );
				}
				break;

			case 1:	//ライン着せ替え
				prizeTexture.gameObject.SetActive( true );
				// For stamps m_RewardId is one-based, so entry m_RewardId - 1 is shown and, on
				// clear, marked got.
				prizeTexture.mainTexture = (Texture2D)Resources.Load(string.Format("{0}/{1}", Settings.STAMP_TEXTURE_PATH, appData.LineStampInfos[challengeInfo.m_RewardId - 1].FileName));
				prizeTexture.transform.localScale = new Vector3( 128.0f, 128.0f, 1.0f );
				if( clearChallengeFlag )
				{
					appData.playerData.SetGotLineStamp( challengeInfo.m_RewardId - 1, PlayerData.Status.got );
				}
				break;

			case 2:	//ねこキャッシュ
				// Here m_RewardId is the amount: it prefixes the reward text and, on clear, is
				// added to the player's money.
				prizeMessage.text = string.Format( "{0}{1}", challengeInfo.m_RewardId, challengeInfo.m_RewardStr );
				npMark.gameObject.SetActive( true );
				if( clearChallengeFlag )
				{
					appData.playerData.AddMoney( challengeInfo.m_RewardId );
				}
				break;
			}

			// White marks a reward just earned; gray marks one still to win.
			if( clearChallengeFlag == true )
			{
				npMark.color	= prizeTexture.color = Color.white;
			} else
			{
				npMark.color	= prizeTexture.color = Color.gray;
			}
		} else //プライズが猫の場合
		{
			prizeCat.gameObject.SetActive( true );
			CatInfo info = CatInfo.GetGangInfo( areaInfo.Id );
			prizeCat.ssSprite.ResetCat( info.Id, 1, CatSprite.AnimationType.sit_01, CatSprite.FlipType.LOOK_LEFT );
			prizeCat.ssSprite.SetAnime( CatSprite.AnimationType.sit_01, 0 );
			// Every material of the cat is tinted: gray when the challenge was just cleared, a
			// darker 0.25 gray otherwise.
			for( int i = 0; i < prizeCat.ssSprite.renderer.materials.Length; i++ )
			{
				prizeCat.ssSprite.renderer.materials[ i ].color =
					( clearChallengeFlag ) ? Color.gray :
											new Color( 0.25f, 0.25f, 0.25f, 1.0f );
			}
		}

		yield return null;
	}

	//大当たり達成
	void ClearAreaChallenge()
	{
		// Hides every cat slot, blanks the texts and keeps only the navigation buttons for a fully
		// cleared area.
		for( int i = 0; i < cats.Length; i++ )
		{
			achieves[ i ].gameObject.SetActive( false );
			cats[ i ].gameObject.SetActive( false );
			numbers[ i ].gameObject.SetActive( false );
		}

		Array.Find(buttons, tmp => tmp.name.Equals("Prev")).gameObject.SetActive( ( areaInfo.Id - 1 ) > 0 );
		Array.Find(buttons, tmp => tmp.name.Equals("Next")).gameObject.SetActive( ( areaInfo.Id ) < gotAreaList.Count );
		challenge.text = string.Empty;
		hint.text = string.Empty;
		prizeMessage.text = string.Empty;

		prizeTexture.gameObject.SetActive( false );
		npMark.gameObject.SetActive( false );
		prizeCat.gameObject.SetActive( false );
	}

	void OnClick( GameObject obj )
	{
		// A tap on the page object itself leaves the scene, except while the tutorial is running.
		if( obj.name == gameObject.name && tutorial == null )
		{	// タッチパネル押したら
			AppMain.GetInstance().ReturnScene();
		} else
		{
			switch( obj.name )
			{
			case "Close":
				AppMain.GetInstance().ReturnScene();
				break;

			case "Stamp":
				AppMain.GetInstance().ChangeScene( AppMain.Scene.LineStampList );
				break;

			case "Prev":
				currentIndex--;
				ShowContacts();
				break;

			case "Next":
				currentIndex++;
				ShowContacts();
				break;

			case "ClearPrize":
				//チュートリアル中は押せないように※全部まとめて見せたくないから
				if( appData.playerData.GetGotChallenge( areaInfo.Id - 1 ) <= AREA_PRIZE_MAX && tutorial == null )
				{
					//クリア後のポップアップだったら消す
					if( clearChallengeFlag == true )
					{
						CreateGotAreaList();
						ShowContacts();
						PrizeTween( false );

					//現在のチャレンジだったらアラートを消して早押しさせないようにする
					} else
					{
						clearCollider.enabled = false;
						newPrizeObj.gameObject.SetActive( false );
						PrizeTween( false );
					}
				} else
				{
					// During the tutorial, or once progress is past AREA_PRIZE_MAX, the page is
					// rebuilt and the tap area turned off.
					CreateGotAreaList();
					ShowContacts();
					clearCollider.enabled = false;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Ends the fade stage. In the tutorial it moves to PrizeGet or NewPrize, depending on which
	/// popup is showing. Otherwise the tap area that dismisses the popup is on only after a clear.
	/// In both cases the touch wall turned off in ShowContacts is enabled again.
	/// </summary>
	void OnFinishedPrizeAlpha( UITweener obj )
	{
		obj.enabled = false;

		if( tutorial != null )
		{
			clearCollider.enabled	= false;
			if( getPrizeObj.gameObject.activeInHierarchy )
			{
				tutorial.ChangeTutorialStep( Tutorial.TutorialStep.PrizeGet );
			}
			else
			{
				tutorial.ChangeTutorialStep( Tutorial.TutorialStep.NewPrize );
			}
		} else
		{
			if( clearChallengeFlag == true )
			{
				clearCollider.enabled = true;
			} else
			{
				clearCollider.enabled = false;
			}
		}

		TouchWall.GetInstance().Enable();
	}

	/// <summary>
	/// Ends the scale stage by playing the sound and starting the fade stage through
	/// PrizeTween(true).
	/// </summary>
	void OnFinishedPrizeTween( UITweener obj )
	{
		obj.enabled = false;
		prizeAudio.Play();
		PrizeTween( true );
	}

	/// <summary>
	/// Uses getPrizeObj after a clear and newPrizeObj otherwise, with only one of them active. With
	/// isAlpha false, it hides the popup texture and runs ShowPrizeObj after 0.5 seconds, which
	/// reveals the texture and plays its scale tweens. With isAlpha true, it replays the fade
	/// tweens from the start.
	/// </summary>
	public void PrizeTween( bool isAlpha )
	{
		if( clearChallengeFlag )
		{
			newPrizeObj.SetActive( false );
			getPrizeObj.SetActive( true );
			if( isAlpha )
			{
				foreach( TweenAlpha t in getPrizeObj.GetComponentsInChildren< TweenAlpha >() )
				{
					t.enabled = true;
					t.Reset();
					t.Play( true );
				}
			} else
			{
				getPrizeObj.GetComponentInChildren< UITexture >().enabled = false;
				// The check keeps repeated calls within the 0.5 seconds from queuing ShowPrizeObj
				// more than once.
				if( !IsInvoking( "ShowPrizeObj" ) )
				{	//何度も呼んじゃダメ
					Invoke( "ShowPrizeObj", 0.5f );
				}
			}
		} else
		{
			getPrizeObj.SetActive( false );
			newPrizeObj.SetActive( true );
			if( isAlpha )
			{
				foreach( TweenAlpha t in newPrizeObj.GetComponentsInChildren< TweenAlpha >() )
				{
					t.enabled = true;
					t.Reset();
					t.Play( true );
				}
			} else
			{
				newPrizeObj.GetComponentInChildren< UITexture >().enabled = false;
				if( !IsInvoking( "ShowPrizeObj" ) )
				{	//何度も呼んじゃダメ
					Invoke( "ShowPrizeObj", 0.5f );
				}
			}
		}
	}

	private void ShowPrizeObj()
	{
		if( clearChallengeFlag )
		{
			getPrizeObj.GetComponentInChildren< UITexture >().enabled = true;
			getPrizeObj.GetComponentInChildren< UITexture >().color = Color.white;
			foreach( TweenScale t in getPrizeObj.GetComponentsInChildren< TweenScale >() )
			{
				t.enabled = true;
				t.Reset();
				t.Play( true );
			}
		} else
		{
			newPrizeObj.GetComponentInChildren< UITexture >().enabled = true;
			newPrizeObj.GetComponentInChildren< UITexture >().color = Color.white;
			foreach( TweenScale t in newPrizeObj.GetComponentsInChildren< TweenScale >() )
			{
				t.enabled = true;
				t.Reset();
				t.Play( true );
			}
		}
	}

	/// <summary>
	/// Unloads the loaded asset and clears the reference, so a later call does not unload it again
	/// and the next load starts from an empty widget.
	/// </summary>
	public void UnloadArea()
	{
		if( areaName.mainTexture != null )
		{
			Resources.UnloadAsset( areaName.mainTexture );
		}
		areaName.mainTexture = null;
	}

	public void UnloadPrizeTexture()
	{
		if( prizeTexture.mainTexture != null )
		{
			Resources.UnloadAsset( prizeTexture.mainTexture );
		}
		prizeTexture.mainTexture = null;
	}

	/// <summary>
	/// Frees both textures when the page is destroyed.
	/// </summary>
	void OnDestroy()
	{
		UnloadArea();
		UnloadPrizeTexture();
	}
}
