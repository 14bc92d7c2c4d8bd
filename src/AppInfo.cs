/*
 * Fixed app identity values, read by the debug Version window; updateTime is parsed from its
 * string when the type first loads.
 */
using UnityEngine;
using System;

public static class AppInfo {

    public static string bundleIdentifier = "com.example.munchkun"; //バンドル識別子
    public static int bundleVersionCode = 57;                       //バージョンコード
    public static float bundleVersion = 1.067f;                     //バージョン
    public static int revision = 1322;								//リビジョン
    public static DateTime updateTime = DateTime.Parse("2014/03/21 14:50:19");
}
