using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	public partial class SocialComponent
	{
		public enum ConflictType
		{
			// A sign-in to a network whose account is linked to another player.
			Login,
		}

		// How a conflict ends: Success links the network's account to this player, Continue
		// leaves both as they are.
		public enum ConflictResolution
		{
			Success,
			Continue,
		}

		public class ConflictInfos
		{
			public ConflictType Type { get; set; }
			public bool IsAutoLogin { get; set; }
			public Credential Credential { get; set; }
			public string Name { get; set; }
		}

		/// <summary>
		/// A conflict to settle: a listener answers through CompletionSource.
		/// </summary>
		public class ConflictEventData : EventArgs
		{
			public ConflictInfos Infos { get; set; }
			public TaskCompletionSource<ConflictResolution> CompletionSource { get; } = new TaskCompletionSource<ConflictResolution>();
		}

		public event EventHandler<ConflictEventData> ConflictEvent;

		public event EventHandler<ConflictResolution> ConflicResolved;

		/// <summary>
		/// Asks the listeners how a conflict ends and waits for their answer; with no listener it
		/// ends as Continue.
		/// </summary>
		protected async Task<ConflictResolution> ResolveConflict(ConflictInfos infos, CancellationToken ct)
		{
			var data = new ConflictEventData { Infos = infos };
			var handler = ConflictEvent;
			if (handler == null)
				data.CompletionSource.TrySetResult(ConflictResolution.Continue);
			else
				handler(this, data);
			using (ct.Register(() => data.CompletionSource.TrySetCanceled()))
			{
				ConflictResolution resolution = await data.CompletionSource.Task;
				ConflicResolved?.Invoke(this, resolution);
				return resolution;
			}
		}

		static bool IsConflict(OnlineRequestFailedException e)
		{
			return e.Response?.StatusCode == HttpStatusCode.Conflict;
		}
	}
}
