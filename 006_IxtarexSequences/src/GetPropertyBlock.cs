/*
 * A value block that reads a public instance field or property by name each time Get runs.
 * ResolveProperty chooses the target object. If the instance connection is linked, its value is
 * used. Otherwise the script owner's component named by InstanceName and ClassName is used. It
 * then looks PropertyName up on that object's runtime type. Resolution repeats on every Get, so a
 * changed target or name is picked up at once.
 */
using System;
using System.Reflection;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Gives on "get" a field or property of the linked instance, or of the script owner's
	/// component of ClassName and InstanceName.
	/// </summary>
	[SequenceBlock("Get property", "Value")]
	public class GetPropertyBlock : ValueBlock
	{
		protected Type classType;
		protected object obj;
		protected FieldOrPropertyInfo property;

		public GetPropertyBlock()
		{
			InstanceConnection = AddInstance("instance");
			ResultConnection = AddResult("get");
			ClassName = "";
			PropertyName = "";
			InstanceName = "";
		}

		public Connection InstanceConnection { get; private set; }
		public Connection ResultConnection { get; private set; }

		[BlockProperty]
		public ClassField ClassName { get; set; }

		[BlockProperty]
		public PropertyField PropertyName { get; set; }

		[BlockProperty]
		public InstanceField InstanceName { get; set; }

		public override void Init()
		{
			base.Init();
			classType = SequenceReflection.Instance.GetType(ClassName.Value);
		}

		protected virtual void ResolveProperty(IScriptContext context, bool throwException = true)
		{
			obj = InstanceConnection.Connected
				? InstanceConnection.GetValue(context)
				: context.GetScriptOwner().GetGameObjectComponent(InstanceName.Value, ClassName.Value);
			// The member is looked up on the object's runtime type, not on ClassName's type. A
			// null object leaves property null.
			property = obj == null ? null : MoreReflection.GetFieldOrProperty(obj.GetType(), PropertyName.Value, BindingFlags.Public | BindingFlags.Instance);
			if (throwException && property == null)
			{
				// Also thrown when no object was found at all, because that leaves property null
				// as well.
				throw new SequenceException(this, "Property " + ClassName.Value + "." + PropertyName.Value + " does not exist");
			}
		}

		protected void OnInstanceNameChanged()
		{
			OnChanged();
		}

		public override object Get(IScriptContext context)
		{
			ResolveProperty(context);
			return property.GetValue(obj);
		}
	}
}
