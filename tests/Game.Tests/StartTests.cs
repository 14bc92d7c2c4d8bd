/*
 * Checks the two ways the game starts. A development build loads the data tables, writes
 * player.dat and opens Title with the debug overlay. A release build shows the splash without the
 * overlay and changes to Title only after the splash's display time.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void DevelopmentStartLoadsTheTablesAndOpensTitleWithTheOverlay()
	{
		AppMain main = TestGame.Started(development: true);
		AppData data = AppData.GetInstance();
		Assert.Equal(AppMain.Scene.Title, main.GetScene());
		Assert.NotNull(TestGame.Scene<Title>());
		Assert.NotNull(main.GetComponent<AppDebug>());
		// Items must number exactly MAX_ITEM_NUM and areas exactly 5. The other tables only need
		// to be non-empty.
		Assert.True(data.CatInfos.Count > 0 && data.ItemInfos.Count == ItemInfo.MAX_ITEM_NUM && data.AreaInfos.Count == 5);
		Assert.True(data.AccessoryInfos.Count > 0 && data.LineStampInfos.Count > 0 && data.JyarashiPreferences.Count > 0);
		Assert.True(data.TrufInfos.Count > 0 && data.ChallengeInfos.Count > 0);
		Assert.True(File.Exists(Path.Combine(AppData.PATH_DATA, "player.dat")));
		Assert.Empty(TestGame.Errors);
	}

	[Fact]
	public void ReleaseStartFadesInTheSplashThenOpensTitleOnlyAfterItsDisplayTime()
	{
		AppMain main = TestGame.Start(development: false);
		// Steps at most 120 frames until the splash scene object exists.
		for (int i = 0; i < 120 && TestGame.Scene<Splash>() == null; i++) {
			Engine.Step();
		}
		Assert.Equal(AppMain.Scene.Splash, main.GetScene());
		Assert.Null(main.GetComponent<AppDebug>());
		// DISPLAY_TIME is a private static float, read by reflection so that the timing below
		// follows it.
		float display = (float)typeof(Splash).GetField("DISPLAY_TIME", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		Engine.Run(Settings.FADE_TIME + 0.1f);
		Assert.Equal(0f, FadeManager.GetInstance().GetAlpha());
		// The change to Title must not have started 0.2 s before the display time ends, but must
		// have started 0.2 s later.
		Engine.Run(display - 0.2f);
		Assert.False(main.isChange);
		Engine.Run(0.2f);
		Assert.True(main.isChange);
		Engine.Run(1.5f);
		Assert.Equal(AppMain.Scene.Title, main.GetScene());
		Assert.NotNull(TestGame.Scene<Title>());
		Assert.Null(TestGame.Scene<Splash>());
		Assert.Empty(TestGame.Errors);
	}
}
