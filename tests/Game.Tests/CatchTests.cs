/*
 * Tests cover catching a cat on the play field and the GetNeko screen that follows. They check the
 * NP paid, including the new-cat bonus, the saved status and count, where Next leads, sharing
 * through the Line and Twitter buttons, the NP balloon, and the tutorial cat's path into the Prize
 * lesson. OpenField starts the game on Hunting. CatchWithoutStart makes a cat on the field report
 * success, and Catch also supplies two missing references and reruns GetNeko.Start. Share taps a
 * share button and returns what was written to the console meanwhile, which is where the share
 * requests are checked.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CatchTests
{
	[Theory]
	[InlineData(CatData.Status.none, true)]
	[InlineData(CatData.Status.looked, true)]
	[InlineData(CatData.Status.caught, false)]
	public void ACatchPaysTheCatsNpWithTheNewBonusAndIsRecorded(CatData.Status before, bool isNew)
	{
		OpenField();
		if (before != CatData.Status.none) {
			CatData.SaveCatData(2, 1, before);
		}
		// A cat with no saved record starts from a count of 0.
		int count = CatData.GetCatDataById(2, 1)?.GotCount ?? 0;
		int money = TestGame.Player.money;
		GetNeko screen = Catch(2, 1);

		CatInfo cat = CatInfo.GetCatInfoById(2, 1);
		Assert.Equal(AppMain.Scene.GetNeko, AppMain.GetInstance().GetScene());
		// The 30 NP bonus is paid whenever the cat was not caught before, including a cat that was
		// only looked at; for example, a cat worth np = 10 pays 40 the first time and 10 after
		// that.
		Assert.Equal(money + cat.np + (isNew ? 30 : 0), TestGame.Player.money);
		Assert.Equal(CatData.Status.caught, CatData.GetCatDataById(2, 1).CatStatus);
		Assert.Equal(count + 1, CatData.GetCatDataById(2, 1).GotCount);
		Assert.Equal(isNew, screen.newObj.activeSelf);
		// The bonus line is appended to the message only on a new catch.
		Assert.Equal(cat.np + "NPもらった！" + (isNew ? "\nNEWボーナス30NP" : ""), screen.transform.Find("MessageTween/Message").GetComponent<UILabel>().text);
	}

	[Theory]
	[InlineData(true, AppMain.Scene.Prize)]
	[InlineData(false, AppMain.Scene.Hunting)]
	public void NextOpensThePrizeForTheChallengesCatElseGoesBackToTheField(bool challengeCat, AppMain.Scene scene)
	{
		OpenField();
		// The first cat of the player's current area 1 challenge: m_CatData[0, 0] is its id and
		// m_CatData[0, 1] its variant.
		Challenge challenge = ChallengeInfo.GetChallengeInfo(1, TestGame.Player.GetGotChallenge(0));
		int id = challenge.m_CatData[0, 0], subId = challenge.m_CatData[0, 1];
		if (!challengeCat) {
			// Otherwise the first area 1 cat that is neither that cat, a gang cat nor a rare one
			// is used, in its plain variant.
			id = AppData.GetInstance().CatInfos.First(c => c.AreaId == 1 && c.Id != id && !c.IsGang && !c.IsRare).Id;
			subId = 1;
		}
		Catch(id, subId);
		Program.Tap("Buttons/Next", "OnClick");
		Engine.Run(2);
		Assert.Equal(scene, AppMain.GetInstance().GetScene());
		// Prize is pushed onto the scene stack after Title and Hunting only when the challenge's
		// cat opens it.
		Assert.Equal(new[] { AppMain.Scene.Title, AppMain.Scene.Hunting }.Concat(challengeCat ? new[] { AppMain.Scene.Prize } : new AppMain.Scene[0]), AppMain.GetInstance().m_SceneStack);
	}

	[Fact]
	public void SharingWritesAJpegStartsTheShareAndPays50NpOncePerServiceADay()
	{
		OpenField();
		Catch(2, 1);
		CatInfo cat = CatInfo.GetCatInfoById(2, 1);
		string text = string.Format(Settings.SEND_MESSAGE, cat.Name, Settings.ANDROID_APP_URL);
		// The old screenshot is deleted first, so reading it back proves this share wrote it.
		File.Delete(Settings.SCREEN_SHOT_FILE);
		int money = TestGame.Player.money;

		string shared = Share("Line");
		Assert.Contains("[share] Line: open http://line.naver.jp/msg/text/ with text \"" + text + "\", attached " + Settings.SCREEN_SHOT_FILE, shared);
		byte[] jpeg = File.ReadAllBytes(Settings.SCREEN_SHOT_FILE);
		// The file starts with the JPEG SOI marker and ends with EOI.
		Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));
		Assert.Equal(new byte[] { 0xFF, 0xD9 }, jpeg.Skip(jpeg.Length - 2));
		int sof = IndexOf(jpeg, 0xFF, 0xC0);
		// After the SOF0 marker come a two-byte length and a one-byte precision, then the height
		// and the width, each big-endian: 512 tall and 341 wide.
		Assert.Equal(512, jpeg[sof + 5] << 8 | jpeg[sof + 6]);
		Assert.Equal(341, jpeg[sof + 7] << 8 | jpeg[sof + 8]);
		// The ScreenCapture component used for the shot is gone from the camera once the share has
		// run.
		Assert.Null(AppMain.GetInstance().transform.Find("Camera/Main").GetComponent<ScreenCapture>());
		Assert.Equal(money + 50, TestGame.Player.money);

		Assert.Contains("[share] Line:", Share("Line"));
		// A second Line share on the same day pays nothing more, while Twitter pays its own 50.
		Assert.Equal(money + 50, TestGame.Player.money);
		Assert.Contains("[share] Twitter: open http://twitter.com/intent/tweet?text=", Share("Twitter"));
		Assert.Equal(money + 100, TestGame.Player.money);

		// Moving lastDate back a day and stepping once lets Line pay again.
		TestGame.Player.lastDate = DateTime.Now.AddDays(-1);
		Engine.Step();
		Share("Line");
		Assert.Equal(money + 150, TestGame.Player.money);
	}

	[Fact]
	public void TheNpBalloonPointsAtTheServiceStillPayingAndGoesWhenBothHavePaid()
	{
		OpenField();
		GetNeko screen = Catch(2, 1);
		Transform balloon = screen.transform.Find("NPBalloon");
		Transform line = screen.transform.Find("Buttons/Line");
		Transform twitter = screen.transform.Find("Buttons/Twitter");
		// The buttons are placed at known spots so that the balloon's position can be checked
		// against them.
		line.localPosition = new Vector3(-100, -300, 0);
		twitter.localPosition = new Vector3(100, -300, 0);
		Engine.Run(3);
		Assert.True(balloon.Find("Balloons").gameObject.activeSelf);

		Share("Line");
		// With Line paid, the balloon moves to Twitter's x, 80 above its y of -300, at z -200.
		Assert.Equal(new Vector3(100, -220, -200), balloon.localPosition);
		Share("Twitter");
		// Once both services have paid, the balloon is hidden.
		Assert.False(balloon.gameObject.activeSelf);
	}

	[Fact]
	public void TheTutorialCatLeadsToThePrizeLessonThatSavesTheTutorialAndItsReward()
	{
		OpenField(tutorial: 0);
		int money = TestGame.Player.money;
		CatchWithoutStart(CatInfo.TUTORIAL_ID, 1);
		GetNeko screen = TestGame.Scene<GetNeko>();
		Assert.NotNull(screen.GetComponentInChildren<Tutorial>());
		// A click on the screen moves the tutorial on, and the scene stays GetNeko.
		screen.SendMessage("OnClick", screen.gameObject);
		Engine.Run(1);
		Assert.Equal(AppMain.Scene.GetNeko, AppMain.GetInstance().GetScene());

		Program.Tap("Buttons/Next", "OnClick");
		Engine.Run(2);
		Assert.Equal(AppMain.Scene.Prize, AppMain.GetInstance().GetScene());
		Tutorial tutorial = TestGame.Scene<Prize>().GetComponentInChildren<Tutorial>();
		Assert.Equal(Tutorial.TutorialStep.ShowPrize, tutorial.GetTutorialStep());
		// The tutorial stays at 0 until the prize lesson ends.
		Assert.Equal(0, TestGame.Player.tutorial);

		// The lesson's panel stops on its blank prefab (panelTop is set by the inspector): the
		// step is moved on to its panel having been shown, and the panel is closed.
		typeof(Tutorial).GetField("cond", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(tutorial, 1);
		foreach (MessagePanel panel in tutorial.GetComponentsInChildren<MessagePanel>(true)) {
			UnityEngine.Object.Destroy(panel.gameObject);
		}
		Engine.Run(1);

		// After the lesson, the tutorial is saved as done, along with the caught cat and its 20
		// NP, both in memory and in player.dat.
		Assert.Equal(1, TestGame.Player.tutorial);
		Assert.Equal(0, TestGame.Player.ContinueSaveFlag);
		Assert.Equal(CatData.Status.caught, CatData.GetCatDataById(1, 1).CatStatus);
		Assert.Equal(money + 20, TestGame.Player.money);
		PlayerData saved = AppData.Load<PlayerData>(Path.Combine(AppData.PATH_DATA, "player.dat"));
		Assert.Equal(1, saved.tutorial);
		Assert.Equal(money + 20, saved.money);
		Assert.Equal(1, saved.cats.Single(c => c.Id == 1 && c.SubId == 1).GotCount);
	}

	static void OpenField(int tutorial = 1)
	{
		TestGame.Started();
		TestGame.Player.tutorial = tutorial;
		TestGame.Player.DayliBonus = 0;
		// Tapping Background on the title screen and running two seconds leaves the game on
		// Hunting, the scene the catch helpers read.
		Program.Tap("Background", "OnClick");
		Engine.Run(2);
	}

	// A cat on the field is caught: it reports succeed to Hunting, which opens GetNeko with it.
	static void CatchWithoutStart(int id, int subId)
	{
		Hunting hunting = TestGame.Scene<Hunting>();
		// The cat is loaded under NekoRoot and reports its state changes to Hunting's handler, so
		// setting succeed makes Hunting open GetNeko.
		Neko neko = Neko.Load(hunting.transform.Find("NekoRoot"), hunting, 0);
		neko.Info = CatInfo.GetCatInfoById(id, subId);
		neko.onStateChanged = hunting.Neko_OnStateChanged;
		neko.SetState(Neko.StateType.succeed);
		Engine.Run(2);
	}

	// GetNeko.Start stops on two references its prefab's inspector sets (the NEW mark, the cat's
	// shadow); it is run again with them in place.
	static GetNeko Catch(int id, int subId)
	{
		CatchWithoutStart(id, subId);
		GetNeko screen = TestGame.Scene<GetNeko>();
		screen.newObj = new GameObject("New");
		screen.transform.Find("Neko").GetComponent<Neko>().m_ShadowObj = new GameObject("Shadow");
		// Start runs again with the new objects in place, and one step lets its work show.
		screen.SendMessage("Start");
		Engine.Step();
		return screen;
	}

	static string Share(string button)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		// Console output is captured only while the tap and the following second run.
		Console.SetOut(output);
		try {
			Program.Tap("Buttons/" + button, "OnClick");
			Engine.Run(1);
		} finally {
			// The finally restores the console even if the tap throws.
			Console.SetOut(console);
		}
		return output.ToString();
	}

	static int IndexOf(byte[] bytes, byte a, byte b)
	{
		// The loop stops one byte early so that bytes[i + 1] stays in range; a pair that is not
		// found gives -1.
		for (int i = 0; i + 1 < bytes.Length; i++) {
			if (bytes[i] == a && bytes[i + 1] == b) {
				return i;
			}
		}
		return -1;
	}
}
