/*
 * Wraps a TimeSpan and can be built from milliseconds. It converts implicitly to TimeSpan, so it
 * passes straight into APIs that take one. An int must be cast to it explicitly. InfiniteTimeSpan
 * wraps Timeout.InfiniteTimeSpan, and a default instance holds TimeSpan.Zero.
 */
using System;
using System.Threading;

namespace Ixtarex.Util
{
	/// <summary>
	/// A timeout given in milliseconds, usable wherever a TimeSpan is expected.
	/// </summary>
	public struct AsyncTimeout
	{
		public static readonly AsyncTimeout InfiniteTimeSpan = new AsyncTimeout(Timeout.InfiniteTimeSpan);

		private readonly TimeSpan value;

		public AsyncTimeout(int milliseconds)
		{
			value = TimeSpan.FromMilliseconds(milliseconds);
		}

		public AsyncTimeout(TimeSpan timeSpan)
		{
			value = timeSpan;
		}

		public static implicit operator TimeSpan(AsyncTimeout timeout)
		{
			return timeout.value;
		}

		public static explicit operator AsyncTimeout(int milliseconds)
		{
			return new AsyncTimeout(milliseconds);
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}
}
