/*
 * Empty base type for transaction arguments; subclasses add the fields.
 */
using Ixtarex.Engine;

namespace Game
{
	public class TransactionArgs
	{
	}
}
