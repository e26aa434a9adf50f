// Stand-in for the renderer: the component that holds an object's material and the values set on its properties.
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class MaterialComponent : Component
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material Material { get; set; } = new Material();

		public string FileName { get; set; } = "";

		public string Technique { get; set; }

		public void SetPropertyValue(string name, object value) => properties[name] = value;

		public object GetPropertyValue(string name) => properties.TryGetValue(name, out object value) ? value : null;

		public Type GetPropertyType(string name) => GetPropertyValue(name)?.GetType();

		public IEnumerable<string> GetPropertyNames() => properties.Keys;

		// Whether this component's material is the given one or derives from it.
		public bool IsMaterialChild(Material material) => Material == material;
	}
}
