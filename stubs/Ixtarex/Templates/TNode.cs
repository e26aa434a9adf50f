// Stand-in for the engine's templates: a node of a template tree (a value or children), derived from a base node.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Templates
{
	public class TNode : IEnumerable<TNode>
	{
		protected readonly List<TNode> children = new List<TNode>();

		public TNode()
		{
		}

		public TNode(TName name, object value = null)
		{
			Name = name;
			Value = value;
		}

		public TName Name { get; set; }

		public object Value { get; set; }

		// The type of component a node stands for (its extension type), when it is one.
		public string ExtendedType { get; set; }

		public TNode Base { get; set; }

		public TNode Parent { get; private set; }

		public void Add(TNode node, bool replace)
		{
			if (replace)
				children.RemoveAll(c => c.Name == node.Name);
			node.Parent = this;
			children.Add(node);
		}

		// The node's own children, then those of its bases that it does not override.
		public IEnumerable<TNode> ExtendedNodes(TNameType types = TNameType.All)
		{
			var seen = new HashSet<TName>();
			for (TNode n = this; n != null; n = n.Base)
				foreach (TNode c in n.children)
					if (seen.Add(c.Name) && Matches(c.Name, types))
						yield return c;
		}

		static bool Matches(TName name, TNameType types)
		{
			bool child = name.Name != null && name.Name.StartsWith("/");
			return (types & (child ? TNameType.Child : TNameType.Property)) != 0;
		}

		public T GetValue<T>()
		{
			object value = Value ?? Base?.Value;
			if (value == null)
				return default(T);
			if (value is T t)
				return t;
			return (T)System.Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
		}

		public IEnumerator<TNode> GetEnumerator() => ExtendedNodes().GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
