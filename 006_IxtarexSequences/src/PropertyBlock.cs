/*
 * A value block that reads a public instance field or property of the component that the script
 * owner finds by InstanceName and ClassName. Unlike GetPropertyBlock, it has no instance input.
 * Every Get looks the object and member up again. A missing object or member throws a
 * SequenceException naming it.
 */
using System.Reflection;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Gives on "get" the value of a field or property of the component of ClassName (and
	/// InstanceName) that the script owner finds.
	/// </summary>
	[SequenceBlock("Property", "Value")]
	public class PropertyBlock : ValueBlock
	{
		PropertyField propertyName;

		public PropertyBlock()
		{
			GetConnection = AddResult("get");
			PropertyName = "";
			ClassName = "";
			InstanceName = "";
		}

		/// <summary>
		/// Declared with new, so it hides the same-named base member. Code that holds this block as
		/// a ValueBlock does not see this "get" connection.
		/// </summary>
		public new Connection GetConnection { get; private set; }

		[BlockProperty]
		public PropertyField PropertyName
		{
			get { return propertyName; }
			set
			{
				propertyName = value;
				// The name is mirrored into the block's Text, so the block displays the member it
				// reads.
				Text = value.Value;
			}
		}

		[BlockProperty]
		public ClassField ClassName { get; set; }

		[BlockProperty]
		public InstanceField InstanceName { get; set; }

		public override object Get(IScriptContext context)
		{
			object obj = context.GetScriptOwner().GetGameObjectComponent(InstanceName.Value, ClassName.Value);
			if (obj == null)
			{
				throw new SequenceException(this, "Object " + ClassName.Value + " does not exist");
			}
			// The member is looked up on the found object's runtime type, not on ClassName's type.
			FieldOrPropertyInfo property = MoreReflection.GetFieldOrProperty(obj.GetType(), PropertyName.Value, BindingFlags.Public | BindingFlags.Instance);
			if (property == null)
			{
				throw new SequenceException(this, "Property " + ClassName.Value + "." + PropertyName.Value + " does not exist");
			}
			return property.GetValue(obj);
		}
	}
}
