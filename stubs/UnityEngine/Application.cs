// Stand-in for UnityEngine.Application, Screen, Cursor, SystemInfo, QualitySettings (engine core).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string s_DataPath = Path.Combine(Directory.GetCurrentDirectory(), "Game_Data");

		// Host: set by the start; Quit() raises IsQuitRequested.
		public static string dataPath { get { return s_DataPath; } set { s_DataPath = value; } }
		public static bool IsQuitRequested;

		public static string persistentDataPath
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "DefaultCompany", "Game"); }
		}
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static void Quit() { IsQuitRequested = true; }
		/// <summary>
		/// This stub only logs the URL; Unity opens it in the system's default browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		static int s_Width = 1280, s_Height = 720;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		/// <summary>
		/// The change applies at once here; Unity applies a resolution switch after the current
		/// frame ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Width = width;
			s_Height = height;
			fullScreen = fullscreen;
		}
		// The display modes of the (virtual) monitor.
		public static Resolution[] resolutions
		{
			get
			{
				int[] wh = { 800, 600, 1024, 768, 1280, 720, 1366, 768, 1600, 900, 1920, 1080 };
				var r = new Resolution[wh.Length / 2];
				for (int i = 0; i < r.Length; i++) r[i] = new Resolution { width = wh[i * 2], height = wh[i * 2 + 1], refreshRate = 60 };
				return r;
			}
		}
	}

	public enum CursorLockMode { None = 0 }

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return Environment.OSVersion.ToString() + " " + (Environment.Is64BitOperatingSystem ? "64bit" : "32bit"); } }
		public static string processorType
		{
			get
			{
				try
				{
					foreach (string l in File.ReadAllLines("/proc/cpuinfo"))
					{
						if (l.StartsWith("model name")) return l.Substring(l.IndexOf(':') + 1).Trim();
					}
				}
				catch (Exception) { }
				return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
			}
		}
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		// No graphics device: Unity's null device.
		public static string graphicsDeviceName { get { return "Null Device"; } }
		public static int graphicsMemorySize { get { return 0; } }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}
}
