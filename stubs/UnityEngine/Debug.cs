// Stand-in for Unity's Debug (engine stand-in): Log, LogWarning, LogError and LogException write one
// line each to standard output; the drawing calls and Break (an editor pause) do nothing.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		public static void Log(object message) { Write(null, message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }

		public static void LogException(Exception exception)
		{
			string where = string.Empty;
			if (exception.StackTrace != null)
			{
				string[] frames = exception.StackTrace.Split('\n');
				where = " " + frames[0].Trim();
			}
			Write("Exception: ", exception.GetType().FullName + ": " + exception.Message + where);
		}


		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void Break() { }

		private static void Write(string prefix, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.Out.WriteLine(prefix == null ? text : prefix + text);
		}
	}
}
