using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The outcome of a network step: a success flag, or the exception that made it fail. It
	/// converts from a bool and from an exception, and tests as true only on success.
	/// </summary>
	public class ResultWithException
	{
		public ResultWithException(bool success, Exception exception = null)
		{
			Success = success;
			Exception = exception;
		}

		public bool Success { get; private set; }

		public Exception Exception { get; private set; }

		public static implicit operator ResultWithException(bool success) => new ResultWithException(success);

		public static implicit operator ResultWithException(Exception exception) => new ResultWithException(false, exception);

		public static implicit operator bool(ResultWithException result) => result != null && result.Success;

		public override string ToString() => Success ? "Success" : "Failed: " + Exception?.Message;
	}
}
