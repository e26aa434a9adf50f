using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The CRM's overrides of one design database's tables: {"table": {"row key": {"field": value}}}.
	/// </summary>
	public class CRMDatabaseChanger : IDatabaseChanger
	{
		public CRMDatabaseChanger(JObject overrides)
		{
			Overrides = overrides ?? new JObject();
		}

		public JObject Overrides { get; private set; }

		/// <summary>
		/// The value the CRM sets for a cell, or null to keep the table's.
		/// </summary>
		public JToken GetOverride(string table, string rowKey, string field)
		{
			return Overrides[table]?[rowKey]?[field];
		}
	}
}
