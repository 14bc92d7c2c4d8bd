using System;
using UnityEngine;

/// <summary>
/// Cat sprite that caches its animations per type and facing and shows the matching accessory
/// parts.
/// </summary>
public class CatSprite : SsSprite {

	public enum AccessoryType {
		none = 1,
		ac_ribon = 2,
		ac_megane = 3,
		ac_hat = 4,
		ac_nekutai = 5,
		ac_egg = 6,
		ac_hat_l = 7,
		ac_megane_2 = 8,
		ac_egg_l = 9,

		/// <summary>
		/// One past the last accessory, so no accessory shares its value.
		/// </summary>
		max = 10,
	}

	// The Cat animation type
	public enum AnimationCategory {
		none = -1,

		sit = 0,					// Sit Category
		wait = 1,					// Wait Category
		washface = 2,				// Washface Category
		attack = 3,					// Attack Category
		watch = 4,					// Watch Category
		slip = 5,					// Slip Category
		catch_ = 6,					// Catch Category
		notice = 7,					// Notice Category
		sleep = 8,					// Sleep Category
		run = 9,					// Run Category
		roll = 10,					// Roll Category
		play = 11,					// Play Category
		walk = 12,					// Walk Category
		threat = 13,				// Threat Category
	}

	public enum AnimationType {
		none = -1,
		sit_01 = 0,						// 退屈（座り）
		wait_01 = 1,					// 待っている（眠り）
		wash_face_01 = 2,				// 手洗う
		attack_01 = 3,					// 遊ぶ（平行移動）
		attack_02 = 4,					// 攻撃（とびかかってくる）
		attack_2_01 = 5,				// 遊ぶ（とびかかってくる）
		attack_2_02 = 6,				// 攻撃（軽くクリックしながら歩いてきて攻撃）
		watch_01 = 7,					// 見る（座って見ている）
		watch_2_01 = 8,					// 見る（立って見ている）
		slip_01 = 9,					// すべる（滑ってくる）
		catch_01 = 10,					// 怒られる(逃げられた状態)(逃げられる→怒られる)
		notice_01 = 11,					// 迫られる(逃げられた状態)（迫られる→立ち止まる）
		sleep_01 = 12,					// 眠り（立っている）
		run_01 = 13,					// 走る（走って移動する）
		roll_01 = 14,					// 転がる（つるつる滑ってくる）
		play_01 = 15,					// 遊ぶ（遊ぶ）
		walk_01 = 16,					// 歩く（歩いているように歩く）
		threat_01 = 17,						// 脅し（クリック→脅す）
		fish_3_01 = 18,					// 釣り（反転時・前半）
		fish_4_01 = 19,					// 釣り（反転時・後半）
		fish_5_01 = 20,					// 釣り（前半）
		fish_6_01 = 21,					// 釣り（後半）

		/// <summary>
		/// Count of real types; the cache holds two slots per type, one per facing.
		/// </summary>
		max = 22,		 				// 数
	}

	public enum FlipType {
		LOOK_LEFT = 0,				// View left flip
		LOOK_RIGHT,					// View right flip
		LOOK_MAX,					// View both flip
	}

	public int HitId { get; set; }

	private FlipType flipType;							// Flip
	private AnimationCategory animeCategory;
	public CatInfo catInfo;				// Cat information
	private AnimationType animeType;						// Anime
	private AnimationType lastAnimType;

	/// <summary>
	/// Read-only; each read maps AnimeType to its category, and unknown types give none.
	/// </summary>
	public AnimationCategory AnimeCategory {
		get {
			switch(AnimeType){
				case AnimationType.sit_01:
					animeCategory = AnimationCategory.sit;
					break;

				case AnimationType.wait_01:
					animeCategory = AnimationCategory.wait;
					break;

				case AnimationType.wash_face_01:
					animeCategory = AnimationCategory.washface;
					break;

				case AnimationType.attack_01:
				case AnimationType.attack_02:
				case AnimationType.attack_2_01:
				case AnimationType.attack_2_02:
					animeCategory = AnimationCategory.attack;
					break;

				case AnimationType.watch_01:
				case AnimationType.watch_2_01:
					animeCategory = AnimationCategory.watch;
					break;

				case AnimationType.slip_01:
					animeCategory = AnimationCategory.slip;
					break;

				case AnimationType.catch_01:
					animeCategory = AnimationCategory.catch_;
					break;

				case AnimationType.notice_01:
					animeCategory = AnimationCategory.notice;
					break;

				case AnimationType.threat_01:
					animeCategory = AnimationCategory.threat;
					break;

				case AnimationType.sleep_01:
					animeCategory = AnimationCategory.sleep;
					break;

				case AnimationType.run_01:
					animeCategory = AnimationCategory.run;
					break;

				case AnimationType.roll_01:
					animeCategory = AnimationCategory.roll;
					break;

				case AnimationType.play_01:
					animeCategory = AnimationCategory.play;
					break;

				case AnimationType.walk_01:
					animeCategory = AnimationCategory.walk;
					break;

				default:
					animeCategory = AnimationCategory.none;
					break;
			}

			return animeCategory;
		}
	}

