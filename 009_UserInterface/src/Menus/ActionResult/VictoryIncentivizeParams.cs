/*
 * Parameter bundle that VictoryIncentivizeRewards copies into its own properties in OnPush when
 * pushed with this type.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Engine;

namespace UserInterface.Menus.ActionResult
{
    public class VictoryIncentivizeParams
    {
        public List<LevelRewardData> Rewards;
        public float Multiplier;
        public Time IgnoreDuration;
        public Action<bool> IncentivizeCallback;
    }
}
