/*
 * Compiles a formula text once into postfix token lists and evaluates them against an
 * IEquationContext. Parse splits the statements and stores numeric assignments as constants. Every
 * other body is tokenized, converted by shunting-yard and stored as a sub-equation that shares the
 * root's names. Evaluate walks the tokens with an operand stack, and a name resolves to a root
 * constant first, then to a root sub-equation, then to a context variable. CanEvaluate follows the
 * same lookup to check beforehand that every variable can be supplied.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Game.Util
{
	/// <summary>
	/// A combat formula read from the design tables. The text holds statements separated by ';':
	/// "name = 1.5" defines a constant, "name = expression" a sub-equation, and the statement
	/// without a name is the result, e.g. "Ratio = 1.5; Base = Attacker.Stats.Attack * Ratio;
	/// Base + 10". An expression uses numbers, + - * / ^, unary minus, parentheses and names: a
	/// constant, a sub-equation, else a variable that the context supplies.
	/// </summary>
	class Equation
	{
		/// <summary>
		/// Root of the tree: the root points to itself, and a sub-equation points to the equation
		/// that parsed it.
		/// </summary>
		private readonly Equation scope;
		/// <summary>
		/// Postfix order produced by ToPostfix. It stays empty until Parse assigns it.
		/// </summary>
		private List<IToken> tokens = new List<IToken>();

		public Dictionary<string, float> Constants { get; } = new Dictionary<string, float>();

		public Dictionary<string, Equation> SubEquations { get; } = new Dictionary<string, Equation>();

		private Equation(Equation scope)
		{
			this.scope = scope ?? this;
		}

		public static Equation Parse(string text)
		{
			Equation equation = new Equation(null);
			bool hasResult = false;
			// A null text is treated as empty, which then fails with "No result".
			foreach (string statement in (text ?? "").Split(';'))
			{
				if (string.IsNullOrWhiteSpace(statement))
					continue;
				// The first '=' splits the name from the body, so a statement containing '=' is
				// never the result. For example, "Ratio = 1.5" gives name "Ratio" and body " 1.5".
				int assign = statement.IndexOf('=');
				if (assign < 0)
				{
					if (hasResult)
						throw new EquationException(string.Format("More than one result in '{0}'", text));
					equation.tokens = ToPostfix(Tokenize(statement, equation));
					hasResult = true;
					continue;
				}
				string name = statement.Substring(0, assign).Trim();
				string body = statement.Substring(assign + 1);
				if (!IsName(name))
					throw new EquationException(string.Format("Invalid name '{0}' in '{1}'", name, text));
				float constant;
				// A body that parses completely as an invariant-culture float becomes a constant,
				// while "2*3" fails to parse and becomes a sub-equation. A repeated name
				// overwrites the earlier entry of the same kind, and a constant is found before a
				// sub-equation of the same name.
				if (float.TryParse(body.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out constant))
					equation.Constants[name] = constant;
				else
				{
					Equation sub = new Equation(equation);
					// Names in the body are bound to the root, and they are looked up only at
					// evaluation. A sub-equation may therefore use constants or sub-equations
					// defined later in the text.
					sub.tokens = ToPostfix(Tokenize(body, equation));
					equation.SubEquations[name] = sub;
				}
			}
			if (!hasResult)
				throw new EquationException(string.Format("No result in '{0}'", text));
			return equation;
		}

		/// <summary>
		/// Recurses into sub-equations through Variable.CanResolve. Numbers and operators need
		/// nothing from the context.
		/// </summary>
		public bool CanEvaluate(IEquationContext context)
		{
			foreach (IToken token in tokens)
			{
				Variable variable = token as Variable;
				if (variable != null && !variable.CanResolve(context))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Operands are pushed onto the stack, and each operator pops its operands and pushes a
		/// Number with the result. For example, postfix 2 3 4 * + pushes 2, 3 and 4; '*' leaves 2
		/// and 12, and '+' leaves 14. Exactly one operand must remain: "2 3" leaves two, which
		/// throws.
		/// </summary>
		public float Evaluate(IEquationContext context)
		{
			Stack<IOperand> operands = new Stack<IOperand>();
			foreach (IToken token in tokens)
			{
				if (token is IOperand)
					operands.Push((IOperand)token);
				else
					((IOperator)token).Evaluate(context, operands, false);
			}
			if (operands.Count != 1)
				throw new EquationException("Malformed equation");
			// When the expression is a single name, the last operand is still a Variable, so its
			// value is resolved here.
			return operands.Pop().GetValue(context);
		}

		/// <summary>
		/// A name starts with a letter or underscore and continues with letters, digits, '_', '.'
		/// or ':', so a dotted path such as Attacker.Stats.Attack counts as one name.
		/// </summary>
		private static bool IsName(string name)
		{
			if (name.Length == 0 || !(char.IsLetter(name[0]) || name[0] == '_'))
				return false;
			foreach (char c in name)
			{
				if (!IsNameChar(c))
					return false;
			}
			return true;
		}

		private static bool IsNameChar(char c)
		{
			return char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == ':';
		}

		private static List<IToken> Tokenize(string text, Equation scope)
		{
			List<IToken> result = new List<IToken>();
			// expectOperand tells unary minus from binary minus. It is true at the start, after
			// '(' and after an operator. In "a-b" the minus is a subtraction, but in "-a*(-b)"
			// both minus signs become Negate.
			bool expectOperand = true;
			int i = 0;
			while (i < text.Length)
			{
				char c = text[i];
				if (char.IsWhiteSpace(c))
				{
					i++;
				}
				else if (char.IsDigit(c) || c == '.')
				{
					int start = i;
					// Digits and dots are gathered greedily, so a run such as "1.2.3" fails
					// TryParse and throws.
					while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.'))
						i++;
					float value;
					if (!float.TryParse(text.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
						throw new EquationException(string.Format("Invalid number in '{0}'", text));
					result.Add(new Number(value));
					expectOperand = false;
				}
				else if (char.IsLetter(c) || c == '_')
				{
					int start = i;
					while (i < text.Length && IsNameChar(text[i]))
						i++;
					// Every name becomes a Variable bound to the root. Whether it is a constant, a
					// sub-equation or a context value is decided only at evaluation.
					result.Add(new Variable(text.Substring(start, i - start), scope));
					expectOperand = false;
				}
				else if (c == '(' || c == ')')
				{
					result.Add(c == '(' ? Parenthesis.Open : Parenthesis.Close);
					// After ')' an operator is expected, so a following '-' is a subtraction.
					expectOperand = c == '(';
					i++;
				}
				else if ("+-*/^".IndexOf(c) >= 0)
				{
					result.Add(expectOperand && c == '-' ? new Negate() : new BinaryOperator(c));
					expectOperand = true;
					i++;
				}
				else
					throw new EquationException(string.Format("Unexpected '{0}' in '{1}'", c, text));
			}
			return result;
		}

		// Shunting-yard: infix tokens to postfix order.
		private static List<IToken> ToPostfix(List<IToken> infix)
		{
			List<IToken> output = new List<IToken>();
			Stack<IToken> pending = new Stack<IToken>();
			foreach (IToken token in infix)
			{
				if (token is IOperand)
					output.Add(token);
				else if (token == Parenthesis.Open || token is Negate)
					pending.Push(token);
				else if (token == Parenthesis.Close)
				{
					while (pending.Count > 0 && pending.Peek() != Parenthesis.Open)
						output.Add(pending.Pop());
					// Running out of pending tokens before meeting '(' means a ')' had no opening
					// partner.
					if (pending.Count == 0)
						throw new EquationException("Unbalanced parenthesis");
					pending.Pop();
				}
				else
				{
					BinaryOperator op = (BinaryOperator)token;
					// Pops pending operators that bind at least as tightly: any Negate, any higher
					// precedence, or equal precedence unless the incoming symbol is '^'. This
					// makes + - * / left-associative and ^ right-associative. For example, 8-3-2
					// becomes 8 3 - 2 - = 3, and 2^3^2 becomes 2 3 2 ^ ^ = 512. A pending Negate
					// is always popped, so -2^2 becomes 2 Negate 2 ^ = 4.
					while (pending.Count > 0 && pending.Peek() != Parenthesis.Open && (pending.Peek() is Negate || ((BinaryOperator)pending.Peek()).Precedence > op.Precedence || (((BinaryOperator)pending.Peek()).Precedence == op.Precedence && op.Symbol != '^')))
						output.Add(pending.Pop());
					pending.Push(op);
				}
			}
			while (pending.Count > 0)
			{
				IToken token = pending.Pop();
				// A '(' still pending at the end never got its closing partner.
				if (token == Parenthesis.Open)
					throw new EquationException("Unbalanced parenthesis");
				output.Add(token);
			}
			return output;
		}

		/// <summary>
		/// Turns too few operands, as in "2 +", into an EquationException instead of an empty-stack
		/// error.
		/// </summary>
		private static IOperand PopOperand(Stack<IOperand> operands)
		{
			if (operands.Count == 0)
				throw new EquationException("Missing operand");
			return operands.Pop();
		}

		/// <summary>
		/// Two shared instances that ToPostfix compares by reference. They never reach the postfix
		/// output.
		/// </summary>
		private class Parenthesis : IToken
		{
			public static readonly Parenthesis Open = new Parenthesis();
			public static readonly Parenthesis Close = new Parenthesis();
		}

		private class Number : IOperand
		{
			private readonly float value;

			public Number(float value)
			{
				this.value = value;
			}

			public float GetValue(IEquationContext context)
			{
				return value;
			}

			public float GetValueWithLog(IEquationContext context, out string logStr)
			{
				logStr = value.ToString(CultureInfo.InvariantCulture);
				return value;
			}
		}

		private class Variable : IOperand
		{
			private readonly string name;
			private readonly Equation scope;

			public Variable(string name, Equation scope)
			{
				this.name = name;
				this.scope = scope;
			}

			public bool CanResolve(IEquationContext context)
			{
				Equation sub;
				if (scope.Constants.ContainsKey(name))
					return true;
				if (scope.SubEquations.TryGetValue(name, out sub))
					return sub.CanEvaluate(context);
				// The context is consulted only when the name is neither a constant nor a
				// sub-equation of the root.
				return context.HasVariableValue(name);
			}

			public float GetValue(IEquationContext context)
			{
				float constant;
				Equation sub;
				if (scope.Constants.TryGetValue(name, out constant))
					return constant;
				if (scope.SubEquations.TryGetValue(name, out sub))
					return sub.Evaluate(context);
				return context.GetVariableValue(name);
			}

			public float GetValueWithLog(IEquationContext context, out string logStr)
			{
				float value = GetValue(context);
				logStr = string.Format(CultureInfo.InvariantCulture, "{0}({1})", name, value);
				return value;
			}
		}

		private class Negate : IOperator
		{
			public int NumberOfOperands => 1;

			public void Evaluate(IEquationContext context, Stack<IOperand> operands, bool log)
			{
				// Reads the operand's value immediately and pushes the negation as a plain Number.
				operands.Push(new Number(-PopOperand(operands).GetValue(context)));
			}
		}

		private class BinaryOperator : IOperator
		{
			public char Symbol { get; }

			/// <summary>
			/// '^' binds tighter than '*' and '/', which bind tighter than '+' and '-'.
			/// </summary>
			public int Precedence => Symbol == '^' ? 3 : (Symbol == '*' || Symbol == '/') ? 2 : 1;

			public int NumberOfOperands => 2;

			public BinaryOperator(char symbol)
			{
				Symbol = symbol;
			}

			public void Evaluate(IEquationContext context, Stack<IOperand> operands, bool log)
			{
				// The right operand sits on top of the stack, so it is popped first. For 8 3 -,
				// this gives left 8, right 3 and result 5.
				float right = PopOperand(operands).GetValue(context);
				float left = PopOperand(operands).GetValue(context);
				float result;
				switch (Symbol)
				{
					case '+': result = left + right; break;
					case '-': result = left - right; break;
					case '*': result = left * right; break;
					case '/': result = left / right; break;
					// Tokenize creates a BinaryOperator only for + - * / ^, so the default case is
					// always the power. Float division by zero gives infinity or NaN rather than
					// throwing.
					default: result = (float)System.Math.Pow(left, right); break;
				}
				operands.Push(new Number(result));
			}
		}
	}
}
