/*
 * Marks an achievement completed when a buff whose Id equals BuffId is added, or is removed with
 * ForcedRemoval set. Its two handlers are attached to buff events from outside.
 */
using Ixtarex.Aspects;
using Ixtarex.Sequences;

namespace Game

{
    [Scriptable]
    [Ixtarex.Engine.Component("Gameplay/Achievements/ActionAchievement", false)]
    public class ActionAchievementComponent : Ixtarex.Engine.Component, Ixtarex.Aspects.IFastAccess
    {
        public enum AchievementEventType { OnRemove, OnAdd }

        public string AchievementId { get; set; }
        public string BuffId { get; set; }
        public AchievementEventType Event { get; set; }
        /// <summary>
        /// Only ever set to true and never reset, so later events leave it completed.
        /// </summary>
        public bool Completed { get; private set; }

        public void OnRemoveBuff(object sender, BuffComponent.BuffEventArgs e)
        {
            // A removal that is not forced leaves Completed unchanged, even for a matching buff.
            if (e.Buff.Id == this.BuffId && e.ForcedRemoval)
                Completed = true;
        }

        public void OnAddBuff(object sender, BuffComponent.BuffEventArgs e)
        {
            if (e.Buff.Id == this.BuffId )
                Completed = true;

        }
    }
}
