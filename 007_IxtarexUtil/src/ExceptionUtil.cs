/*
 * Decides whether a caught exception may be handled: the listed runtime-fatal types never may, and
 * with a debugger attached the answer is always false.
 */
using System;
using System.Diagnostics;

namespace Ixtarex.Util
{
	public static class ExceptionUtil
	{
		public static bool IsFatal(this Exception exception)
		{
			return exception is StackOverflowException ||
				exception is OutOfMemoryException ||
				exception is AccessViolationException ||
				exception is ExecutionEngineException;
		}

		public static bool CanHandleException(Exception exception)
		{
			if (Debugger.IsAttached)
			{
				return false;
			}
			if (exception.IsFatal())
			{
				return false;
			}
			return true;
		}
	}
}
