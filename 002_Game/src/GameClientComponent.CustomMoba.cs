/*
 * Gives the room owner tools for a custom lobby with two teams, "Player" and "Enemy". Bots use the
 * same BOTS JSON as co-op but carry a "team" field and a fixed hero. Adding and kicking bots go
 * through fire-and-forget tasks that rewrite the list through UpdateRoom without touching
 * _joinable. Team sizes add members whose "team" attribute matches to the bots listed for that
 * side. CanAddPlayerToTeam caps that sum at five, and ChangePlayerTeam checks it before flipping a
 * member to the other side. Debug entries add a bot to either side or send an invitation.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Attribute = Ixtarex.OnlinePlatform.Attribute;


namespace Game
{
    public partial class GameClientComponent
    {
        public void AddBotToCustomMoba(string faction)
        {
            if (GameplayServerLink.IsRoomOwner)
            {
                MoreAsync.FireAndForgetTask(
                    AddBotToCustomMobaRoom(faction, CancellationToken));
            }
        }

        private async Task AddBotToCustomMobaRoom(string faction, CancellationToken ct)
        {
            try
            {
                int botCount = 0;
                // Uses the faction overload, so the new bot carries a team instead of a profile
                // hero.
                string bots = AddNewBot(faction, out botCount);
                var body = new Dictionary<string, object>
                {
                    {"bots", bots }
                };
                body.Add("botsOwner", GameplayServerLink.Room.Owner.FedId.ToString());
                await GameplayServerLink.UpdateRoom(body, ct);

               ct.ThrowIfCancellationRequested();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Follows the same merge as the hero-based overload: load the stored list, refresh
        /// botsOwner, then append.
        /// </summary>
        private string AddNewBot(string faction, out int botCount)
        {
            JObject botsList = new JObject();
            JArray botsArray = new JArray();
            if (GameplayServerLink.Room.HasAttribute(Attribute.BOTS))
            {
                if (!string.IsNullOrEmpty(GameplayServerLink.Room[Attribute.BOTS].ToString()))
                {
                    botsList = Json.LoadObject(GameplayServerLink.Room[Attribute.BOTS].ToString());

                    botsList["botsOwner"] = GameplayServerLink.Room.Owner.FedId.ToString();
                    botsArray = botsList["bots"] as JArray;
                }
            }

            botsArray.Add(CreateBot(faction));

            botsList["bots"] = botsArray;
            botCount = botsArray.Count;
            return Json.ToCompactString(botsList);
        }
        private JObject CreateBot(string faction)
        {
            // The id is BOT_PREFIX plus the current UTC time as an epoch value. The hero is fixed
            // to "mercenary_fire", and the bot starts ReadyChecked.
            return new JObject
            {
                {"fed_id", BOT_PREFIX+DateTime.UtcNow.ToEpoch()},
                {"avatarHeroId","mercenary_fire"},
                {"selectedHeroId","mercenary_fire"},
                {"team",faction},
                {"lobbyState",UserLobbyState.ReadyChecked.ToString()}
            };
        }
        public void KickBotFromCustomMoba(string botId)
        {
            if (GameplayServerLink.IsRoomOwner)
            {
                MoreAsync.FireAndForgetTask(
                    KickBotFromCustomMoba(botId, CancellationToken));
            }
        }

        private async Task KickBotFromCustomMoba(string botId, CancellationToken ct)
        {
            try
            {
                int botCount = 0;
                // Uses RemoveBot, so botId must carry the "fed_id:" prefix; the remaining count is
                // not used here.
                string bots = RemoveBot(botId, out botCount);

                var body = new Dictionary<string, object>
                {
                    {"bots", bots }
                };
                body.Add("botsOwner", GameplayServerLink.Room.Owner.FedId.ToString());
                await GameplayServerLink.UpdateRoom(body, ct);

                ct.ThrowIfCancellationRequested();
            }
            catch (Exception ex)
            {

            }
        }


        public bool CanAddPlayerToTeam(string team)
        {
            // Members are matched on their exact "team" value. Example: 3 members and 2 bots on
            // "Enemy" gives 5, which is not below 5, so the team is closed.
            int membersInTeam = GameplayServerLink.Room.Members.Where(x => x.GetAttribute<string>("team") == team).Count();
            int botsInTeam = GetBotsInFaction(team, GameplayServerLink.Room);
            if (membersInTeam + botsInTeam < 5)
                return true;
            return false;
        }
        public int GetPlayerCountInTeam(string team, Room room, bool includeBots)
        {
            // Members without a team attribute are counted under the default "player".
            int members = room.Members.Where(x => x.GetAttributeOrDefault<string>("team", "player") == team).Count();

            int bots = includeBots ? GetBotsInFaction(team, room) : 0;

            return members + bots;
        }
        public void ChangePlayerTeam(string playerId)
        {   
            RoomUser user = GameplayServerLink.Room.GetMember(new Credential (playerId));

            if (user != null)
            {
                string faction = user.GetAttribute<string>("team");
                // Any faction other than "Player", including none, becomes "Player"; the move goes
                // ahead only if the target team still has room.
                faction = faction == "Player" ? "Enemy" : "Player";
                if(CanAddPlayerToTeam(faction))
                    ChangePlayerTeam(playerId, faction);
            }
        }
        private void ChangePlayerTeam(string playerId, string newfaction)
        {
            if (GameplayServerLink.IsRoomOwner)
            {
                MoreAsync.FireAndForgetTask( ChangePlayerTeam(playerId, newfaction, CancellationToken));
            }
        }
        private async Task ChangePlayerTeam(string playerId,string newFaction, CancellationToken ct)
        {
            try
            {
                RoomUser user = GameplayServerLink.Room.GetMember(new Credential(playerId));

                if (user != null)
                {
                    // Only a member who already has a team attribute is moved, and the changed
                    // user record is sent with UpdateUser.
                    if (user.HasAttribute("team"))
                    {
                        user["team"] = newFaction;

                        await GameplayServerLink.UpdateUser(user, ct);
                        ct.ThrowIfCancellationRequested();
                    }
                }
            }
            catch(Exception ex)
            {
                
            }
        }

        /// <summary>
        /// Counts bots whose "team" equals faction. After checking Attribute.BOTS it reads the room
        /// value under the key "bots".
        /// </summary>
        private int GetBotsInFaction(string faction, Room room)
        {
            int botCount = 0;
            if(room.HasAttribute(Attribute.BOTS))
            {
                JObject weeksData = new JObject();
                JArray botsArray = new JArray();
                weeksData = Json.LoadObject(room["bots"].ToString());
                botsArray = weeksData["bots"] as JArray;
                if (botsArray != null)
                {
                    foreach (JToken bot in botsArray)
                    {
                        if (bot["team"].ToString() == faction)
                            botCount++;
                    }
                }
            }
            return botCount;
        }
        #region Debug

        /// <summary>
        /// Debug entry that adds a bot to the "Player" side.
        /// </summary>
        [Debug("CustomMoba")]
        public static void DebugAddBotTeamA()
        {
            GameApplication.Instance.World.GetGlobalComponent<GameClientComponent>().AddBotToCustomMoba("Player");
        }
        /// <summary>
        /// Debug entry that adds a bot to the "Enemy" side.
        /// </summary>
        [Debug("CustomMoba")]
        public static void DebugAddBotTeamB()
        {
            GameApplication.Instance.World.GetGlobalComponent<GameClientComponent>().AddBotToCustomMoba("Enemy");
        }
        [Debug("CustomMoba")]
        public static void DebugInviteToCustoMoba()
        {
            GameClientComponent gc = GameApplication.Instance.World.GetGlobalComponent<GameClientComponent>();
            // Outside a room the invitation is a group-play invite; inside a room it invites to
            // the match room.
            GroupInviteType type = gc.GameplayServerLink?.Room == null ? GroupInviteType.GroupPlay : GroupInviteType.MatchRoom;
            gc.SendGroupPlayInvitation(friendFedId, type, true);
        }
        #endregion
    }
}
