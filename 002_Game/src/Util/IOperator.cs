/*
 * An operator token that declares its operand count and is evaluated over a stack of operands.
 */
namespace Game.Util {
	interface IOperator : IToken {
		int NumberOfOperands { get; }

		void Evaluate (IEquationContext context, System.Collections.Generic.Stack <IOperand> operands, bool log);
	}
}
