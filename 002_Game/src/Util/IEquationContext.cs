/*
 * Looks up float values of named variables and checks whether a name has one.
 */
namespace Game.Util {
	interface IEquationContext {
		float GetVariableValue (string variableName);

		bool HasVariableValue (string variableName);
	}
}
