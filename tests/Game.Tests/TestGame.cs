using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts the game as the player does (its main scene, frames stepped by the stand-in) on a new
/// save folder, and collects the errors the frames report instead of printing them.
/// </summary>
static class TestGame
{
	public static readonly List<Exception> Errors = new List<Exception>();

	public static AppMain Start(bool development = true, string data = null)
	{
		Prepare(development, data);
		return Program.MakeMainScene().GetComponent<AppMain>();
	}

	/// <summary>
	/// A fresh engine and save folder without the scene, for the rules tested through the game's
	/// classes directly.
	/// </summary>
	public static string Prepare(bool development = true, string data = null)
	{
		Engine.Reset();
		Errors.Clear();
		Engine.OnError = Errors.Add;
		Debug.isDebugBuild = development;
		data = data ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		Application.persistentDataPath = data;
		AppData.PATH_DATA = data;
		return data;
	}

	/// <summary>
	/// Starts the game and waits until its first scene is open.
	/// </summary>
	public static AppMain Started(bool development = true, string data = null)
	{
		AppMain main = Start(development, data);
		Engine.Run(1);
		return main;
	}

	public static PlayerData Player => AppData.GetInstance().playerData;

	/// <summary>
	/// The open scene's script (the newest object under AppMain carrying T).
	/// </summary>
	public static T Scene<T>() where T : Component
	{
		return AppMain.GetInstance().GetComponentsInChildren<T>().LastOrDefault();
	}

	/// <summary>
	/// Goes to a scene and waits for the fade and the load.
	/// </summary>
	public static void Open(AppMain.Scene scene, float seconds = 2)
	{
		AppMain.GetInstance().ChangeScene(scene);
		Engine.Run(seconds);
	}
}
