using Ixtarex.Util;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Aspects;
using Ixtarex.Logs;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// Triggered if any faction player is in the radius defined for the trigger. 
    /// Available filters can be used to add additional checks on the players, for example you can impose conditions like: 
    /// gameb.FactionGrade.Equal(GradeOfFaction.PlayerFaction, 20).
    /// </summary>
    [Scriptable]
    [Component("Scripting/Trigger Player Radius", false)]
    public class TriggerPlayerRadiusComponent : TriggerPlayerComponent
    {
        private float radius;
        private float radiusSQ;

        /// <summary>
        /// The trigger's radius.
        /// </summary>
        [RadiusAttribute]
        public float Radius
        {
            get { return radius; }
            set
            {
                radius = value;
                // Storing the square lets IsInZone compare squared distances without a square
                // root. For example, a radius of 3 stores 9.
                radiusSQ = value * value;
            }
        }

        protected override bool IsInZone(Vector3 position)
        {
            // The comparison is strict, so a player exactly on the radius is outside. A radius of
            // 0 never triggers.
            if (Vector3.DistanceSq(position, GameObject.WorldPosition) < radiusSQ)
            {
                return true;
            }
            return false;
        }

    }
}
