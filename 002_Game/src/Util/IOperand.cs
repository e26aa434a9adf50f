/*
 * A token that yields a float from a context, optionally returning a log string.
 */
namespace Game.Util {
	interface IOperand : IToken {
		float GetValue (IEquationContext context);

		float GetValueWithLog (IEquationContext context, out string logStr);
	}
}
