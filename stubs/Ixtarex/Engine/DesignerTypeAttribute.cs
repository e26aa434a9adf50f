// Stand-in for the engine's editor attribute: the designer (editor view) a component is shown with.
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class DesignerTypeAttribute : Attribute
	{
		public DesignerTypeAttribute(Type designerType, string name, bool isDefault)
		{
			DesignerType = designerType;
			Name = name;
			IsDefault = isDefault;
		}

		public Type DesignerType { get; private set; }

		public string Name { get; private set; }

		public bool IsDefault { get; private set; }
	}
}
