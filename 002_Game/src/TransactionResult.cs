/*
 * Common outcome of a transaction; GetResult gives failureResult whenever ServerError is set and
 * result otherwise.
 */
using Ixtarex.Util.Progress;

namespace Game
{
	public class TransactionResult
	{
		public int Id { get; set; }
		public bool ServerError { get; set; } = false;
		public string ErrorMessage { get; set; }

		public string LevelToLoad { get; set; }

		public R GetResult<R>(R result, R failureResult)
		{
			return ServerError ? failureResult : result;
		}
	}
}
