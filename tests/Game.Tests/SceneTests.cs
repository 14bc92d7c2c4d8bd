/*
 * Drives the started game through taps, the back key, pause messages and stepped frames, and
 * checks scene changes, the fade, the touch wall, ads, the debug overlay, camera letterboxing and
 * several UI components. Each test begins from TestGame.Started, so the game is already on its
 * first scene with a new save folder. Tap sends OnClick to a named object and then steps one frame
 * before the test asserts. Console output is captured to check the lines printed for URLs, the
 * offer wall and banner ads.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SceneTests
{
	/// <summary>
	/// Swaps Console.Out for a buffer while the action runs and returns what it printed. The
	/// finally restores the previous writer even when the action throws, so a failing assertion
	/// inside cannot leave later output going into this buffer.
	/// </summary>
	static string Capture(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			action();
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}

	/// <summary>
	/// Steps one frame after the click so that the frame following it has run before the caller
	/// asserts.
	/// </summary>
	static void Tap(string name)
	{
		Program.Tap(name, "OnClick");
		Engine.Step();
	}

	// The Title screen with the back-key checker its prefab carries, after the back key.
	static CutinAd ExitDialog(AppMain main)
	{
		// The checker goes on the open Title scene's object before the back key is sent.
		TestGame.Scene<Title>().gameObject.AddComponent<EscChk>();
		Program.Run(new[] { "back" });
		Engine.Run(2);
		// Searches all of AppMain's children, so the result is null if no dialog opened within the
		// two seconds.
		return main.GetComponentInChildren<CutinAd>();
	}

	/// <summary>
	/// Two ChangeScene calls are made in a row, the second while the first fade is running. The
	/// assertions show that only the first one (Hunting) takes effect.
	/// </summary>
	[Fact]
	public void ChangeSceneFadesOutReplacesTheSceneAndReturnSceneWalksBack()
	{
		AppMain main = TestGame.Started();
		Title title = TestGame.Scene<Title>();
		main.ChangeScene(AppMain.Scene.Hunting);
		main.ChangeScene(AppMain.Scene.Area);
		// Halfway through FADE_TIME the fade-out should be near half alpha, hence the 0.4 to 0.6
		// window, and the touch wall should be holding touches off.
		Engine.Run(Settings.FADE_TIME / 2);
		Assert.True(FadeManager.GetInstance().IsFade());
		Assert.InRange(FadeManager.GetInstance().GetAlpha(), 0.4f, 0.6f);
		Assert.True(TouchWall.GetInstance().m_DisableCount > 0);
		Assert.NotNull(title);

		// After a further 1.5 s the old scene has been destroyed. The test uses == null because
		// Unity's overloaded equality treats a destroyed component as null even though the
		// reference is not.
		Engine.Run(1.5f);
		Assert.True(title == null);
		Assert.Equal(AppMain.Scene.Hunting, main.GetScene());
		Assert.NotNull(TestGame.Scene<Hunting>());

		TestGame.Open(AppMain.Scene.Area);
		Assert.Null(TestGame.Scene<Hunting>());
		Assert.NotNull(TestGame.Scene<Area>());
		// The stack keeps every scene visited in order, with the current one last.
		Assert.Equal(new[] { AppMain.Scene.Title, AppMain.Scene.Hunting, AppMain.Scene.Area }, main.m_SceneStack);

		// ReturnScene pops Area and reopens the scene beneath it, leaving Hunting on top.
		main.ReturnScene();
		Engine.Run(2);
		Assert.Equal(AppMain.Scene.Hunting, main.GetScene());
		Assert.Null(TestGame.Scene<Area>());
		Assert.Equal(new[] { AppMain.Scene.Title, AppMain.Scene.Hunting }, main.m_SceneStack);
	}

	[Fact]
	public void TitleBackgroundOpensHunting()
	{
		AppMain main = TestGame.Started();
		// The background tap starts the change to Hunting, and two seconds cover the fade and the
		// load.
		Tap("Background");
		Engine.Run(2);
		Assert.Equal(AppMain.Scene.Hunting, main.GetScene());
		Assert.Null(TestGame.Scene<Title>());
		Assert.NotNull(TestGame.Scene<Hunting>());
	}

	[Theory]
	[InlineData("Review")]
	[InlineData("Twitter")]
	[InlineData("OtherGames")]
	public void TitleStoreAccountAndOfferWallButtonsBlockTouchesUntilResumed(string button)
	{
		TestGame.Started();
		// Review and Twitter print their OpenURL target, and any other button prints the offer
		// wall marker.
		string expected = button == "Review" ? "OpenURL: " + Settings.ANDROID_APP_URL
			: button == "Twitter" ? "OpenURL: https://twitter.com/" + Settings.TWITTER_ACCOUNT : "[offer wall]";
		TouchWall wall = TouchWall.GetInstance();
		// Each button takes the player outside the app and leaves exactly one touch block in
		// place.
		Assert.Contains(expected, Capture(() => Tap(button)));
		Assert.Equal(1, wall.m_DisableCount);
		// Pausing alone keeps the count at one. Only the unpause message, sent to every object,
		// brings it back to zero.
		Engine.SendToAll("OnApplicationPause", true);
		Assert.Equal(1, wall.m_DisableCount);
		Engine.SendToAll("OnApplicationPause", false);
		Assert.Equal(0, wall.m_DisableCount);
		Assert.Empty(TestGame.Errors);
	}

	[Fact]
	public void TitleDeleteResetsTheSaveAndUpdateWritesTheDebugPreset()
	{
		TestGame.Started();
		// These values are changed before Delete so that the reset is visible. Money should return
		// to FIRST_MONEY and tutorial to 0.
		TestGame.Player.money = 12345;
		TestGame.Player.tutorial = 1;
		Tap("Delete");
		UILabel label = TestGame.Scene<Title>().transform.Find("Debug/DelteLabel").GetComponent<UILabel>();
		Assert.Equal("削除しました。", label.text);
		Assert.Equal(PlayerData.FIRST_MONEY, TestGame.Player.money);
		// The reset must also be written to player.dat in the save folder, not only changed in
		// memory.
		PlayerData saved = AppData.Load<PlayerData>(Path.Combine(AppData.PATH_DATA, "player.dat"));
		Assert.Equal(PlayerData.FIRST_MONEY, saved.money);
		Assert.Equal(0, saved.tutorial);

		// Update writes the debug preset from SaveDataHandler. Each CATS row becomes a cat, area 1
		// is got, area 2 is not, and the selected area and matatabi count are copied.
		Tap("Update");
		Assert.Equal("保存データを更新しました。", label.text);
		saved = AppData.Load<PlayerData>(Path.Combine(AppData.PATH_DATA, "player.dat"));
		Assert.Equal(1, saved.tutorial);
		Assert.Equal(SaveDataHandler.CATS.GetLength(0), saved.cats.Count);
		Assert.Equal(SaveDataHandler.MatatabiCount, saved.RestCountForItem05);
		Assert.Equal(PlayerData.Status.got, saved.GetGotArea(1));
		Assert.Equal(PlayerData.Status.none, saved.GetGotArea(2));
		Assert.Equal((int)SaveDataHandler.SelectedArea, saved.selectedArea);
		Assert.Empty(TestGame.Errors);
	}

	[Fact]
	public void BannerIsShownAgainEveryHalfMinuteUnlessHidden()
	{
		TestGame.Started();
		// A 30-second run should print the banner line exactly once. After HideAdmob, 31 seconds,
		// which passes the next half-minute mark, must print none.
		string shown = Capture(() => Engine.Run(30));
		Assert.Single(shown.Split('\n'), l => l.Trim() == "[ad] banner shown");
		AppAd.HideAdmob();
		Assert.DoesNotContain("[ad] banner shown", Capture(() => Engine.Run(31)));
	}

	[Fact]
	public void BackKeyOnTitleShowsTheExitDialogAndPlayReturnsToTitle()
	{
		AppMain main = TestGame.Started();
		CutinAd cutin = null;
		// The capture spans the whole back-key sequence so the order of the banner messages can be
		// checked.
		string shown = Capture(() => cutin = ExitDialog(main));
		Assert.NotNull(cutin);
		Assert.Null(TestGame.Scene<Title>());
		Assert.True(shown.IndexOf("[ad] banner hidden") < shown.LastIndexOf("[ad] banner shown"));
		// The dialog replaces Title without leaving the screen faded or touches blocked.
		Assert.Equal(0f, FadeManager.GetInstance().GetAlpha());
		Assert.Equal(0, TouchWall.GetInstance().m_DisableCount);

		// PlayButton closes the dialog and reopens Title, leaving Title alone on the stack and no
		// quit requested.
		Tap("PlayButton");
		Engine.Run(2);
		Assert.True(cutin == null);
		Assert.NotNull(TestGame.Scene<Title>());
		Assert.Equal(new[] { AppMain.Scene.Title }, main.m_SceneStack);
		Assert.False(Application.QuitRequested);
	}

	[Fact]
	public void ExitDialogEndGameQuits()
	{
		ExitDialog(TestGame.Started());
		// QuitRequested is a static flag, so the finally clears it for later tests even when the
		// assertion fails.
		try {
			Tap("EndGameButton");
			Engine.Run(1);
			Assert.True(Application.QuitRequested);
		} finally {
			Application.QuitRequested = false;
		}
	}

	[Fact]
	public void ExitDialogOtherGameOpensTheOfferWallAndClosesOnResume()
	{
		CutinAd cutin = ExitDialog(TestGame.Started());
		Assert.Contains("[offer wall]", Capture(() => { Tap("OtherGameButton"); Engine.Run(1); }));
		// The dialog is still open after the offer wall opens. Only pausing and then resuming the
		// app closes it and brings Title back.
		Assert.True(cutin != null);
		Engine.SendToAll("OnApplicationPause", true);
		Engine.SendToAll("OnApplicationPause", false);
		Engine.Run(2);
		Assert.True(cutin == null);
		Assert.NotNull(TestGame.Scene<Title>());
	}

	[Fact]
	public void BackKeyIsIgnoredWhileTouchesAreBlocked()
	{
		AppMain main = TestGame.Started();
		TestGame.Scene<Title>().gameObject.AddComponent<EscChk>();
		// While the wall is disabled, the back key starts no scene change. Once the wall is
		// enabled, the same key sets isChange.
		TouchWall.GetInstance().Disable();
		Program.Run(new[] { "back" });
		Assert.False(main.isChange);
		TouchWall.GetInstance().Enable();
		Program.Run(new[] { "back" });
		Assert.True(main.isChange);
	}

	[Fact]
	public void DebugOverlayShowsItsWindowsAndTheLog()
	{
		// A development start adds the debug overlay. Its five window buttons are all tapped
		// before a single frame step lets them open.
		TestGame.Started(development: true);
		foreach (string window in new[] { "Time", "Memory", "Device", "Version", "Log" }) {
			Program.Tap(window, "OnClick");
		}
		Engine.Step();
		AppDebug.Log("hello overlay");
		// A second step after logging lets the next drawn frame include the new line in
		// GUI.LastItems.
		Engine.Step();
		var items = GUI.LastItems;
		Assert.Contains(items, i => i.StartsWith("box: FPS : ") && i.Contains("Frame Count : "));
		Assert.Contains(items, i => i.StartsWith("box: Memory : "));
		Assert.Contains(items, i => i.StartsWith("box: CPU : " + SystemInfo.processorType));
		Assert.Contains(items, i => i.Contains("Bundle Identifier : " + AppInfo.bundleIdentifier));
		Assert.Contains(items, i => i.StartsWith("label: ") && i.Contains("hello overlay"));

		// Close disables the overlay component, so no window is drawn afterwards.
		Tap("Close");
		Engine.Step();
		Assert.False(AppDebug.GetInstance().enabled);
		Assert.DoesNotContain(GUI.LastItems, i => i.StartsWith("window: "));

		// After a restart as a release build, AppDebug.Log prints nothing.
		TestGame.Started(development: false);
		Assert.Equal("", Capture(() => AppDebug.Log("quiet")));
	}

	[Fact]
	public void FadeBlocksTouchesUntilItEndsAndTheWallCountsItsCallers()
	{
		TestGame.Started();
		FadeManager fade = FadeManager.GetInstance();
		TouchWall wall = TouchWall.GetInstance();
		// The Texture collider is the fade's own cover. The wall's collider is the separate touch
		// blocker that Disable and Enable count.
		Collider cover = fade.transform.Find("Texture").collider;
		// FadeOut turns the wall on at once. At 0.25 s of a 0.5 s fade the alpha is near half.
		// After 0.55 s the fade is over at alpha 1, with the cover still on and the wall released.
		fade.FadeOut(0.5f);
		Assert.True(wall.collider.enabled);
		Engine.Run(0.25f);
		Assert.InRange(fade.GetAlpha(), 0.45f, 0.55f);
		Engine.Run(0.3f);
		Assert.False(fade.IsFade());
		Assert.Equal(1f, fade.GetAlpha());
		Assert.True(cover.enabled);
		Assert.False(wall.collider.enabled);

		// The second argument to FadeIn is a delay added to the duration: 0.5 + 0.25 = 0.75. At
		// 0.2 s the fade is still in the delay, so alpha stays 1. At 0.8 s it has finished at 0
		// and the cover is off.
		fade.FadeIn(0.5f, 0.25f);
		Assert.Equal(0.75f, fade.GetFadeTime());
		Engine.Run(0.2f);
		Assert.Equal(1f, fade.GetAlpha());
		Engine.Run(0.6f);
		Assert.Equal(0f, fade.GetAlpha());
		Assert.False(cover.enabled);

		// The wall counts its callers, so two Disables need two Enables before the collider turns
		// off. An extra Enable leaves the count at 0.
		wall.Disable();
		wall.Disable();
		wall.Enable();
		Assert.True(wall.collider.enabled);
		wall.Enable();
		wall.Enable();
		Assert.Equal(0, wall.m_DisableCount);
		Assert.False(wall.collider.enabled);
	}

	[Theory]
	[InlineData(640, 1136)]
	[InlineData(768, 1024)]
	public void CameraLetterboxesToTheBaseAspect(int width, int height)
	{
		TestGame.Started();
		Camera camera = Camera.main;
		CameraAspect aspect = camera.GetComponent<CameraAspect>();
		// The width and height fields and the Resize method are private, so reflection sets the
		// screen size and runs the resize directly.
		typeof(CameraAspect).GetField("width", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(aspect, width);
		typeof(CameraAspect).GetField("height", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(aspect, height);
		typeof(CameraAspect).GetMethod("Resize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(aspect, null);

		float baseAspect = (float)AppMain.BASE_SCREEN_WIDTH / AppMain.BASE_SCREEN_HEIGHT;
		float screenAspect = (float)width / height;
		// Scale is the smaller ratio of the two aspects. For example, with a base aspect of 0.5625
		// and a screen of 0.75, the screen is wider, so scale = 0.5625 / 0.75 = 0.75. That gives x
		// = 0.125, width 0.75 and full height.
		float scale = Math.Min(screenAspect / baseAspect, baseAspect / screenAspect);
		// A screen narrower than the base keeps full width and shrinks the height, centred
		// vertically. A wider screen does the reverse.
		bool taller = screenAspect < baseAspect;
		Assert.Equal(taller ? 0f : (1f - scale) / 2, camera.rect.x, 4);
		Assert.Equal(taller ? (1f - scale) / 2 : 0f, camera.rect.y, 4);
		Assert.Equal(taller ? 1f : scale, camera.rect.width, 4);
		Assert.Equal(taller ? scale : 1f, camera.rect.height, 4);

		// After the next frame the rect's width times height must be 1.
		Engine.Step();
		Assert.Equal(1f, camera.rect.width * camera.rect.height, 4);
	}

	[Fact]
	public void ButtonPartsShrinkWhenPressedAndTheArrowHides()
	{
		TestGame.Started();
		UIButtonScale click = new GameObject("Click").AddComponent<ButtonClick>().buttonScale;
		// ButtonClick and CommonButton both set the pressed scale to 90%, and CommonButton must
		// add exactly one UIButtonScale.
		Assert.Equal(Vector3.one * 0.9f, click.pressed);
		GameObject common = new GameObject("Common");
		common.AddComponent<CommonButton>();
		Assert.Equal(Vector3.one * 0.9f, Assert.Single(common.GetComponents<UIButtonScale>()).pressed);

		GameObject target = new GameObject("ArrowSprite");
		GameObject arrowObject = new GameObject("Arrow");
		arrowObject.AddComponent<BoxCollider>();
		// CommonArrow needs a collider on its object and a tween target. Hide and Show toggle the
		// sprite, the collider and the button colour together.
		CommonArrow arrow = arrowObject.AddComponent<CommonArrow>();
		arrow.buttonColor.tweenTarget = target;
		arrow.Hide();
		Assert.False(target.activeSelf || arrow.collider.enabled || arrow.buttonColor.enabled);
		arrow.Show();
		Assert.True(target.activeSelf && arrow.collider.enabled && arrow.buttonColor.enabled);
	}

	[Fact]
	public void NekoViewStepsThroughTheCatsAndPoses()
	{
		TestGame.Started();
		GameObject viewObject = AppMain.CorrectInstance("Prefabs/NekoView");
		NekoView view = viewObject.GetComponent<NekoView>();
		// One step lets the view start up before the sprite and the name label are wired in by
		// hand, so that taps can update them.
		Engine.Step();
		view.m_Neko.ssSprite = view.m_Neko.gameObject.AddComponent<CatSprite>();
		view.m_NameLabel = viewObject.transform.Find("Name").GetComponent<UILabel>();

		// Down from the starting cat gives id 36 and shows its name. Up from there returns to 1.
		view.OnTap(viewObject.transform.Find("Down").gameObject);
		Assert.Equal(36, view.m_ChrId);
		Assert.Equal(CatInfo.GetCatInfoById(36, 1).Name, view.m_NameLabel.text);
		view.OnTap(viewObject.transform.Find("Up").gameObject);
		Assert.Equal(1, view.m_ChrId);

		// With Obj01 marked as selected, choosing Obj12 under ActionType01 sets the sleep_01 pose,
		// colours its label red and turns the Obj01 label white.
		view.m_SelectActObjName = "Obj01";
		view.OnTap(viewObject.transform.Find("ActionType01/Obj12").gameObject);
		Assert.Equal(CatSprite.AnimationType.sleep_01, view.m_Act);
		Assert.Equal(Color.red, viewObject.transform.Find("ActionType01/Obj12").GetComponent<UILabel>().color);
		Assert.Equal(Color.white, viewObject.transform.Find("ActionType00/Obj01").GetComponent<UILabel>().color);
	}

	[Fact]
	public void FpsCounterShowsTheFrameRate()
	{
		TestGame.Started();
		new GameObject("Fps").AddComponent<SsFpsCounter>();
		// Two seconds of stepped frames give the counter time to show the rate those frames run
		// at.
		Engine.Run(2);
		Assert.Contains("label: 60.00", GUI.LastItems);
	}
}
