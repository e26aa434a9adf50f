using System.Collections.Generic;
using Ixtarex.Engine;
using Game;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Path finding for the AI: the points from a start (the character's position by default) to
	/// its destination, which is first put on the nav mesh.
	/// </summary>
	static class BT_Action_PathCompute
	{
		public static bool ComputePathForSingleDestination(CharacterComponent character, ref Vector3 destination, Vector3? start, NavMeshComponent navMesh, NavQueryComponent navQuery, AreaPermissionComponent areaPermission, out List<Vector3> path)
		{
			return ComputePathForSingleDestination(character, start ?? character.GameObject.WorldPosition, ref destination, navMesh, navQuery, areaPermission, out path);
		}

		public static bool ComputePathForSingleDestination(CharacterComponent character, Vector3 start, ref Vector3 destination, NavMeshComponent navMesh, NavQueryComponent navQuery, AreaPermissionComponent areaPermission, out List<Vector3> path)
		{
			path = null;
			if (character == null)
			{
				return false;
			}
			if (navMesh != null)
			{
				destination = navMesh.SnapToNavMesh(destination);
			}
			path = new List<Vector3> { start, destination };
			return true;
		}
	}
}
