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
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }
		public static void Assert(bool condition) { if (!condition) Write("Error: ", "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write("Error: ", message); }
	}
}
