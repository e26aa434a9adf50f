using System;
using Ixtarex.Util;

namespace Game
{
	public partial class CustomerCareComponent
	{
		// The tickets were read again.
		public event EventHandler<CustomerCareArgs> CustomerCareDoneEvent;

		public void GetCustomerCareMessages()
		{
			GetCCMessagesTask(World.CancellationToken).FireAndForgetTask();
		}
	}
}
