using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A point cut as it happened: where (its location, such as "level_up") and the values that
	/// came with it. Without values there is nothing for an action's conditions to read.
	/// </summary>
	public class PointCutData
	{
		public PointCutData(string location, Dictionary<string, object> data)
		{
			Location = location;
			Value = data != null ? JObject.FromObject(data) : null;
		}

		public string Location { get; private set; }

		public JObject Value { get; private set; }
	}
}
