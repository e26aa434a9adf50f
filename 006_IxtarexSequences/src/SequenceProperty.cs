/*
 * Describes one named, typed value of a block. The value is either held in this object or read and
 * written through a field or property of the owning block via reflection, and a parameter
 * connection can supply it at run time instead. Writes notify the owning block and refresh its
 * connection, and the static ParseAs turns text into the value types blocks use. The generic
 * subclass only adds typed casts over the object-based members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
	public class SequenceProperty<T> : SequenceProperty
	{
		/// <summary>
		/// Starts at default(T), for example 0 for int or null for a class. The write goes through
		/// the setter, so an owning block is already notified during construction.
		/// </summary>
		public SequenceProperty (string name, Connection connection, Block instance = null) : base(typeof(T), name, connection, instance)
		{
			DefaultValue = default(T);
			ImmediateValue = DefaultValue;
		}
		
		public new T ImmediateValue
		{
			get
			{
				return (T)base.ImmediateValue;
			}
			set
			{
				base.ImmediateValue = value;
			}
		}

		public new T DefaultValue
		{
			get
			{
				return (T)base.DefaultValue;
			}
			set
			{
				base.DefaultValue = value;
			}
		}

		public new T Evaluate (IScriptContext context)
		{
			return (T)base.Evaluate (context);
		}
	}
	
	public class SequenceProperty
	{
		Block instance;
		object immediateValue;
		
		public SequenceProperty (Type type, string name, Connection connection = null, Block instance = null)
		{
			// Only Parameter connections are accepted, and passing a connection also turns
			// UseConnection on.
			if (connection != null && connection.Type != ConnectionType.Parameter)
			{
				throw new SequenceException("Invalid connection type for property");
			}

			Name = name;			
			UseConnection = connection != null;
			Connection = connection;
			PropertyType = type;		
			this.instance = instance;
		}
		
		/// <summary>
		/// Reflection-backed form: values live on the instance, and no connection is set.
		/// </summary>
		public SequenceProperty(FieldOrPropertyInfo propertyInfo, string propertyName, Type propertyType, Block instance)
		{
			PropertyInfo = propertyInfo;
            this.instance = instance;
			
			Name = propertyName;
			PropertyType = propertyType;
		}
		
		public string Name { get; private set;}
		
		public bool CanConnect { get { return Connection != null; } }
		public Type PropertyType {get; private set;}

		public FieldOrPropertyInfo PropertyInfo { get; private set; }
		
		public object ImmediateValue 
		{
			get
			{
				if (PropertyInfo != null)
				{
					return (PropertyInfo.GetValue(instance));
				}
				else
				{
					return immediateValue;
				}
			}
			set
			{
				if (PropertyInfo == null)
				{
					immediateValue = value;
				}
				else
				{
					// When backed by reflection, the stored value is left untouched, so
					// IsDefaultValue does not see this write.
					PropertyInfo.SetValue(instance, value);
				}
				
				// Only an owning block is told of the change; when UseConnection is set, its
				// connection for this name is fetched again first.
				if (instance != null)
				{
					if (UseConnection == true)
					{
						Connection = instance.UpdatePropertyConnection(Name);
					}
					instance.OnChanged();
				}
			}
		}

		public object Evaluate (IScriptContext context)
		{
			// The connection wins only when UseConnection is set and a connection exists;
			// otherwise the immediate value is returned.
			if (UseConnection && Connection != null)
				return Connection.GetValue (context);
			else
				return ImmediateValue;
		}
		
		public bool UseConnection { get; set; }
		public Connection Connection { get; private set; }
		public object DefaultValue {get; set;} 

		public void FromString (string str)
		{
			// Parsing follows PropertyType, and the result goes through the setter, so the owner
			// is notified.
			ImmediateValue = ParseAs(PropertyType, str);
		}
		
		public override string ToString ()
		{
			// A null ImmediateValue makes this throw.
			return ImmediateValue.ToString();
		}
		
		/// <summary>
		/// Exact type matches are tried first. Anything else is retried with its Nullable
		/// underlying type, so int? with 5 yields 5, while for a type that is not nullable
		/// GetUnderlyingType gives null and ParseAs returns null.
		/// </summary>
		public static object  ParseAs (Type type, string str)
		{
			if (type == null)
			{
				return null;
			}

			else if (type == typeof(string))
			{
				return str;
			}
			else if (type == typeof(string[]))
			{
				// Comma-separated items are trimmed: a, b gives the two items a and b.
				return str.Split (',').Select (s => s.Trim()).ToArray();
			}
			else if (type == typeof(List<string>))
			{
				return str.Split (',').Select (s => s.Trim()).ToList();
			}

			else if (type == typeof(int))
			{
				return int.Parse (str, CultureInfo.InvariantCulture);
			}
			
			else if (type == typeof(float))
			{
				return float.Parse (str, CultureInfo.InvariantCulture);
			}
			
			else if (type == typeof(bool))
			{
				return bool.Parse (str);
			}
			
			if (type == typeof(InstanceField))
			{
				return new InstanceField (str);
			}
			
			else if (type == typeof(ClassField))
			{
				return new ClassField (str);
			}
			
			else if (type == typeof(PropertyField))
			{
				return new PropertyField (str);
			}
						
			else if (type == typeof(MethodField))
			{
				return new MethodField (str);
			}
			
			else if (type == typeof(EventField))
			{
				return new EventField (str);
			}
			
			else if (type == typeof(EnumTypeField))
			{
				return new EnumTypeField (str);
			}
			
			else if (type == typeof(EnumValueField))
			{
				return new EnumValueField (str);
			}
			
			else if (MoreReflection.IsEnum(type))
			{
				// Enum.Parse matches member names case-sensitively.
				return Enum.Parse (type, str);
			}
			
			else 
			{
				return ParseAs ( Nullable.GetUnderlyingType (type), str); 
			}
		}
		
		/// <summary>
		/// Lists the types ParseAs handles directly, apart from string arrays, string lists and
		/// nullable types.
		/// </summary>
		public static bool CanParse (Type type)
		{
			return
				type == typeof(string) ||
				type == typeof(int) ||
				type == typeof(float) ||
				type == typeof(bool) ||
				type == typeof(InstanceField) ||
				type == typeof(ClassField) ||
				type == typeof(PropertyField) ||
				type == typeof(MethodField) ||
				type == typeof(EventField) ||
				type == typeof(EnumTypeField) ||
				type == typeof(EnumValueField) ||
				MoreReflection.IsEnum(type);
		}

		/// <summary>
		/// Compares the stored field, not a reflection-read value. An int property left at 0
		/// matches a default of 0, but after FromString with 5 it no longer does; null matches only
		/// null.
		/// </summary>
		public bool IsDefaultValue ()
		{
			if (immediateValue == null && DefaultValue == null)
			{
				return true;
			}
			else if (immediateValue == null || DefaultValue == null)
			{
				return false;
			}
			
			return immediateValue.Equals(DefaultValue);
		}
	}
}
