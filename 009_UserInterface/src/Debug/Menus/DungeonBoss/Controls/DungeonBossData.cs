/*
 * Field-only records: a named entry holding a list of inner entries, each with difficulty, level,
 * energy cost and element text.
 */
using System.Collections.Generic;

namespace UserInterface.Debug.Menus.DungeonBoss.Controls
{
    internal class DungeonBossData
    {
        public List<DungeonBossInsideData> missionData;
        public string name = "";
    }

    internal class DungeonBossInsideData
    {
        public int Difficulty = 1;
        public int Level = 1;
        public int EnergyCost = 1;
        public string Element = "fire";
    }
}
