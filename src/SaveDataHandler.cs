/*
 * Holds preset save values as public static fields. ChangeSaveData copies them into AppData's
 * PlayerData and saves it. The tutorial flag becomes 1 or 0, and the area and item got-flags are
 * read by reflection from fields named Got_ plus an enum member name. The cat list is rebuilt from
 * the CATS string table, the rest and next counts for item 05 are copied, and the data is marked
 * dirty before saving.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class SaveDataHandler {

    /// <summary>
    /// Becomes playerData.tutorial: true gives 1 and false gives 0.
    /// </summary>
    public static bool FinishTutorial = true;
    /// <summary>
    /// Stored into playerData.selectedArea as its integer enum value.
    /// </summary>
    public static AreaInfo.AreaIdType SelectedArea = AreaInfo.AreaIdType.top;
    /// <summary>
    /// Stored into playerData.selectedItem as its integer enum value.
    /// </summary>
    public static ItemInfo.ItemIdType SelectedItem = ItemInfo.ItemIdType.neko;
    /// <summary>
    /// Copied into playerData.RestCountForItem05.
    /// </summary>
    public static int MatatabiCount = 2;
    /// <summary>
    /// Copied into playerData.NextAddCountForItem05.
    /// </summary>
    public static int NextMatatabiCount = 1650;

    /// <summary>
    /// Area flags are found only through reflection. Each name must be Got_ plus an AreaType member
    /// name and stay public static bool, or GetField returns null and GetValue throws.
    /// </summary>
    public static bool Got_machida = true;
    public static bool Got_shibuya = true;
    public static bool Got_tamagawa = false;
    public static bool Got_odaiba = false;
    public static bool Got_roppongi = false;

    /// <summary>
    /// Item flags are read the same way, using the name of ItemInfo.ItemIdType value i + 1.
    /// Renaming one of these fields or an enum member breaks the lookup.
    /// </summary>
    public static bool Got_neko = true;
    public static bool Got_sakana = true;
    public static bool Got_nezumi = true;
    public static bool Got_kedama = true;
    public static bool Got_matatabi = true;
    public static bool Got_happa = true;
    public static bool Got_hone = true;
    public static bool Got_banana = true;
    public static bool Got_jewel = true;
    public static bool Got_tomato = true;

    /// <summary>
    /// Each row is one cat: column 0 is parsed as Id, column 1 as SubId, column 2 as the name of a
    /// CatData.Status member, and column 3 as GotCount. Example: {"1", "2", "caught", "10"} gives
    /// Id 1, SubId 2, CatStatus caught and GotCount 10.
    /// </summary>
    public static string[,] CATS = new string[,] {
        {"1", "1", "caught", "10"},
        {"1", "2", "caught", "10"},
        {"1", "3", "caught", "10"},
        {"1", "4", "caught", "10"},
        {"1", "5", "caught", "10"},
        {"1", "6", "caught", "10"},
        {"2", "1", "caught", "10"},
        {"2", "2", "caught", "10"},
        {"2", "3", "caught", "10"},
        {"2", "4", "caught", "10"},
        {"2", "5", "caught", "10"},
        {"2", "6", "caught", "10"},
        {"3", "1", "caught", "10"},
        {"3", "2", "caught", "10"},
        {"3", "3", "caught", "10"},
        {"3", "4", "caught", "10"},
        {"3", "5", "caught", "10"},
        {"3", "6", "caught", "10"},
        {"4", "1", "caught", "10"},
        {"4", "2", "caught", "10"},
        {"4", "3", "caught", "10"},
        {"4", "4", "caught", "10"},
        {"4", "5", "caught", "10"},
        {"4", "6", "caught", "10"},
        {"5", "1", "caught", "10"},
        {"5", "2", "caught", "10"},
        {"5", "3", "caught", "10"},
        {"5", "4", "caught", "10"},
        {"5", "5", "caught", "10"},
        {"5", "6", "caught", "10"},
        {"6", "1", "caught", "10"},
        {"7", "1", "_checked", "10"},
        {"8", "1", "caught", "10"},
        {"8", "2", "caught", "10"},
        {"8", "3", "caught", "10"},
        {"8", "4", "caught", "10"},
        {"8", "5", "caught", "10"},
        {"8", "6", "caught", "10"},
        {"9", "1", "caught", "10"},
        {"9", "2", "caught", "10"},
        {"9", "3", "caught", "10"},
        {"9", "4", "caught", "10"},
        {"9", "5", "caught", "10"},
        {"9", "6", "caught", "10"},
        {"10", "1", "caught", "10"},
        {"10", "2", "caught", "10"},
        {"10", "3", "caught", "10"},
        {"10", "4", "caught", "10"},
        {"10", "5", "caught", "10"},
        {"10", "6", "caught", "10"},
        {"11", "1", "caught", "10"},
        {"11", "2", "caught", "10"},
        {"11", "3", "caught", "10"},
        {"11", "4", "caught", "10"},
        {"11", "5", "caught", "10"},
        {"11", "6", "caught", "10"},
        {"12", "1", "caught", "10"},
        {"12", "2", "caught", "10"},
        {"12", "3", "caught", "10"},
        {"12", "4", "caught", "10"},
        {"12", "5", "caught", "10"},
        {"12", "6", "caught", "10"},
        {"13", "1", "caught", "10"},
        {"14", "1", "_checked", "10"},
        {"15", "1", "caught", "10"},
        {"15", "2", "caught", "10"},
        {"15", "3", "caught", "10"},
        {"15", "4", "caught", "10"},
        {"15", "5", "caught", "10"},
        {"15", "6", "caught", "10"},
        {"16", "1", "caught", "10"},
        {"16", "2", "caught", "10"},
        {"16", "3", "caught", "10"},
        {"16", "4", "caught", "10"},
        {"16", "5", "caught", "10"},
        {"16", "6", "caught", "10"},
        {"17", "1", "caught", "10"},
        {"17", "2", "caught", "10"},
        {"17", "3", "caught", "10"},
        {"17", "4", "caught", "10"},
        {"17", "5", "caught", "10"},
        {"17", "6", "caught", "10"},
        {"18", "1", "caught", "10"},
        {"18", "2", "caught", "10"},
        {"18", "3", "caught", "10"},
        {"18", "4", "caught", "10"},
        {"18", "5", "caught", "10"},
        {"18", "6", "caught", "10"},
        {"19", "1", "caught", "10"},
        {"19", "2", "caught", "10"},
        {"19", "3", "caught", "10"},
        {"19", "4", "caught", "10"},
        {"19", "5", "caught", "10"},
        {"19", "6", "caught", "10"},
        {"20", "1", "caught", "10"},
        {"21", "1", "_checked", "10"},
        {"22", "1", "caught", "10"},
        {"22", "2", "caught", "10"},
        {"22", "3", "caught", "10"},
        {"22", "4", "caught", "10"},
        {"22", "5", "caught", "10"},
        {"22", "6", "caught", "10"},
        {"23", "1", "caught", "10"},
        {"23", "2", "caught", "10"},
        {"23", "3", "caught", "10"},
        {"23", "4", "caught", "10"},
        {"23", "5", "caught", "10"},
        {"23", "6", "caught", "10"},
        {"24", "1", "caught", "10"},
        {"24", "2", "caught", "10"},
        {"24", "3", "caught", "10"},
        {"24", "4", "caught", "10"},
        {"24", "5", "caught", "10"},
        {"24", "6", "caught", "10"},
        {"25", "1", "caught", "10"},
        {"25", "2", "caught", "10"},
        {"25", "3", "caught", "10"},
        {"25", "4", "caught", "10"},
        {"25", "5", "caught", "10"},
        {"25", "6", "caught", "10"},
        {"26", "1", "caught", "10"},
        {"26", "2", "caught", "10"},
        {"26", "3", "caught", "10"},
        {"26", "4", "caught", "10"},
        {"26", "5", "caught", "10"},
        {"26", "6", "caught", "10"},
        {"27", "1", "caught", "10"},
        {"28", "1", "_checked", "10"},
        {"29", "1", "caught", "10"},
        {"29", "2", "caught", "10"},
        {"29", "3", "caught", "10"},
        {"29", "4", "caught", "10"},
        {"29", "5", "caught", "10"},
        {"29", "6", "caught", "10"},
        {"30", "1", "caught", "10"},
        {"30", "2", "caught", "10"},
        {"30", "3", "caught", "10"},
        {"30", "4", "caught", "10"},
        {"30", "5", "caught", "10"},
        {"30", "6", "caught", "10"},
        {"31", "1", "caught", "10"},
        {"31", "2", "caught", "10"},
        {"31", "3", "caught", "10"},
        {"31", "4", "caught", "10"},
        {"31", "5", "caught", "10"},
        {"31", "6", "caught", "10"},
        {"32", "1", "caught", "10"},
        {"32", "2", "caught", "10"},
        {"32", "3", "caught", "10"},
        {"32", "4", "caught", "10"},
        {"32", "5", "caught", "10"},
        {"32", "6", "caught", "10"},
        {"33", "1", "caught", "10"},
        {"33", "2", "caught", "10"},
        {"33", "3", "caught", "10"},
        {"33", "4", "caught", "10"},
        {"33", "5", "caught", "10"},
        {"33", "6", "caught", "10"},
        {"34", "1", "caught", "10"},
        {"35", "1", "_checked", "10"}
    };

    public static void ChangeSaveData()
    {
        // All changes are made to AppData's shared PlayerData instance and written out by the save
        // call at the end.
        PlayerData playerData = AppData.GetInstance().playerData;

        if (FinishTutorial) playerData.tutorial = 1;
        else                playerData.tutorial = 0;

        // Index i maps to AreaType i + 1, so this loop needs MAX_AREA_NUM to be no more than the
        // five named areas. At index 5 the name would be max, which has no Got_ field.
        for (int i = 0; i < (int)AreaInfo.MAX_AREA_NUM; i++)
        {
            PlayerData.Status status = playerData.GetGotArea(i);
            // AreaType starts at 1, so index 0 maps to machida. Its field is Got_machida, which is
            // true, so SetGotArea(0, got) is called.
            AreaType areaType = (AreaType)(i + 1);

            string name = string.Format("Got_{0}", areaType.ToString());
            FieldInfo field = typeof(SaveDataHandler).GetField(name);
            // GetValue(null) works here because the fields are static; the cast requires a bool
            // field.
            bool flg = (bool)field.GetValue(null);
            
            // Each area's status is overwritten from the flag, whatever it was before; only got
            // and none are ever written.
            if (flg) playerData.SetGotArea(i, PlayerData.Status.got);
            else     playerData.SetGotArea(i, PlayerData.Status.none);
        }
        playerData.selectedArea = (int)SelectedArea;

        for (int i = 0; i < (int)ItemInfo.MAX_ITEM_NUM; i++)
        {
            PlayerData.Status status = playerData.GetGotItem(i);
            // The same offset of one is used for items, so index 0 reads the ItemIdType member
            // whose value is 1.
            ItemInfo.ItemIdType itemType = (ItemInfo.ItemIdType)(i + 1);

            string name = string.Format("Got_{0}", itemType.ToString());
            FieldInfo field = typeof(SaveDataHandler).GetField(name);
            bool flg = (bool)field.GetValue(null);
            
            // Item status is overwritten the same way, with got or none only.
            if (flg) playerData.SetGotItem(i, PlayerData.Status.got);
            else     playerData.SetGotItem(i, PlayerData.Status.none);
        }
        playerData.selectedItem = (int)SelectedItem;

        List<CatData> cats = playerData.cats;
        // The existing cat list is emptied, so the table below fully replaces it rather than
        // merging with it.
        cats.Clear();
        for (int i = 0; i < CATS.GetLength(0); i++)
        {
            CatData cat = new CatData();
            // int.Parse throws FormatException if an Id, SubId or GotCount cell is not a whole
            // number.
            cat.Id = int.Parse(CATS[i, 0]);
            cat.SubId = int.Parse(CATS[i, 1]);
            // Enum.Parse here is case-sensitive and throws ArgumentException if a status cell is
            // not a CatData.Status member name.
            cat.CatStatus = (CatData.Status)System.Enum.Parse(typeof(CatData.Status), CATS[i, 2]);
            cat.GotCount = int.Parse(CATS[i, 3]);
            cats.Add(cat);
        }

        playerData.RestCountForItem05 = MatatabiCount;
        playerData.NextAddCountForItem05 = NextMatatabiCount;

        // The data is flagged as changed before SavePlayerData is called.
        playerData.isDirty = true;
        AppData.GetInstance().SavePlayerData();
    }

	/// <summary>
	/// Used only to build the Got_ field names; the member names must match the area field suffixes
	/// exactly.
	/// </summary>
	private enum AreaType
	{
		/// <summary>
		/// Starts at 1 so that the zero-based loop index plus one lands on a named area.
		/// </summary>
		machida = 1,
		shibuya,
		tamagawa,
		odaiba,
		roppongi,
		max,
	}
}
