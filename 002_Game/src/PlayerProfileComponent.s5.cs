using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// Searches the players for the social hub with the config, and hands their profiles (read with the config's selector) to onResult.
		/// </summary>
		public void GetSocialMatches(CancellationToken ct, MatcherComponent.MatcherConfig config, Action<MatcherComponent.MatcherResult> onResult)
		{
			MoreAsync.FireAndForgetTask(GetSocialMatchesAsync(ct, config, onResult));
		}

		private async Task GetSocialMatchesAsync(CancellationToken ct, MatcherComponent.MatcherConfig config, Action<MatcherComponent.MatcherResult> onResult)
		{
			List<string> ids = await GetMatchesIdListWithConfigAsync(ct, config);
			ct.ThrowIfCancellationRequested();
			var result = new MatcherComponent.MatcherResult();
			if (ids.Count > 0)
			{
				result.Result.Add(await Session.GetService<StorageService>().GetBatchProfiles(string.Join(",", ids), config.Selector, ct));
				ct.ThrowIfCancellationRequested();
			}
			onResult(result);
		}
	}
}
