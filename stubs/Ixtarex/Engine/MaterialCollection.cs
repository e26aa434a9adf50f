// Stand-in for the engine runtime's rendering: the materials of a mesh; a parameter set on them is
// kept by name (nothing is drawn).
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class MaterialCollection : List<Material>
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetParameter(string name, object value)
		{
			parameters[name] = value;
		}

		public object GetParameter(string name) => parameters.TryGetValue(name, out object value) ? value : null;
	}
}
