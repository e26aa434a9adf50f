using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// When each recent trigger of an action (or fatigue group) stops counting against its limits.
	/// </summary>
	public class CRMLimit
	{
		public List<DateTime> TimeStamps { get; set; } = new List<DateTime>();
	}
}
