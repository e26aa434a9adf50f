using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Rook;
using Ixtarex.Engine.Api;

namespace Game {
	internal class GameCrmManager : CrmManager, IFastAccess {
		public GameCrmManager() {
			// A player's CRM object holds the game's CRM component in place of the engine's, the
			// time-limited events and ads that the game reads from it, and the player's app store
			// (the game's, that the CRM component and the profile find beside it).
			UserComponentTypes.Remove(typeof(CRMComponent));
			UserComponentTypes.Add(typeof(GameCrmComponent));
			UserComponentTypes.Add(typeof(GameTimeLimitedEventsComponent));
			UserComponentTypes.Add(typeof(GameAdsComponent));
			UserComponentTypes.Add(typeof(GameIapStoreComponent));
		}

		protected override CrmStandardData? GetStandardData(Session session) {
			// Standard data comes from the profile keyed by the session's FedId; with no profile
			// component the result is null.
			return World!.GetProfileComponent(session.FedId)?.CrmStandardData;
		}

		/// <summary>
		/// Every session is treated as needing CRM, with no filtering by session state.
		/// </summary>
		protected override bool NeedsCrmForSession(Session session) {
			return true;
		}
	}
}
