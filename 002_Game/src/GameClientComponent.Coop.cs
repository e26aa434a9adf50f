/*
 * Lets the owner of a co-op room edit shared room attributes: the leader-trait holder, the bots
 * list, membership by kick, and privacy. Most public entry points check room ownership and start a
 * fire-and-forget task. Each task builds a key/value body and sends it through
 * GameplayServerLink.UpdateRoom. The bots live in the room's BOTS attribute as one JSON object
 * with a "bots" array and a "botsOwner" id, and every edit reads it, rebuilds the array and writes
 * the whole object back as a compact string. Adding or removing bots also recomputes "_joinable"
 * from the count of members plus bots against capacity. The tasks catch and discard failures and
 * cancellation, so callers never learn the outcome.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Dialog;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Attribute = Ixtarex.OnlinePlatform.Attribute;

namespace Game
{
    public partial class GameClientComponent
    {

        public void UsePlayerChampionTrait(string fedId)
        {
            // Only the room owner in co-op mode may set the trait holder; every other call is
            // ignored without notice.
            if (GameplayServerLink.IsRoomOwner && CurrentGameMode == GameMode.COOP)
            {
                MoreAsync.FireAndForgetTask( 
                    UpdateCoopRoomLeaderTrait(new Credential(fedId),CancellationToken));
            }
        }

        private async Task UpdateCoopRoomLeaderTrait(Credential selectedPlayer,CancellationToken ct)
        {
            try
            {
                // An invalid credential is sent as an empty string, which clears the selected
                // trait player on the room.
                var body = new System.Collections.Generic.Dictionary<string, object>
                {
                    {"selectedTraitPlayer", selectedPlayer.IsValid ? selectedPlayer.ToString() : ""}
                };

                await GameplayServerLink.UpdateRoom(body, ct);

                // A cancellation seen after the server call only raises into the catch below,
                // which discards it like any other failure.
                ct.ThrowIfCancellationRequested();
            }
            catch (Exception ex)
            {

            }
        }
        #region AddBot

        public void AddBotToCoopRoom(int uniqueId)
        {
            // Only the owner issues bot edits; the task result is not reported back to the caller.
            if (GameplayServerLink.IsRoomOwner)
            {
                MoreAsync.FireAndForgetTask(AddBotToCoopRoom(uniqueId,CancellationToken));
            }
        }

        /// <summary>
        /// The bot plays the owner's hero of that unique id; a room that the bot fills stops being
        /// joinable.
        /// </summary>
        private async Task AddBotToCoopRoom(int uniqueId, CancellationToken ct)
        {
            try
            {
                // The hero comes from the local player's profile, so an unknown unique id, or no
                // profile at all, adds nothing.
                HeroDef def = World.GetProfile()?.Heroes.FirstOrDefault(x => x.UniqueID == uniqueId);
                if (def == null)
                {
                    return;
                }

                int botCount = 0;
                // botCount is the size of the bots array after the new bot has been appended.
                string bots = AddNewBot(def, out botCount);
                var body = new System.Collections.Generic.Dictionary<string, object>
                {
                    {"bots", bots }
                };
                // The owner's fed id is written on every bot edit, so the room records who owns
                // the list next to it.
                body.Add("botsOwner", GameplayServerLink.Room.Owner.FedId.ToString());
                // Example: with capacity 4, 2 members and 2 bots after the add, 2 + 2 >= 4 marks
                // the room not joinable. Below capacity, _joinable is left as it is rather than
                // being set to 1.
                if (GameplayServerLink.Room.Members.Count + botCount >= GameplayServerLink.Room.Capacity)
                {
                    body.Add("_joinable", 0);
                }
                await GameplayServerLink.UpdateRoom(body, ct);

                ct.ThrowIfCancellationRequested();
            }
            catch (Exception)
            {
            }
        }

        private string AddNewBot(HeroDef def,out int botCount)
        {
            // Starting from an empty object and array means that a room with no BOTS attribute, or
            // an empty one, gets a fresh list holding only the new bot.
            JObject botsList = new JObject();
            JArray botsArray = new JArray();
            if (GameplayServerLink.Room.HasAttribute(Attribute.BOTS))
            {
                if (!string.IsNullOrEmpty(GameplayServerLink.Room[Attribute.BOTS].ToString()))
                {
                    botsList = Json.LoadObject(GameplayServerLink.Room[Attribute.BOTS].ToString());

                    // botsOwner is refreshed inside the stored object as well as in the request
                    // body.
                    botsList["botsOwner"] = GameplayServerLink.Room.Owner.FedId.ToString();
                    botsArray = botsList["bots"] as JArray;
                }
            }

            // Bots are appended without a duplicate check, so adding the same unique id twice
            // gives two entries with the same fed_id.
            botsArray.Add(CreateBot(def));

            botsList["bots"] = botsArray;
            botCount = botsArray.Count;
            return Json.ToCompactString(botsList);
        }

        private JObject CreateBot(HeroDef def)
        {
            // The fed_id is BOT_PREFIX plus the hero's unique id, for example "bot_42" for unique
            // id 42. The hero id fills both the selected and the avatar fields, and the bot joins
            // already Ready.
            return new JObject
            {
                {"fed_id", BOT_PREFIX+def.UniqueID},
                {"selectedHeroId", def.HeroID},
                {"avatarHeroId", def.HeroID},
                {"selectedHeroLevel", def.Level},
                {"selectedHeroStar", def.Star},
                {"selectedHeroUniqueId", def.UniqueID },
                {"lobbyState",UserLobbyState.Ready.ToString()}
            };
        }

        #endregion

        #region ModifyBot

        public void ModifyBotInCoopRoom(string botId,int uniqueId)
        {
            if (GameplayServerLink.IsRoomOwner)
            {
                MoreAsync.FireAndForgetTask(
                    ModifyBotInCoopRoom(botId,uniqueId,CancellationToken));
            }
        }

        /// <summary>
        /// The bot plays the owner's hero of that unique id from now on.
        /// </summary>
        private async Task ModifyBotInCoopRoom(string botId, int uniqueId, CancellationToken ct)
        {
            try
            {
                // This is the same profile lookup used when adding; an unknown id leaves the bot
                // unchanged.
                HeroDef def = World.GetProfile()?.Heroes.FirstOrDefault(x => x.UniqueID == uniqueId);
                if (def == null)
                {
                    return;
                }

                var body = new System.Collections.Generic.Dictionary<string, object>
                {
                    {"bots", ModifyBot(botId, def) }
                };
                body.Add("botsOwner", GameplayServerLink.Room.Owner.FedId.ToString());
                await GameplayServerLink.UpdateRoom(body, ct);

                ct.ThrowIfCancellationRequested();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Replaces the matching bot in place and keeps the others in order. Ids are compared with
        /// a "fed_id:" prefix, so botId "fed_id:bot_42" matches an entry whose fed_id is "bot_42".
        /// </summary>
        private string ModifyBot(string botId,HeroDef heroDef)
        {
            try
            {
                JArray bots = new JArray();
                JArray SwappedbotsArray = new JArray();

                JObject botsList = new JObject();
                botsList = Json.LoadObject(GameplayServerLink.Room[Attribute.BOTS].ToString());
                bots = botsList["bots"] as JArray;
                if (bots != null)
                {
                    foreach (JToken bot in bots)
                    {
                        if (botId != "fed_id:" + bot["fed_id"].ToString())
                        {
                            SwappedbotsArray.Add(bot);
                        }
                        else
                        {
                            // The replacement takes its fed_id from the new hero, so later calls
                            // must use the new id: swapping bot_42 to hero 57 makes it bot_57.
                            SwappedbotsArray.Add(CreateBot(heroDef));
                        }
                    }

                }
                // If the stored object has no "bots" array, the result carries an empty array.
                botsList["bots"] = SwappedbotsArray;
                return Json.ToCompactString(botsList);
            }
            catch (Exception ex)
            {

            }
            // Any failure, such as a missing or unparsable BOTS attribute, returns an empty
            // string, and the caller then sends that string as the room's bots value.
            return "";
        }


        #endregion

        #region KickUser

        public void KickUserFromGameRoom(string fedId)
        {
            if (GameplayServerLink.IsRoomOwner)
            {
                MoreAsync.FireAndForgetTask(KickUserFromGameRoom(fedId, CancellationToken));
            }
        }
        private async Task KickUserFromGameRoom(string fedId, CancellationToken ct)
        {
            var room = GameplayServerLink.Room;
            if (room != null)
            {
                try
                {
                    // Ownership is checked again when the task runs, since it may have changed
                    // after the request was made.
                    if (GameplayServerLink.IsRoomOwner)
                    {
                        await KickUser(GameplayServerLink, GetUserCredentialFromFedId(fedId), ct);
                    }
                    // Success, cancellation and failure all end the same way, with nothing
                    // reported.
                    return;
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    return;
                }
                finally
                {

                }
            }
        }
        public void KickBotFromCoopRoom(string botId)
        {
            if (GameplayServerLink.IsRoomOwner)
            {
                MoreAsync.FireAndForgetTask(KickBotFromCoopRoom(botId, CancellationToken));
            }
        }
        private async Task KickBotFromCoopRoom(string botId, CancellationToken ct)
        {
            try 
            { 
            int botCount = 0;
            // botCount is the number of bots left after removal, or 0 when the room has no BOTS
            // attribute.
            string bots = RemoveBot(botId, out botCount);

            var body = new System.Collections.Generic.Dictionary<string, object>
            {
                {"bots", bots }
            };
            body.Add("botsOwner", GameplayServerLink.Room.Owner.FedId.ToString());

            // Example: with capacity 4, 3 members and 0 bots left, 3 < 4 reopens the room. A room
            // that is still full keeps its current _joinable value.
            if (GameplayServerLink.Room.Members.Count + botCount < GameplayServerLink.Room.Capacity)
            {
                body.Add("_joinable", 1);
            }
            await GameplayServerLink.UpdateRoom(body, ct);

            ct.ThrowIfCancellationRequested();
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Uses the same "fed_id:" comparison as RemoveBot but only reads. It returns false when
        /// the attribute is absent or holds no bots array.
        /// </summary>
        private bool HasBot(string botId)
        {
            if (GameplayServerLink.Room.HasAttribute(Attribute.BOTS))
            {
                JObject botsList = new JObject();
                JArray bots = new JArray();
                JArray SwappedbotsArray = new JArray();

                botsList = Json.LoadObject(GameplayServerLink.Room[Attribute.BOTS].ToString());

                bots = botsList["bots"] as JArray;

                if (bots != null)
                {
                    foreach (JToken bot in bots)
                    {
                        if (botId == "fed_id:" + bot["fed_id"].ToString())
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Drops every entry that matches botId, so duplicate ids are all removed; an unknown id
        /// leaves the list unchanged.
        /// </summary>
        private string RemoveBot(string botId, out int botCount)
        {
            botCount = 0;
            if (GameplayServerLink.Room.HasAttribute(Attribute.BOTS))
            {
                JObject botsList = new JObject();
                JArray bots = new JArray();
                JArray SwappedbotsArray = new JArray();

                botsList = Json.LoadObject(GameplayServerLink.Room[Attribute.BOTS].ToString());

                bots = botsList["bots"] as JArray;

                if (bots != null)
                {
                    foreach (JToken bot in bots)
                    {
                        if (botId != "fed_id:" + bot["fed_id"].ToString())
                        {
                            SwappedbotsArray.Add(bot);
                        }
                    }

                }
                botsList["bots"] = SwappedbotsArray;

                botCount = SwappedbotsArray.Count;

                return Json.ToCompactString(botsList);
            }
            // Without a BOTS attribute this returns an empty string, which the kick then sends as
            // the bots value, the same as clearing all bots.
            return "";
        }

        #endregion

        #region RemoveAllBots
        public void RemoveAllBotsFromCoopRoom()
        {
            if (GameplayServerLink.IsRoomOwner)
            {
                MoreAsync.FireAndForgetTask(RemoveAllBotsFromCoopRoom(CancellationToken));
            }
        }

        private async Task RemoveAllBotsFromCoopRoom(CancellationToken ct)
        {
            try
            {
                // An empty string clears the whole bots list in one update.
                var body = new System.Collections.Generic.Dictionary<string, object>
                {
                    {"bots", "" }
                };

                // With no bots left, members alone decide: 3 members in a room of capacity 4
                // reopens it.
                if (GameplayServerLink.Room.Members.Count < GameplayServerLink.Room.Capacity)
                {
                    body.Add("_joinable", 1);
                }

                await GameplayServerLink.UpdateRoom(body, ct);

                ct.ThrowIfCancellationRequested();
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        #region Automatic Update

        /// <summary>
        /// Change Room leader trait and/or invalid room leader trait.
        /// </summary>
        public void AutomaticLeaderTraitsUpdate()
        {
            // Starts as a default credential. If the current holder is dropped and no replacement
            // is found, this default goes to UpdateCoopRoomLeaderTrait, which sends an empty
            // string whenever the credential is not valid.
            Credential TraitUser = new Credential();
            bool selectedTraitisValid = false;
            // isDirty means the room value must be rewritten, either because the stored holder was
            // dropped or because a new one was picked. If nothing was selected before and no
            // candidate turns up, no update is sent.
            bool isDirty = false;

            if (GameplayServerLink.Room.HasAttribute(Attribute.SELECTEDTRAITPLAYER) && GameMatchmaking.CurrentLobbyRoomInfo.SelectedTraitPlayer.IsValid)
            {
                selectedTraitisValid = true;
                // A bot holder is recognised by BOT_PREFIX in its credential string and stays
                // valid only while it is still in the bots list.
                if (GameMatchmaking.CurrentLobbyRoomInfo.SelectedTraitPlayer.ToString().Contains(BOT_PREFIX))
                {
                    if (!HasBot(GameMatchmaking.CurrentLobbyRoomInfo.SelectedTraitPlayer.ToString()))
                    {
                        isDirty = true;
                        selectedTraitisValid = false;
                    }
                }
                else
                {
                    // A human holder is dropped when they are no longer a member, or when they
                    // have a lobby state other than Ready. A member with no lobby state keeps the
                    // trait.
                    RoomUser member = GameplayServerLink.Room.GetMember(GameMatchmaking.CurrentLobbyRoomInfo.SelectedTraitPlayer);

                    if (member == null ||
                        (member.HasAttribute(Attribute.LOBBYSTATE) &&
                         ((UserLobbyState) Enum.Parse(typeof(UserLobbyState), member[Attribute.LOBBYSTATE].ToString()) !=
                          UserLobbyState.Ready)))
                    {
                        isDirty = true;
                        selectedTraitisValid = false;
                    }
                }
            }

            if (!selectedTraitisValid)
            {
                GameDatabase GameData = World.GetGameDatabase();

                // Find new trait user
                foreach (RoomUser user in GameplayServerLink.Room.Members)
                {
                    // Members are tried first, in room order; the first one who is Ready and whose
                    // selected hero has a leader skill takes the trait.
                    if (user.HasAttribute(Attribute.LOBBYSTATE) && (UserLobbyState)Enum.Parse(typeof(UserLobbyState), user[Attribute.LOBBYSTATE].ToString()) == UserLobbyState.Ready)
                    {
                        if (user.HasAttribute(Attribute.SELECTEDHEROID))
                        {
                            HeroData HD_U = GameData.GetHeroData(user[Attribute.SELECTEDHEROID].ToString());

                            if (HD_U != null && HD_U.Skills.ContainsKey(SkillComponent.SkillHudPositionId.LeaderSkill))
                            {
                                selectedTraitisValid = true;
                                isDirty = true;
                                TraitUser = user.FedId;
                                break;
                            }
                        }
                    }
                }

                if (!selectedTraitisValid)
                {
                    // Bots are searched only when no member qualifies. Bots get no lobby-state
                    // check, and the first one whose hero has a leader skill wins.
                    if (GameplayServerLink.Room.HasAttribute(Attribute.BOTS))
                    {
                        var abc = Json.LoadObject(GameplayServerLink.Room[Attribute.BOTS].ToString());

                        if (abc != null)
                        {
                            var botsArray = abc["bots"] as JArray;
                            if (botsArray != null)
                            {
                                foreach (JToken bot in botsArray)
                                {
                                    HeroData HD_B = GameData.GetHeroData(bot["selectedHeroId"]?.ToString());

                                    if (HD_B != null && HD_B.Skills.ContainsKey(SkillComponent.SkillHudPositionId.LeaderSkill))
                                    {
                                        selectedTraitisValid = true;
                                        isDirty = true;
                                        TraitUser = new Credential(CredentialType.fed_id, bot["fed_id"].ToString());
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (isDirty)
            {
                // This method does not check room ownership itself before sending.
                MoreAsync.FireAndForgetTask(UpdateCoopRoomLeaderTrait(TraitUser, CancellationToken));
            }
        }
        #endregion

        #region Privacy

        public void UpdateRoomPrivacy(bool isPrivate)
        {
            // A request made while one is in flight is dropped, not queued, so a quick second
            // toggle is lost.
            if (!isUpdatingPrivacy)
            {
                isUpdatingPrivacy = true;
                MoreAsync.FireAndForgetTask(UpdateRoomPrivacy(isPrivate, CancellationToken));
            }
        }

        private async Task UpdateRoomPrivacy(bool isPrivate, CancellationToken ct)
        {
            try
            {
                var body = new System.Collections.Generic.Dictionary<string, object>
                {
                    {"_isprivate", isPrivate ? 1 : 0 }
                };

                await GameplayServerLink.UpdateRoom(body, ct);

                ct.ThrowIfCancellationRequested();
                // The flag is cleared on success here and on any failure below, so a later request
                // can run.
                isUpdatingPrivacy = false;
            }
            catch (Exception)
            {
                isUpdatingPrivacy = false;
            }
        }

        #endregion

    }
}
