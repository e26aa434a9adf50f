/*
 * Carries the result of an elixir combination request: a detailed sub-status that also drives the
 * inherited Status, plus the currency reward.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;

namespace Game
{
	public class ElixirCombinationResponse : UserInterfaceRequestResponse
	{
		/// <summary>
		/// Starts as Failure with InternalError, so a response sent back without setting SubStatus
		/// reports a failure.
		/// </summary>
		public ElixirCombinationResponse()
		{
			Status = RequestStatus.Failure;
			subStatus = ElixirCombinationStatus.InternalError;
		}

		private ElixirCombinationStatus subStatus;
		public ElixirCombinationStatus SubStatus
		{
			get { return subStatus; }
			set
			{
				subStatus = value;
				// Setting SubStatus also sets Status: Success maps to Success, anything else to
				// Failure.
				Status = Convert.ToInt32(subStatus) == Convert.ToInt32(ElixirCombinationStatus.Success) ? RequestStatus.Success : RequestStatus.Failure;
			}
		}
		public CurrencyReward Reward { get; set; }
	}
}
