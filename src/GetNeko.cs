/*
 * Shows the result screen for a caught cat. Load clones the prefab and looks up the cat, and Start
 * caches the child widgets, blocks touch and calls Show. Show decides whether the cat is new, sets
 * the message and, once tutorial equals 1, pays the NP and records the catch. LateUpdate then
 * steps m_Cond through the fade-in, the get effects and the re-enabling of touch. Button clicks
 * either leave the screen or run Transmission to share a screenshot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GetNeko : MonoBehaviour {
	public int m_Cond;

	private bool isDisableScreen;
	private SsSprite get_ef_in;
	private SsSprite get_ef_hubuki;
	private CatInfo catInfo;
	private Neko neko;
	private AppData appData;
	private UILabel accessory;
	private UILabel message;
	private UITexture nameTexture;
	private AudioSource audio;
	private UIButton[] buttons;
	public GameObject newObj;
	private UITweener[] tweeners;
	private Tutorial tutorial;
	private NPBalloon balloon;

	public delegate IEnumerator OnPlay();
	public delegate IEnumerator OnDetails(int id, int subId);

	public static GameObject Load(int id, int subId) {
		// アイテム生成
		GameObject getNeko = AppMain.CorrectInstance("Prefabs/GetNeko");
		GetNeko _this = getNeko.GetComponent<GetNeko>();
		_this.appData = AppData.GetInstance();
		
		// The tutorial cat is shown and rewarded as cat 1 with the given subId.
		if (id == CatInfo.TUTORIAL_ID) {
			id = 1;
		}
		
		// ネコ情報所得
		_this.catInfo = CatInfo.GetCatInfoById(id, subId);

		return getNeko;
	}
	
	void Start() {
		balloon = transform.Find("NPBalloon").GetComponent<NPBalloon>();
		buttons = transform.Find("Buttons").GetComponentsInChildren<UIButton>();
		if (appData.playerData.tutorial == 0) {
			// While tutorial is 0, the buttons stay disabled and a Tutorial is attached; OnClick
			// also ignores taps on the screen itself while it exists.
			tutorial = Tutorial.Load(transform.gameObject, this.gameObject);
			foreach (var button in buttons) {
				button.isEnabled = false;
			}
		}
		
		tweeners = newObj.GetComponentsInChildren<UITweener>();
		get_ef_in = transform.Find("get_ef2_font_in_ssa").GetComponent<SsSprite>();
		get_ef_hubuki = transform.Find("get_ef2_hubuki_01_ssa").GetComponent<SsSprite>();
		accessory = transform.Find("Accessory").GetComponent<UILabel>();
		nameTexture = transform.Find("Name").GetComponent<UITexture>();
		message = transform.Find("MessageTween/Message").GetComponent<UILabel>();
		audio = transform.GetComponent<AudioSource>();
		neko = transform.Find("Neko").GetComponent<Neko>();
		neko.m_ShadowObj.transform.localPosition = new Vector3(10, -55, 0);
		get_ef_hubuki.gameObject.SetActive(false);

		TouchWall.GetInstance().Disable();
		Show();
		
	}

	public void Show() {
		FadeManager.GetInstance().SetColor(Settings.FADE_COLOR);
		
		CatData catData = CatData.GetCatDataById(catInfo.Id, catInfo.SubId);
		
		bool isNew = false;
		
		// A cat counts as new when there is no saved data for it or it has only been looked at; a
		// new cat plays the new tweens and pays 30 extra NP, so a 20 NP cat pays 50.
		if (catData == null) {
			isNew = true;
		} else {
			if (catData.CatStatus == CatData.Status.looked) {
				isNew = true;
			}
		}
		
		int np = catInfo.np;
		
		string messageText;
		
		if (isNew) {
			newObj.gameObject.SetActive(true);
			foreach (var tween in tweeners) {
				tween.Reset();
				tween.Play(true);
			}
			
			messageText = catInfo.np + "NPもらった！\nNEWボーナス30NP";
			np += 30;
		} else {
			newObj.gameObject.SetActive(false);
			messageText = catInfo.np + "NPもらった！";
		}
		
		message.text = messageText;
		
		neko.enabled = false;
		
		if (catInfo.SubId == 1) {
			nameTexture.transform.localPosition = new Vector3(0, -195, -25);
		} else {
			nameTexture.transform.localPosition = new Vector3(0, -175, -25);
		}

		nameTexture.mainTexture = (Texture2D)Resources.Load(string.Format("{0}/catname_{1:00}", Settings.GET_TEXTURE_PATH, catInfo.GraphicId));

		// During the tutorial (0), nothing is paid or saved here.
		if (appData.playerData.tutorial == 1) {
			appData.playerData.AddMoney(np);
			CatData.SaveCatData(catInfo.Id, catInfo.SubId, CatData.Status.caught);

			if (catInfo.IsGang) {
				// Areas are numbered from 1 and these lists from 0, so area 3 uses index 2; the
				// gang challenge is marked got when the area has a gang prize not yet got.
				bool isGangPrize = ChallengeInfo.IsGangPrized(appData.playerData.selectedArea - 1);
				bool isGotPrize = appData.playerData.GetGangChallenge(appData.playerData.selectedArea - 1) == PlayerData.Status.got;
				
				if (isGangPrize && !isGotPrize) {
					appData.playerData.SetGangChallenge(appData.playerData.selectedArea - 1, PlayerData.Status.got);
				}
			}
		}

		// Starts the LateUpdate sequence; each step below advances m_Cond by 0x100.
		m_Cond = 0x1000;
	}

	public void LateUpdate()
	{
		switch (m_Cond)
		{
		case (0x1000):	// 初期化
			audio.Play();

			neko.ssSprite.ResetCat(catInfo.Id, catInfo.SubId, CatSprite.AnimationType.none, CatSprite.FlipType.LOOK_MAX);
			neko.ssSprite.SetAnime(CatSprite.AnimationType.walk_01, 0);

			accessory.text = AccessoryInfo.GetAccessoryName(this.catInfo.SubId);
			// フェードイン開始
			FadeManager.GetInstance().FadeIn(Settings.FADE_TIME, 0.05f);
			
			m_Cond = 0x1100;
			break;

		case (0x1100):
			// Waits while the fade runs before starting the effects.
			if (FadeManager.GetInstance().IsFade()) {
				break;
			}
			
			get_ef_in.gameObject.SetActive(true);
			// どっけきゃー演出
			get_ef_in.AnimFrame = 0;
			get_ef_in.Play();

			get_ef_hubuki.gameObject.SetActive(true);
			get_ef_hubuki.AnimFrame = 0;
			get_ef_hubuki.Play();
			message.transform.parent.GetComponent<TweenScale>().enabled = true;
			message.enabled = true;

			m_Cond = 0x1200;
			break;

		case (0x1200):
			// Touch is re-enabled only after the intro effect has finished while it is active.
			if (get_ef_in.IsAnimationFinished() && get_ef_in.gameObject.activeInHierarchy) {
				TouchWall.GetInstance().Enable();
				m_Cond = 0x1300;
			}
			break;
			
		case (0x1300):
			// Runs once: 0x1400 has no case, so LateUpdate does nothing after this step.
			if (appData.playerData.ContinueSaveFlag == 1) {
				if (CatData.GetCatDataById(1, 1) != null) {
					OnFinishedNew();
				}
			}
			
			m_Cond = 0x1400;
			break;
		}
	}

	public void Unload() {
		if (nameTexture.mainTexture != null) {
			// Releases the loaded name texture; OnDestroy calls this, so the asset is unloaded
			// when the screen goes away.
			Resources.UnloadAsset(nameTexture.mainTexture);
		}
		nameTexture.mainTexture = null;
	}

	public void OnDestroy() {
		Unload();
	}
	
	private void OnClick(GameObject obj) {
		// Tapping the screen object itself leaves, unless a tutorial is attached, in which case
		// only the Next button does.
		if (obj.name == this.gameObject.name && tutorial == null) {
			ChangeScene();
		} else {
			switch(obj.name) {
			case "Next":
				ChangeScene();
				break;
			case "Line":
			case "Twitter":
				StartCoroutine(Transmission(obj));
				break;
			}
		}
	}

	private void ChangeScene() {
		// When the area's got-challenge value exceeds AREA_PRIZE_MAX, the screen always returns.
		// Otherwise the prize scene follows during the tutorial, or when the challenge is already
		// got or this cat belongs to it, with the top scene stack entry dropped first.
		if (appData.playerData.GetGotChallenge(appData.playerData.selectedArea - 1) <= Prize.AREA_PRIZE_MAX) {
			if (appData.playerData.tutorial == 0) {
				AppMain.GetInstance().m_SceneStack.RemoveAt(AppMain.GetInstance().m_SceneStack.Count - 1);
				AppMain.GetInstance().ChangeScene(AppMain.Scene.Prize);
			} else {
				if (ChallengeInfo.IsGotChallenge(appData.playerData.selectedArea, appData.playerData.GetGotChallenge(appData.playerData.selectedArea - 1))) {
					AppMain.GetInstance().m_SceneStack.RemoveAt(AppMain.GetInstance().m_SceneStack.Count - 1);
					AppMain.GetInstance().ChangeScene(AppMain.Scene.Prize);
				} else {
					if (ChallengeInfo.IsChallengeCat(appData.playerData.selectedArea, appData.playerData.GetGotChallenge(appData.playerData.selectedArea - 1), catInfo)) {
						AppMain.GetInstance().m_SceneStack.RemoveAt(AppMain.GetInstance().m_SceneStack.Count - 1);
						AppMain.GetInstance().ChangeScene(AppMain.Scene.Prize);
					} else {
						AppMain.GetInstance().ReturnScene();
					}
				}
			}
		} else {
			AppMain.GetInstance().ReturnScene();
		}
	}
	
	private void OnFinishedNew() {
		// Only advances the tutorial while tutorial is 0, the case in which Start created it.
		if (appData.playerData.tutorial == 0) {
			tutorial.ChangeTutorialStep(Tutorial.TutorialStep.Register);
		}
	}
	
	private IEnumerator Transmission(GameObject obj) {
		TouchWall.GetInstance().Disable();
		
		string message = OpenUrl.GetMessage(catInfo.Name);
		string fileName = string.Empty;
		
		// The directory is created if missing before the capture is taken.
		if (System.IO.Directory.Exists(Settings.PICTURES_PATH) == false) {
			System.IO.Directory.CreateDirectory(Settings.PICTURES_PATH);
		}
		ScreenCapture ss = transform.root.FindChild("Camera/Main").gameObject.AddComponent<ScreenCapture>();
		ss.Capture(Settings.SCREEN_SHOT_FILE);
		
		// Waits one frame at a time until the capture component's enabled flag turns false, then
		// removes it.
		while (ss.enabled) {
			yield return null;
		}
		
		Destroy(ss);
		yield return null;
		
		fileName = Settings.SCREEN_SHOT_FILE;
		
		if (obj.name == "Line") {
			// Each share target pays 50 only the first time.
			if (appData.playerData.GetContribution((int)OpenUrl.Contribution.LINE) == PlayerData.Status.none) {
				appData.playerData.AddMoney(50);
				appData.playerData.SetContribution((int)OpenUrl.Contribution.LINE, PlayerData.Status.got);
			}
			OpenUrl.OpenLineURL(message, fileName);
		} else {
			if (appData.playerData.GetContribution((int)OpenUrl.Contribution.Twitter) == PlayerData.Status.none) {
				appData.playerData.AddMoney(50);
				appData.playerData.SetContribution((int)OpenUrl.Contribution.Twitter, PlayerData.Status.got);
			}
			OpenUrl.OpenTwitterURL(message, fileName);
		}

		balloon.SetPosition(obj);
		yield return null;
		
		// Touch, blocked at the start of the coroutine, comes back one frame after the share page
		// is opened and the balloon placed.
		TouchWall.GetInstance().Enable();
		
		yield return null;
	}
}
