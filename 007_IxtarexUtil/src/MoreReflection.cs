using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
	public static class MoreReflection
	{
		/// <summary>
		/// The assemblies loaded in the application domain, the dynamic ones left out.
		/// </summary>
		public static IEnumerable<Assembly> GetApplicationAssemblies()
		{
			return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic);
		}

		/// <summary>
		/// Fields first, then properties that are not indexers. A property inherited from a base
		/// class is taken as its declaring class has it, so a private setter there stays settable.
		/// </summary>
		public static IEnumerable<FieldOrPropertyInfo> GetFieldsOrProperties(this Type type, BindingFlags flags)
		{
			foreach (FieldInfo field in type.GetFields(flags))
			{
				yield return new FieldOrPropertyInfo(field);
			}
			foreach (PropertyInfo property in type.GetProperties(flags))
			{
				if (property.GetIndexParameters().Length == 0)
				{
					PropertyInfo declared = property.DeclaringType != type ? property.DeclaringType.GetProperty(property.Name, flags | BindingFlags.DeclaredOnly) : null;
					yield return new FieldOrPropertyInfo(declared ?? property);
				}
			}
		}

		/// <summary>
		/// The field or property of that name, or null. A property hidden with "new" in a subclass
		/// resolves to the most derived one.
		/// </summary>
		public static FieldOrPropertyInfo GetFieldOrProperty(Type type, string name, BindingFlags flags)
		{
			FieldInfo field = type.GetField(name, flags);
			if (field != null)
			{
				return new FieldOrPropertyInfo(field);
			}
			PropertyInfo property = type.GetProperties(flags).FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
			return property != null ? new FieldOrPropertyInfo(property) : null;
		}

		public static bool IsEnum(Type type)
		{
			return type != null && type.IsEnum;
		}

		/// <summary>
		/// Finds a type by its full name in every application assembly; null when none has it.
		/// </summary>
		public static Type GetType(string fullName)
		{
			if (string.IsNullOrEmpty(fullName))
			{
				return null;
			}
			Type type = Type.GetType(fullName);
			if (type != null)
			{
				return type;
			}
			foreach (Assembly assembly in GetApplicationAssemblies())
			{
				type = assembly.GetType(fullName);
				if (type != null)
				{
					return type;
				}
			}
			return null;
		}

		/// <summary>
		/// The name of the calling member.
		/// </summary>
		public static string GetCaller([CallerMemberName] string memberName = "")
		{
			return memberName;
		}
	}
}
