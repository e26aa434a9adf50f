/*
 * Plain data holder bundling level rewards, a multiplier, an ignore duration, a bool callback and
 * level data.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Engine;

namespace UserInterface.Menus.ActionResult
{
    public class VictoryAdsReplacementParams
    {
        public List<LevelRewardData> Rewards;
        public float Multiplier;
        public Time IgnoreDuration;
        public Action<bool> AdsReplacementCallback;
        public LevelData lvlData;
    }
}
