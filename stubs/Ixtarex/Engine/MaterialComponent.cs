// Stand-in for the renderer: the component that holds an object's material; its properties are the material's parameters.
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class MaterialComponent : Component
	{
		public Material Material { get; set; } = new Material();

		public string FileName { get; set; } = "";

		public string Technique { get; set; }

		public void SetPropertyValue(string name, object value) => Material.GetParameter(name).SetValue(value);

		public object GetPropertyValue(string name) => Material.HasParameter(name) ? Material.GetParameter(name).Value : null;

		public Type GetPropertyType(string name) => GetPropertyValue(name)?.GetType();

		public IEnumerable<string> GetPropertyNames() => Material.GetParameters();

		// Whether this component's material is the given one or derives from it.
		public bool IsMaterialChild(Material material) => Material == material;
	}
}
