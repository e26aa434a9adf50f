using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The character's lane in a MOBA match: the lanes of its faction, and the one it walks.
	/// </summary>
	public partial class CharacterComponent
	{
		LaneComponent lane;

		/// <summary>
		/// The lane it walks; setting it moves the character from its old lane to the new one.
		/// </summary>
		public LaneComponent Lane
		{
			get { return lane; }
			set
			{
				if (lane == value)
					return;
				lane?.RemoveCharacter(this);
				lane = value;
				lane?.AddCharacter(this);
			}
		}

		public LaneComponent GetLane() => Lane;

		/// <summary>
		/// The lanes of the character's faction.
		/// </summary>
		public IEnumerable<LaneComponent> FindLanes()
		{
			return World.EnumerateActiveComponents<LaneComponent>().Where(l => l.Factions.Contains(Faction));
		}

		/// <summary>
		/// Joins the lane of its faction that passes closest to it.
		/// </summary>
		public void FindBestLane()
		{
			Lane = FindLanes().OrderBy(l => l.GetDistSq(GameObject.WorldPosition)).FirstOrDefault();
		}
	}
}
