/*
 * These tests drive the play field frame by frame through the test harness. OpenField starts a
 * saved game, sets the tutorial and daily-bonus state, taps the title background and lets the
 * Hunting scene come up. StartPull and SupplyPrefabParts then attach a cat and a toy and fill in
 * the references the blank prefabs leave empty, so pull, catch, mood and payout logic can run
 * under Engine.Step or Engine.Run. Other tests check the data tables, the daily bonus, the
 * completion stamp and the rare characters' clock, several of them against DateTime.Now.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class HuntingTests
{
	/// <summary>
	/// Each row pairs a child of the field's Menu object with the scene its tap must switch to; the
	/// checks before the tap are the same for every row.
	/// </summary>
	[Theory]
	[InlineData("Area", AppMain.Scene.Area)]
	[InlineData("Item", AppMain.Scene.ItemSelect)]
	[InlineData("Zukan", AppMain.Scene.CollectionArea)]
	[InlineData("Prize", AppMain.Scene.Prize)]
	public void TheFieldShowsItsAreaForTheTimeOfDayAndTheMenuOpensItsScreens(string button, AppMain.Scene scene)
	{
		Hunting hunting = OpenField();
		Assert.Equal(AppMain.Scene.Hunting, AppMain.GetInstance().GetScene());
		// The period is compared with this file's own hour table, e.g. 16:30 must give evening.
		Assert.Equal(PeriodAt(DateTime.Now.Hour), TimePeriod.GetCurrentTimePeriod());
		AreaInfo area = AreaInfo.GetAreaInfoById(TestGame.Player.selectedArea);
		Transform field = hunting.transform.Find("Field");
		// The background clone's name is the area's DesignId in two digits plus the period name,
		// e.g. design 3 at night gives "03_night(Clone)".
		Assert.NotNull(field.Find(string.Format("{0:00}_{1}(Clone)", area.DesignId, PeriodAt(DateTime.Now.Hour))));
		// The area title texture name ends in the area id padded to two digits, e.g. area 2 gives
		// "play_area02".
		Assert.EndsWith(string.Format("play_area{0:00}", area.Id), field.Find("AreaName/AreaName").GetComponent<UITexture>().mainTexture.name);

		// Two seconds of engine time let the scene change finish before the scene is read.
		Program.Tap("Menu/" + button, "OnClick");
		Engine.Run(2);
		Assert.Equal(scene, AppMain.GetInstance().GetScene());
	}

	/// <summary>
	/// With tutorial 0 a tap on the field keeps the Hunting scene; with 1, which is also
	/// OpenField's default, it goes back to Title.
	/// </summary>
	[Theory]
	[InlineData(0, AppMain.Scene.Hunting)]
	[InlineData(1, AppMain.Scene.Title)]
	public void TappingTheFieldItselfGoesBackOnlyAfterTheTutorial(int tutorial, AppMain.Scene scene)
	{
		Hunting hunting = OpenField(tutorial);
		// The message goes straight to the Hunting object, not through a menu child, with the
		// field's own object as its argument.
		hunting.SendMessage("OnClick", hunting.gameObject);
		Engine.Run(2);
		Assert.Equal(scene, AppMain.GetInstance().GetScene());
	}

	[Fact]
	public void CatsAreDrawnFromTheAreasTurfForTheTimeOfDayAndNeverTwiceOnScreen()
	{
		TestGame.Start();
		// Every area is tried in each of the three periods, 20 rounds apiece, so the random draw
		// is exercised many times.
		foreach (AreaInfo area in AppData.GetInstance().AreaInfos) {
			foreach (TimePeriod.PeriodType period in new[] { TimePeriod.PeriodType.noon, TimePeriod.PeriodType.evening, TimePeriod.PeriodType.night }) {
				// Only turf rows with a positive rate count, so a drawn cat from a zero-rate row
				// fails the Contains check.
				List<int> turf = AppData.GetInstance().TrufInfos.Where(t => t.AreaId == area.Id && t.Period == period && t.Rate > 0).Select(t => t.CatId).ToList();
				for (int round = 0; round < 20; round++) {
					List<CatInfo> onScreen = new List<CatInfo>();
					for (int i = 0; i < Hunting.MAX_NEKO; i++) {
						// onScreen is passed as the exclusion list, so each area and period needs
						// at least MAX_NEKO distinct turf cats for every draw to be non-null and
						// new.
						CatInfo cat = CatInfo.GetCatInfoByAreaAndTime(area.Id, period, onScreen);
						Assert.NotNull(cat);
						Assert.Contains(cat.Id, turf);
						Assert.Equal(area.Id, cat.AreaId);
						Assert.DoesNotContain(onScreen, c => c.Id == cat.Id);
						onScreen.Add(cat);
					}
				}
			}
		}
		// With TUTORIAL_ID and 1 passed as well, the draw for area 1 at noon must return the
		// tutorial cat itself.
		CatInfo lesson = CatInfo.GetCatInfoByAreaAndTime(1, TimePeriod.PeriodType.noon, new List<CatInfo>(), CatInfo.TUTORIAL_ID, 1);
		Assert.Equal(CatInfo.TUTORIAL_ID, lesson.Id);
	}

	[Fact]
	public void EveryCatLikesOneToyMostAndEveryLikingHasItsPullSettings()
	{
		TestGame.Start();
		foreach (CatInfo cat in AppData.GetInstance().CatInfos) {
			// The favourite must be a real toy id in 1..MAX_ITEM_NUM and be liked at e_VeryLike.
			ItemInfo.ItemIdType favourite = cat.GetLoveJyarashi();
			Assert.InRange((int)favourite, 1, ItemInfo.MAX_ITEM_NUM);
			Assert.Equal(JyarashiPreference.Preference.e_VeryLike, cat.GetJyarashiPreference(favourite));
			// Enum.GetValues walks every ItemIdType member, so each liking other than e_None must
			// have a row in JyarashiPreference.GetInfo.
			foreach (ItemInfo.ItemIdType toy in Enum.GetValues(typeof(ItemInfo.ItemIdType))) {
				JyarashiPreference.Preference liking = cat.GetJyarashiPreference(toy);
				Assert.True(liking == JyarashiPreference.Preference.e_None || JyarashiPreference.GetInfo(liking) != null, cat.Name + " " + toy);
			}
		}
	}

	[Fact]
	public void ThePullTakesTheCatsLikingAndShowsTheToysTimeWithoutRoundingUp()
	{
		Hunting hunting = OpenField();
		CatInfo cat = CatInfo.GetCatInfoById(1, 1);
		int toy = (int)cat.GetLoveJyarashi();
		Pull pull = StartPull(hunting, cat, toy);
		// Enabling the pull with the cat's favourite toy makes the pull read the cat's liking,
		// here e_VeryLike.
		Assert.Equal(JyarashiPreference.Preference.e_VeryLike, pull.m_Preference);
		// The timer starts at the toy's EffectiveTime as two digits, a dot and two decimals, e.g.
		// 15 shows "15.00".
		Assert.Equal(string.Format("{0:00.00}", ItemInfo.GetItemInfoById((ItemInfo.ItemIdType)toy).EffectiveTime), TimerText(pull));
		Assert.Equal(Color.white, pull.transform.Find("Timer/00").GetComponent<UISprite>().color);

		// 2.996 must show "02.99": the hundredths are cut, not rounded up to "03.00", and at this
		// value the tens digit turns from white to red.
		pull.ShowTimer(2.996f);
		Assert.Equal("02.99", TimerText(pull));
		Assert.Equal(Color.red, pull.transform.Find("Timer/00").GetComponent<UISprite>().color);
	}

	[Fact]
	public void WhenTheToysTimeRunsOutTheCatRollsAwayAndASpentToyFallsBackToTheFreeOne()
	{
		Hunting hunting = OpenField();
		CatInfo cat = CatInfo.GetCatInfoById(1, 1);
		int toy = (int)cat.GetLoveJyarashi();
		TestGame.Player.selectedItem = toy;
		// The stock array is zero-based, so toy id t is stored at index t - 1; a stock of 1 means
		// this pull uses the last one.
		TestGame.Player.SetGotJyarashi(toy - 1, 1);
		Pull pull = StartPull(hunting, cat, toy);
		Neko neko = hunting.GetComponentInChildren<Neko>();
		// Under a second left: the countdown sound (no audio on the blank prefab) is not reached.
		pull.m_LimitTime = ItemInfo.GetItemInfoById((ItemInfo.ItemIdType)toy).EffectiveTime - 0.5f;
		// m_LimitTime counts elapsed seconds (the payout test pays EffectiveTime minus it), so 0.5
		// s remain and 1.5 s of running passes the end.
		Engine.Run(1.5f);

		Assert.Equal(Neko.StateType.failed, neko.state);
		// The timeout plays play_font02 once; play_font01 belongs to the tired-cat ending in the
		// mood test.
		Assert.Equal(1, pull.transform.Find("play_font02_1_ssa").GetComponent<SsSprite>().PlayCount);
		Assert.Equal(0, pull.transform.Find("play_font01_1_ssa").GetComponent<SsSprite>().PlayCount);
		// With the last toy spent the stock is 0 and the selection falls back to item 1, the free
		// toy.
		Assert.Equal(0, TestGame.Player.GetGotJyarashi(toy - 1));
		Assert.Equal(1, TestGame.Player.selectedItem);
	}

	[Fact]
	public void HoldingThePullDrawsTheCaughtToyPastTheEndLineAndPaysTheSecondsLeftInNp()
	{
		Hunting hunting = OpenField();
		CatInfo cat = CatInfo.GetCatInfoById(1, 1);
		int toy = (int)cat.GetLoveJyarashi();
		TestGame.Player.selectedItem = toy;
		// A stock of 3 lets the caught pull spend one and still leave the toy selected.
		TestGame.Player.SetGotJyarashi(toy - 1, 3);
		Pull pull = StartPull(hunting, cat, toy);
		Neko neko = SupplyPrefabParts(hunting, pull);
		// The caught toy hangs half a stroke above the end line (FISHING_END_POS, -350).
		hunting.foxtail.m_CurrentPos.y = -350 + cat.RegTopPosY + JyarashiPreference.GetInfo(pull.m_Preference).m_MoveLength / 2;
		int money = TestGame.Player.money;

		// Holding starts the draw; the loop gives it at most 120 frames to reach succeed.
		pull.OnPressButton();
		for (int i = 0; i < 120 && hunting.foxtail.state != Foxtail.State.succeed; i++) {
			Engine.Step();
		}
		Assert.Equal(Foxtail.State.succeed, hunting.foxtail.state);
		Assert.True(neko.GetCaughtFoxtailPos().y <= -350);
		// The payout is the whole seconds left, cut by the int cast, e.g. EffectiveTime 15 with
		// 3.7 elapsed pays 11.
		int paid = (int)(ItemInfo.GetItemInfoById((ItemInfo.ItemIdType)toy).EffectiveTime - pull.m_LimitTime);
		Assert.True(paid > 0);

		// Ten seconds let the payout, the stock count and the cat's success animation finish,
		// after which the pull object is hidden.
		Engine.Run(10);
		Assert.Equal(money + paid, TestGame.Player.money);
		Assert.Equal(2, TestGame.Player.GetGotJyarashi(toy - 1));
		Assert.Equal(toy, TestGame.Player.selectedItem);
		Assert.Equal(Neko.StateType.succeed, neko.state);
		Assert.False(pull.gameObject.activeSelf);
	}

	[Fact]
	public void PullingOverAndOverSoursTheCatsMoodStrokeByStrokeUntilItTires()
	{
		Hunting hunting = OpenField();
		CatInfo cat = CatInfo.GetCatInfoById(1, 1);
		// The first toy the cat only Likes; the test needs such a toy to exist for cat 1, 1.
		int toy = Enumerable.Range(1, ItemInfo.MAX_ITEM_NUM).First(t => cat.GetJyarashiPreference((ItemInfo.ItemIdType)t) == JyarashiPreference.Preference.e_Like);
		Pull pull = StartPull(hunting, cat, toy);
		Neko neko = SupplyPrefabParts(hunting, pull);
		JyarashiPreference row = JyarashiPreference.GetInfo(pull.m_Preference);
		// The count of strokes whose mood sum first reaches 10, e.g. m_BadMoodParam 3 gives
		// ceil(3.33) = 4 strokes, mood 0, 3, 6, 9, 12.
		int strokes = (int)Math.Ceiling(10 / row.m_BadMoodParam);
		// Held above the end line by more than all those strokes cover (each one m_Acceleration longer).
		hunting.foxtail.m_CurrentPos.y = -350 + cat.RegTopPosY + (strokes + 1) * row.m_MoveLength + row.m_Acceleration * strokes * (strokes - 1) / 2;

		pull.OnPressButton();
		// Records each new value of the pull's mood, starting from 0, until the cat starts rolling
		// or 900 frames pass.
		List<float> moods = new List<float> { 0 };
		for (int i = 0; i < 900 && neko.state != Neko.StateType.rolling; i++) {
			Engine.Step();
			if (pull.m_BadMoodParam != moods.Last()) {
				moods.Add(pull.m_BadMoodParam);
			}
		}
		// Each stroke must add the row's m_BadMoodParam exactly once, with no value skipped or
		// repeated, before the cat rolls.
		Assert.Equal(Enumerable.Range(0, strokes + 1).Select(n => n * row.m_BadMoodParam), moods);
		Assert.Equal(Neko.StateType.rolling, neko.state);
		Assert.NotEqual(Foxtail.State.succeed, hunting.foxtail.state);

		// Two more seconds turn the rolling cat into failed, and the tired ending plays
		// play_font01 instead of the timeout's play_font02.
		Engine.Run(2);
		Assert.Equal(Neko.StateType.failed, neko.state);
		Assert.Equal(1, pull.transform.Find("play_font01_1_ssa").GetComponent<SsSprite>().PlayCount);
		Assert.Equal(0, pull.transform.Find("play_font02_1_ssa").GetComponent<SsSprite>().PlayCount);
	}

	[Theory]
	[InlineData(1, 5, 5)]
	[InlineData(3, 2, 1)]
	public void AToyLeftOverIsCountedDownAndTheFreeOneNever(int toy, int stock, int left)
	{
		Hunting hunting = OpenField();
		TestGame.Player.selectedItem = toy;
		TestGame.Player.SetGotJyarashi(toy - 1, stock);
		Pull pull = StartPull(hunting, CatInfo.GetCatInfoById(1, 1), toy);
		Assert.False(pull.DecJyarashiUseCount());
		Assert.Equal(left, TestGame.Player.GetGotJyarashi(toy - 1));
		Assert.Equal(toy, TestGame.Player.selectedItem);
	}

	[Fact]
	public void TheDailyBonusShowsItsCoinsAndIsClearedAndSavedOnceItCloses()
	{
		// Bonus 1 after the tutorial puts up the Daily panel with MAX_COIN coins, and three
		// seconds later the bonus is still pending.
		Hunting hunting = OpenField(bonus: 1);
		Daily daily = hunting.m_Daily;
		Assert.NotNull(daily);
		Assert.Equal(Daily.MAX_COIN, daily.GetComponentsInChildren<DailyCoin>().Length);
		Engine.Run(3);
		Assert.Equal(1, TestGame.Player.DayliBonus);

		int money = TestGame.Player.money;
		// The panel is tapped by its object name; six seconds let it close and be destroyed, and
		// Unity's == then compares the destroyed panel equal to null.
		Program.Tap(daily.name, "OnClick");
		Engine.Run(6);
		Assert.True(daily == null);
		// No coin was collected, so money is unchanged, and the cleared bonus is in the reloaded
		// player.dat as well as in memory.
		Assert.Equal(money, TestGame.Player.money);
		Assert.Equal(0, TestGame.Player.DayliBonus);
		Assert.Equal(0, AppData.Load<PlayerData>(Path.Combine(AppData.PATH_DATA, "player.dat")).DayliBonus);
	}

	[Theory]
	[InlineData(0, 1)]
	[InlineData(1, 0)]
	public void NoDailyBonusDuringTheTutorialOrOnceTakenToday(int tutorial, int bonus)
	{
		// Either tutorial 0 or bonus 0 keeps the panel off the field entirely.
		Hunting hunting = OpenField(tutorial, bonus);
		Assert.Null(hunting.m_Daily);
		Assert.Null(hunting.GetComponentInChildren<Daily>());
	}

	[Fact]
	public void ACollectedDailyCoinPaysTenNp()
	{
		Hunting hunting = OpenField(bonus: 1);
		DailyCoin coin = hunting.m_Daily.GetComponentInChildren<DailyCoin>();
		int money = TestGame.Player.money;
		// OnMow takes the coin's own object; once EndTween is sent by hand, one frame credits 10
		// NP and turns the coin's collider off.
		coin.OnMow(coin.gameObject);
		// The coin's flight tween ends on EndTween, as its prefab sets it.
		coin.SendMessage("EndTween");
		Engine.Step();
		Assert.Equal(money + 10, TestGame.Player.money);
		Assert.False(coin.collider.enabled);
	}

	[Fact]
	public void TheCompletionStampIsTheLastChallengesRewardAndMarksTheGameComplete()
	{
		TestGame.Started();
		// The last area has a challenge whose reward type 1 is a stamp with one-based id
		// COMPLETE_ID + 1, stored at index COMPLETE_ID.
		Assert.Contains(AppData.GetInstance().ChallengeInfos, c => c.m_RewardType == 1 && c.m_RewardId - 1 == LineStampInfo.COMPLETE_ID && c.m_AreaId == AreaInfo.MAX_AREA_NUM);
		Assert.False(EventInfo.IsGetLineId13());
		// Only index COMPLETE_ID marks the game complete; the stamp before it does not.
		TestGame.Player.SetGotLineStamp(LineStampInfo.COMPLETE_ID - 1, PlayerData.Status.got);
		Assert.False(EventInfo.IsGetLineId13());
		TestGame.Player.SetGotLineStamp(LineStampInfo.COMPLETE_ID, PlayerData.Status.got);
		Assert.True(EventInfo.IsGetLineId13());
	}

	[Fact]
	public void ARareCharacterComesOnlyOnItsClock()
	{
		Hunting hunting = OpenField();
		RareChara rare = RareCharaOf(hunting);
		foreach (AreaInfo area in AppData.GetInstance().AreaInfos) {
			// Each reset leaves the character done; one frame later the sprite holds that area's
			// rare character and isEnable must match Due for the time read before the frame.
			rare.ResetRareChara(area.Id);
			Assert.Equal(RareChara.State.done, rare.state);
			DateTime now = DateTime.Now;
			Engine.Step();
			Assert.Equal(area.Id, rare.ssSprite.rareCharaInfo.AreaId);
			Assert.Equal(Due(rare.ssSprite.rareCharaInfo.Id, now), rare.isEnable);
		}
	}

	[Fact]
	public void ARareVisitIsRecordedOnceAndEndsRestingUntilTheNextSlot()
	{
		Hunting hunting = OpenField();
		RareChara rare = RareCharaOf(hunting);
		// Area 1's character is set walking and visible by hand, then given up to 1500 frames to
		// end its visit.
		rare.ResetRareChara(1);
		// What Show does when the clock reaches the character's minute.
		rare.state = RareChara.State.walk;
		rare.isEnable = rare.isRareView = true;
		rare.ssSprite.gameObject.SetActive(true);
		rare.shadow.SetActive(true);
		for (int i = 0; i < 1500 && rare.state != RareChara.State.done; i++) {
			Engine.Step();
		}
		// Hidden with its shadow when the visit ends
		Assert.False(rare.ssSprite.gameObject.activeSelf);
		Assert.False(rare.shadow.activeSelf);
		Engine.Run(1);

		// The finished visit counts the character as got once in its CatData, and the field's Rare
		// object is hidden again.
		Assert.Equal(1, CatData.GetCatDataById(rare.ssSprite.rareCharaInfo.Id, 1).GotCount);
		Assert.Equal(RareChara.State.done, rare.state);
		Assert.False(rare.isRareView);
		Assert.False(hunting.transform.Find("Field/Rare").gameObject.activeSelf);
	}

	/// <summary>
	/// Tutorial and bonus are set before the background tap, so the field reads them when it is
	/// built; the defaults mean tutorial done and no bonus.
	/// </summary>
	static Hunting OpenField(int tutorial = 1, int bonus = 0)
	{
		TestGame.Started();
		TestGame.Player.tutorial = tutorial;
		TestGame.Player.DayliBonus = bonus;
		Program.Tap("Background", "OnClick");
		Engine.Run(2);
		return TestGame.Scene<Hunting>();
	}

	// The field's own comment: noon from 6 to 15, evening 16 and 17, night the rest.
	static TimePeriod.PeriodType PeriodAt(int hour)
	{
		// Worked: hour 15 gives noon, 16 and 17 evening, 18 and 5 night.
		return hour >= 6 && hour < 16 ? TimePeriod.PeriodType.noon : hour >= 16 && hour < 18 ? TimePeriod.PeriodType.evening : TimePeriod.PeriodType.night;
	}

	// The hours and minutes RareChara.Show lets each character out.
	static bool Due(int id, DateTime now)
	{
		// E.g. id 14 is due at 13:30 but not at 14:30 or 13:00; ids not listed here throw.
		switch (id) {
		case 7: return now.Minute == 0 && (now.Hour >= 6 && now.Hour <= 9 || now.Hour >= 17 && now.Hour <= 20);
		case 14: return now.Minute == 30 && now.Hour % 2 == 1;
		case 21: return now.Minute == 0 && (now.Hour == 20 || now.Hour == 22 || now.Hour == 0 || now.Hour == 2 || now.Hour == 4);
		case 28: return now.Minute == 30 && (now.Hour == 16 || now.Hour == 17);
		case 35: return now.Minute == 45 && now.Hour >= 6 && now.Hour <= 11;
		}
		throw new ArgumentException("no rare character " + id);
	}

	// Field's RareChara with the sprites and shadow its prefab's inspector would give it.
	static RareChara RareCharaOf(Hunting hunting)
	{
		// The sprite, the Koala sprite and the shadow are looked up by child name under the
		// RareChara object.
		RareChara rare = hunting.transform.Find("Field/RareChara").GetComponent<RareChara>();
		rare.ssSprite = rare.transform.Find("Sprite").GetComponent<RareCharaSprite>();
		rare.koala = rare.transform.Find("Koala").GetComponent<RareCharaSprite>();
		rare.shadow = rare.transform.Find("Shadow").gameObject;
		return rare;
	}

	// A cat fishing on the toy: Foxtail.Load made the toy before its blank prefab stopped it, and
	// the cat gets the reaction its prefab's inspector would give it.
	static Pull StartPull(Hunting hunting, CatInfo cat, int toy)
	{
		hunting.foxtail = hunting.GetComponentInChildren<Foxtail>();
		// The toy id is set on the field's Foxtail before the cat is loaded under NekoRoot with
		// index 0.
		hunting.foxtail.id = toy;
		Neko neko = Neko.Load(hunting.transform.Find("NekoRoot"), hunting, 0);
		neko.Info = cat;
		neko.reaction = neko.transform.Find("Reaction").GetComponent<Reaction>();
		// With the Neko disabled Unity stops calling its Update, so only the pull moves the cat.
		neko.enabled = false;
		Pull pull = hunting.GetComponentInChildren<Pull>();
		// Enabled hands the cat to the pull, which takes the cat's liking for the foxtail's toy
		// into m_Preference.
		pull.Enabled(neko);
		return pull;
	}

	// What the prefabs' inspectors give the pull: its two sounds (pull, countdown), the tens digit's
	// tween reporting its flight, the toy's colliders, the cat's sprite and the money's six digits.
	static Neko SupplyPrefabParts(Hunting hunting, Pull pull)
	{
		pull.gameObject.AddComponent<AudioSource>();
		pull.gameObject.AddComponent<AudioSource>();
		// The private m_Audio array is set by reflection to both sources, in the order
		// GetComponents returns them.
		typeof(Pull).GetField("m_Audio", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pull, pull.GetComponents<AudioSource>());
		TweenPosition tens = pull.transform.Find("Timer/00").GetComponent<TweenPosition>();
		tens.eventReceiver = pull.gameObject;
		// The tens digit's tween calls LeftTimerMoveEnd on the pull when it finishes.
		tens.callWhenFinished = "LeftTimerMoveEnd";
		hunting.foxtail.gameObject.AddComponent<BoxCollider>();
		GameObject head = hunting.foxtail.transform.Find("HeadPos").gameObject;
		// Both head colliders sit on HeadPos, one for the shaking toy and one for the stopped toy.
		hunting.foxtail.m_ShakeHeadTopCollider = head.AddComponent<SphereCollider>();
		hunting.foxtail.m_StopHeadTopCollider = head.AddComponent<SphereCollider>();
		Neko neko = hunting.GetComponentInChildren<Neko>();
		neko.ssSprite = neko.transform.Find("TopObj/Neko").GetComponent<CatSprite>();
		for (int i = 0; i < 6; i++) {
			hunting.m_MoneyObj.transform.Find("Digit" + i).GetComponent<UISprite>();
		}
		// The field's Money component is destroyed and a fresh one is added on m_MoneyObj, and
		// m_Money is pointed at it.
		UnityEngine.Object.DestroyImmediate(hunting.m_Money);
		hunting.m_Money = hunting.m_MoneyObj.AddComponent<Money>();
		return neko;
	}

	static string TimerText(Pull pull)
	{
		// Each digit is its sprite name after the "album_num0" prefix, e.g. album_num01,
		// album_num05, dot, album_num02, album_num05 reads "15.25".
		return string.Concat(new[] { "00", "01", "dot", "02", "03" }.Select(n => n == "dot" ? "." : pull.transform.Find("Timer/" + n).GetComponent<UISprite>().spriteName.Substring("album_num0".Length)));
	}
}
