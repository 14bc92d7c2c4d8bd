/*
 * Tests walk through the album from the play field: the area select screen (CollectionArea), an
 * area's page (Collection) and a cat's Details page. They check textures, counts, page buttons and
 * scene changes. Each test starts the game, saves cat or area progress where it needs it, and
 * advances the engine clock with Engine.Run or Engine.Step so that scene changes and fades finish
 * before anything is asserted. ToAlbum opens the area select screen from Hunting and runs an
 * optional setup in between. AreaPage wires the cell prefab, goes through ToAlbum and picks the
 * first area. OpenDetails loads Details directly after a fade-out and fills in its prefab
 * references.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AlbumTests
{
	/// <summary>
	/// Texture of an area button whose area is not got yet; the tests expect it on every locked
	/// slot.
	/// </summary>
	const string Secret = "Textures/area/area_select_secret";
	/// <summary>
	/// Texture of the last button of the second page, which opens the special page rather than an
	/// area.
	/// </summary>
	const string Special = "Textures/area/area_select_special";

	[Fact]
	public void ZukanOpensTheAlbumWithTheAreasGotAndTheLockedOnes()
	{
		AppMain main = TestGame.Started();
		ToAlbum();
		Assert.Equal(AppMain.Scene.CollectionArea, main.GetScene());
		UITexture[] areas = AreaViews();
		// A freshly started game has area 1 only, so the first button shows area 1's noon picture
		// and the other two show the locked texture.
		Assert.Equal(new[] { AreaPicture(1), Secret, Secret }, Names(areas));
		// Only the unlocked button keeps its UIButtonScale enabled.
		Assert.Equal(new[] { true, false, false }, areas.Select(v => v.GetComponent<UIButtonScale>().enabled));
	}

	[Theory]
	[InlineData(3, "002")]		// 3 of the 160 album rows: 1.9 % rounds up
	[InlineData(159, "099")]	// 99.4 %: from 50 % on it rounds down, so 100 needs every cat
	public void AlbumShowsThePercentCompleteAndTheCatchCountOfNormalCats(int rows, string percent)
	{
		TestGame.Started();
		Parts<UITexture>("CollectionArea", "Buttons/Prev", "Buttons/Next", "Percents/0", "Percents/1", "Percents/2", "CaughtCounts/0", "CaughtCounts/1", "CaughtCounts/2", "CaughtCounts/3");
		// The first `rows` album rows, skipping the tutorial cat, are saved as caught, whether
		// they are plain cats or rare ones.
		CatInfo[] caught = AppData.GetInstance().CatInfos.Where(i => i.Id != CatInfo.TUTORIAL_ID).Take(rows).ToArray();
		// The saves run inside ToAlbum's setup, after Hunting opens and before the album button is
		// tapped, so the album reads them when it builds.
		ToAlbum(() => Array.ForEach(caught, i => CatData.SaveCatData(i.Id, i.SubId, CatData.Status.caught)));
		Transform album = TestGame.Scene<CollectionArea>().transform;
		// Each digit character maps to one texture; for example "002" expects album_num00,
		// album_num00 and album_num02 across the three Percents slots.
		Assert.Equal(percent.Select(d => "Textures/album/album_num0" + d), Names(album.Find("Percents").GetComponentsInChildren<UITexture>()));
		// Only rows that are not rare count toward the catch count.
		string count = caught.Count(i => !i.IsRare).ToString();
		// Digits are expected lowest first: the count string is reversed and padded with nulls to
		// four slots. For example, a count of "3" expects album_num03 followed by three slots that
		// have no texture, which Names reports as null.
		Assert.Equal(count.Reverse().Select(d => "Textures/album/album_num0" + d).Concat(Enumerable.Repeat<string>(null, 4 - count.Length)), Names(album.Find("CaughtCounts").GetComponentsInChildren<UITexture>()));
		Assert.Empty(TestGame.Errors);
	}

	[Fact]
	public void NextPageHoldsTheLastAreasAndTheSpecialPageAndLockedAreasIgnoreTaps()
	{
		AppMain main = TestGame.Started();
		Parts<UITexture>("CollectionArea", "Buttons/Prev", "Buttons/Next");
		// SetGotArea takes a 0-based index: index 4 unlocks area 5, which appears as the middle
		// button of the second page.
		TestGame.Player.SetGotArea(4, PlayerData.Status.got);
		ToAlbum();
		Program.Tap("Buttons/Next", "OnClick");
		// Half a second lets the page switch finish before the buttons are read.
		Engine.Run(0.5f);
		UITexture[] areas = AreaViews();
		// The second page holds area 4 (still locked), area 5 and the special page button.
		Assert.Equal(new[] { Secret, AreaPicture(5), Special }, Names(areas));
		Transform buttons = TestGame.Scene<CollectionArea>().transform.Find("Buttons");
		Assert.True(buttons.Find("Prev").gameObject.activeSelf);
		// On the last page Prev is shown and Next is hidden.
		Assert.False(buttons.Find("Next").gameObject.activeSelf);
		// The tap goes to the button object that holds the area texture as a child. Two seconds
		// later the scene is still CollectionArea, because a locked area does not open a page.
		areas[0].transform.parent.SendMessage("OnClick_Area");
		Engine.Run(2);
		Assert.Equal(AppMain.Scene.CollectionArea, main.GetScene());
		Assert.Empty(TestGame.Errors);
	}

	[Theory]
	[InlineData(1, 2, "album_area_02")]
	[InlineData(5, 6, "album_area_06")]	// the button after the last area is the special page
	public void ChoosingAnAreaOpensTheAlbumPageOfThatArea(int button, int area, string title)
	{
		AppMain main = TestGame.Started();
		// Index 1 is area 2, the area that button 1 opens.
		TestGame.Player.SetGotArea(1, PlayerData.Status.got);
		ToAlbum();
		// SelectArea takes a 0-based button index; button n opens area n + 1.
		TestGame.Scene<CollectionArea>().SelectArea(button);
		Engine.Run(2);
		Assert.Equal(AppMain.Scene.Collection, main.GetScene());
		Collection page = TestGame.Scene<Collection>();
		Assert.Equal(area, page.areaId);
		// The page title texture is named after the area id in two digits, for example area 2
		// gives album_area_02.
		Assert.Equal("Textures/album/" + title, page.transform.Find("Title").GetComponent<UITexture>().mainTexture.name);
	}

	[Fact]
	public void ClosingAnAreaPageReturnsToTheAlbumPageItWasChosenOn()
	{
		AppMain main = TestGame.Started();
		ToAlbum();
		Program.Tap("Buttons/Next", "OnClick");
		Engine.Run(0.5f);
		// Button 5, chosen while the second page is showing, opens the special page.
		TestGame.Scene<CollectionArea>().SelectArea(5);
		Engine.Run(2);
		// (the debug overlay has a "Close" of its own, so the click goes to the page itself)
		Collection page = TestGame.Scene<Collection>();
		page.SendMessage("OnClick", page.transform.Find("Close").gameObject);
		Engine.Run(2);
		Assert.Equal(AppMain.Scene.CollectionArea, main.GetScene());
		// m_PageNum counts from 0, so 1 is the second page, the one the special page was chosen
		// from.
		Assert.Equal(1, TestGame.Scene<CollectionArea>().m_PageNum);
		// Back on the second page, areas 4 and 5 are locked again in this test, so the page shows
		// two locked textures and the special button.
		Assert.Equal(new[] { Secret, Secret, Special }, Names(AreaViews()));
	}

	[Fact]
	public void AreaPageShowsItsCatsWithSilhouettesForUnmetOnesAndAMetCatOpensDetails()
	{
		AppMain main = TestGame.Started();
		Collection page = AreaPage(() => {
			CatData.SaveCatData(1, 1, CatData.Status.caught);
			CatData.SaveCatData(1, 2, CatData.Status.caught);
			CatData.SaveCatData(2, 1, CatData.Status.looked);
		});
		Character[] cells = Shown(page);
		// There is one cell per distinct plain cat id of area 1, so the variants of one cat share
		// a single cell.
		int[] cats = AppData.GetInstance().CatInfos.Where(i => i.AreaId == 1 && !i.IsRare && i.Id != CatInfo.TUTORIAL_ID).Select(i => i.Id).Distinct().ToArray();
		Assert.Equal(cats.Length, cells.Length);
		// The New mark is shown only for cat 1, which has a fresh catch; cat 2 was only looked at
		// and cat 3 is unmet.
		Assert.Equal(new[] { true, false, false }, cells.Take(3).Select(c => c.newGet.enabled));
		// Met cats, whether caught or looked at, get a button sound; the unmet third cell gets
		// none.
		Assert.Equal(new[] { true, true, false }, cells.Take(3).Select(c => c.ButtonSound.enabled));
		// Only variants 1 and 2 of cat 1 are caught, so the accessory marks named "1" and "2" are
		// the only one-character names among the cell's active children.
		Assert.Equal(new[] { "1", "2" }, cells[0].GetComponentsInChildren<UITexture>().Select(t => t.name).Where(n => n.Length == 1));
		// 2 caught rows of the 31 normal rows of area 1: 6.5 % rounds up
		Assert.Equal(new[] { "album_num00", "album_num00", "album_num07" }, page.transform.Find("Percents").GetComponentsInChildren<UISprite>().Select(s => s.spriteName));
		Assert.False(page.transform.Find("Buttons/Prev").gameObject.activeSelf);
		Assert.True(page.transform.Find("Buttons/Next").gameObject.activeSelf);
		Assert.Empty(TestGame.Errors);
		// Tapping an unmet cat's silhouette leaves the scene on Collection.
		cells[2].SendMessage("OnClickCharacter");
		Engine.Run(2);
		Assert.Equal(AppMain.Scene.Collection, main.GetScene());
		// A met cat's cell opens Details for that cat's id.
		cells[0].SendMessage("OnClickCharacter");
		Engine.Run(2);
		Assert.Equal(AppMain.Scene.Details, main.GetScene());
		Assert.Equal(1, TestGame.Scene<Details>().catInfo.Id);
	}

	[Theory]
	[InlineData(2, 8)]		// cats 8 and 9 moved into area 1: 8 cats
	[InlineData(6, 9)]		// cats 8 to 13: 12 cats, the first 9 shown
	public void AreaPageShowsUpToNineCatsAndThenOpensItsButtons(int moved, int shown)
	{
		TestGame.Started();
		// Setting AreaId on the loaded CatInfo rows moves these cats into area 1 for the rest of
		// this test, before the album reads them.
		foreach (CatInfo info in AppData.GetInstance().CatInfos.Where(i => i.Id >= 8 && i.Id < 8 + moved)) {
			info.AreaId = 1;
		}
		Collection page = AreaPage();
		// A page shows at most nine cells; any further cats wait for the Next button.
		Assert.Equal(shown, Shown(page).Length);
		// Standby has run for every shown cell: Prev is hidden on the first page
		Assert.False(page.transform.Find("Buttons/Prev").gameObject.activeSelf);
	}

	[Fact]
	public void DetailsShowsTheCatsTextsMedalAndCatchCountAndFadesIn()
	{
		TestGame.Started();
		// Each caught save adds one to the catch count, so the count ends at exactly SILVER_COUNT
		// and only the silver medal applies.
		for (int i = 0; i < Details.SILVER_COUNT; i++) {
			CatData.SaveCatData(2, 1, CatData.Status.caught);
		}
		Details details = OpenDetails(2);
		CatInfo info = CatInfo.GetCatInfoById(2, 1);
		Assert.Equal(info.HeadingFileName, details.Name.mainTexture.name);
		Assert.Equal(info.Description, details.Description.text);
		Assert.Equal(info.AlbumFavorite, details.Item.text);
		// The label shows the area text with each full-width space turned into a line break.
		Assert.Equal(info.AlbumArea.Replace('　', '\n'), details.Area.text);
		Assert.Equal(Details.SILVER_COUNT + "回", details.PlayCount.text);
		// The medal textures are read in the order Bronze, Silver, Gold, and only Silver is
		// enabled.
		Assert.Equal(new[] { false, true, false }, details.GetComponentsInChildren<UITexture>().Where(t => t.transform.parent.name == "Medals").Select(t => t.enabled));
		Assert.False(details.noLook.enabled);
		Assert.True(details.ObjNew.activeSelf);
		Assert.True(details.transform.Find("Buttons/Line").GetComponent<UIButton>().isEnabled);
		// An alpha of 0 means the fade-out started in OpenDetails has been fully reversed by the
		// page's fade-in.
		Assert.Equal(0f, FadeManager.GetInstance().GetAlpha());
		Assert.Empty(TestGame.Errors);
	}

	[Fact]
	public void DetailsPagesThroughTheSeenPlainCatsOfTheSameAreaInSaveOrder()
	{
		TestGame.Started();
		CatData.SaveCatData(4, 1, CatData.Status.caught);
		CatData.SaveCatData(1, 1, CatData.Status.caught);
		CatData.SaveCatData(3, 1, CatData.Status.looked);
		CatData.SaveCatData(5, 1, CatData.Status.none);
		CatData.SaveCatData(8, 1, CatData.Status.caught);	// area 2
		CatData.SaveCatData(5, 2, CatData.Status.caught);	// a variant; the plain one unseen
		CatData.SaveCatData(2, 1, CatData.Status.looked);
		Details details = OpenDetails(1);
		Transform buttons = details.transform.Find("Buttons");
		// Prev is shown because cat 4 was saved before cat 1.
		Assert.True(buttons.Find("Prev").gameObject.activeSelf);
		// The seen plain cats of area 1, in save order, are 4, 1, 3 and 2. Cat 5 is skipped
		// because it is unmet and only its variant 2 is caught, and cat 8 is skipped because it is
		// in area 2. Next from cat 1 therefore gives 3 and then 2.
		foreach (int cat in new[] { 3, 2 }) {
			Program.Tap("Buttons/Next", "OnClick");
			Engine.Run(1.5f);
			Assert.Equal(cat, details.catInfo.Id);
			Assert.Equal(CatInfo.GetCatInfoById(cat, 1).HeadingFileName, details.Name.mainTexture.name);
		}
		Assert.False(buttons.Find("Next").gameObject.activeSelf);
		Assert.True(buttons.Find("Prev").gameObject.activeSelf);
		Assert.Empty(TestGame.Errors);
	}

	[Fact]
	public void DetailsPagesThroughAllThreeOfAnAreaWithThreeSeenCats()
	{
		TestGame.Started();
		foreach (int cat in new[] { 1, 2, 3 }) {
			CatData.SaveCatData(cat, 1, CatData.Status.caught);
		}
		Details details = OpenDetails(1);
		foreach (int cat in new[] { 3, 2 }) {
			Program.Tap("Buttons/Next", "OnClick");
			Engine.Run(1.5f);
			// The ?. makes a missing catInfo fail the comparison as null instead of throwing.
			Assert.Equal(cat, details.catInfo?.Id);
		}
		Assert.False(details.transform.Find("Buttons/Next").gameObject.activeSelf);
		Assert.Empty(TestGame.Errors);
	}

	[Fact]
	public void DetailsOfACatMetOnlyAsAVariantOpensOnItsUnseenPlainPage()
	{
		TestGame.Started();
		CatData.SaveCatData(5, 2, CatData.Status.caught);
		Details details = OpenDetails(5);
		Assert.Empty(TestGame.Errors);
		// The plain page of a cat caught only as a variant shows no New mark.
		Assert.False(details.ObjNew.activeSelf);
		Assert.Equal(0f, FadeManager.GetInstance().GetAlpha());
	}

	[Fact]
	public void VariantTabsShowEachVariantAndMarkANewCatchSeen()
	{
		TestGame.Started();
		CatData.SaveCatData(1, 1, CatData.Status.caught);
		CatData.SaveCatData(1, 2, CatData.Status.caught);
		Details details = OpenDetails(1);
		UIButton line = details.transform.Find("Buttons/Line").GetComponent<UIButton>();
		Tab(details, CatSprite.AccessoryType.ac_ribon);
		// The ribbon tab shows variant 2's accessory name in parentheses and that variant's own
		// catch count.
		Assert.Equal("(" + AccessoryInfo.GetAccessoryName(2) + ")", details.accessoryName.text);
		Assert.Equal("1回", details.PlayCount.text);
		// Viewing a variant marks only that variant's fresh catch as _checked; the plain variant
		// stays caught.
		Assert.Equal(CatData.Status._checked, CatData.GetCatDataById(1, 2).CatStatus);
		Assert.Equal(CatData.Status.caught, CatData.GetCatDataById(1, 1).CatStatus);
		Assert.True(line.isEnabled);
		Tab(details, CatSprite.AccessoryType.ac_megane);
		Assert.Equal("0回", details.PlayCount.text);
		Assert.True(details.noLook.enabled);
		// The glasses variant has never been caught: its count is 0, the unmet mark shows and the
		// Line button is disabled.
		Assert.False(line.isEnabled);
		Assert.Empty(TestGame.Errors);
	}

	// Hunting (the play field, where the album button is), then the album; setup runs in between.
	internal static void ToAlbum(Action setup = null)
	{
		// Hunting is opened first so that the setup runs on the play field.
		TestGame.Open(AppMain.Scene.Hunting);
		setup?.Invoke();
		Program.Tap("Zukan", "OnClick");
		// The loop steps at most 300 frames while waiting for CollectionArea, so a scene that
		// never changes cannot hang the test; the caller's scene assert then fails instead.
		for (int i = 0; i < 300 && AppMain.GetInstance().GetScene() != AppMain.Scene.CollectionArea; i++) {
			Engine.Step();
		}
		// Errors logged during the transition are dropped, so a later Assert.Empty only sees
		// errors raised once the album is open.
		TestGame.Errors.Clear();
		Engine.Run(2);
	}

	// Area 1's album page, its cells and buttons wired as their prefabs would be; setup runs on the
	// play field before the album opens.
	static Collection AreaPage(Action setup = null)
	{
		// The cell prefab is wired before the album loads, so the area page builds its cells from
		// the wired prefab.
		WireCell();
		Parts<UITexture>("CollectionArea", "Buttons/Prev", "Buttons/Next");
		Parts<UITexture>("Collection", "Buttons/Prev", "Buttons/Next", "Buttons/Close");
		Parts<UISprite>("Collection", "Percents/0", "Percents/1", "Percents/2");
		ToAlbum(setup);
		// Button 0 is area 1.
		TestGame.Scene<CollectionArea>().SelectArea(0);
		Engine.Run(2);
		return TestGame.Scene<Collection>();
	}

	// The cells of an area page that show a cat.
	static Character[] Shown(Collection page)
	{
		// A cell that shows no cat has its characterObj inactive.
		return page.GetComponentsInChildren<Character>().Where(c => c.characterObj.activeSelf).ToArray();
	}

	static UITexture[] AreaViews()
	{
		// Each area button holds its picture on a child that is also named CollectionAreaButton.
		return TestGame.Scene<CollectionArea>().GetComponentsInChildren<CollectionAreaButton>().Select(b => b.transform.Find("CollectionAreaButton").GetComponent<UITexture>()).ToArray();
	}

	static string AreaPicture(int area)
	{
		// DesignId is written in two digits; for example DesignId 3 gives
		// Textures/area/area_select_03_noon.
		return string.Format("Textures/area/area_select_{0:00}_noon", AreaInfo.GetAreaInfoById(area).DesignId);
	}

	static string[] Names(UITexture[] textures)
	{
		// A texture with no mainTexture gives null, so empty digit slots and unset pictures
		// compare equal to null.
		return textures.Select(t => t.mainTexture == null ? null : t.mainTexture.name).ToArray();
	}

	// What the prefab's inspector would hold: the named parts of a (blank) prefab, each with T.
	internal static void Parts<T>(string prefab, params string[] paths) where T : Component
	{
		// Parts works on the loaded prefab under Resources/Prefabs. If a path is missing, Find
		// returns null and the GetComponent call throws.
		Transform root = ((GameObject)Resources.Load("Prefabs/" + prefab)).transform;
		foreach (string path in paths) {
			root.Find(path).GetComponent<T>();
		}
	}

	static void WireCell()
	{
		// The references are set on the loaded Character prefab itself, before AreaPage opens the
		// page that uses it.
		Transform cell = ((GameObject)Resources.Load("Prefabs/Character")).transform;
		Character c = cell.GetComponent<Character>();
		c.characterObj = cell.Find("CharacterObj").gameObject;
		c.neko = cell.Find("CharacterObj/Neko").GetComponent<Neko>();
		c.neko.m_ShadowObj = cell.Find("CharacterObj/Neko/Shadow").gameObject;
		c.neko.ssSprite = cell.Find("CharacterObj/Neko/Sprite").GetComponent<CatSprite>();
		c.RareChara = cell.Find("CharacterObj/RareChara").GetComponent<RareChara>();
		c.Background = cell.Find("Background").GetComponent<UITexture>();
		c.newGet = cell.Find("New").GetComponent<UITexture>();
		// The six accessory marks are named 1 to 6, one per variant slot.
		Parts<UITexture>("Character", Enumerable.Range(1, 6).Select(s => "CharacterObj/Accessories/" + s).ToArray());
	}

	// Details on its prefab's parts: the inspector's references set, its Start held back until the
	// balloon beside it has started, as on the prefab.
	static Details OpenDetails(int id)
	{
		Parts<UITexture>("Details", "Buttons/Prev", "Buttons/Next", "Buttons/Line", "Buttons/Twitter", "Medals/Bronze", "Medals/Silver", "Medals/Gold");
		// The fade-out runs for a second first, so the fade-in checked by the tests is the one
		// that Details starts.
		FadeManager.GetInstance().FadeOut(Settings.FADE_TIME);
		Engine.Run(1);
		GameObject obj = Details.Load(id);
		Details d = obj.GetComponent<Details>();
		// Details stays disabled until every reference below is in place.
		d.enabled = false;
		Transform t = obj.transform;
		d.Name = t.Find("Name").GetComponent<UITexture>();
		// Each public UILabel field is filled from the child with the field's own name; for
		// example, a field named Description is given the UILabel of the child "Description".
		foreach (FieldInfo f in typeof(Details).GetFields().Where(f => f.FieldType == typeof(UILabel))) {
			f.SetValue(d, t.Find(f.Name).GetComponent<UILabel>());
		}
		d.ObjNew = t.Find("New").gameObject;
		d.RareChara = t.Find("RareChara").GetComponent<RareChara>();
		// RareChara and Neko are disabled so that they do not start before their references are
		// set.
		d.RareChara.enabled = false;
		Neko neko = t.Find("Neko").GetComponent<Neko>();
		neko.enabled = false;
		neko.m_ShadowObj = t.Find("Neko/Shadow").gameObject;
		neko.ssSprite = t.Find("Neko/Sprite").GetComponent<CatSprite>();
		t.Find("NPBalloon").GetComponent<NPBalloon>();
		// One step lets the balloon start while Details is still held back.
		Engine.Step();
		d.enabled = true;
		// Once enabled, Details runs its Start, and the following second covers its fade-in.
		Engine.Run(1);
		return d;
	}

	static void Tab(Details details, CatSprite.AccessoryType type)
	{
		// The enum's name forms the path; for example, ac_ribon gives
		// "Accessories/ac_ribon/ac_ribon".
		string path = "Accessories/" + type + "/" + type;
		// The tab gets a BoxCollider before Program.Tap sends it OnClickTab.
		details.transform.Find(path).gameObject.AddComponent<BoxCollider>();
		Program.Tap(path, "OnClickTab");
		// One frame lets the page apply the chosen variant before the caller reads it.
		Engine.Step();
	}
}
