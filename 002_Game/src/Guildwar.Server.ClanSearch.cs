using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;

namespace Game
{
    // Guildwar.Server.Guardians' private clan search, moved aside: nothing calls it, and the command and
    // game-clan API it names (FindClanCommand, RequestGameClan, RequestFindClan, a clan's Key and
    // MetaKey) stands in no file. It waits out of the build (Excluded.props).
    public partial class PlayerProfileComponent
    {
        /// <summary>
        /// Registers with each of up to 50 found clans, runs the find, then unregisters from every
        /// one of them. The unregister step keeps this profile out of later searches.
        /// </summary>
        private async Task<int> PerformClanSearch(bool unregister_instead)
        {
            List<Clan> search_result = await ExecuteCommand(new FindClanCommand
            {
                Start = 0,
                Count = 50,
                MemberCount = 0,
                CanBeDeclared = false
            }) as List<Clan>;

            foreach(var clan in search_result)
            {
                GameClanComponent clan_component = await RequestGameClan(metagameProfileData.ClanData.ClanKey, clan.Key, 0, 0, 0, null, true, MatcherComponent.MATCHER_FUNCTIONALITY_NAME, unregister_instead) as GameClanComponent;

                GuildwarInfo info = new GuildwarInfo
                {
                    GuildwarClanID = clan.MetaKey.Str64
                };

                clan_component.RequestInfo = info;
            }

            // This must run after every clan component has its RequestInfo set, and before the
            // unregister loop.
            int result= await RequestFindClan();

            //now that we're done, unregister ourselves from all the clans so that we don't show up in any searches
            foreach (Clan clan in search_result)
            {
                await RequestGameClan(metagameProfileData.ClanData.ClanKey, clan.Key, 0, 0, 0, null, true, MatcherComponent.MATCHER_FUNCTIONALITY_NAME, true);
            }

            return result;
        }
    }
}
