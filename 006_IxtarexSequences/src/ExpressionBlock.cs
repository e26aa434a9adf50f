using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DynamicExpresso;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Evaluates ExpressionString (C# operators) and gives the value on "result". Each name in it
	/// becomes a parameter connection of that name; a name may hold ':' as in "Class:Property".
	/// </summary>
	[SequenceBlock("Expression", "Value")]
	public class ExpressionBlock : ActionBlock
	{
		// Quoted text, a dotted name with ':' such as "Ixtarex.Engine.SequenceComponent:State", or
		// a plain name; a name does not start inside a number or after a member dot.
		static readonly Regex tokenRegex = new Regex(@"""(?:[^""\\]|\\.)*""|(?<![\w.])[A-Za-z_][\w.]*(?::[A-Za-z_][\w.]*)+|(?<![\w.])[A-Za-z_]\w*");
		static readonly string[] literals = { "true", "false", "null" };

		string expressionString;

		public ExpressionBlock()
		{
			InConnection = AddInput("in");
			OutConnection = AddOutput("out");
			ResultConnection = AddResult("result");
		}

		public Connection InConnection { get; private set; }
		public Connection OutConnection { get; private set; }
		public Connection ResultConnection { get; private set; }

		[BlockProperty]
		public string ExpressionString
		{
			get { return expressionString; }
			set
			{
				expressionString = value;
				Text = value;
				List<Connection> list = ConnectionsList.Where(c => c.Type != ConnectionType.Parameter).ToList();
				foreach (string name in Names(value).Distinct())
				{
					list.Add(new Connection(name, this, ConnectionType.Parameter, typeof(object)));
				}
				RefreshConnections(list);
			}
		}

		static IEnumerable<string> Names(string expression)
		{
			return tokenRegex.Matches(expression ?? "").Cast<Match>().Select(m => m.Value).Where(v => v[0] != '"' && !literals.Contains(v));
		}

		public Connection FindParameter(string name)
		{
			return GetParameterConnections().FirstOrDefault(c => c.Name == name);
		}

		/// <summary>
		/// Renames the parameter and the name in the expression; the connection stays the same.
		/// </summary>
		public void RenameParam(string oldName, string newName)
		{
			Connection parameter = FindParameter(oldName);
			if (parameter != null)
			{
				parameter.Name = newName;
			}
			expressionString = tokenRegex.Replace(expressionString, m => m.Value == oldName ? newName : m.Value);
			Text = expressionString;
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			ResultConnection.SetValue(Evaluate(context), context);
			result.Set(OutConnection);
		}

		/// <summary>
		/// Each name is replaced by a plain identifier bound to its parameter's value, typed as the
		/// value is, so that text compares as text.
		/// </summary>
		object Evaluate(IScriptContext context)
		{
			List<Parameter> parameters = new List<Parameter>();
			Dictionary<string, string> identifiers = new Dictionary<string, string>();
			string text = tokenRegex.Replace(expressionString ?? "", m =>
			{
				Connection parameter = m.Value[0] == '"' ? null : FindParameter(m.Value);
				if (parameter == null)
				{
					return m.Value;
				}
				string identifier;
				if (!identifiers.TryGetValue(m.Value, out identifier))
				{
					identifier = "p" + identifiers.Count;
					identifiers.Add(m.Value, identifier);
					object value = parameter.GetValue(context);
					parameters.Add(new Parameter(identifier, value != null ? value.GetType() : typeof(object), value));
				}
				return identifier;
			});

			try
			{
				return new Interpreter().Eval(text, parameters.ToArray());
			}
			catch (Exception e)
			{
				throw new SequenceException(this, "could not evaluate " + expressionString, e);
			}
		}
	}
}
