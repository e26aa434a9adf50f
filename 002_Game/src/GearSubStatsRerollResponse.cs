/*
 * Reports a gear sub-stat reroll: a sub-status whose setter also sets the inherited Status, the
 * sub-stats before and after, and the gear's id.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Rules;

namespace Game
{
	public class GearSubStatsRerollResponse : UserInterfaceRequestResponse
	{
		/// <summary>
		/// Status starts as Failure, and subStatus keeps the enum's default value until SubStatus
		/// is set.
		/// </summary>
		public GearSubStatsRerollResponse()
		{
			Status = RequestStatus.Failure;
		}

		private GearSubStatsRerollStatus subStatus;
		public GearSubStatsRerollStatus SubStatus
		{
			get { return subStatus; }
			set
			{
				subStatus = value;
				// Every non-Success sub-status maps to Failure.
				Status = Convert.ToInt32(subStatus) == Convert.ToInt32(GearSubStatsRerollStatus.Success) ? RequestStatus.Success : RequestStatus.Failure;
			}
		}
		public List<SubStats> OldSubStats { get; set; }
		public List<SubStats> NewSubStats { get; set; }
		public int GearUID { get; set; } // unique ID
	}
}
