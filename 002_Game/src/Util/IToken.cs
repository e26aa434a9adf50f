namespace Game.Util
{
	/// <summary>
	/// A piece of a parsed equation: an operand or an operator.
	/// </summary>
	interface IToken
	{
	}
}
