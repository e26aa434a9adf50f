using System;
using System.Collections.Generic;

namespace Game
{
	public partial class GameClientComponent
	{
		/// <summary>
		/// When each invitation (by its identity) was last shown, so a repeat within a short time
		/// is ignored.
		/// </summary>
		private Dictionary<string, DateTime> _cachedInviteFriendsProcessIds = new Dictionary<string, DateTime>();
	}
}
