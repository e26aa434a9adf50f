using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Places groups in a formation zone: rows across the zone's width (at most MaxInterval
	/// apart), the first row at the zone's centre and the next ones behind it (at most MaxDepth
	/// apart), each row centred.
	/// </summary>
	[Component("Game Specific/Formation Calculation")]
	public class FormationCalculationComponent : Component
	{
		readonly Dictionary<FormationZoneComponent, List<GameObject>> assigned = new Dictionary<FormationZoneComponent, List<GameObject>>();

		public Dictionary<GameObject, Vector3> CalculateFormationPositions(FormationZoneComponent zone, List<GameObject> members)
		{
			Dictionary<GameObject, Vector3> positions = new Dictionary<GameObject, Vector3>();
			for (int i = 0; i < members.Count; i++)
				positions[members[i]] = GetPosition(zone, i, members.Count);
			return positions;
		}

		/// <summary>
		/// The place of one member: the members of a zone take its places in the order they
		/// first ask.
		/// </summary>
		public Vector3 GetFormationPosition(FormationZoneComponent zone, GameObject member)
		{
			if (!assigned.TryGetValue(zone, out List<GameObject> members))
				assigned[zone] = members = new List<GameObject>();
			int index = members.IndexOf(member);
			if (index < 0)
			{
				members.Add(member);
				index = members.Count - 1;
			}
			return GetPosition(zone, index, Math.Max(members.Count, index + 1));
		}

		static Vector3 GetPosition(FormationZoneComponent zone, int index, int count)
		{
			float width = Math.Max(0f, zone.GetWidth());
			int perRow = Math.Max(1, (int)(width / Math.Max(zone.MaxInterval, 0.01f)) + 1);
			int rows = (count + perRow - 1) / perRow;
			int row = index / perRow;
			int inRow = Math.Min(perRow, count - row * perRow);
			float interval = inRow > 1 ? Math.Min(zone.MaxInterval, width / (inRow - 1)) : 0f;
			float depth = rows > 1 ? Math.Min(zone.MaxDepth, Math.Max(0f, zone.GetDepth()) / (rows - 1)) : 0f;
			float x = (index % perRow - (inRow - 1) / 2f) * interval;
			float z = -row * depth;
			GameObject go = zone.GameObject;
			return go.WorldPosition + go.Right * x + go.Front * z;
		}
	}
}
