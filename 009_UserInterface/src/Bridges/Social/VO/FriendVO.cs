/*
 * Holds one friend's display data, built either from a SocialDataObject through the base
 * constructor or directly from a ClanMember. The ClanMember path skips the base copying, so it
 * reads level, avatar, battle rating and MobaScore from CustomProperties, with defaults when a key
 * is absent. LoadFullChampion builds RepChampion on demand from the profile's champion lending for
 * this Id, and IsRepChampionLoaded records that a load was tried.
 */
using Ixtarex.OnlinePlatform;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Managers;

namespace UserInterface.Bridges.Social.VO
{
    public class FriendVO : SocialItemVO
    {
        public bool IsRepUnavailable { get; set; }

        public bool IsRepChampionLoaded { get; set; }
        public ChampionVO RepChampion { get; set; }
        public bool IsValidRep { get; set; }

        public FriendVO()
        {
        }

        public FriendVO(Game.SocialDataObject connection)
            : base(connection)
        {
            if (connection != null)
                this.Id = connection.FedId;					// safer then connection.ConnectionId			
        }

        public FriendVO(ClanMember rawData)
        {
            this.Id = rawData.FedId.FormattedCredential;
            this.FedID = rawData.FedId.FormattedCredential;			// used for the popup info window (the code is shared with other SocialItemVO's ) 

            this.Name = LocalizationManager.ApplyFontAsLengthEncode(rawData.Name);
            this.Level = rawData.CustomProperties.Get("_level", 0);
            this.Portrait = rawData.CustomProperties.Get("_avatar", string.Empty);

            this.BattleRating = rawData.CustomProperties.Get("_battle_rating", 0);
            // MobaScore falls back to 1000 when the property is missing, while level and battle
            // rating fall back to 0.
            this.MobaScore = rawData.CustomProperties.Get("_mobaScore", 1000);
            this.IsOnline = rawData.Online;
        }

        public bool SentGift { get; set; }

        public int? ArenaScore { get; set; }

        public int? MobaScore { get; set; }
        public string MobaLeagueImagePath { get; set; }

        public ChampionVO LoadFullChampion(RootManager root)
        {
            // With no root, nothing is built: the method returns whatever RepChampion already
            // holds and leaves IsRepChampionLoaded as it was.
            if (root == null)
                return RepChampion;

            // This flag is set before the build, so a lookup that yields no champion still counts
            // as loaded.
            this.IsRepChampionLoaded = true;

            RepChampion =
                root.GetBridge<UserInterface.Bridges.PlayerProfile.InventoryBridge>().CreateChampionVO(null, root.Profile.GetChampionLending(Id), true);
            if (RepChampion != null)
            {
                root.GetBridge<UserInterface.Bridges.PlayerProfile.InventoryBridge>().FillChampionSkillVO(RepChampion, root.Profile.GetChampionLending(Id));
                RepChampion.BattleRating = root.Stage.World.GetGlobalComponent<Game.MetaComponent>().GetChampionBattleRating(root.Profile.GetChampionLending(Id), null);
                RepChampion.UniqueID = -2;
            }
            return RepChampion;
        }
    }
}
