/*
 * Holds back the base pop-up initialization until the player's profile reports a finished
 * tutorial, and exposes the `profile` field through integer-token get and set lookups. `InitAsync`
 * fetches the profile and then does one of two things: it runs base initialization at once, or it
 * subscribes to `TutorialFinishedEvent`. That handler unsubscribes and starts base initialization
 * without awaiting it. `OnDestroy` removes the subscription if the profile was obtained.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
	internal class GamePopUpsComponent : PopUpsComponent, Ixtarex.Aspects.IFastAccess
	{
		private PlayerProfileComponent profile;

		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Left empty, so a stop does not run the base stop logic; `OnDestroy` calls `base.OnStop`
		/// itself, just before `base.OnDestroy`.
		/// </summary>
		public override void OnStop()
		{
		}

		protected override void OnDestroy()
		{
			base.OnStop();
			base.OnDestroy();
			if (profile != null)
			{
				profile.TutorialFinishedEvent -= Profile_TutorialFinishedEvent;
			}
		}

		protected override async Task InitAsync(CancellationToken ct)
		{
			profile = await base.World.Profile?.GetUserComponentAsync<PlayerProfileComponent>(base.FedId, ct);
			// Both flags must be true to initialize now. A null profile gives neither
			// initialization nor a subscription.
			if ((profile?.TutorialReady ?? false) && (profile?.FinishedTutorial ?? false))
			{
				await base.InitAsync(ct);
			}
			else if (profile != null)
			{
				profile.TutorialFinishedEvent += Profile_TutorialFinishedEvent;
			}
		}

		private void Profile_TutorialFinishedEvent(object sender, EventArgs e)
		{
			// Unsubscribing first means each subscription starts base initialization at most once.
			profile.TutorialFinishedEvent -= Profile_TutorialFinishedEvent;
			MoreAsync.FireAndForgetTask(base.InitAsync(base.CancellationToken));
		}

		private void SetFastValue(int token, int level, object value)
		{
			// Level 0 addresses this class's own fields. Any other level is passed to the base
			// with one level removed.
			if (level == 0)
			{
				switch (token)
				{
				case 1:
					profile = (PlayerProfileComponent)value;
					return;
				}
				throw new Ixtarex.Aspects.FastAccessException(token);
			}
			base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
		}

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
			this.SetFastValue(token, level, value);
		}

		private object GetFastValue(int token, int level)
		{
			if (level == 0)
			{
				switch (token)
				{
				case 1:
					return profile;
				}
				throw new Ixtarex.Aspects.FastAccessException(token);
			}
			return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
		}

		object Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level)
		{
			return this.GetFastValue(token, level);
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		protected new static int __ne3d4c169e652bd281002979e(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<Ixtarex.Aspects.FastTokenKey, int>(1)
				{
					{
						new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GamePopUpsComponent", "profile"),
						1
					}
				};
			}

			int value;
			// A token found here keeps its number in the low bits, with the requested level in
			// bits 24 and up. For example, `profile` asked at level 2 gives 1 | (2 << 24) =
			// 33554433. A miss asks `PopUpsComponent` with level + 1.
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out value))
			{
				value = PopUpsComponent.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
			}
			else
			{
				value |= level << 24;
			}

			return value;
		}
	}
}
