/*
 * Base of every sequence block: it owns a list of named connections and a name-keyed set of
 * properties. On construction, public members marked [BlockProperty] are found by reflection,
 * cached per runtime type, and wrapped in fresh SequenceProperty objects for each instance. Every
 * block starts with an "_info" connection. Subclasses then add typed connections and properties
 * through the protected Add helpers, and UpdatePropertyConnection and RefreshConnections reshape
 * the connection list later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Collections.Concurrent;

using Ixtarex.Util;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
	public abstract class Block
	{
		List<Connection> connections;
		Dictionary<string, SequenceProperty> properties;
        Connection infoConnection;

		public Block()
		{
			connections = new List<Connection>();
			createStaticProperties();

            this.DisableOnChangeEvent = false;

            this.InfoConnection = new Connection("_info", this, ConnectionType.Info);
            connections.Add(InfoConnection);
		}

        /// <summary>
        /// Reflection result for one [BlockProperty] member: the member itself, the name it is
        /// registered under, and its type.
        /// </summary>
        class PropertyTypeInfo
        {
            public FieldOrPropertyInfo Property { get; set; }
            public string PropertyName { get; set; }
            public Type PropertyType { get; set; }
        }
        /// <summary>
        /// Shared by all instances and threads and keyed by runtime block type, so later instances
        /// of a type skip the reflection scan.
        /// </summary>
        private static ConcurrentDictionary<Type, List<PropertyTypeInfo>> staticPropertiesCache = new ConcurrentDictionary<Type, List<PropertyTypeInfo>>();

        private void createStaticProperties()
        {
            List<PropertyTypeInfo> propertiesInfo;
            // GetType() is the runtime type, so members declared on derived classes are found even
            // though this runs in the base constructor.
            if (!staticPropertiesCache.TryGetValue(this.GetType(), out propertiesInfo))
            {
                propertiesInfo = new List<PropertyTypeInfo>();
                var fieldsOrProperties = MoreReflection.GetFieldsOrProperties(this.GetType(), BindingFlags.Instance | BindingFlags.Public);
                foreach (var f in fieldsOrProperties)
                {
                    BlockPropertyAttribute propertyAttribute = f.GetCustomAttribute<BlockPropertyAttribute>();
                    if (propertyAttribute != null)
                    {
                        // The attribute's Name wins over the member name; members whose resulting
                        // name is empty are skipped.
                        string propertyName = propertyAttribute.Name ?? f.Name;
                        if (!string.IsNullOrEmpty(propertyName))
                        {
                            propertiesInfo.Add(new PropertyTypeInfo() { Property = f, PropertyName = propertyName, PropertyType = f.FieldOrPropertyType });
                        }
                    }
                }

                // If another thread cached this type first, TryAdd keeps that entry and this
                // thread uses its own equal list.
                staticPropertiesCache.TryAdd(this.GetType(), propertiesInfo);
            }
            
            properties = new Dictionary<string, SequenceProperty>(propertiesInfo.Count);
            for (int i = 0; i < propertiesInfo.Count; i++)
            {
                var info = propertiesInfo[i];
                // Each instance gets its own SequenceProperty objects bound to this block; only
                // the member metadata is shared.
                SequenceProperty seqProp = new SequenceProperty(info.Property, info.PropertyName, info.PropertyType, this);
                // Dictionary.Add throws if two members resolve to the same name.
                properties.Add(info.PropertyName, seqProp);
            }
        }
		
		public virtual void Init()
		{
		}

        public virtual void OnStop(IScriptContext context)
        {

        }

		/// <summary>
		/// Connections are appended in creation order, which is the order GetConnection searches;
		/// names are not checked for duplicates.
		/// </summary>
		protected Connection AddConnection(String name, ConnectionType type, Type dataType = null, bool optional = false)
		{
			Connection connection = new Connection(name, this, type, dataType, optional);
			connections.Add(connection);
			OnChanged();
			return connection;
		}

		/// <summary>
		/// Raises OnConnectionRemoved but not OnChanged; callers that need OnChanged call it
		/// themselves, as UpdatePropertyConnection does.
		/// </summary>
		protected void RemoveConnection(Connection connection)
		{
			connections.Remove(connection);
            OnConnectionRemoved(connection);
		}

		protected Connection AddInput(String name)
		{
			return AddConnection(name, ConnectionType.Input);
		}

		protected Connection AddFlowInput(String name)
		{
			return AddConnection(name, ConnectionType.FlowInput);
		}

		protected Connection AddOutput(String name)
		{
			return AddConnection(name, ConnectionType.Output);
		}

		protected Connection AddFlowOutput(String name)
		{
			return AddConnection(name, ConnectionType.FlowOutput);
		}

		protected Connection AddEventOutput(String name)
		{
			return AddConnection(name, ConnectionType.EventOutput);
		}


		/// <summary>
		/// Instance connections default to optional, unlike parameters.
		/// </summary>
		protected Connection AddInstance(String name, bool optional = true)
		{
			return AddConnection(name, ConnectionType.Instance, optional: optional);
		}

		protected Connection AddParameter(String name, Type type, bool optional = false)
		{
			return AddConnection(name, ConnectionType.Parameter, dataType: type, optional: optional);
		}

		protected Connection AddResult(String name, Type type = null)
		{
			return AddConnection(name, ConnectionType.Result, dataType: type);
		}
			
		/// <summary>
		/// Added names share one dictionary with the reflected [BlockProperty] names, so reusing
		/// any existing name makes Add throw.
		/// </summary>
		protected SequenceProperty<T> AddProperty<T>(String name, Connection parameterConnection)
		{
			SequenceProperty<T> property = new SequenceProperty<T>(name, parameterConnection, this);
			properties.Add (name, property);
			OnChanged();
			return property;
		}

		protected SequenceProperty<T> AddProperty<T>(String name, bool createConnection = true, bool optional = false)
		{
			// With createConnection false the property has no parameter connection.
			Connection parameterConnection = createConnection ? AddParameter (name, typeof(T), optional) : null;

			SequenceProperty<T> property = new SequenceProperty<T>(name, parameterConnection, this);
			properties.Add (name, property);
			OnChanged();
			return property;
		}

		protected SequenceProperty AddProperty(Type type, String name, Connection parameterConnection)
		{
			SequenceProperty property = new SequenceProperty(type, name, parameterConnection, null);
			properties.Add (name, property);
			OnChanged();
			return property;
		}

		protected SequenceProperty AddProperty(Type type, String name, bool createConnection = true, bool optional = false)
		{
			Connection parameterConnection = createConnection ? AddParameter (name, type, optional) : null;

			SequenceProperty property = new SequenceProperty(type, name, parameterConnection, null);
			properties.Add (name, property);
			OnChanged();
			return property;
		}

		public SequenceProperty GetProperty(string name)
		{
			// Returns null when no property has that name.
			return properties.GetValueOrDefault(name);
		}

		/// <summary>
		/// Keeps a parameter connection only while the property holds its default value: one is
		/// added if missing, and an existing one is removed once the value differs. Returns the
		/// connection now present, or null. Nothing changes when no property has that name.
		/// </summary>
		public Connection UpdatePropertyConnection(string name)
		{
			SequenceProperty sProperty = GetProperty(name);

			Connection connection = GetConnection(name);

			if (sProperty != null)
			{
				if (sProperty.IsDefaultValue())
				{
					if (connection == null)
					{
						connection = AddParameter(name, sProperty.PropertyType, false);
						OnChanged();
					}
				}
				else
				{
					if (connection != null)
					{
						RemoveConnection(connection);
						connection = null;
						OnChanged();
					}
				}
			}

			return connection;
		}

		/// <summary>
		/// Linear search; with duplicate names the earliest-added connection wins, and null is
		/// returned if none matches.
		/// </summary>
		public Connection GetConnection(String name)
		{
			for (int i = 0; i < connections.Count; i++) 
			{
				Connection connection = connections [i];
				if (connection.Name == name) {
					return connection;
				}
			}

			return null;
		}

		public IEnumerable<Link> GetAllOutputLinks()
		{
			// Evaluated lazily, so it reflects the connections present at enumeration time.
			return Connections.Where(c => c.IsOutput).SelectMany(c => c.Links);
		}

		/// <summary>
		/// Adopts connectionsList as the new connection list. Entries whose name matches a current
		/// connection are swapped for that existing object, so its state, such as links, is kept.
		/// Current connections missing from the new list are removed through RemoveConnection. The
		/// info connection is dropped too unless the list has an "_info" entry, and the caller's
		/// list object itself becomes the block's list.
		/// </summary>
		protected void RefreshConnections(List<Connection> connectionsList)
		{
            for (int i = 0; i < connectionsList.Count; i++)
            {
                var newConnection = connections.FirstOrDefault(c => c.Name == connectionsList[i].Name);
                if (newConnection != null)
                    connectionsList[i] = newConnection;
            }

            // Iterates a copy because RemoveConnection changes the connections list.
            List<Connection> oldConnections = new List<Connection>();
            oldConnections.AddRange(connections);
            foreach (var connection in oldConnections)
            {
                if(!connectionsList.Any(c => c.Name == connection.Name))
                    RemoveConnection(connection);
            }
            connections = connectionsList;
            
            
			OnChanged();
            
        }

		public IEnumerable<Connection> GetParameterConnections()
		{
			return Connections.Where (c => c.Type == ConnectionType.Parameter);
		}

		public virtual string Text { get; set; }

        /// <summary>
        /// Returns the live list itself, not a copy.
        /// </summary>
        public List<Connection> ConnectionsList { get { return connections; } }
		public IEnumerable<Connection> Connections { get { return connections; } }
		public IEnumerable<SequenceProperty> Properties { get { return properties.Values; } }
		public IReadOnlyDictionary<string, SequenceProperty> PropertiesByName { get { return properties; } }
		public SerialHints SerialHints { get; set; }
		
		public event EventHandler Changed;

        public event EventHandler<ConnectionEventArgs> ConnectionRemoved;

        public bool DisableOnChangeEvent;

		public virtual void OnChanged ()
		{
        }



        protected virtual void OnConnectionRemoved(Connection connection)
        {
        }

		private void styles_Changed (object sender, EventArgs e)
		{
			OnChanged ();
		}

        public Connection InfoConnection
        {
            get { return infoConnection; }
            private set { infoConnection = value; }
        }
    }
}
