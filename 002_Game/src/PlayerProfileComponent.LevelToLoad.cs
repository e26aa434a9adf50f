/*
 * Asks TutorialComponent which level this profile should load and wraps the answer in a
 * LevelToLoadResult, unless ShouldInvoke routes the request through InvokeAsync.
 */
using System;
using System.Threading;
using Ixtarex.Engine;
using System.Threading.Tasks;

namespace Game
{
	public partial class PlayerProfileComponent
	{
		public async Task<LevelToLoadResult> AskLevelToLoadRequest(CancellationToken ct)
		{
			var invoke = this.RemoteRequest("AskLevelToLoadRequest");
			if (invoke.ShouldInvoke)
			{
				return (LevelToLoadResult)await invoke.InvokeAsync(ct);
			}
			return new LevelToLoadResult { lArgs = World.GetGlobalComponent<TutorialComponent>().LevelToLoad(this) };
		}
	}
}
