// Stand-in for the engine's logging (Ixtarex.Log): writes each entry as one line on standard error.
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Logs;

namespace Ixtarex
{
	public static class Log
	{
		public static void Debug(string message, string category = null, object tag = null, Exception innerException = null, [CallerFilePath] string file = "", [CallerMemberName] string method = "", [CallerLineNumber] int line = 0)
		{
			Write("Debug", message, category, tag, innerException);
		}

		public static void Info(string message, string category = null, object tag = null, Exception innerException = null, [CallerFilePath] string file = "", [CallerMemberName] string method = "", [CallerLineNumber] int line = 0)
		{
			Write("Info", message, category, tag, innerException);
		}

		public static void Warning(string message, string category = null, object tag = null, Exception innerException = null, [CallerFilePath] string file = "", [CallerMemberName] string method = "", [CallerLineNumber] int line = 0)
		{
			Write("Warning", message, category, tag, innerException);
		}

		public static void Error(string message, string category = null, object tag = null, Exception innerException = null, [CallerFilePath] string file = "", [CallerMemberName] string method = "", [CallerLineNumber] int line = 0)
		{
			Write("Error", message, category, tag, innerException);
		}

		public static void Error(string message, LogContext tag, string category = null, Exception innerException = null, [CallerFilePath] string file = "", [CallerMemberName] string method = "", [CallerLineNumber] int line = 0)
		{
			Write("Error", message, category, tag, innerException);
		}

		public static void Error(string message, Exception Exception, [CallerFilePath] string file = "", [CallerMemberName] string method = "", [CallerLineNumber] int line = 0)
		{
			Write("Error", message, null, null, Exception);
		}

		public static void Assert(bool condition, string message = null, [CallerFilePath] string file = "", [CallerMemberName] string method = "", [CallerLineNumber] int line = 0)
		{
			if (!condition)
			{
				Write("Assert", message ?? $"{method} ({file}:{line})", null, null, null);
			}
		}

		public static bool InfoWhen(bool condition, string message, string category = null)
		{
			if (condition)
			{
				Write("Info", message, category, null, null);
			}
			return condition;
		}

		public static bool ErrorWhen(bool condition, string message, Exception innerException)
		{
			return ErrorWhen(condition, message, null, innerException);
		}

		public static bool ErrorWhen(bool condition, string message, string category, Exception innerException = null)
		{
			if (condition)
			{
				Write("Error", message, category, null, innerException);
			}
			return condition;
		}

		public static void Warning(string message)
		{
			Write("Warning", message, null, null, null);
		}

		public static void Error(string tag, string message, Exception exception)
		{
			Write("Error", message, tag, null, exception);
		}

		public static void Assert(bool condition)
		{
			if (!condition)
			{
				Write("Assert", Environment.StackTrace, null, null, null);
			}
		}

		private static void Write(string level, string message, string category, object tag, Exception innerException)
		{
			// An exception handed in as the tag is reported like the inner exception.
			innerException = innerException ?? tag as Exception;
			var text = $"[{level}]{(category != null ? "[" + category + "]" : "")} {message}";
			if (tag != null && !(tag is Exception))
			{
				text += $" {{{tag}}}";
			}
			if (innerException != null)
			{
				text += " " + innerException;
			}
			Console.Error.WriteLine(text);
		}
	}
}
