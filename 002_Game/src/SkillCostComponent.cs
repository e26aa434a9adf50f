/*
 * Measures how many draw calls and triangles each skill of a character adds on top of a baseline.
 * On post-start it subscribes to every activation event of every skill, disables the object of the
 * first active targeting component, takes a baseline snapshot and seeds four named records. Any
 * activation starts a fresh record for that skill. Each post-update adds the frame's stats until
 * enough frames show no extra draw calls. Ending a track stores the record under the skill
 * object's name and builds a semicolon-separated table of all records.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    class SkillCostComponent : Component
    {
        /// <summary>
        /// Number of frames to track after skill cast done
        /// </summary>
        public int UntrackDelay { get; set; } = 5;

        /// <summary>
        /// Record of the skill being tracked; meaningful only while currentSkill is non-null.
        /// </summary>
        private SkillCostData currentTrack;
        /// <summary>
        /// Baseline snapshot; only its max fields are subtracted from later readings.
        /// </summary>
        private SkillCostData calibratedTrack;
        private SkillComponent currentSkill;
        /// <summary>
        /// Latest finished record per skill object name; a new track under the same name replaces
        /// the old one.
        /// </summary>
        private Dictionary<string, SkillCostData> trackedData = new Dictionary<string, SkillCostData>();
        private string currentName = "";

        public bool isTracking => currentSkill != null;

        [Verb("Calibrate")]
        public void Calibrate()
        {
            // Update reads this each frame, so recalibrating mid-track changes the subtraction for
            // later frames but not the values already summed.
            calibratedTrack = new SkillCostData(World.RenderStats);
        }

        [Verb("Untrack"), VisibleIf(nameof(isTracking))]
        public void Untrack()
        {
            // Stores the running record just as a natural end does; when nothing is tracked,
            // SetTrack returns at once.
            SetTrack(null);
        }

        public override void OnPostStart()
        {
            var skillManager = GetComponent<CharacterComponent>().SkillManager;
            // All four events route to a Track overload, so activating any skill switches tracking
            // to that skill.
            skillManager.AllSkills.ForEach(skill =>
            {
                skill.OnSkillActivation += Track;
                skill.OnAutoAttackSkillActivation += Track;
                skill.OnSkillActivationWithArea += Track;
                skill.OnSkillActivationWithTarget += Track;
            });

            var targeting = skillManager.GameObject.AllActiveComponents.OfType<SkillTargetingComponent>().FirstOrDefault();
            if (targeting != null)
            {
                targeting.GameObject.Enabled = false;
            }

            // The baseline must exist before the seeded records below subtract it.
            Calibrate();

            // Add throws on a duplicate key, so these keys must not already be present. A skill
            // object with one of these names overwrites its seed.
            trackedData.Add("AutoAttackSkill", new SkillCostData(World.RenderStats, calibratedTrack));
            trackedData.Add("FirstSkill", new SkillCostData(World.RenderStats, calibratedTrack));
            trackedData.Add("SecondSkill", new SkillCostData(World.RenderStats, calibratedTrack));
            trackedData.Add("ThirdSkill", new SkillCostData(World.RenderStats, calibratedTrack));
        }

        public override void OnPostUpdate()
        {
            // Update returning true means the delay of baseline-equal frames was reached, which
            // ends the track.
            if (currentSkill != null && currentTrack.Update(World.RenderStats, calibratedTrack, UntrackDelay))
            {
                SetTrack(null);
            }
        }

        private void Track(object sender, SkillTriggerEventArgs e)
        {
            // A sender that is not a SkillComponent casts to null and ends the current track.
            SetTrack(sender as SkillComponent);
        }

        private void Track(object sender, SkillTriggerWithAreaEventArgs e)
        {
            SetTrack(sender as SkillComponent);
        }

        private void Track(object sender, SkillTriggerWithTargetEventArgs e)
        {
            SetTrack(sender as SkillComponent);
        }

        private void SetTrack(SkillComponent skill)
        {
            // A repeated activation of the tracked skill keeps the running record, and null while
            // idle stores nothing.
            if (currentSkill == skill)
                return;

            currentSkill = skill;
            if (currentSkill != null)
            {
                // Switching straight from one skill to another starts a new record without storing
                // the previous one; only the null branch stores.
                currentTrack = new SkillCostData(World.RenderStats, calibratedTrack);
                currentName = currentSkill.GameObject.Name;
            }
            else
            {
                if (trackedData.ContainsKey(currentName))
                    trackedData[currentName] = currentTrack;
                else
                    trackedData.Add(currentName, currentTrack);

                string data = string.Empty;
                data += "Skill Name;Max Draw Call;AVG Draw Calls;Max Triangles;AVG Triangles\n";
                foreach (var item in trackedData)
                {
                    // Averages are integer quotients taken in Update.
                    data += item.Key + ";" + item.Value.maxDrawCalls + ";" + item.Value.avgDrawCalls + ";" + item.Value.maxTriangles + ";" + item.Value.avgTriangles + "\n";
                }

                currentName = "";
            }
        }

        /// <summary>
        /// As a value type, storing currentTrack in the dictionary copies it, so later changes to
        /// currentTrack leave the stored record unchanged.
        /// </summary>
        struct SkillCostData
        {
            public int maxDrawCalls;
            public int totalDrawCalls;
            public int avgDrawCalls;
            public int maxTriangles;
            public int totalTriangles;
            public int avgTriangles;
            public int count;
            public int emptyCount;

            public bool Update(World.RenderStatsType stats, SkillCostData calibrator, int delay)
            {
                // Example: baseline max 100 and 130 draw calls now give 30. A record started at 30
                // (count 1) that gets 50 next becomes max 50, total 80, count 2, avg 40.
                int newMaxDrawCall = stats.DrawCalls - calibrator.maxDrawCalls;
                int newMaxTriangles = stats.Triangles - calibrator.maxTriangles;

                // Only the draw-call delta is tested, so the triangle delta of such a frame is
                // dropped.
                if (newMaxDrawCall == 0)
                {
                    ++emptyCount;
                    return emptyCount >= delay;
                }

                maxDrawCalls = GameMath.Max(maxDrawCalls, newMaxDrawCall);
                totalDrawCalls += newMaxDrawCall;
                maxTriangles = GameMath.Max(maxTriangles, newMaxTriangles);
                totalTriangles += newMaxTriangles;
                ++count;

                // Count is at least 1 here because ++count runs first, so the division cannot be
                // by zero.
                avgDrawCalls = totalDrawCalls / count;
                avgTriangles = totalTriangles / count;

                return false;
            }

            /// <summary>
            /// Absolute snapshot used as a baseline.
            /// </summary>
            public SkillCostData(World.RenderStatsType stats)
            {
                maxDrawCalls = stats.DrawCalls;
                avgDrawCalls = stats.DrawCalls;
                totalDrawCalls = stats.DrawCalls;
                maxTriangles = stats.Triangles;
                avgTriangles = stats.Triangles;
                totalTriangles = stats.Triangles;
                count = 1;
                emptyCount = 0;
            }

            /// <summary>
            /// The first reading counts as sample one of the average.
            /// </summary>
            public SkillCostData(World.RenderStatsType stats, SkillCostData calibrator)
            {
                maxDrawCalls = stats.DrawCalls - calibrator.maxDrawCalls;
                totalDrawCalls = stats.DrawCalls - calibrator.maxDrawCalls;
                avgDrawCalls = stats.DrawCalls - calibrator.maxDrawCalls;
                maxTriangles = stats.Triangles - calibrator.maxTriangles;
                totalTriangles = stats.Triangles - calibrator.maxTriangles;
                avgTriangles = stats.Triangles - calibrator.maxTriangles;
                count = 1;
                emptyCount = 0;
            }
        }
    }
}
