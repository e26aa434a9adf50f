using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// One end point of a block. It holds every link that touches it, and the value a result
	/// connection was given, per script context.
	/// </summary>
	public class Connection
	{
		Dictionary<IScriptContext, object> values;

		public Connection(string name, Block block, ConnectionType type, Type dataType = null, bool optional = false)
		{
			Name = name;
			Block = block;
			Type = type;
			DataType = dataType;
			Optional = optional;
			LinksList = new List<Link>();
			values = new Dictionary<IScriptContext, object>();
		}

		public string Name { get; internal set; }
		public Block Block { get; private set; }
		public ConnectionType Type { get; private set; }
		public Type DataType { get; private set; }
		public bool Optional { get; private set; }

		public List<Link> LinksList { get; private set; }
		public IEnumerable<Link> Links { get { return LinksList; } }
		public bool Connected { get { return LinksList.Count > 0; } }

		public bool IsOutput
		{
			get
			{
				return Type == ConnectionType.Output || Type == ConnectionType.FlowOutput || Type == ConnectionType.EventOutput || Type == ConnectionType.Action || Type == ConnectionType.Result;
			}
		}

		/// <summary>
		/// An output gives the value set on it for the context. An input reads the source of its
		/// first link: a value block is asked for its value, any other source gives the value set on
		/// it. An input with no link gives null.
		/// </summary>
		public object GetValue(IScriptContext context)
		{
			if (IsOutput)
			{
				object value;
				values.TryGetValue(context, out value);
				return value;
			}

			Link link = LinksList.FirstOrDefault(l => l.Target == this);
			if (link == null)
			{
				return null;
			}

			ValueBlock valueBlock = link.Source.Block as ValueBlock;
			if (valueBlock != null)
			{
				return valueBlock.Get(context);
			}
			return link.Source.GetValue(context);
		}

		public void SetValue(object value, IScriptContext context)
		{
			values[context] = value;
		}
	}
}
