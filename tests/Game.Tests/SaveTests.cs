/*
 * These tests cover the player save file player.dat in AppData.PATH_DATA: it is written when data
 * changes, stored gzip-compressed, and read back by TestGame.Started(data: folder) on the next
 * start. Other tests cover recovery from unreadable and older-version saves, day-change resets and
 * the immediate save on pause or quit. Most tests change TestGame.Player, advance a frame and load
 * the file back with AppData.Load.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using Xunit;

public class SaveTests
{
	static string SavePath => Path.Combine(AppData.PATH_DATA, "player.dat");

	static PlayerData OnDisk() => AppData.Load<PlayerData>(SavePath);

	[Fact]
	public void ChangedDataIsSavedEncryptedAndReadBackOnTheNextStart()
	{
		TestGame.Started();
		string folder = AppData.PATH_DATA;
		TestGame.Player.money = PlayerData.FIRST_MONEY + 123;
		TestGame.Player.SetGotItem(2, PlayerData.Status.got);
		// One frame is enough for the changed player to be written to disk.
		Engine.Step();

		byte[] file = File.ReadAllBytes(SavePath);
		// The file begins with the gzip magic bytes, and its unpacked text must not hold the class
		// or field names in plain form.
		Assert.True(file[0] == 0x1f && file[1] == 0x8b);
		using (MemoryStream inner = new MemoryStream()) {
			using (GZipStream zip = new GZipStream(new MemoryStream(file), CompressionMode.Decompress)) {
				zip.CopyTo(inner);
			}
			string text = Encoding.UTF8.GetString(inner.ToArray());
			Assert.DoesNotContain("PlayerData", text);
			Assert.DoesNotContain("money", text);
		}

		// A new start on the same folder must read back the changed values without logging errors.
		TestGame.Started(data: folder);
		Assert.Equal(PlayerData.FIRST_MONEY + 123, TestGame.Player.money);
		Assert.Equal(PlayerData.Status.got, TestGame.Player.GetGotItem(2));
		Assert.Empty(TestGame.Errors);
	}

	[Fact]
	public void TheSaveIsWrittenOnlyWhenSomethingChanged()
	{
		TestGame.Started();
		File.Delete(SavePath);
		// With the file deleted and nothing changed, a second of frames writes no file and
		// SavePlayerData returns false.
		Engine.Run(1);
		Assert.False(File.Exists(SavePath));
		Assert.False(AppData.GetInstance().SavePlayerData());

		TestGame.Player.selectedItem = 3;
		Engine.Step();
		Assert.Equal(3, OnDisk().selectedItem);
	}

	[Fact]
	public void AnUnreadableSaveStartsAFreshPlayer()
	{
		string folder = TestGame.Prepare();
		// A file that does not load as a save gives a fresh player at FIRST_MONEY and SAVE_VER,
		// which is written back at once.
		File.WriteAllText(Path.Combine(folder, "player.dat"), "<PlayerData>not a save</PlayerData>");
		TestGame.Started(data: folder);
		Assert.Equal(PlayerData.FIRST_MONEY, TestGame.Player.money);
		Assert.Equal(PlayerData.SAVE_VER, TestGame.Player.SaveVer);
		Assert.Equal(PlayerData.SAVE_VER, OnDisk().SaveVer);
		Assert.Empty(TestGame.Errors);
	}

	[Fact]
	public void AnOlderSaveVersionIsBackedUpAndRenewed()
	{
		TestGame.Started();
		string folder = AppData.PATH_DATA;
		PlayerData old = TestGame.Player;
		old.SaveVer = 0;
		old.tutorial = 1;
		old.selectedArea = 3;
		old.selectedItem = 2;
		old.money = 42;
		old.RestCountForItem05 = 7;
		old.SetGotItem(1, PlayerData.Status.got);
		old.gotLineStamp = new[] { PlayerData.Status.got, PlayerData.Status.none };
		// A version-0 save with non-default values is written directly, to be renewed by the next
		// start.
		Assert.True(AppData.GetInstance().SavePlayerData());

		TestGame.Started(data: folder);
		PlayerData renewed = TestGame.Player;
		// The old file is kept as player0000.dat, still at version 0.
		string backup = Path.Combine(folder, "player0000.dat");
		Assert.True(File.Exists(backup));
		Assert.Equal(0, AppData.Load<PlayerData>(backup).SaveVer);
		Assert.Equal(PlayerData.SAVE_VER, renewed.SaveVer);
		// The renewed save resets tutorial, area, item, money and item flags. Toy index 1 gets 5,
		// index 4 takes the old RestCountForItem05 of 7, which then reads 0, and the stamps are
		// widened to MAX_NUM, each placed by its SubId - 1.
		Assert.Equal(1, renewed.ContinueSaveFlag);
		Assert.Equal(0, renewed.ContinueSaveVer);
		Assert.Equal(0, renewed.tutorial);
		Assert.Equal(1, renewed.selectedArea);
		Assert.Equal(1, renewed.selectedItem);
		Assert.Equal(PlayerData.CONTINUE_MONEY, renewed.money);
		Assert.Equal(PlayerData.Status.none, renewed.GetGotItem(1));
		Assert.Equal(5, renewed.GetGotJyarashi(1));
		Assert.Equal(0, renewed.GetGotJyarashi(2));
		Assert.Equal(7, renewed.GetGotJyarashi(4));
		Assert.Equal(0, renewed.RestCountForItem05);
		Assert.Equal(LineStampInfo.MAX_NUM, renewed.gotLineStamp.Length);
		Assert.Equal(PlayerData.Status.got, renewed.gotLineStamp[LineStampInfo.GetLineStampInfoById(1)[0].SubId - 1]);
		Assert.Equal(PlayerData.Status.none, renewed.gotLineStamp[LineStampInfo.GetLineStampInfoById(2)[0].SubId - 1]);
		Assert.Equal(PlayerData.SAVE_VER, OnDisk().SaveVer);
	}

	[Fact]
	public void ACurrentSaveWithFewerStampsKeepsItsValuesWithoutBackup()
	{
		TestGame.Started();
		string folder = AppData.PATH_DATA;
		TestGame.Player.money = 777;
		TestGame.Player.gotLineStamp = new[] { PlayerData.Status.none, PlayerData.Status.got };
		TestGame.Player.checkedLineStamp = new[] { PlayerData.Status.none, PlayerData.Status.got };
		// SetDirty marks the player changed, so SavePlayerData writes the file and returns true.
		TestGame.Player.SetDirty(true);
		Assert.True(AppData.GetInstance().SavePlayerData());

		// At the current version the short stamp arrays are widened to MAX_NUM with old entries in
		// place and new ones none, and no backup file is made.
		TestGame.Started(data: folder);
		Assert.Equal(777, TestGame.Player.money);
		Assert.Equal(LineStampInfo.MAX_NUM, TestGame.Player.gotLineStamp.Length);
		Assert.Equal(PlayerData.Status.got, TestGame.Player.GetGotLineStamp(1));
		Assert.Equal(PlayerData.Status.got, TestGame.Player.GetCheckedLineStamp(1));
		Assert.Equal(PlayerData.Status.none, TestGame.Player.GetCheckedLineStamp(LineStampInfo.MAX_NUM - 1));
		Assert.Empty(Directory.GetFiles(folder, "player0*.dat"));
	}

	[Theory]
	[InlineData(0, false)]
	[InlineData(1, true)]
	public void ShareRewardsAndDailyBonusResetOnANewDay(int daysAgo, bool reset)
	{
		TestGame.Started();
		PlayerData player = TestGame.Player;
		player.SetContribution(0, PlayerData.Status.got);
		player.SetContribution(1, PlayerData.Status.got);
		player.DayliBonus = 3;
		// lastDate is today or yesterday; one frame later a new day resets both contributions to
		// none and DayliBonus to 1, and saves today as lastDate.
		player.lastDate = DateTime.Now.AddDays(-daysAgo);
		Engine.Step();

		PlayerData.Status expected = reset ? PlayerData.Status.none : PlayerData.Status.got;
		Assert.Equal(new[] { expected, expected }, player.GetContribution());
		Assert.Equal(reset ? 1 : 3, player.DayliBonus);
		Assert.Equal(reset ? 1 : 3, OnDisk().DayliBonus);
		Assert.Equal(DateTime.Now.Day, OnDisk().lastDate.Day);
	}

	[Theory]
	[InlineData("OnApplicationPause", true)]
	[InlineData("OnApplicationQuit", null)]
	public void PauseAndQuitSaveAtOnce(string message, object arg)
	{
		TestGame.Started();
		TestGame.Player.money = 4321;
		// The message goes to every object without any frame step, so the save must already be on
		// disk when this call returns.
		Engine.SendToAll(message, arg);
		Assert.Equal(4321, OnDisk().money);
	}
}
