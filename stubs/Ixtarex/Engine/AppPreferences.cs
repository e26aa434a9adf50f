// Stand-in for the engine's app preferences: the properties of the settings components marked for the preferences,
// saved to the device's storage (AppPreferences.json in the save directory) and read back.
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	public static class AppPreferences
	{
		const string FileName = "AppPreferences.json";

		static System.Collections.Generic.IEnumerable<(Component, PropertyInfo)> Properties()
		{
			GameApplication application = GameApplication.Instance;
			if (application == null)
				yield break;
			foreach (Component component in application.Settings.Components)
			{
				if (component.GetType().GetCustomAttribute<AppPreferencesClassAttribute>() == null)
					continue;
				foreach (PropertyInfo property in component.GetType().GetProperties())
					if (property.CanWrite && property.GetCustomAttribute<AppPreferencesPropertyAttribute>() != null)
						yield return (component, property);
			}
		}

		public static void SavePreferences()
		{
			var root = new JObject();
			foreach (var (component, property) in Properties())
			{
				string type = component.GetType().FullName;
				if (!(root[type] is JObject values))
					root[type] = values = new JObject();
				object value = property.GetValue(component);
				values[property.Name] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
			}
			using (var writer = SaveStream.OpenWrite(FileName))
				writer.Write(root.ToString());
		}

		public static void LoadPreferences()
		{
			if (!SaveStream.Exists(FileName))
				return;
			JObject root = JObject.Parse(SaveStream.ReadAllText(FileName));
			foreach (var (component, property) in Properties().ToList())
			{
				JToken value = root[component.GetType().FullName]?[property.Name];
				if (value != null)
					property.SetValue(component, value.ToObject(property.PropertyType));
			}
		}
	}
}
