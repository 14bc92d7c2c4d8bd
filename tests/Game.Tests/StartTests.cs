using System.IO;
using System.Linq;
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
		Assert.True(data.CatInfos.Count > 0 && data.ItemInfos.Count == ItemInfo.MAX_ITEM_NUM && data.AreaInfos.Count == 5);
		Assert.True(data.AccessoryInfos.Count > 0 && data.LineStampInfos.Count > 0 && data.JyarashiPreferences.Count > 0);
		Assert.True(data.TrufInfos.Count > 0 && data.ChallengeInfos.Count > 0);
		Assert.True(File.Exists(Path.Combine(AppData.PATH_DATA, "player.dat")));
		Assert.Empty(TestGame.Errors);
	}

	[Fact]
	public void ReleaseStartShowsTheSplashThenTitle()
	{
		AppMain main = TestGame.Started(development: false);
		Assert.Equal(AppMain.Scene.Splash, main.GetScene());
		Assert.Null(main.GetComponent<AppDebug>());
		Engine.Run(4);
		Assert.Equal(AppMain.Scene.Title, main.GetScene());
		Assert.Null(TestGame.Scene<Splash>());
		Assert.Empty(TestGame.Errors);
	}
}
