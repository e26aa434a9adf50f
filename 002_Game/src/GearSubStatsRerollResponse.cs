using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Rules;

namespace Game
{
	public class GearSubStatsRerollResponse : UserInterfaceRequestResponse
	{
		public GearSubStatsRerollResponse()
		{
			// Starts as a failure; only assigning SubStatus Ok makes it succeed.
			Status = RequestStatus.Failure;
		}

		private GearSubStatsRerollStatus subStatus;
		public GearSubStatsRerollStatus SubStatus
		{
			get { return subStatus; }
			set
			{
				subStatus = value;
				// Every non-Ok sub-status maps to RuleFailure, never to Failure.
				Status = Convert.ToInt32(subStatus) == Convert.ToInt32(GearSubStatsRerollStatus.Ok) ? RequestStatus.Success : RequestStatus.RuleFailure;
			}
		}
		public List<SubStats> OldSubStats { get; set; }
		public List<SubStats> NewSubStats { get; set; }
		public int GearUID { get; set; } // unique ID
	}
}
