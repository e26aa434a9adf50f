// Stand-in for the engine's templates: a template (a tree of nodes) read from a file or built from an object.
// The engine's template files (scenes, prefabs) are not part of this build: a file that is not there
// gives an empty template named by its path.
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Templates
{
	public class TObject : TNode
	{
		public TObject()
		{
		}

		public TObject(TName name)
			: base(name)
		{
		}

		public string SourceName { get; set; }

		public TObject DeclaredBase
		{
			get { return Base as TObject; }
			set { Base = value; }
		}

		internal TemplateExtensions.LoadError LoadError { get; set; }

		public static TObject FromFile(string path, object options = null)
		{
			if (path != null && TemplateManager.Default.GetTemplate(path)?.Value is TObject registered)
				return registered;
			if (path != null && File.Exists(path))
				return FromJson(JToken.Parse(File.ReadAllText(path)), path);
			return new TObject { SourceName = path, LoadError = TemplateExtensions.LoadError.TemplateNotFound };
		}

		public static Task<TObject> FromFileAsync(string path)
		{
			return Task.FromResult(FromFile(path));
		}

		public static TObject FromObject(object value)
		{
			return FromJson(value == null ? JValue.CreateNull() : value is Ixtarex.Engine.Component component ? PropertiesOf(component) : JToken.FromObject(value), null);
		}

		// A component's template: its own public properties that can be read and written (the engine's
		// base classes' are not part of it).
		static JObject PropertiesOf(Ixtarex.Engine.Component component)
		{
			var values = new JObject();
			foreach (var property in component.GetType().GetProperties())
			{
				if (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0)
					continue;
				if (!typeof(Ixtarex.Engine.Component).IsAssignableFrom(property.DeclaringType) || property.DeclaringType.Namespace == typeof(Ixtarex.Engine.Component).Namespace)
					continue;
				object value = property.GetValue(component);
				values[property.Name] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
			}
			return values;
		}

		// Sets the properties of an object that this template's values name.
		public void ApplyTo(ITemplatable target, ApplyOptions options, TemplateContext context)
		{
			foreach (TNode node in ExtendedNodes(TNameType.Property))
			{
				var property = target.GetType().GetProperty(node.Name.Name ?? "");
				if (property == null || !property.CanWrite)
					continue;
				object value = node.Value;
				property.SetValue(target, value == null ? null : JToken.FromObject(value).ToObject(property.PropertyType));
			}
			if ((options & ApplyOptions.SetTemplate) != 0)
				target.Template = this;
		}

		internal static TObject FromJson(JToken token, string sourceName)
		{
			var result = new TObject { SourceName = sourceName };
			Fill(result, token);
			return result;
		}

		static void Fill(TNode node, JToken token)
		{
			if (token is JObject o)
			{
				foreach (JProperty p in o.Properties())
				{
					bool child = p.Value is JObject;
					var c = child ? new TObject(TName.ChildName(p.Name)) : new TNode(p.Name);
					Fill(c, p.Value);
					node.Add(c, true);
				}
			}
			else if (token is JValue v)
				node.Value = v.Value;
			else if (token != null)
				node.Value = token.DeepClone();
		}

		public TObject Copy()
		{
			var copy = FromJson(ToJson(), SourceName);
			copy.Name = Name;
			copy.Base = Base;
			copy.ExtendedType = ExtendedType;
			return copy;
		}

		JToken ToJson()
		{
			if (!children.Any())
				return Value == null ? new JObject() : JToken.FromObject(Value);
			var o = new JObject();
			foreach (TNode c in children)
			{
				string name = c.Name.Name ?? "";
				o[name.TrimStart('/')] = c is TObject t ? t.ToJson() : (c.Value == null ? JValue.CreateNull() : JToken.FromObject(c.Value));
			}
			return o;
		}

		// An object of a type made from the template's values.
		public T ToObject<T>() => ToJson().ToObject<T>();

		// "j" writes the template as JSON.
		public string ToString(string format)
		{
			return ToJson().ToString(Newtonsoft.Json.Formatting.None);
		}
	}
}
