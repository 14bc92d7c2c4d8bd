// Stand-in for the game engine's Application, Debug, Screen, SystemInfo and Profiler: the values of
// this machine and of the player (data folder, build kind), a console of printed lines, and no
// network.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string persistentDataPath { get; set; } = "save";
		public static int targetFrameRate { get; set; } = -1;
		public static string unityVersion => "4.6.0f1 (stand-in)";
		public static NetworkReachability internetReachability => NetworkReachability.NotReachable;

		// Set by Quit; the player ends when it sees it.
		public static bool QuitRequested { get; set; }

		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			QuitRequested = true;
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild { get; set; }

		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Screen
	{
		public static int width => 640;
		public static int height => 960;
	}

	public static class SystemInfo
	{
		public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
		public static int processorCount => Environment.ProcessorCount;
		public static string graphicsDeviceName => "none (stand-in)";
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
		public static int graphicsMemorySize => 0;
		public static string deviceModel => "stand-in";
		public static string operatingSystem => RuntimeInformation.OSDescription;
		public static bool supportsVibration => true;
		public static bool supportsGyroscope => false;
		public static bool supportsLocationService => false;
	}

	// The process's memory for the engine's totals, the collector's heap for the managed ones.
	public static class Profiler
	{
		static uint Clip(long bytes) => (uint)Math.Min(bytes, uint.MaxValue);

		public static uint GetTotalAllocatedMemory() => Clip(Environment.WorkingSet);
		public static uint GetTotalReservedMemory() => Clip(Math.Max(Environment.WorkingSet, Process.GetCurrentProcess().PrivateMemorySize64));
		public static uint GetMonoUsedSize() => Clip(GC.GetTotalMemory(false));
		public static uint GetMonoHeapSize() => Clip(Math.Max(GC.GetTotalMemory(false), GC.GetGCMemoryInfo().TotalCommittedBytes));
	}
}