	public AnimationType AnimeType {
		get {
			return animeType;
		}
	}

	public AccessoryType Accessory {
		get;
		set;
	}
	
	private SsAnimation[] animationArray;			// Animation Array
	public CatSmoke smoke;

	private void Awake () {
		Vector3 pos = Vector3.zero;
		pos.z = -0.1f;
		if (smoke != null) {
			smoke.transform.localPosition = pos;
			smoke.gameObject.SetActive (false);
		}

		animeType = AnimationType.none;
		Accessory = AccessoryType.none;
		HitId = -1;
	}

	/// <summary>
	/// AnimType and Flip are not used here; the cache is emptied, so the next LoadAnim reloads from
	/// Resources.
	/// </summary>
	public void ResetCat(int id, int subId, AnimationType AnimType = AnimationType.none, FlipType Flip = FlipType.LOOK_MAX) {
		Accessory = (AccessoryType)subId;
		catInfo = CatInfo.GetCatInfoById(id, subId);

		// Load animation
		animationArray = new SsAnimation[(int)AnimationType.max*2];
		for(int i=0; i<(int)AnimationType.max*2; ++i) {
			animationArray[i] = null;
		}

		if (smoke != null) {
			// Only cat id 33 shows the smoke.
			if (id == 33) {
				smoke.gameObject.SetActive (true);
				smoke.ResetSmoke ();
			} else {
				smoke.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Loads the animation
	/// </summary>
	/// <param name="AnimType">Animation type</param>
	/// <param name="Flip">Flip type</param>
	public void LoadAnim(AnimationType AnimType, FlipType Flip) {
		// With FlipFlag 0 the cat has separate left and right assets at slot type*2+facing, e.g.
		// walk_01 facing right is 16*2+1 = 33; otherwise one asset is mirrored with hFlip.
		if (catInfo.FlipFlag == 0) {
			// No Flip
			if (animationArray [((int)AnimType * 2) + (int)flipType] == null) {
				LoadAnimOne(AnimType, Flip);
			}

			Animation = animationArray [((int)AnimType * 2) + (int) flipType];
		} else {
			// Flip
			if(animationArray[(int)AnimType] == null) {
				LoadAnimOne(AnimType, Flip);
			}
			
			Animation = animationArray[(int)AnimType];
		}
	}

	/// <summary>
	/// Loads each animation
	/// </summary>
	/// <param name="AnimType">Animation type</param>
	/// <param name="Flip">Flip type</param>
	private void LoadAnimOne(AnimationType AnimType, FlipType Flip) {
		int index=0;
		int graphid=0;
		string animation;
		if (catInfo.FlipFlag == 0) {
			// The asset name comes from animeType, so SetAnime must assign it before calling here.
			animation = System.Enum.GetName(typeof(AnimationType), animeType);
			// LOOK_LEFT (0) gives the _r suffix and LOOK_RIGHT gives _l.
			if((Flip & FlipType.LOOK_RIGHT)==0) {
				animation = string.Format ("{0}_r", animation);
			} else {
				animation = string.Format ("{0}_l", animation);
			}
			
			
			index = (int)animeType * 2 + (int)Flip;
			graphid = 4;
		} else {
			animation = System.Enum.GetName(typeof(AnimationType), animeType);
			index = (int)animeType;
			graphid = 1;
		}
		
		// Load animation
		animationArray[index] = (SsAnimation) Resources.Load (string.Format ("{0}/munchkin{1:00}/assets/munchkin{1:00}_{2}_ssa", Neko.PATH, catInfo.GraphicId, animation));

		// If this cat has no such asset, the shared set is used instead: munchkin04 for two-sided
		// cats, munchkin01 for mirrored ones.
		if (animationArray [index] == null) {
			animationArray[index] = (SsAnimation) Resources.Load (string.Format ("{0}/munchkin{1:00}/assets/munchkin{1:00}_{2}_ssa", Neko.PATH, graphid, animation));
		}
	}
	
	/// <summary>
	/// Changes the Accessory
	/// </summary>
	/// <param name="accessory">The accessory to show.</param>
	private void ChangeAccessory(AccessoryType accessory) {
		SsAnimation temp = Animation;
		// Setting the same animation again after null makes the sprite rebuild its parts before
		// they are shown or hidden.
		Animation = null;				// Work around think-ss unity Bug
		Animation = temp;

		// No accessories
		if (catInfo.AccessoriesFlag == 0) {
			return;
		}

		switch (accessory) {
			case AccessoryType.ac_hat:
			case AccessoryType.ac_hat_l:
				// Hats and eggs have mirrored _l parts; the _l one is used only on mirrored cats
				// looking right.
				if (catInfo.FlipFlag == 0) {
					Accessory = AccessoryType.ac_hat;
				} else {
					if (flipType == FlipType.LOOK_RIGHT) {
						Accessory = AccessoryType.ac_hat_l;
					} else {
						Accessory = AccessoryType.ac_hat;
					}
				}
				break;
			case AccessoryType.ac_egg:
			case AccessoryType.ac_egg_l:
				if (catInfo.FlipFlag == 0) {
					Accessory = AccessoryType.ac_egg;
				} else {
					if (flipType == FlipType.LOOK_RIGHT) {
						Accessory = AccessoryType.ac_egg_l;
					} else {
						Accessory = AccessoryType.ac_egg;
					}
				}
				break;
			default:
				Accessory = accessory;
				break;
		}

		// Part names must equal the enum names; parts the cat lacks come back null and are
		// skipped.
		foreach (AccessoryType type in Enum.GetValues(typeof(AccessoryType))) {
			if (type != AccessoryType.none) {
				SsPart part = GetPart (type.ToString ());
				if (part != null) {
					if (Accessory == type) {
						part.Show();
					} else {
						part.Hide();
						// Cats with default sunglasses keep ac_megane_2 shown unless ac_megane is
						// the chosen accessory.
						if (catInfo.IsDefaultSunglasses == 1) {
							if (Accessory != AccessoryType.ac_megane && part._res.Name == AccessoryType.ac_megane_2.ToString()) {
								part.Show();
							}
						}
					}
				}
			}
		}

		// Note parts are looked up without null checks, so cats with NoteFlag 1 must have all
		// four.
		if (catInfo.NoteFlag == 1) {
			if (AnimeType == AnimationType.wash_face_01) {
				SsPart part = null;
				if (flipType == FlipType.LOOK_RIGHT) {
					part = GetPart ("onpu01");
					part.Hide ();
					part = GetPart ("onpu01_l");
					part.Show ();
					part = GetPart ("onpu02");
					part.Hide ();
					part = GetPart ("onpu02_l");
					part.Show ();
				} else {
					part = GetPart ("onpu01");
					part.Show ();
					part = GetPart ("onpu01_l");
					part.Hide ();
					part = GetPart ("onpu02");
					part.Show ();
					part = GetPart ("onpu02_l");
					part.Hide ();				
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the anime.
	/// </summary>
	/// <param name="anime">The animation.</param>
	/// <param name="playCount">The play count.</param>
	public void SetAnime(AnimationType anime, int playCount) {
		lastAnimType = animeType;
		animeType = anime;
		LoadAnim (anime, flipType);
		ChangeAccessory (Accessory);
		UpdateVertex ();
		AnimFrame = 0.0f;							// Play all frames
		PlayCount = playCount;
		Speed = 1.0f;
		Play ();
	}
	
	/// <summary>
	/// Sets the anime with play count and speed.
	/// </summary>
	/// <param name="anime">The animation.</param>
	/// <param name="playCount">The play count.</param>
	/// <param name="speed">The speed.</param>
	public void SetAnime(AnimationType anime, int playCount, float speed) {
		lastAnimType = animeType;
		animeType = anime;
		LoadAnim (anime, flipType);
		ChangeAccessory (Accessory);
		UpdateVertex ();
		AnimFrame = 0.0f;							// Play all frames
		PlayCount = playCount;
		Speed = speed;
		Play ();
	}
	
	/// <summary>
	/// Sets the anime to its last frame.
	/// </summary>
	/// <param name="anime">The animation.</param>
	public void SetAnimeLastFrame(AnimationType anime) {
		lastAnimType = animeType;
		animeType = anime;
		LoadAnim (anime, flipType);
		ChangeAccessory (Accessory);
		UpdateVertex ();
		// Starts on the end frame with one play, so the sprite stays on its final pose.
		AnimFrame = EndFrame;						// Last frame
		PlayCount = 1;
		Speed = 1.0f;
		Play ();
	}
	
	/// <summary>
	/// Sets the animation current frame.
	/// </summary>
	/// <param name="anime">The animation.</param>
	private void SetAnimeCurrentFrame(AnimationType anime) {
		// Keeps the current frame, so changing facing does not restart the animation.
		lastAnimType = animeType;
		animeType = anime;
		LoadAnim (anime, flipType);
		ChangeAccessory (Accessory);
		UpdateVertex ();
		Speed = 1.0f;
		Play ();
	}
	
	/// <summary>
	/// Sets the flip.
	/// </summary>
	/// <param name="dir">Dir.</param>
	public void SetFlip(FlipType dir) {
		flipType = dir;

		if (flipType == FlipType.LOOK_RIGHT) {
			hFlip = true;
		} else {
			hFlip = false;
		}

		if (smoke != null) {
			smoke.hFlip = hFlip;
		}

		SetAnimeCurrentFrame (animeType);
	}

	public FlipType GetFlip()
	{
		return flipType;
	}

	private void OnTriggerEnter(Collider collider)
	{
		// Reads the Neko two levels above the collider before the tag check, so every collider
		// hitting this needs that parent chain.
		Neko n = collider.gameObject.transform.parent.parent.GetComponent<Neko>();

		if (collider.tag == "Neko") {
			// Records which cat hit this one only while that cat is playful or threatening; HitId
			// stays -1 until then.
			if (n.state == Neko.StateType.playful || n.state == Neko.StateType.threat) {
				HitId = n.m_Id;
			}
		}
	}

	/// <summary>
	/// Gets the animation.
	/// </summary>
	/// <returns>The animation.</returns>
	public AnimationType GetAnime() {
		return animeType;
	}
}
