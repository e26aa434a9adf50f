using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	// The player's side of the clan: when the clan's member fields were last pushed, and the last
	// member event seen.
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// When the player's fields in the clan were last pushed (MinValue: push at the next check).
		/// </summary>
		public DateTime RefreshClanMemberInfo;

		[SyncReliable(false, -1), TemplateIgnore(false)]
		public DateTime LastMemberEventSeen { get; set; }

		public Task SetLastMemberEventSeen(CancellationToken ct, DateTime time)
		{
			ct.ThrowIfCancellationRequested();
			LastMemberEventSeen = time;
			return Task.CompletedTask;
		}
	}
}
