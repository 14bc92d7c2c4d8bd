/*
 * These tests check the Prize, ItemSelect (toy shop) and Area screens, each reached from the play
 * field through FromHunting. Expected values come from the CSV tables under Resources/Text, read
 * by Rows and indexed by column number. Saved state is checked by loading player.dat back through
 * Saved. Wired fills in the Prize screen's references so ShowContacts can be called directly, and
 * errors logged during setup are cleared so ErrorsOf reports only those raised by the screens
 * under test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PrizeTests
{
	// A release build (no overlay button to share a name with the screens'), past its tutorial,
	// on the play field, then the menu button tapped.
	static void FromHunting(string button, Action<PlayerData> setUp = null)
	{
		TestGame.Started(development: false);
		// Four seconds let the release build's start finish before the player is changed.
		Engine.Run(4);
		TestGame.Player.tutorial = 1;
		// setUp runs after the tutorial is marked done and before the field opens, so changes such
		// as money are in place when the screen builds.
		setUp?.Invoke(TestGame.Player);
		Program.Tap("Background", "OnClick");
		Engine.Run(2);
		Program.Tap(button, "OnClick");
		Engine.Run(2);
		// Errors logged on the way to the screen are dropped, so later checks see only the
		// screen's own.
		TestGame.Errors.Clear();
	}

	static IEnumerable<Exception> ErrorsOf(params Type[] types)
	{
		// An exception counts only when its throwing method is declared on one of the given types;
		// a null TargetSite becomes null and never matches.
		return TestGame.Errors.Where(e => types.Contains(e.TargetSite?.DeclaringType));
	}

	static string[][] Rows(string table)
	{
		// The header row is skipped and each line is split on every comma. Columns used here: 0
		// area id, 2 and 3 a cat, 13 the challenge text, 15 the prize message, 16 the reward kind
		// (0 area, 1 stamp, 2 NP) and 17 the reward id.
		return File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Text", table + ".csv")).Skip(1).Select(l => l.Split(',')).ToArray();
	}

	static PlayerData Saved()
	{
		return AppData.Load<PlayerData>(Path.Combine(AppData.PATH_DATA, "player.dat"));
	}

	// The Prize prefab's inspector references (its blank prefab leaves them null), set from the
	// children it looks up, so that the screen's own ShowContacts can run.
	static Prize Wired()
	{
		Prize prize = TestGame.Scene<Prize>();
		Transform t = prize.transform;
		prize.areaName = t.Find("AreaName").GetComponent<UITexture>();
		prize.prizeTexture = t.Find("PrizeTexture").GetComponent<UITexture>();
		prize.npMark = t.Find("NpMark").GetComponent<UITexture>();
		prize.challenge = t.Find("Challenge").GetComponent<UILabel>();
		prize.hint = t.Find("Hint").GetComponent<UILabel>();
		prize.prizeMessage = t.Find("PrizeMessage").GetComponent<UILabel>();
		prize.congratulations = t.Find("Congratulations").gameObject;
		prize.clearCollider = t.Find("ClearPrize").GetComponent<BoxCollider>();
		prize.buttons = new[] { t.Find("Buttons/Prev").GetComponent<UIButton>(), t.Find("Buttons/Next").GetComponent<UIButton>() };
		GameObject cat = t.Find("PrizeCat").gameObject;
		// The object is made inactive before the Neko is added, so Unity holds off that
		// component's Awake and OnEnable until it is activated.
		cat.SetActive(false);
		prize.prizeCat = cat.AddComponent<Neko>();
		foreach (string name in new[] { "NewPrize", "GetPrize" }) {
			GameObject popup = t.Find(name).gameObject;
			popup.GetComponent<UITexture>();
			popup.GetComponent<TweenAlpha>();
			popup.GetComponent<TweenScale>();
		}
		prize.newPrizeObj = t.Find("NewPrize").gameObject;
		prize.getPrizeObj = t.Find("GetPrize").gameObject;
		// The got-area list is built only after every reference is set, and the errors from wiring
		// are cleared.
		prize.CreateGotAreaList();
		TestGame.Errors.Clear();
		return prize;
	}

	[Fact]
	public void PrizeScreenGivesTheClearedChallengesReward()
	{
		FromHunting("Prize");
		Assert.Equal(AppMain.Scene.Prize, AppMain.GetInstance().GetScene());
		string[] first = Rows("Challenge")[0];
		// The first challenge's reward kind is 1, a stamp, whose one-based id in column 17 is
		// stored at id - 1.
		Assert.Equal("1", first[16]);
		Prize prize = Wired();
		// Catching the cat named in columns 2 and 3 and then calling ShowContacts grants the
		// reward and saves area 0's challenge count as 1.
		CatData.SaveCatData(int.Parse(first[2]), int.Parse(first[3]), CatData.Status.caught);
		prize.ShowContacts();
		Engine.Run(1);
		Assert.Equal(PlayerData.Status.got, TestGame.Player.GetGotLineStamp(int.Parse(first[17]) - 1));
		Assert.Equal(first[15], prize.prizeMessage.text);
		Assert.Equal(1, Saved().GetGotChallenge(0));
		Assert.Equal(PlayerData.Status.got, Saved().GetGotLineStamp(int.Parse(first[17]) - 1));
		Program.Tap("Close", "OnClick");
		Engine.Run(2);
		Assert.Equal(AppMain.Scene.Hunting, AppMain.GetInstance().GetScene());
		Assert.Empty(ErrorsOf(typeof(Prize)));
	}

	[Fact]
	public void EachChallengeOfTheAreaGivesItsAreaStampOrNPOnceWhenItsCatIsCaught()
	{
		FromHunting("Prize");
		Prize prize = Wired();
		string[][] area1 = Rows("Challenge").Where(r => r[0] == "1").ToArray();
		// While tutorial is 0, ShowContacts grants nothing even with the cat caught.
		TestGame.Player.tutorial = 0;
		CatData.SaveCatData(int.Parse(area1[0][2]), int.Parse(area1[0][3]), CatData.Status.caught);
		prize.ShowContacts();
		Assert.Equal(0, TestGame.Player.GetGotChallenge(0));
		TestGame.Player.tutorial = 1;
		var kinds = new HashSet<int>();
		// The first five challenges of area 1 are completed in turn, and ShowContacts is called
		// twice each time, so a reward given twice would show in money or in the count.
		for (int i = 0; i < 5; i++) {
			string[] row = area1[i];
			int kind = int.Parse(row[16]), id = int.Parse(row[17]);
			kinds.Add(kind);
			int money = TestGame.Player.money;
			CatData.SaveCatData(int.Parse(row[2]), int.Parse(row[3]), CatData.Status.caught);
			prize.ShowContacts();
			// An NP reward's message is its amount followed by the text, e.g. id 50 with "NP"
			// reads "50NP"; other kinds show the text alone.
			Assert.Equal(kind == 2 ? id + row[15] : row[15], prize.prizeMessage.text);
			prize.ShowContacts();
			Assert.Equal(i + 1, TestGame.Player.GetGotChallenge(0));
			Assert.Equal(money + (kind == 2 ? id : 0), TestGame.Player.money);
			if (kind == 0) {
				Assert.Equal(PlayerData.Status.got, TestGame.Player.GetGotArea(id));
			} else if (kind == 1) {
				Assert.Equal(PlayerData.Status.got, TestGame.Player.GetGotLineStamp(id - 1));
			}
		}
		// The five challenges must cover all three reward kinds. The sixth challenge's text is
		// then shown, and area 2 is still not got.
		Assert.Equal(new HashSet<int> { 0, 1, 2 }, kinds);
		Assert.Equal(area1[5][13], prize.challenge.text);
		Assert.Equal(PlayerData.Status.none, TestGame.Player.GetGotArea(2));
		Assert.Empty(ErrorsOf(typeof(Prize)));
	}

	[Fact]
	public void ChallengeNeedsEveryListedCatCaughtItsCountOfTimes()
	{
		TestGame.Start();
		// Picks the first area-1 challenge whose column 4 is filled and whose column 6 is -1, one
		// that lists exactly two cats as m_CatData uses them.
		int index = Rows("Challenge").Where(r => r[0] == "1").ToList().FindIndex(r => r[4] != "-1" && r[6] == "-1");
		Challenge c = ChallengeInfo.GetChallengeInfo(1, index);
		Assert.False(ChallengeInfo.IsGotChallenge(1, index));
		for (int i = 0; i < c.m_Count; i++) {
			CatData.SaveCatData(c.m_CatData[0, 0], c.m_CatData[0, 1], CatData.Status.caught);
		}
		// The second cat is caught one time fewer than m_Count, so the challenge is still one
		// catch short.
		for (int i = 1; i < c.m_Count; i++) {
			CatData.SaveCatData(c.m_CatData[1, 0], c.m_CatData[1, 1], CatData.Status.caught);
		}
		// A catch of the neighbouring second id does not count toward the listed cat.
		CatData.SaveCatData(c.m_CatData[1, 0], c.m_CatData[1, 1] + 1, CatData.Status.caught);
		Assert.False(ChallengeInfo.IsGotChallenge(1, index));
		// The last catch of the listed cat completes the challenge.
		CatData.SaveCatData(c.m_CatData[1, 0], c.m_CatData[1, 1], CatData.Status.caught);
		Assert.True(ChallengeInfo.IsGotChallenge(1, index));
	}

	[Fact]
	public void AnAreaWithEveryChallengeDoneShowsCongratulationsAndItsGangIsPrized()
	{
		FromHunting("Prize");
		Prize prize = Wired();
		int count = ChallengeInfo.GetChallengeCount(1);
		// Area 1 has AREA_PRIZE_MAX + 1 challenges, and its gang counts as prized only when all of
		// them are done.
		Assert.Equal(Prize.AREA_PRIZE_MAX + 1, count);
		TestGame.Player.SetGotChallenge(0, count - 1);
		Assert.False(ChallengeInfo.IsGangPrized(0));
		TestGame.Player.SetGotChallenge(0, count);
		Assert.True(ChallengeInfo.IsGangPrized(0));
		// With every challenge done, the screen shows the congratulations, an empty challenge text
		// and no prize texture.
		prize.ShowContacts();
		Assert.True(prize.congratulations.activeSelf);
		Assert.Equal("", prize.challenge.text);
		Assert.False(prize.prizeTexture.gameObject.activeSelf);
		Assert.Empty(ErrorsOf(typeof(Prize)));
	}

	static GameObject Row(int id) => TestGame.Scene<ItemSelect>().transform.Find("DragPanel/" + id).gameObject;

	static void Buy(int id)
	{
		// The Exchange tap opens the confirm window and the Yes tap buys; each gets one second.
		Program.Tap("DragPanel/" + id + "/Exchange", "OnClick_Exchange");
		Engine.Run(1);
		Program.Tap("Window/Contents/Yes", "OnClick_WindowYes");
		Engine.Run(1);
	}

	[Fact]
	public void ToyShopBuysAToyWithNPAndChoosesIt()
	{
		FromHunting("Item");
		Assert.Equal(AppMain.Scene.ItemSelect, AppMain.GetInstance().GetScene());
		ItemInfo toy = ItemInfo.GetItemInfoById(ItemInfo.ItemIdType.sakana);
		int money = TestGame.Player.money;
		Program.Tap("DragPanel/" + toy.Id + "/Exchange", "OnClick_Exchange");
		Engine.Run(1);
		Transform window = TestGame.Scene<ItemSelect>().transform.Find("Window");
		Assert.True(window.gameObject.activeSelf);
		Assert.Equal(toy.Description, window.Find("Contents/Explain").GetComponent<UILabel>().text);
		Program.Tap("Window/Contents/Yes", "OnClick_WindowYes");
		Engine.Run(3);
		Assert.False(window.gameObject.activeSelf);
		// One purchase takes the toy's Price, gives RestCount of it, selects it, updates the money
		// and count labels and is written to player.dat.
		Assert.Equal(money - toy.Price, TestGame.Player.money);
		Assert.Equal(toy.RestCount, TestGame.Player.GetGotJyarashi(toy.Id - 1));
		Assert.Equal(toy.Id, TestGame.Player.selectedItem);
		Assert.Equal((money - toy.Price).ToString(), TestGame.Scene<ItemSelect>().transform.Find("Money").GetComponent<UILabel>().text);
		Assert.Equal("x" + toy.RestCount, Row(toy.Id).transform.Find("Article/HaveCount").GetComponent<UILabel>().text);
		Assert.Equal(money - toy.Price, Saved().money);
		// Closing the shop returns to the field with the chosen toy saved.
		Program.Tap("Close", "OnClick_Close");
		Engine.Run(2);
		Assert.Equal(AppMain.Scene.Hunting, AppMain.GetInstance().GetScene());
		Assert.Equal(toy.Id, Saved().selectedItem);
	}

	[Fact]
	public void ToyShopRefusesWhatTheNPCannotPayAndShowsTheFreeToyAsFree()
	{
		ItemInfo cheap = null, dear = null;
		FromHunting("Item", player => {
			// The cheapest priced toy and the first toy in table order that costs more; the player
			// gets exactly the cheap price.
			cheap = AppData.GetInstance().ItemInfos.Where(i => i.Price > 0).OrderBy(i => i.Price).First();
			dear = AppData.GetInstance().ItemInfos.First(i => i.Price > cheap.Price);
			player.money = cheap.Price;
		});
		ItemInfo free = ItemInfo.GetItemInfoById(ItemInfo.ItemIdType.neko);
		Assert.Equal(0, free.Price);
		// Cheap is buyable at exactly the player's money, dear is not, and its price label reads
		// its Price followed by "NP".
		Assert.True(Row(cheap.Id).transform.Find("Exchange").collider.enabled);
		Assert.False(Row(dear.Id).transform.Find("Exchange").collider.enabled);
		Assert.Equal(dear.Price + "NP", Row(dear.Id).transform.Find("Exchange/PriceNP").GetComponent<UILabel>().text);
		// The free toy shows its own label instead of a price, cannot be bought, shows no stock
		// count and starts selected.
		Assert.Equal("無料", Row(free.Id).transform.Find("Exchange/PriceNP").GetComponent<UILabel>().text);
		Assert.False(Row(free.Id).transform.Find("Exchange").collider.enabled);
		Assert.False(Row(free.Id).transform.Find("Article/HaveCount").gameObject.activeSelf);
		Assert.True(Row(free.Id).transform.Find("Selected").gameObject.activeSelf);
		// A buy attempt on the dear toy leaves money, stock and selection unchanged and the window
		// closed.
		Buy(dear.Id);
		Assert.Equal(cheap.Price, TestGame.Player.money);
		Assert.Equal(0, TestGame.Player.GetGotJyarashi(dear.Id - 1));
		Assert.Equal(free.Id, TestGame.Player.selectedItem);
		Assert.False(TestGame.Scene<ItemSelect>().transform.Find("Window").gameObject.activeSelf);
	}

	[Fact]
	public void ToyShopAddsTheRestCountPerPurchaseUpToTheMaximumAndChoosesOwnedToys()
	{
		FromHunting("Item");
		ItemInfo toy = ItemInfo.GetItemInfoById(ItemInfo.ItemIdType.sakana);
		Buy(toy.Id);
		Buy(toy.Id);
		// Each purchase adds RestCount, so two give 2 * RestCount, and owned toys' Article can be
		// tapped while unowned ones cannot.
		Assert.Equal(2 * toy.RestCount, TestGame.Player.GetGotJyarashi(toy.Id - 1));
		Assert.Equal("x" + 2 * toy.RestCount, Row(toy.Id).transform.Find("Article/HaveCount").GetComponent<UILabel>().text);
		Assert.True(Row(toy.Id).transform.Find("Article").collider.enabled);
		ItemInfo unowned = ItemInfo.GetItemInfoById(ItemInfo.ItemIdType.nezumi);
		Assert.False(Row(unowned.Id).transform.Find("Article").collider.enabled);
		// Tapping toy 1's Article selects it and moves the Selected marker off the bought toy.
		Program.Tap("DragPanel/1/Article", "OnClick_Article");
		Engine.Step();
		Assert.Equal(1, TestGame.Player.selectedItem);
		Assert.True(Row(1).transform.Find("Selected").gameObject.activeSelf);
		Assert.False(Row(toy.Id).transform.Find("Selected").gameObject.activeSelf);
		// One below MAX_ITEM05_COUNT with the maximum money, a buy stops at the cap instead of
		// adding the full RestCount, and Exchange is then disabled.
		TestGame.Player.SetGotJyarashi(toy.Id - 1, PlayerData.MAX_ITEM05_COUNT - 1);
		TestGame.Player.money = PlayerData.MAX_MONEY;
		Buy(toy.Id);
		Assert.Equal(PlayerData.MAX_ITEM05_COUNT, TestGame.Player.GetGotJyarashi(toy.Id - 1));
		Assert.False(Row(toy.Id).transform.Find("Exchange").collider.enabled);
	}

	static AreaButton[] AreaButtons() => TestGame.Scene<Area>().GetComponentsInChildren<AreaButton>();

	[Fact]
	public void AreaChoiceSelectsAGotAreaAndReturnsToThePlayField()
	{
		// Area index 1 is got, so the second button selects area 2, as selectedArea is one-based.
		FromHunting("Area", player => player.SetGotArea(1, PlayerData.Status.got));
		Assert.Equal(AppMain.Scene.Area, AppMain.GetInstance().GetScene());
		AreaButton[] buttons = AreaButtons();
		Assert.Equal(AreaInfo.MAX_AREA_NUM, buttons.Length);
		buttons[1].SendMessage("OnClick_Area");
		Engine.Run(2);
		Assert.Equal(2, TestGame.Player.selectedArea);
		Assert.Equal(AppMain.Scene.Hunting, AppMain.GetInstance().GetScene());
		Assert.Empty(ErrorsOf(typeof(Area), typeof(AreaButton)));
	}

	[Fact]
	public void ALockedAreaShowsTheSecretPictureAndCannotBeChosen()
	{
		FromHunting("Area");
		AreaButton[] buttons = AreaButtons();
		AreaInfo first = AppData.GetInstance().AreaInfos[0];
		string period = TimePeriod.GetCurrentTimePeriod().ToString();
		// An open area's picture is named from AREA_TEXTURE_PATH, the DesignId in two digits and
		// the period, e.g. design 1 at noon gives area_select_01_noon.
		Assert.Equal(string.Format("{0}/area_select_{1:00}_{2}", Settings.AREA_TEXTURE_PATH, first.DesignId, period), buttons[0].transform.Find("AreaView").GetComponent<UITexture>().mainTexture.name);
		// The third area is not got, so it shows the secret picture with no button scaling and no
		// footprint stamp.
		Assert.Equal(Settings.AREA_TEXTURE_PATH + "/area_select_secret", buttons[2].transform.Find("AreaView").GetComponent<UITexture>().mainTexture.name);
		Assert.True(buttons[0].transform.Find("AreaView").GetComponent<UIButtonScale>().enabled);
		Assert.False(buttons[2].transform.Find("AreaView").GetComponent<UIButtonScale>().enabled);
		Assert.True(buttons[0].transform.Find("FootStamp").GetComponent<UITexture>().enabled);
		Assert.False(buttons[2].transform.Find("FootStamp").GetComponent<UITexture>().enabled);
		// Tapping the locked area keeps the Area scene and the selection at area 1; the background
		// tap then returns to the field unchanged.
		buttons[2].SendMessage("OnClick_Area");
		Engine.Run(2);
		Assert.Equal(AppMain.Scene.Area, AppMain.GetInstance().GetScene());
		Assert.Equal(1, TestGame.Player.selectedArea);
		Program.Tap("Background", "OnClick");
		Engine.Run(2);
		Assert.Equal(AppMain.Scene.Hunting, AppMain.GetInstance().GetScene());
		Assert.Equal(1, TestGame.Player.selectedArea);
	}
}
