// The start: does the engine's part and no more. It makes what the main scene holds, runs the
// frames at 60 a second of game time, and reads one command a line from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Application.persistentDataPath = Path.GetFullPath("save");
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--development") {
				Debug.isDebugBuild = true;
			} else if (args[i] == "--data" && i + 1 < args.Length) {
				Application.persistentDataPath = Path.GetFullPath(args[++i]);
			}
		}
		Directory.CreateDirectory(Application.persistentDataPath);
		// As the engine's console collapses them, an error repeated every frame is printed once.
		HashSet<string> seen = new HashSet<string>();
		Action<Exception> print = Engine.OnError;
		Engine.OnError = e => {
			if (seen.Add(e.GetType().Name + e.Message + e.StackTrace)) {
				print(e);
			}
		};
		MakeMainScene();
		string line;
		while (!Application.QuitRequested && (line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) {
				continue;
			}
			Console.WriteLine("> " + line.Trim());
			if (words[0] == "quit") {
				break;
			}
			Run(words);
		}
		Engine.SendToAll("OnApplicationQuit", null);
		return 0;
	}

	/// <summary>
	/// The main scene: AppMain with its camera, the fade and the touch wall. Each object is made
	/// inactive and woken once whole, as a scene is loaded.
	/// </summary>
	public static GameObject MakeMainScene()
	{
		GameObject fade = new GameObject("FadeManager");
		fade.SetActive(false);
		GameObject texture = new GameObject("Texture");
		texture.transform.parent = fade.transform;
		texture.AddComponent<UITexture>();
		texture.AddComponent<BoxCollider>();
		fade.AddComponent<FadeManager>();

		GameObject wall = new GameObject("TouchWall");
		wall.SetActive(false);
		wall.AddComponent<BoxCollider>();
		wall.AddComponent<TouchWall>();

		GameObject main = new GameObject("AppMain");
		main.SetActive(false);
		main.AddComponent<AudioSource>();
		main.AddComponent<AppAd>();
		GameObject cameras = new GameObject("Camera");
		cameras.transform.parent = main.transform;
		GameObject camera = new GameObject("Main");
		camera.transform.parent = cameras.transform;
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraAspect>();
		main.AddComponent<AppMain>();

		fade.SetActive(true);
		wall.SetActive(true);
		main.SetActive(true);
		return main;
	}

	public static void Run(string[] words)
	{
		switch (words[0]) {
		case "wait":
			Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
			break;
		case "tap":
			Tap(words[1], words.Length > 2 ? words[2] : "OnClick");
			Engine.Step();
			break;
		case "drag":
			float[] p = words.Skip(1).Take(4).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
			Drag(new Vector2(p[0], p[1]), new Vector2(p[2], p[3]));
			break;
		case "back":
			Input.SetKey(KeyCode.Escape, true);
			Engine.Step();
			Input.SetKey(KeyCode.Escape, false);
			Engine.Step();
			break;
		case "pause":
		case "resume":
			Engine.SendToAll("OnApplicationPause", words[0] == "pause");
			Engine.Step();
			break;
		case "look":
			foreach (GameObject root in Engine.Roots) {
				Look(root.transform, 0);
			}
			foreach (string item in GUI.LastItems) {
				Console.WriteLine("[gui] " + item);
			}
			break;
		default:
			Console.WriteLine("unknown command: " + words[0] + " (wait, tap, drag, back, pause, resume, look, quit)");
			break;
		}
	}

	/// <summary>
	/// The click NGUI delivers: the message goes to the nearest of the object and its parents that
	/// has a receiver, with the tapped object as the argument.
	/// </summary>
	public static void Tap(string name, string message)
	{
		GameObject target = null;
		Transform main = AppMain.GetInstance().transform;
		Transform scene = main.Cast<Transform>().LastOrDefault(t => t.name != "Camera");
		// A child the screen already has goes before an overlay button of the same text.
		bool onScreen = scene != null && name.Split('/').Aggregate(scene, (t, n) => t == null ? null : t.Cast<Transform>().FirstOrDefault(c => c.name == n)) != null;
		if (!onScreen && GUI.Press(name)) {
			return;
		}
		if (scene != null) {
			Transform found = scene.Find(name);
			target = found != null ? found.gameObject : null;
		}
		if (target == null) {
			target = Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).LastOrDefault(o => o.name == name);
		}
		if (target == null) {
			Console.WriteLine("nothing to tap: " + name);
			return;
		}
		for (Transform t = target.transform; t != null; t = t.parent) {
			if (t.GetComponents<MonoBehaviour>().Any(b => Engine.FindMethod(b.GetType(), message, true) != null)) {
				t.gameObject.SendMessage(message, target);
				return;
			}
		}
		Console.WriteLine("no receiver of " + message + " for " + name);
	}

	static void Drag(Vector2 from, Vector2 to)
	{
		const int steps = 6;
		Input.SetTouch(from, TouchPhase.Began);
		Engine.Step();
		for (int i = 1; i <= steps; i++) {
			Input.SetTouch(Vector2.Lerp(from, to, (float)i / steps), TouchPhase.Moved);
			Engine.Step();
		}
		Input.SetTouch(to, TouchPhase.Ended);
		Engine.Step();
		Input.ClearTouch();
		Engine.Step();
	}

	static void Look(Transform t, int depth)
	{
		if (!t.gameObject.activeSelf) {
			return;
		}
		List<string> shows = new List<string>();
		foreach (Component c in t.GetComponents<Component>()) {
			switch (c) {
			case UILabel label: shows.Add("label \"" + label.text + "\""); break;
			case UITexture tex: shows.Add("texture " + (tex.mainTexture != null ? tex.mainTexture.name : "none")); break;
			case UISprite sprite: shows.Add("sprite " + sprite.spriteName); break;
			case SsSprite ss: shows.Add("animation " + (ss.Animation != null ? ss.Animation.name : "none")); break;
			}
		}
		Console.WriteLine(new string(' ', depth * 2) + t.name + (shows.Count > 0 ? "  [" + string.Join(", ", shows) + "]" : ""));
		foreach (Transform child in t) {
			Look(child, depth + 1);
		}
	}
}
