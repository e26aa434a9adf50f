using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// One skin of the object's skin manager: the criteria it answers (one value per criteria list of
	/// the manager) and the values it gives the materials of the parent object, by material name and
	/// property. Saving records the materials' current values, applying sets them back.
	/// </summary>
	[Component("Graphics/Skin", false)]
	public class SkinComponent : Component
	{
		public List<string> Criteria { get; set; } = new List<string>();

		public Dictionary<string, Dictionary<string, object>> Values { get; set; } = new Dictionary<string, Dictionary<string, object>>();

		// The materials a skin changes: those under the object.
		public static List<MaterialComponent> GetManagedMaterials(GameObject root)
		{
			return root == null ? new List<MaterialComponent>() : root.AllComponents.OfType<MaterialComponent>().ToList();
		}

		IEnumerable<MaterialComponent> Materials => GetManagedMaterials(GameObject?.Parent);

		public void Save()
		{
			foreach (MaterialComponent material in Materials)
			{
				if (material.Name == null)
					continue;
				var values = Values[material.Name] = new Dictionary<string, object>();
				foreach (string name in material.Material.GetParameters())
					values[name] = material.GetPropertyValue(name);
			}
		}

		public void Apply()
		{
			foreach (MaterialComponent material in Materials)
			{
				if (material.Name == null || !Values.TryGetValue(material.Name, out var values))
					continue;
				foreach (var value in values)
					material.SetPropertyValue(value.Key, value.Value);
			}
		}
	}
}
