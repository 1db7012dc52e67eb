// Stand-in for UnityEngine.Debug (engine core): logs go to the console's error stream.
using System;

namespace UnityEngine
{
	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	public static class Debug
	{
		static void Write(string kind, object message)
		{
			Console.Error.WriteLine(kind + (message == null ? "Null" : message.ToString()));
		}
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
	}
}
