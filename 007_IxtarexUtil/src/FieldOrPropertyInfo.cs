using System;
using System.Reflection;

namespace Ixtarex.Util
{
	/// <summary>
	/// One view over a field or a property, so callers read and write either the same way.
	/// </summary>
	public class FieldOrPropertyInfo
	{
		public FieldOrPropertyInfo(MemberInfo member)
		{
			Member = member;
		}

		public MemberInfo Member { get; private set; }

		public string Name { get { return Member.Name; } }

		public Type FieldOrPropertyType
		{
			get
			{
				FieldInfo fieldInfo = Member as FieldInfo;
				return fieldInfo != null ? fieldInfo.FieldType : ((PropertyInfo)Member).PropertyType;
			}
		}

		/// <summary>
		/// False for a read-only or constant field and for a property without a setter.
		/// </summary>
		public bool Settable
		{
			get
			{
				FieldInfo fieldInfo = Member as FieldInfo;
				return fieldInfo != null ? !fieldInfo.IsInitOnly && !fieldInfo.IsLiteral : ((PropertyInfo)Member).CanWrite;
			}
		}

		public object GetValue(object instance)
		{
			FieldInfo field = Member as FieldInfo;
			return field != null ? field.GetValue(instance) : ((PropertyInfo)Member).GetValue(instance);
		}

		public void SetValue(object instance, object value)
		{
			FieldInfo field = Member as FieldInfo;
			if (field != null)
			{
				field.SetValue(instance, value);
			}
			else
			{
				((PropertyInfo)Member).SetValue(instance, value);
			}
		}

		public T GetCustomAttribute<T>() where T : Attribute
		{
			return Member.GetCustomAttribute<T>();
		}

		public override bool Equals(object obj)
		{
			FieldOrPropertyInfo other = obj as FieldOrPropertyInfo;
			return other != null && other.Member.Equals(Member);
		}

		public override int GetHashCode()
		{
			return Member.GetHashCode();
		}
	}
}
