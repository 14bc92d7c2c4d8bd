/*
 * Tests compare the data read at start with the CSV tables under Resources/Text in the build
 * output. They also check the cat draw table for each area and time period, the Line stamp list
 * and the game's completion check, and the structure of JPGEncoder's output. Table splits each
 * line on commas into header-keyed cells. AssertRead compares every cell with the property of the
 * same name, converted to that property's runtime type. Segments walks a JPEG's marker segments up
 * to the scan, and both encoder tests read their output through it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests
{
	// A table as its file holds it: the header's names to each row's cells.
	static List<Dictionary<string, string>> Table(string name)
	{
		// Lines are split on every comma; Zip stops at the shorter of the header and the row, and
		// ToDictionary throws on a repeated header name.
		string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Text", name + ".csv"));
		string[] header = lines[0].Split(',');
		return lines.Skip(1).Select(l => header.Zip(l.Split(','), (h, v) => (h, v)).ToDictionary(p => p.h, p => p.v)).ToList();
	}

	static void AssertRead<T>(string table, List<T> rows)
	{
		List<Dictionary<string, string>> cells = Table(table);
		Assert.Equal(cells.Count, rows.Count);
		for (int i = 0; i < rows.Count; i++) {
			foreach (var cell in cells[i]) {
				// Each cell is converted to the property's runtime type before comparison: strings
				// stay as they are, enums go through Enum.Parse, and anything else is converted
				// with the invariant culture, so "1.5" reads the same under any locale.
				object value = typeof(T).GetProperty(cell.Key).GetValue(rows[i]);
				object expected = value is string ? cell.Value
					: value is Enum ? Enum.Parse(value.GetType(), cell.Value)
					: Convert.ChangeType(cell.Value, value.GetType(), CultureInfo.InvariantCulture);
				Assert.Equal(expected, value);
			}
		}
	}

	[Fact]
	public void TheStartReadsEveryCellOfTheNewTablesIntoTheirDataClasses()
	{
		TestGame.Start();
		AppData data = AppData.GetInstance();
		AssertRead("Item", data.ItemInfos);
		AssertRead("LineStamp", data.LineStampInfos);
		AssertRead("JyarashiPreference", data.JyarashiPreferences);
		AssertRead("Truf", data.TrufInfos);
		// There is one item row per enum value, and each value finds the row with that number as
		// its Id.
		Assert.Equal(ItemInfo.MAX_ITEM_NUM, data.ItemInfos.Count);
		foreach (ItemInfo.ItemIdType type in Enum.GetValues(typeof(ItemInfo.ItemIdType))) {
			Assert.Equal((int)type, ItemInfo.GetItemInfoById(type).Id);
		}
		Assert.Equal(LineStampInfo.MAX_NUM, data.LineStampInfos.Count);
		// Stamp SubIds run 1 to MAX_NUM in list order.
		Assert.Equal(Enumerable.Range(1, LineStampInfo.MAX_NUM), data.LineStampInfos.Select(s => s.SubId));
		foreach (JyarashiPreference row in data.JyarashiPreferences) {
			// GetInfo returns the very row object from the list, and e_None has no row.
			Assert.Same(row, JyarashiPreference.GetInfo(row.m_Preference));
		}
		Assert.Null(JyarashiPreference.GetInfo(JyarashiPreference.Preference.e_None));
	}

	[Fact]
	public void EveryToyACatPlaysWithHasItsPullParametersAndItsFavouriteIsVeryLike()
	{
		TestGame.Start();
		foreach (CatInfo cat in AppData.GetInstance().CatInfos) {
			foreach (ItemInfo.ItemIdType toy in Enum.GetValues(typeof(ItemInfo.ItemIdType))) {
				JyarashiPreference.Preference preference = cat.GetJyarashiPreference(toy);
				// A toy has pull parameters exactly when the cat's preference for it is not
				// e_None.
				Assert.Equal(preference != JyarashiPreference.Preference.e_None, JyarashiPreference.GetInfo(preference) != null);
			}
			Assert.Equal(JyarashiPreference.Preference.e_VeryLike, cat.GetJyarashiPreference(cat.GetLoveJyarashi()));
		}
	}

	[Fact]
	public void TheDrawListHoldsEachCatOfTheAreaAndPeriodAsOftenAsItsRate()
	{
		TestGame.Start();
		List<Dictionary<string, string>> turf = Table("Truf");
		// The list starts with -1 so that the count check proves MakeRandomTable replaces old
		// entries rather than appending to them.
		List<int> table = new List<int> { -1 };
		for (int area = 1; area <= AreaInfo.MAX_AREA_NUM; area++) {
			foreach (TimePeriod.PeriodType period in new[] { TimePeriod.PeriodType.noon, TimePeriod.PeriodType.evening, TimePeriod.PeriodType.night }) {
				TrufInfo.MakeRandomTable(ref table, (AreaInfo.AreaIdType)area, period);
				var rows = turf.Where(r => r["AreaId"] == area.ToString() && r["Period"] == period.ToString()).ToList();
				Assert.NotEmpty(rows);
				Assert.Equal(rows.Sum(r => int.Parse(r["Rate"])), table.Count);
				foreach (var row in rows) {
					// A cat id appears as many times as its Rate; for example, a rate of 3 gives
					// three entries.
					Assert.Equal(int.Parse(row["Rate"]), table.Count(id => id.ToString() == row["CatId"]));
				}
			}
		}
	}

	[Fact]
	public void ACatAlreadyOnScreenIsNeverDrawn()
	{
		TestGame.Start();
		List<int> night = Table("Truf").Where(r => r["AreaId"] == "1" && r["Period"] == "night").Select(r => int.Parse(r["CatId"])).ToList();
		// Every night cat of area 1 except the first is already on screen, so each of the 200
		// draws must return that first cat.
		List<CatInfo> onScreen = night.Skip(1).Select(id => CatInfo.GetCatInfoById(id, 1)).ToList();
		for (int i = 0; i < 200; i++) {
			CatInfo drawn = CatInfo.GetCatInfoByAreaAndTime(1, TimePeriod.PeriodType.night, onScreen);
			Assert.Equal(night[0], drawn.Id);
		}
		List<int> empty = new List<int>();
		int catId = 5;
		CatSprite.AccessoryType subId = CatSprite.AccessoryType.ac_hat;
		// With an empty table, the id and variant passed in come back unchanged.
		TrufInfo.ChoiceAppearCat(ref empty, (AreaInfo.AreaIdType)1, ref catId, ref subId);
		Assert.Equal((5, CatSprite.AccessoryType.ac_hat), (catId, subId));
	}

	[Fact]
	public void DrawsFollowTheRatesAndPickAVariantTheCatTableHas()
	{
		TestGame.Start();
		var rows = Table("Truf").Where(r => r["AreaId"] == "1" && r["Period"] == "night").ToList();
		var heaviest = rows.OrderByDescending(r => int.Parse(r["Rate"])).First();
		// The heaviest cat's share of all rates; for example, a rate of 30 out of 100 gives 0.3,
		// so its hit rate over 4000 draws must fall between 0.25 and 0.35.
		double share = int.Parse(heaviest["Rate"]) / (double)rows.Sum(r => int.Parse(r["Rate"]));
		List<int> table = new List<int>();
		TrufInfo.MakeRandomTable(ref table, (AreaInfo.AreaIdType)1, TimePeriod.PeriodType.night);
		const int draws = 4000;
		int hits = 0;
		var variants = new HashSet<(int, int)>();
		for (int i = 0; i < draws; i++) {
			int id = 0;
			CatSprite.AccessoryType subId = 0;
			TrufInfo.ChoiceAppearCat(ref table, (AreaInfo.AreaIdType)1, ref id, ref subId);
			hits += id.ToString() == heaviest["CatId"] ? 1 : 0;
			Assert.Contains(rows, r => r["CatId"] == id.ToString());
			Assert.Equal(1, CatInfo.GetCatInfoById(id, (int)subId).AreaId);
			variants.Add((id, (int)subId));
		}
		Assert.InRange(hits / (double)draws, share - 0.05, share + 0.05);
		int cat = int.Parse(heaviest["CatId"]);
		// Every area 1 variant row of that cat in the Cat table must be drawn at least once.
		Assert.Equal(Table("Cat").Count(r => r["Id"] == cat.ToString() && r["AreaId"] == "1"), variants.Count(v => v.Item1 == cat));
	}

	[Fact]
	public void TheStampListHoldsOnlyTheStampsGotInTheirOrder()
	{
		TestGame.Start();
		Assert.Empty(LineStampInfo.GetLineStampInfos());
		TestGame.Player.SetGotLineStamp(4, PlayerData.Status.got);
		TestGame.Player.SetGotLineStamp(1, PlayerData.Status.got);
		// SetGotLineStamp takes a 0-based index, so indexes 4 and 1 give SubIds 5 and 2, and the
		// list comes back in ascending order whatever order they were set in.
		Assert.Equal(new[] { 2, 5 }, LineStampInfo.GetLineStampInfos().Select(s => s.SubId));
		foreach (var group in Table("LineStamp").GroupBy(r => r["Id"])) {
			// For each Id, the stamps come back in the order the table lists them.
			Assert.Equal(group.Select(r => r["FileName"]), LineStampInfo.GetLineStampInfoById(int.Parse(group.Key)).Select(s => s.FileName));
		}
	}

	[Fact]
	public void TheGameIsCompleteOnceTheLastAreasCompletionStampIsGot()
	{
		TestGame.Start();
		// The one challenge that rewards a stamp (type 1): m_RewardId counts from 1 while
		// COMPLETE_ID counts from 0.
		var reward = Table("Challenge").Single(r => r["m_RewardType"] == "1" && int.Parse(r["m_RewardId"]) - 1 == LineStampInfo.COMPLETE_ID);
		Assert.Equal(AreaInfo.MAX_AREA_NUM.ToString(), reward["m_AreaId"]);
		Assert.False(EventInfo.IsGetLineId13());
		for (int i = 0; i < LineStampInfo.MAX_NUM; i++) {
			if (i != LineStampInfo.COMPLETE_ID) {
				TestGame.Player.SetGotLineStamp(i, PlayerData.Status.got);
			}
		}
		// Every other stamp is not enough; only the completion stamp makes the check true.
		Assert.False(EventInfo.IsGetLineId13());
		TestGame.Player.SetGotLineStamp(LineStampInfo.COMPLETE_ID, PlayerData.Status.got);
		Assert.True(EventInfo.IsGetLineId13());
	}

	// The file's segments in order: marker and content, then the entropy-coded data after SOS.
	static List<(int marker, byte[] data)> Segments(byte[] jpeg, out byte[] scan)
	{
		var list = new List<(int, byte[])>();
		// Offset 2 skips the SOI marker.
		int at = 2;
		while (true) {
			Assert.Equal(0xFF, jpeg[at]);
			int marker = jpeg[at + 1];
			// The big-endian length counts its own two bytes but not the marker; for example, a
			// length of 17 gives 15 data bytes and moves on 19 bytes.
			int length = jpeg[at + 2] << 8 | jpeg[at + 3];
			list.Add((marker, jpeg.Skip(at + 4).Take(length - 2).ToArray()));
			at += 2 + length;
			if (marker == 0xDA) {
				// After SOS, everything up to the final two EOI bytes is the scan.
				scan = jpeg.Skip(at).Take(jpeg.Length - 2 - at).ToArray();
				return list;
			}
		}
	}

	[Fact]
	public void TheEncoderWritesABaselineJpegOfTheGivenSize()
	{
		const int width = 21, height = 13;
		Color[] pixels = new Color[width * height];
		for (int i = 0; i < pixels.Length; i++) {
			pixels[i] = new Color(i % width / (float)width, i / width / (float)height, 0.5f, 1f);
		}
		// Quality 100 gives quantizer values of 1.
		JPGEncoder encoder = new JPGEncoder(pixels, width, height, 100);
		encoder.doEncoding();
		byte[] jpeg = encoder.GetBytes();
		Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));
		Assert.Equal(new byte[] { 0xFF, 0xD9 }, jpeg.Skip(jpeg.Length - 2));
		var segments = Segments(jpeg, out byte[] scan);
		// The segments come in the order APP0 (JFIF), DQT, SOF0, DHT and SOS.
		Assert.Equal(new[] { 0xE0, 0xDB, 0xC0, 0xC4, 0xDA }, segments.Select(s => s.marker));
		Assert.Equal("JFIF\0", System.Text.Encoding.ASCII.GetString(segments[0].data, 0, 5));
		byte[] dqt = segments[1].data;
		// There are two tables, each a table-id byte followed by 64 entries: table 0 for luma and
		// table 1 for chroma.
		Assert.Equal(2 * 65, dqt.Length);
		Assert.Equal(0, dqt[0]);
		Assert.Equal(1, dqt[65]);
		Assert.All(dqt.Skip(1).Take(64).Concat(dqt.Skip(66)), q => Assert.Equal(1, q));
		byte[] sof = segments[2].data;
		// Precision 8, height 13, width 21, then three components, each at sampling 0x11 (no
		// subsampling): Y uses table 0, and Cb and Cr use table 1.
		Assert.Equal(new byte[] { 8, 0, height, 0, width, 3, 1, 0x11, 0, 2, 0x11, 1, 3, 0x11, 1 }, sof);
		byte[] dht = segments[3].data;
		var classes = new List<int>();
		// Each Huffman table is one class and id byte, 16 code-length counts and as many symbols
		// as those counts add up to.
		for (int at = 0; at < dht.Length; at += 17 + dht.Skip(at + 1).Take(16).Sum(b => b)) {
			classes.Add(dht[at]);
		}
		// The tables appear in the order luma DC, luma AC, chroma DC, chroma AC.
		Assert.Equal(new[] { 0x00, 0x10, 0x01, 0x11 }, classes);
		// Three components with DC and AC tables 0/0, 1/1 and 1/1, then spectral range 0 to 63 and
		// an approximation of 0, as baseline requires.
		Assert.Equal(new byte[] { 3, 1, 0x00, 2, 0x11, 3, 0x11, 0, 63, 0 }, segments[4].data);
		Assert.NotEmpty(scan);
		for (int i = 0; i < scan.Length; i++) {
			if (scan[i] == 0xFF) {
				// Every 0xFF byte in the scan must be followed by a stuffed 0x00.
				Assert.Equal(0, scan[++i]);
			}
		}
	}

	[Fact]
	public void AFlatMidGreyPictureIsCodedAsBlocksWithNothingButEndOfBlock()
	{
		Color grey = new Color(128 / 255f, 128 / 255f, 128 / 255f, 1f);
		// Sixteen by eight pixels make two 8x8 blocks per component; 128 level-shifts to 0, so
		// every DCT coefficient is 0.
		JPGEncoder encoder = new JPGEncoder(Enumerable.Repeat(grey, 16 * 8).ToArray(), 16, 8, 100);
		encoder.doEncoding();
		Segments(encoder.GetBytes(), out byte[] scan);
		// Per block, Annex K codes: Y DC size 0 "00", Y EOB "1010", Cb and Cr DC "00" and EOB "00";
		// two blocks make 28 bits, padded with ones.
		Assert.Equal(new byte[] { 0x28, 0x00, 0xA0, 0x0F }, scan);
	}
}
