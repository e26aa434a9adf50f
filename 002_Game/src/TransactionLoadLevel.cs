/*
 * Argument and result types for a level-load transaction: the level arguments going in and a level
 * path coming back.
 */
using System.Diagnostics.CodeAnalysis;
using Ixtarex.Rules;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Utility.BinarySerializer;


namespace Game
{
	public class LoadLevelTransactionArgs : TransactionArgs
	{
		public LevelArguments Level { get; set; }
	}

	public class LoadLevelTransactionResult : TransactionResult
	{
		public string LevelPath { get; set; }
	}
}
