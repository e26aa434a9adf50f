using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Calls the method MethodName of the component of ClassName: each parameter of the method is
	/// a parameter connection, an EventOut parameter an event output, and a return value the
	/// "result" connection.
	/// </summary>
	[SequenceBlock("Method", "Action")]
	public class MethodBlock : ActionBlock
	{
		/// <summary>
		/// Handed to the called method for an EventOut parameter: Trigger goes on from that
		/// parameter's event output, whenever the method's object calls it.
		/// </summary>
		public class EventOut
		{
			MethodBlock block;
			Connection connection;
			IScriptContext context;

			public EventOut(MethodBlock block, Connection connection, IScriptContext context)
			{
				this.block = block;
				this.connection = connection;
				this.context = context;
			}

			public void Trigger()
			{
				context.scriptContext_EventTriggered(block, new EventTriggeredEventArgs(connection, null, new Dictionary<Connection, object>()));
			}
		}

		protected Type classType;
		protected object instance;
		protected bool useInstanceConnection;
		ClassField className;
		MethodField methodName;
		MethodInfo method;
		Connection resultConnection;

		public MethodBlock()
		{
			InConnection = AddInput("in");
			OutConnection = AddOutput("out");
			InstanceConnection = AddInstance("instance");
			useInstanceConnection = true;
			className = "";
			methodName = "";
		}

		public Connection InConnection { get; private set; }
		public Connection OutConnection { get; private set; }
		public Connection InstanceConnection { get; private set; }

		[BlockProperty]
		public ClassField ClassName
		{
			get { return className; }
			set
			{
				className = value;
				RefreshMethod();
			}
		}

		[BlockProperty]
		public MethodField MethodName
		{
			get { return methodName; }
			set
			{
				methodName = value;
				RefreshMethod();
			}
		}

		/// <summary>
		/// Finds the method and makes the connections of its parameters and result; the first
		/// public method of that name is taken.
		/// </summary>
		void RefreshMethod()
		{
			classType = SequenceReflection.Instance.GetType(className.Value);
			method = classType == null ? null : classType.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).FirstOrDefault(m => m.Name == methodName.Value);
			resultConnection = null;

			List<Connection> list = new List<Connection>() { InfoConnection, InConnection, OutConnection, InstanceConnection };
			if (method != null)
			{
				foreach (ParameterInfo parameter in method.GetParameters())
				{
					list.Add(parameter.ParameterType == typeof(EventOut)
						? new Connection(parameter.Name, this, ConnectionType.EventOutput)
						: new Connection(parameter.Name, this, ConnectionType.Parameter, parameter.ParameterType, parameter.IsOptional));
				}
				if (method.ReturnType != typeof(void))
				{
					resultConnection = new Connection("result", this, ConnectionType.Result, method.ReturnType);
					list.Add(resultConnection);
				}
			}
			RefreshConnections(list);
			if (resultConnection != null)
			{
				resultConnection = GetConnection("result");
			}
		}

		/// <summary>
		/// The linked instance when there is one and it is used, else the script owner's component
		/// of ClassName.
		/// </summary>
		protected virtual bool ResolveInstance(IScriptContext context)
		{
			instance = useInstanceConnection && InstanceConnection.Connected
				? InstanceConnection.GetValue(context)
				: context.GetScriptOwner().GetGameObjectComponent(null, className.Value);
			return instance != null;
		}

		protected void OnInstanceNameChanged()
		{
			OnChanged();
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			if (method == null)
			{
				throw new SequenceException(this, className.Value + " has no method " + methodName.Value);
			}
			if (!method.IsStatic && !ResolveInstance(context))
			{
				throw new SequenceException(this, "Object " + className.Value + " does not exist");
			}

			ParameterInfo[] parameters = method.GetParameters();
			object[] arguments = new object[parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
			{
				Connection connection = GetConnection(parameters[i].Name);
				if (parameters[i].ParameterType == typeof(EventOut))
				{
					arguments[i] = new EventOut(this, connection, context);
				}
				else if (!connection.Connected && parameters[i].HasDefaultValue)
				{
					arguments[i] = parameters[i].DefaultValue;
				}
				else
				{
					arguments[i] = ConvertArgument(connection.GetValue(context), parameters[i].ParameterType);
				}
			}

			object value = method.Invoke(method.IsStatic ? null : instance, arguments);
			if (resultConnection != null)
			{
				resultConnection.SetValue(value, context);
			}
			result.Set(OutConnection);
		}

		/// <summary>
		/// A number or text of another type than the parameter's is converted, such as an int
		/// constant for a float parameter.
		/// </summary>
		static object ConvertArgument(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value) || !(value is IConvertible))
			{
				return value;
			}
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			return target.IsEnum ? Enum.Parse(target, value.ToString()) : Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
		}
	}
}
