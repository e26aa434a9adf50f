using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The visual of a character (the object that holds its meshes and materials under the
	/// character), kept on the character's position.
	/// </summary>
	[Component("Game Specific/Visual Character Loader")]
	public class VisualCharacterLoaderComponent : Component
	{
		/// <summary>
		/// The graphics setting that lets characters be skinned on the GPU.
		/// </summary>
		public static bool UseGPUSkinning { get; set; }

		/// <summary>
		/// The object of the character's model: the first child that holds meshes.
		/// </summary>
		public GameObject Visual => GameObject.Children.FirstOrDefault(c => c.AllComponents.OfType<MeshComponent>().Any());

		public List<MeshComponent> Meshes => Visual?.AllComponents.OfType<MeshComponent>().ToList() ?? new List<MeshComponent>();

		public IEnumerable<MaterialComponent> Materials => Visual?.AllComponents.OfType<MaterialComponent>() ?? Enumerable.Empty<MaterialComponent>();

		/// <summary>
		/// Puts the visual on the character (on the ground of the nav mesh when asked to).
		/// </summary>
		public void UpdateVisualPosition(bool snapToNavMesh = true)
		{
			GameObject visual = Visual;
			if (visual == null)
				return;
			Vector3 position = GameObject.WorldPosition;
			NavMeshComponent navMesh = snapToNavMesh ? World.EnumerateActiveComponents<NavMeshComponent>().FirstOrDefault() : null;
			visual.WorldPosition = navMesh != null ? navMesh.SnapToNavMesh(position) : position;
			visual.WorldRotation = GameObject.WorldRotation;
		}
	}
}
