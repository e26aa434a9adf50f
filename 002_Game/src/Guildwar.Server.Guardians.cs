/*
 * Guild war guardian handlers on the player profile: one loads an opponent's defense loadout and
 * display name for a match, two store the selected skills of the attack or defense guardian, and
 * one upgrades guardian skill rows by spending currency. The three remote-request handlers forward
 * the call when ShouldInvoke is set, and otherwise apply the change locally and then call
 * PostTransaction. Upgrades change the attack guardian and then give the defense guardian a new
 * copy of its LevelsPerRow list, so both guardians keep the same levels.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.Collections;
using Ixtarex.Engine.Math;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading;
using Game.Tracking;
using Game.Utilities;

namespace Game
{
    public partial class PlayerProfileComponent : MainProfileComponent 
    {
        /// <summary>
        /// Checks run in order: an empty id gives InvalidMission, a null download gives
        /// FailedToRetreiveOpponent, and an unusable hero gives InvalidTeam; the result fields are
        /// filled only if SubStatus still equals Success after these checks.
        /// </summary>
        private async Task<GetGuildWarOpponentLoadoutResult> HandleSearchGuildWarOpponentRequest(string opponentFedId, CancellationToken ct)
        {
            GetGuildWarOpponentLoadoutResult result = new GetGuildWarOpponentLoadoutResult();
            if (string.IsNullOrEmpty(opponentFedId))
            {
                result.SubStatus = StartMissionStatus.InvalidMission;
                return result;
            }

            // Stays null when the storage service or matcher component is missing or no profile
            // comes back, and the result then carries a null name.
            string opponentName = null;

            var guildwarOpponentLoadout = await DownloadGuildwarDefenseLoadoutAsync(ct, opponentFedId);
            ct.ThrowIfCancellationRequested();

            if (guildwarOpponentLoadout == null)
            {
                result.SubStatus = StartMissionStatus.FailedToRetreiveOpponent;
                return result;
            }

            var storage_svc = Session.GetService<StorageService>();
            var world = World;
            var matcherComponent = world.GetGlobalComponent<MatcherComponent>();
            
            if (storage_svc != null && matcherComponent != null)
            {
                // Produces the two JSON paths joined by a comma, though only PlayerName is read
                // from the reply.
                string fields_to_retrieve = string.Format("{0},{1}", "_dhc.snapshot.PlayerName", "_dhc.snapshot.DefenseTeamId");
                
                string json_result = await storage_svc.GetBatchProfiles(opponentFedId, fields_to_retrieve, ct);
                ct.ThrowIfCancellationRequested();

                List<JObject> result_obj_list = JsonConvert.DeserializeObject<List<JObject>>(json_result);
                // An empty list leaves the name null; a profile without a PlayerName token gives
                // an empty string instead.
                if (result_obj_list.Count>0)
                {
                    var match_result_obj = result_obj_list[0];//Should only have 1 (should have requested only 1)
                    opponentName = match_result_obj.SelectToken("_dhc.snapshot.PlayerName")?.ToObject<string>() ?? string.Empty;
                }
            }
            // Flattens the champions of every hero collection, so heroes from both rounds are
            // checked; the first unknown or non-combat hero sets InvalidTeam and stops the loop.
            foreach (var heroHolder in guildwarOpponentLoadout.HeroCollectionList.SelectMany(x => x.Champions))
            {
                var heroData = gameDatabase.GetHeroData(heroHolder.Hero.HeroID);
                if (heroData == null || !heroData.CanBeUsedInCombat)
                {
                    result.SubStatus = StartMissionStatus.InvalidTeam;
                    break;
                }
            }

            if (result.SubStatus == StartMissionStatus.Success)
            {
                // Index 0 is round 1 and index 1 is round 2, so the loadout must hold at least two
                // collections.
                result.Round1SpawnInfos = guildwarOpponentLoadout.HeroCollectionList[0];
                result.Round2SpawnInfos = guildwarOpponentLoadout.HeroCollectionList[1];
                result.DefenseGuardiansSkills = guildwarOpponentLoadout.DefenseGuardianSkills;
                result.OpponentName = opponentName;
            }

            return result;
        }

        [RemoteRequestHandler("SetAttackGuardianSkillsRequest")]
        private async Task<SetGuardianSkillsResponse> SetAttackGuardianSkillsRequest(List<string> skillIDs)
        {
            var remoteRequest = this.RemoteRequest("SetAttackGuardianSkillsRequest");
            if (remoteRequest.ShouldInvoke)
            {
                return (SetGuardianSkillsResponse)await remoteRequest.InvokeAsync(new object[] { skillIDs });
            }
            // PostTransaction runs after SetGuardianSkills whatever status that call returns.
            var result = SetGuardianSkills(GuildWarAttackGuardian, skillIDs);
            await PostTransaction(CancellationToken);
            return result;
        }

        [RemoteRequestHandler("SetDefenseGuardianSkillsRequest")]
        private async Task<SetGuardianSkillsResponse> SetDefenseGuardianSkillsRequest(List<string> skillIDs)
        {
            var remoteRequest = this.RemoteRequest("SetDefenseGuardianSkillsRequest");
            if (remoteRequest.ShouldInvoke)
            {
                return (SetGuardianSkillsResponse)await remoteRequest.InvokeAsync(new object[] { skillIDs });
            }
            // Same flow as the attack handler, applied to the defense guardian.
            var result = SetGuardianSkills(GuildWarDefenseGuardian, skillIDs);
            await PostTransaction(CancellationToken);
            return result;
        }

        [RemoteRequestHandler("UpgradeGuardianRequest")]
        private async Task<UpgradeGuardianResponse> UpgradeGuardianRequest()
        {
            var remoteRequest = this.RemoteRequest("UpgradeGuardianRequest");
            if(remoteRequest.ShouldInvoke)
            {
                return (UpgradeGuardianResponse)await remoteRequest.InvokeAsync(new object[0]);
            }

            var result = new UpgradeGuardianResponse()
                {
                    UpgradeGuardianStatus = UpgradeGuardianResponse.UpgradeGuardianResponseStatus.Success,
                };
            // A null row means nothing is left to upgrade, which is reported as MaxLevel with no
            // spending.
            int? rowToUpgrade = FindGuardianSkillRowToUpgrade(GuildWarAttackGuardian);
            if(rowToUpgrade == null)
            {
                result.UpgradeGuardianStatus = UpgradeGuardianResponse.UpgradeGuardianResponseStatus.MaxLevel;
            }
            else
            {
                // ElementAtOrDefault yields 0 for a row past the end of the list, meaning the row
                // is still locked; for example, LevelsPerRow [3,2] with row 2 gives level 0 and
                // the cost GuardianUpgradeCost[0][2].
                int levelAtRow = GuildWarAttackGuardian.LevelsPerRow.ElementAtOrDefault(rowToUpgrade.Value);
                if(!HasEnoughCurrency(guildWarDataComponent.GuardianUpgradeCost[levelAtRow][rowToUpgrade.Value]))
                {
                    result.UpgradeGuardianStatus = UpgradeGuardianResponse.UpgradeGuardianResponseStatus.NotEnoughCurrency;
                }
                else
                {
                    // Level 0 is logged as an unlock and higher levels as upgrades; row 2 at level
                    // 0 produces the label "Row2Level01".
                    SpendCurrency(
                        guildWarDataComponent.GuardianUpgradeCost[levelAtRow][rowToUpgrade.Value],
                        levelAtRow == 0 ? SpendAction.UNLOCK : SpendAction.UPGRADE,
                        Screen.GUARDIAN_UPGRADE, "Row" + rowToUpgrade + "Level" + levelAtRow + "1");

                    if(levelAtRow > 0)
                    {
                        // An unlocked row is raised in place, and the defense guardian then gets a
                        // fresh copy of the attack guardian's list.
                        int _ = ++GuildWarAttackGuardian.LevelsPerRow[rowToUpgrade.Value];
                        GuildWarDefenseGuardian.LevelsPerRow = GuildWarAttackGuardian.LevelsPerRow.ToList();
                    }
                    else
                    {
                        // Appending puts the new level 1 at the row index only when rowToUpgrade
                        // equals the current list count, so rows unlock in order; both guardians
                        // also select the row's first skill.
                        GuildWarAttackGuardian.LevelsPerRow.Add(levelAtRow + 1);
                        GuildWarDefenseGuardian.LevelsPerRow = GuildWarAttackGuardian.LevelsPerRow.ToList();
                        GuildWarAttackGuardian.SelectedSkills.Add(guildWarDataComponent.GetSkillsForRow(rowToUpgrade.Value)[0].SkillID);
                        GuildWarDefenseGuardian.SelectedSkills.Add(guildWarDataComponent.GetSkillsForRow(rowToUpgrade.Value)[0].SkillID);
                    }

                    // Reached only after currency is spent, so MaxLevel and NotEnoughCurrency
                    // replies post no transaction.
                    await PostTransaction(CancellationToken);
                }
            }

            return result;
        }
    }
}
