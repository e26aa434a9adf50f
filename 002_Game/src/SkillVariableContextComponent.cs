using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Named values that the steps of a skill's sequence keep for each other while it runs.
	/// </summary>
	[Component("Skills/Skill Variable Context", false)]
	public class SkillVariableContextComponent : Component
	{
		readonly Dictionary<string, object> variables = new Dictionary<string, object>();

		public void Set(string name, object value)
		{
			variables[name] = value;
		}

		/// <summary>
		/// The value last set under the name (null when none was).
		/// </summary>
		public object Get(string name)
		{
			return variables.TryGetValue(name, out object value) ? value : null;
		}
	}
}
