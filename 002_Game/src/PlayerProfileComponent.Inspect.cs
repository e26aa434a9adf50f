using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	// ClanUnlocked and InspectRequest, moved aside from PlayerProfileComponent.OutfitRequests: nothing calls
	// them, and what they name stands in no file (MainHeroList; a CrmComponent that hands requests
	// on, HandleRequestEnumerate, Then, MergeAsync). They wait out of the build (Excluded.props).
	public partial class PlayerProfileComponent
	{
        public bool ClanUnlocked
        {
            get
            {
                if (MainHeroList.Value < 5)
                {
                    return false;
                }

                return true;
            }
        }

		public IAsyncEnumerator<PlayerProfileComponent> InspectRequest(string fedIdentifier)
		{
			IRequestResponseHandler handler = World.GetGlobalComponent<CrmComponent>();
			return handler.HandleRequestEnumerate<PlayerProfileComponent>(r => r.InspectResponse(fedIdentifier).Then(p => r.MergeAsync(p)));
		}
	}
}
