/*
 * Tests the album's line-stamp screens: the list of stamps the player has got, paging through that
 * list, the details screen and saving a stamp as a JPEG. Helpers mark stamps as got by 1-based
 * sub-id, open the list through the album and choose the first button on the page. Each helper
 * then runs two seconds so that the scene change and the fade finish.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StampTests
{
	[Fact]
	public void LineOpensTheListOfTheStampsGotWithNewOnTheUnseenOnes()
	{
		AppMain main = TestGame.Started();
		Got(2, 5);
		// Index 4 is stamp 5, because indices are the sub-id minus one. Stamp 5 therefore counts
		// as seen, and only stamp 2 shows New.
		TestGame.Player.SetCheckedLineStamp(4, PlayerData.Status.got);
		ToList();
		Assert.Equal(AppMain.Scene.LineStampList, main.GetScene());
		Transform[] buttons = Buttons();
		Assert.Equal(new[] { Stamp(2), Stamp(5) }, buttons.Take(2).Select(b => b.Find("Stamp").GetComponent<UITexture>().mainTexture.name));
		Assert.Equal(new[] { true, false }, buttons.Take(2).Select(b => b.Find("New").GetComponent<UITexture>().enabled));
		// The remaining buttons on the page hide their stamp.
		Assert.All(buttons.Skip(2), b => Assert.False(b.Find("Stamp").gameObject.activeSelf));
	}

	[Fact]
	public void AStampChosenOnTheSecondPageOpensItsDetailsAndCloseReturnsToThatPage()
	{
		AppMain main = TestGame.Started();
		AlbumTests.Parts<UITexture>("LineStamp", "Buttons/Prev", "Buttons/Next");
		// Ten stamps with nine buttons on a page leave stamp 10 alone on the second page.
		Got(Enumerable.Range(1, 10).ToArray());
		ToList();
		Transform list = TestGame.Scene<LineStampList>().transform;
		Assert.Equal(Enumerable.Range(1, 9).Select(Stamp), Buttons().Select(b => b.Find("Stamp").GetComponent<UITexture>().mainTexture.name));
		// Prev is hidden on the first page. After Next, only Prev shows.
		Assert.False(list.Find("Buttons/Prev").gameObject.activeSelf);
		Program.Tap("Buttons/Next", "OnClick");
		Engine.Run(0.5f);
		Assert.Equal(Stamp(10), Buttons()[0].Find("Stamp").GetComponent<UITexture>().mainTexture.name);
		Assert.All(Buttons().Skip(1), b => Assert.False(b.Find("Stamp").gameObject.activeSelf));
		Assert.True(list.Find("Buttons/Prev").gameObject.activeSelf);
		Assert.False(list.Find("Buttons/Next").gameObject.activeSelf);
		// Choose takes the first button, which is stamp 10 here. Its info is at index 9, and
		// opening it marks the stamp checked.
		LineStampDetails details = Choose();
		Assert.Equal(10, details.m_Id);
		Assert.Equal(AppData.GetInstance().LineStampInfos[9].FileName, details.transform.Find("FileName").GetComponent<UILabel>().text);
		Assert.Equal(Stamp(10), details.transform.Find("Stamp").GetComponent<UITexture>().mainTexture.name);
		Assert.Equal(PlayerData.Status.got, TestGame.Player.GetCheckedLineStamp(9));
		// Close returns to the list on the same page, currentPageNum 1, and stamp 10 no longer
		// shows New.
		Click(details, "Close");
		Assert.Equal(AppMain.Scene.LineStampList, main.GetScene());
		Assert.Equal(1, TestGame.Scene<LineStampList>().currentPageNum);
		Assert.False(Buttons()[0].Find("New").GetComponent<UITexture>().enabled);
		Assert.Empty(TestGame.Errors);
	}

	[Fact]
	public void DownloadSavesTheStampToPicturesAsJpegBytes()
	{
		TestGame.Started();
		Got(3);
		ToList();
		LineStampDetails details = Choose();
		string name = AppData.GetInstance().LineStampInfos[2].FileName;
		string file = Path.Combine(Settings.PICTURES_PATH, name + ".jpg");
		// The file is deleted first so that the bytes read back come from this download.
		File.Delete(file);
		Click(details, "Download");
		byte[] jpeg = File.ReadAllBytes(file);
		// A JPEG starts with the SOI marker FF D8 FF and ends with the EOI marker FF D9.
		Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF }, jpeg.Take(3));
		Assert.Equal(new byte[] { 0xFF, 0xD9 }, jpeg.Skip(jpeg.Length - 2));
		Texture2D stamp = (Texture2D)Resources.Load(Stamp(3));
		// The first FF C0 pair is taken as the SOF0 header. After the marker come a 2-byte length
		// and a 1-byte precision, so bytes 5 and 6 hold the big-endian height and bytes 7 and 8
		// the width.
		int sof = Enumerable.Range(0, jpeg.Length - 1).First(i => jpeg[i] == 0xFF && jpeg[i + 1] == 0xC0);
		Assert.Equal(stamp.height, jpeg[sof + 5] << 8 | jpeg[sof + 6]);
		Assert.Equal(stamp.width, jpeg[sof + 7] << 8 | jpeg[sof + 8]);
		// On success the result message shows the saved path and the description is hidden.
		UILabel result = details.transform.Find("ResultMessage").GetComponent<UILabel>();
		Assert.True(result.enabled);
		Assert.StartsWith(Settings.PICTURES_PATH, result.text);
		Assert.False(details.transform.Find("Description").GetComponent<UILabel>().enabled);
		Assert.Empty(TestGame.Errors);
	}

	[Theory]
	[InlineData(false, "許可されていません")]	// the stamp's file name is taken by a folder
	[InlineData(true, "障害が発生しました")]	// the Pictures folder's name is taken by a file
	public void ADownloadThatCannotBeWrittenSaysSo(bool folderIsAFile, string says)
	{
		TestGame.Started();
		Got(3);
		ToList();
		LineStampDetails details = Choose();
		string pictures = Settings.PICTURES_PATH;
		// PICTURES_PATH is static, so it points into the test's save folder for this case and is
		// restored in the finally.
		Settings.PICTURES_PATH = Path.Combine(AppData.PATH_DATA, "Pictures");
		// Either a file sitting where the Pictures folder should be, or a folder with the JPEG's
		// name, makes the write fail. Each case gives its own message.
		if (folderIsAFile) {
			File.WriteAllText(Settings.PICTURES_PATH, "");
		} else {
			Directory.CreateDirectory(Path.Combine(Settings.PICTURES_PATH, AppData.GetInstance().LineStampInfos[2].FileName + ".jpg"));
		}
		try {
			Click(details, "Download");
		} finally {
			Settings.PICTURES_PATH = pictures;
		}
		Assert.Contains(says, details.transform.Find("ResultMessage").GetComponent<UILabel>().text);
		// The failure is reported on the screen and not as an error from the frames.
		Assert.Empty(TestGame.Errors);
	}

	static void Got(params int[] subIds)
	{
		foreach (int subId in subIds) {
			// Sub-ids are 1-based, and the save stores them from index 0.
			TestGame.Player.SetGotLineStamp(subId - 1, PlayerData.Status.got);
		}
	}

	static string Stamp(int subId)
	{
		// This is the Resources path of the stamp's texture, which is the name the screens'
		// textures carry.
		return Settings.STAMP_TEXTURE_PATH + "/" + AppData.GetInstance().LineStampInfos[subId - 1].FileName;
	}

	static void ToList()
	{
		// Goes to the album, then taps its Line button and waits for the list scene to open.
		AlbumTests.ToAlbum();
		Program.Tap("Line", "OnClick");
		Engine.Run(2);
	}

	static Transform[] Buttons()
	{
		// The children of ButtonRoot in order, one for each button on the page.
		return TestGame.Scene<LineStampList>().transform.Find("ButtonRoot").Cast<Transform>().ToArray();
	}

	// The first stamp on the page, as its button sends it.
	static LineStampDetails Choose()
	{
		Program.Tap("ButtonRoot/LineStampButton(Clone)/Stamp", "OnClickStamp");
		Engine.Run(2);
		// Errors reported while the details open are cleared, so later checks on Errors cover only
		// what follows.
		TestGame.Errors.Clear();
		return TestGame.Scene<LineStampDetails>();
	}

	// The debug overlay has buttons of its own ("Close"), so the click goes to the screen itself.
	static void Click(Component screen, string button)
	{
		// The button object is passed as the message argument, and two seconds let any scene
		// change finish.
		screen.SendMessage("OnClick", screen.transform.Find(button).gameObject);
		Engine.Run(2);
	}
}
