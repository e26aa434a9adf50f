namespace UserInterface.Menus.PowerUp
{
    public class PowerUpStat
    {
        /// <summary>
        /// Marks a missing value; as a float default it converts exactly to -2147483648, which
        /// callers can compare StatModified against.
        /// </summary>
        public const int INVALID_VALUE = int.MinValue;
        public string StatName
        {
            get;
            set;
        }
        public float StatValue
        {
            get;
            set;
        }
        public float StatModified
        {
            get;
            set;
        }

        /// <summary>
        /// Omitting modifiedValue leaves StatModified at that sentinel, not at value.
        /// </summary>
        public PowerUpStat(string name, float value, float modifiedValue = INVALID_VALUE)
        {
            StatName = name;
            StatValue = value;
            StatModified = modifiedValue;
        }
    }
}
