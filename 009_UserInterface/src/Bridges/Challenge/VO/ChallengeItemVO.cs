/*
 * Turns an AchievementData record into a challenge list entry by copying its ids, text ids, icon
 * and progress counts, mapping its state to completed and claimed flags, parsing the menu
 * redirection name, and building reward view objects. Champion rewards for the same hero are
 * merged into one entry whose amount counts them.
 */
using System.Collections.Generic;
using System.Linq;
using Game;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Bridges.Challenge.VO
{
    public class ChallengeItemVO : VariableObject
    {
        public string                      Id                     { get; set; }
        public int                         ChapterId              { get; set; }
        public int                         Index                  { get; set; }
        public UserInterface.Managers.RedirectionType Type                   { get; set; }
        public List<RewardVO>              Rewards                { get; set; } = new List<RewardVO>();
        public bool                        IsCompleted            { get; set; }
        public bool                        IsClaimed              { get; set; }
        public bool                        IsSpecial              { get; set; }
        public bool                        IsReady                { get; set; }
        public bool                        IsNew                  { get; set; }
        public bool                        IsInProgress           { get; set; }
        public uint                        CurrentCount           { get; set; }
        public uint                        GoalCount              { get; set; }
        public string                      TitleStrId             { get; set; }
        public string                      RepresentIcon          { get; set; }
        public int                         RepresentRewardAmount  { get; set; }
        public string                      DescriptionStrId       { get; set; }
        public AchievementData             RawData                { get; set; }
		
		public ChallengeItemVO()
		{
			
		}

        public ChallengeItemVO(AchievementData rawData,
            InventoryBridge inventoryBridge)
        {
			Id = rawData.Id;
            GoalCount = rawData.RequiredAmount;
            CurrentCount = rawData.progression;
			TitleStrId = rawData.StringIdTitle;
			DescriptionStrId = rawData.StringIdDesc;
            RepresentIcon = rawData.OverrideIcon;
            IsNew = rawData.IsNew;
            RepresentRewardAmount = rawData.OverrideCount;
            RawData = rawData;

            // Completed sets only IsCompleted, Claimed sets both flags, and any other state leaves
            // both false.
            switch (rawData.state)
            {
                case AchievementState.State.Completed:
                    IsCompleted = true;
                    break;

                case AchievementState.State.Claimed:
                    IsCompleted = true;
                    IsClaimed = true;
                    break;
            }
            UserInterface.Managers.RedirectionType parsedValue;
            // A failed parse leaves parsedValue at the enum's default, which the next line
            // replaces with None.
            System.Enum.TryParse<UserInterface.Managers.RedirectionType>(rawData.MenuRedirection, out parsedValue);
            Type = parsedValue;
            if(Type == default(Managers.RedirectionType)) { Type = Managers.RedirectionType.None; }

			foreach (var rewardVO in rawData.Rewards)
            {
                var reward = new RewardVO(rewardVO, inventoryBridge);
                // Each champion reward counts as 1; an earlier entry for the same hero is removed
                // and its amount added, so three rewards for one hero end as a single entry with
                // Amount 3 at the list's end.
                if (reward.Type == RewardType.Champion)
                {
                    reward.Amount = 1;
                    var champShard = Rewards.Find(x => x.ChampionVO != null && x.ChampionVO?.HeroID == reward.ChampionVO.HeroID);
                    if (champShard != null)
                    {
                        Rewards.Remove(champShard);
                        reward.Amount = champShard.Amount + 1;
                    }
                }

                Rewards.Add(reward);
            }
        }

        public bool CheckIfFullscreenClaim()
        {
            // True unless there is exactly one reward; an empty list also gives true, and a single
            // reward decides by its own IsFullScreenClaim.
            return (Rewards.Count != 1 || Rewards.ElementAtOrDefault(0).IsFullScreenClaim);
        }
    }
}
