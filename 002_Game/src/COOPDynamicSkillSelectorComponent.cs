/*
 * Adds dynamic skills to the owning object from the active co-op preset. SkillSelector names an
 * entry in the preset's SkillList whose value is a table in the co-op database. Each row of that
 * table gives a SkillSlot and a SkillTemplate, which are passed to the skill manager. References
 * are fetched in OnCreate and the skills are added in OnPostStart.
 */
using Ixtarex.Engine;

namespace Game
{
    class COOPDynamicSkillSelectorComponent : Component
    {
        #region Public properties

        public string SkillSelector { get; set; }

        #endregion

        #region Private properties

        private SkillManagerComponent skillManager;

        private COOPModeComponent coopModeComponent;

        #endregion

        #region Public methods

        protected override void OnCreate()
        {
            base.OnCreate();

            skillManager = GetComponent<SkillManagerComponent>();

            coopModeComponent = World.GetGlobalComponent<COOPModeComponent>();
        }

        public override void OnPostStart()
        {
            base.OnPostStart();
            // No preset or an empty selector means no skills; a missing list entry or table is
            // also skipped silently.
            if (coopModeComponent.Preset == null || string.IsNullOrEmpty(SkillSelector))
                return;

            string skillTableName;
            if (coopModeComponent.Preset.SkillList.TryGetValue(SkillSelector, out skillTableName))
            {
                Database.Table skillTable;
                if (coopModeComponent.Database.Tables.TryGetValue(skillTableName, out skillTable))
                {
                    var skillSlotIndex = skillTable.GetFieldIndex("SkillSlot");
                    var skillTemplateIndex = skillTable.GetFieldIndex("SkillTemplate");
                    
                    foreach (var row in skillTable.Rows)
                    {
                        // The slot field is forced into the skill HUD position enum, and the
                        // template field is read as a string.
                        var skillSlot = Database.ForceConvert<SkillComponent.SkillHudPositionId>(row[skillSlotIndex]);
                        var skillTemplate = row[skillTemplateIndex] as string;
                        skillManager.AddDynamicSkill(skillTemplate, skillSlot);
                    }
                }
            }
        }

        #endregion
    }
}
