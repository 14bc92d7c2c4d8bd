// Stand-in for the game engine's Android bridge (AndroidJavaObject, AndroidJavaClass) together with
// the device's part of the few Java classes the game calls: the Pictures folder, the activity and
// its vibrator, the share plug-in and the offer-wall SDK. Any other class, method or field throws,
// as a missing one does on the device.
using System;
using System.IO;

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		const string ENVIRONMENT = "android.os.Environment", FILE = "java.io.File", ACTIVITY = "android.app.Activity",
			VIBRATOR = "android.os.Vibrator", PLAYER = "com.unity3d.player.UnityPlayer",
			INTENTS = "com.velvelia.intents.Intents", OFFER_WALL = "jp.basicinc.gamefeat.android.sdk.controller.GameFeatAppController";
		static readonly string[] classes = { ENVIRONMENT, FILE, ACTIVITY, VIBRATOR, PLAYER, INTENTS, OFFER_WALL };

		readonly string className;
		string path;	// a java.io.File's path

		public AndroidJavaObject(string className, params object[] args)
		{
			if (Array.IndexOf(classes, className) < 0) {
				throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
			}
			this.className = className;
		}

		public void Call(string methodName, params object[] args) => Invoke(methodName, false, args);
		public T Call<T>(string methodName, params object[] args) => (T)Invoke(methodName, false, args);
		public void CallStatic(string methodName, params object[] args) => Invoke(methodName, true, args);
		public T CallStatic<T>(string methodName, params object[] args) => (T)Invoke(methodName, true, args);

		public T GetStatic<T>(string fieldName)
		{
			switch (className + "." + fieldName) {
			case PLAYER + ".currentActivity":
				return (T)(object)new AndroidJavaObject(ACTIVITY);
			}
			throw new AndroidJavaException("java.lang.NoSuchFieldError: " + className + "." + fieldName);
		}

		public void Dispose() { }

		// The device's part of each method, found by class, name and whether it is static.
		object Invoke(string methodName, bool isStatic, object[] args)
		{
			switch ((isStatic ? "static " : "") + className + "." + methodName) {
			case "static " + ENVIRONMENT + ".getExternalStoragePublicDirectory":
				string folder = Path.Combine(Application.persistentDataPath, (string)args[0]);
				Directory.CreateDirectory(folder);
				return new AndroidJavaObject(FILE) { path = folder };
			case FILE + ".getPath":
				return path;
			case ACTIVITY + ".getSystemService":
				return (string)args[0] == "vibrator" ? new AndroidJavaObject(VIBRATOR) : null;
			case VIBRATOR + ".vibrate":
				Console.WriteLine("vibrate " + args[0] + " ms");
				return null;
			case INTENTS + ".CallTwitter":
			case INTENTS + ".CallLine":
				Console.WriteLine("[share] {0}: open {1} with text \"{2}\", attached {3}", methodName.Substring(4), args[0], args[1], args[2]);
				return null;
			case "static " + OFFER_WALL + ".show":
				Console.WriteLine("[offer wall] the other-games screen would open");
				return null;
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: " + (isStatic ? "static " : "") + className + "." + methodName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
