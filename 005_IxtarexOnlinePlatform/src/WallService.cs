/*
 * Posts to and reads from a wall addressed by object type and id, building requests through
 * WallApi on the inherited Session.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Logs;

namespace Ixtarex.OnlinePlatform
{

	public class WallService : Service
	{
		public async Task PostOnWall(CancellationToken ct, WallObjectType wallObjectType, string id, string message, string language, WallActivityType activityType, bool alertKairos = true)
		{
			using (var request = WallApi.PostOnWall(Session, wallObjectType, id, message, language, activityType, alertKairos))
			{
				// The response is not inspected; the request is disposed once the send completes.
				var response = await Session.Federation.SendRequest(request, ct);
			}
		}

		public async Task<List<Wall>> ViewWall(CancellationToken ct, WallObjectType wallObjectType, string id, WallSortType sortType = null, string language = null, int limit = 50)
		{
			var walls = new List<Wall>();
			using (var request = WallApi.ViewWall(Session, wallObjectType, id, sortType, language, limit))
			{
				try
				{
					var response = await Session.ObjectRequest<List<Wall>>(request, ct);
					walls = response.Value;
				}
				catch (Exception ex)
				{
					// GetCaller here yields 'ViewWall', so the log tag reads like
					// 'WallService.ViewWall'; the error is then rethrown to the caller.
					Log.ErrorWhen(true, $"{GetType().Name}.{GetCaller()}", GetType().Name, ex);
					throw;
				}
			}
			return walls;
		}

		public string GetCaller([CallerMemberName] string memberName = "")
		{
			return memberName;
		}
	}
}
