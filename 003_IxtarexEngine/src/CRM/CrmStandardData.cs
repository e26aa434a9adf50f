using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// What the CRM keeps for a player: the running limits of its actions and whether the next
	/// launch is the first.
	/// </summary>
	public class CrmStandardData
	{
		public Dictionary<string, CRMLimit> CRMLimits { get; set; } = new Dictionary<string, CRMLimit>();

		public bool FirstLaunch { get; set; } = true;
	}
}
