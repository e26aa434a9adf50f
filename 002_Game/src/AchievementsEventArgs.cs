/*
 * Carries an id, an achievement name and its AchievementType for an achievement event, and the
 * parameterless constructor allows the properties to be filled in afterward.
 */
namespace Game
{
    public class AchievementsEventArgs
    {
        public string FedID { get; set; }
        public string AchiName { get; set; }
        public AchievementType Type { get; set; }

        
        public AchievementsEventArgs(string fedID, string name, AchievementType type  )
        {
            FedID = fedID;
            AchiName = name;
            Type = type;
        }

        public AchievementsEventArgs()
        { }
    }
}
