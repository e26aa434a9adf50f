// Stand-in for the renderer: a named parameter of a material (or a global one of all materials), keeping its value.
using System;

namespace Ixtarex.Engine
{
	public class MaterialParameter
	{
		public MaterialParameter(string name, Type type)
		{
			Name = name;
			Type = type;
		}

		public string Name { get; private set; }

		public Type Type { get; private set; }

		public object Value { get; set; }

		public void SetValue(object value)
		{
			Value = value;
		}

		// Whether the material has the parameter (one asked for by name always is kept here).
		public bool IsValid => Name != null;

		public void SetTexture(string file)
		{
			Value = Texture.FromFile(file);
		}
	}
}
