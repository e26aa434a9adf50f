using System;
using System.Diagnostics;

namespace Ixtarex.Util
{
	/// <summary>
	/// The class MoreEnvironment provides methods support debugging.
	/// </summary>
	public class MoreEnvironment
	{
		/// <summary>
		/// Capturing Environment.StackTrace is costly, so it is skipped unless switched on.
		/// </summary>
		private class ActivableStackTraceProvider : Ixtarex.Logs.IStackTraceProvider
		{
			public bool EnableStackTrace { get; set; }

			public string StackTrace
			{
				get
				{
					if (this.EnableStackTrace)
					{
						return Environment.StackTrace;
					}

					// Returned when disabled, so callers always get a non-null string.
					return "[-Unknown StackTrace-]";
				}
			}
		}

		/// <summary>
		/// One shared provider for the process; the flag set through EnableStackTrace affects every
		/// user of StackTraceProvider.
		/// </summary>
		private static ActivableStackTraceProvider _StackTraceProvider = new ActivableStackTraceProvider();
		
		/// <summary>
		/// Gets or sets a value indicating whether the stack environment support is enable.
		/// </summary>
		public static bool EnableStackTrace
		{
			get
			{
				return _StackTraceProvider.EnableStackTrace;
			}
			set
			{
				_StackTraceProvider.EnableStackTrace = value;
			}
		}

		/// <summary>
		/// Gets the stack trace.
		/// </summary>
		/// <value>The stack trace.</value>
		public static string StackTrace
		{
			get { return StackTraceProvider.StackTrace; }
		}

		/// <summary>
		/// Gets the stack trace provider.
		/// </summary>
		/// <value>The stack trace provider.</value>
		public static Ixtarex.Logs.IStackTraceProvider StackTraceProvider
		{
			get
			{
				return _StackTraceProvider;
			}
		}
	}
}
