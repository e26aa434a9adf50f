/*
 * An action block that writes to a public instance field or property by name and then continues
 * through "out". Each run first resolves the target. If the instance connection is linked, its
 * value is used. Otherwise the script owner's component of InstanceName and ClassName is used. It
 * then looks the member up on that object's runtime type, reads "value" and assigns it. A missing
 * object or member throws a SequenceException before anything is written.
 */
using System;
using System.Reflection;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Writes "value" to a field or property of the linked instance, or of the script owner's
	/// component of ClassName and InstanceName, then goes on through "out".
	/// </summary>
	[SequenceBlock("Set property", "Action")]
	public class SetPropertyBlock : ActionBlock
	{
		protected Type classType;
		protected object obj;
		protected FieldOrPropertyInfo property;

		public SetPropertyBlock()
		{
			InConnection = AddInput("in");
			OutConnection = AddOutput("out");
			InstanceConnection = AddInstance("instance");
			// Typed as object so any value can be linked. Whether the value fits the member's type
			// is not checked here.
			ValueConnection = AddParameter("value", typeof(object));
			ClassName = "";
			PropertyName = "";
			InstanceName = "";
		}

		public Connection InConnection { get; private set; }
		public Connection OutConnection { get; private set; }
		public Connection InstanceConnection { get; private set; }
		public Connection ValueConnection { get; private set; }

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
			// A null object leaves property null, which the check below turns into an exception.
			property = obj == null ? null : MoreReflection.GetFieldOrProperty(obj.GetType(), PropertyName.Value, BindingFlags.Public | BindingFlags.Instance);
			if (throwException && property == null)
			{
				throw new SequenceException(this, "Property " + ClassName.Value + "." + PropertyName.Value + " does not exist");
			}
		}

		protected void OnInstanceNameChanged()
		{
			OnChanged();
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			ResolveProperty(context);
			// The value is fetched only after the target resolves, so a failed lookup throws
			// without evaluating the value input.
			property.SetValue(obj, ValueConnection.GetValue(context));
			// "out" is set on the result only when the write didn't throw.
			result.Set(OutConnection);
		}
	}
}
