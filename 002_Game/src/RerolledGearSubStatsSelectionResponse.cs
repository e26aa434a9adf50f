/*
 * Response to selecting rerolled gear sub-stats, holding only a sub-status whose setter keeps the
 * inherited Status in step.
 */
using System;
using System.Net.Http;
using Ixtarex.OnlinePlatform;
using Ixtarex.Rules;
using Ixtarex.Engine;

namespace Game
{
	public class RerolledGearSubStatsSelectionResponse : UserInterfaceRequestResponse
	{
		/// <summary>
		/// Starts as Failure, so a response sent back before SubStatus is set reports a failure.
		/// </summary>
		public RerolledGearSubStatsSelectionResponse()
		{
			Status = RequestStatus.Failure;
		}

		private RerolledGearSubStatsSelectionStatus subStatus;
		public RerolledGearSubStatsSelectionStatus SubStatus
		{
			get { return subStatus; }
			set
			{
				subStatus = value;
				// Keeps Status consistent with SubStatus: Success gives Success, other values give
				// Failure.
				Status = Convert.ToInt32(subStatus) == Convert.ToInt32(RerolledGearSubStatsSelectionStatus.Success) ? RequestStatus.Success : RequestStatus.Failure;
			}
		}
	}
}
