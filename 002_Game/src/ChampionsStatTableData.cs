/*
 * Holds one row of champion stats for a star value. Health, attack and defense are minimum and
 * maximum pairs, and the other stats are single values.
 */
namespace Game
{
    public struct ChampionsStatTableData
    {
        public int Star;
        public float MinHealth;
        public float MaxHealth;
        public float MinAttack;
        public float MaxAttack;
        public float MinDefense;
        public float MaxDefense;
        public float AttackSpeed;
        public float MoveSpeed;
        public float Range;
        public float CritRate;
        public float CritDamage;
        public float Accuracy;
        public float Resistance;
    }
}
