using System;
using System.Reflection;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// The player's settings (combat texts, buff icons, volumes, power saving, notifications, HUD).
	/// A change is kept until SaveUserPreferences writes it to the device's storage;
	/// RevertUserPreferences goes back to what was last saved.
	/// </summary>
	[Component("Game Specific/User Preferences")]
	public class GamePreferencesComponent : Component
	{
		const string StorageKey = "UserPreferences.";

		public bool LeaderCombatText { get; set; } = true;

		public bool AlliesCombatText { get; set; } = true;

		public bool EnemiesCombatText { get; set; } = true;

		public bool LeaderBuffIcon { get; set; } = true;

		public bool AlliesBuffIcon { get; set; } = true;

		public bool EnemiesBuffIcon { get; set; } = true;

		public float MusicVolume { get; set; } = 1;

		public float SFXVolume { get; set; } = 1;

		public float VOVolume { get; set; } = 1;

		public bool PowerSavingMode { get; set; }

		public bool EnableNotifications { get; set; } = true;

		public bool AutoSkipTransitions { get; set; }

		public bool IsAdvancedMobaHudOn { get; set; }

		public bool ShowSomething { get; set; }

		readonly System.Collections.Generic.Dictionary<string, object> saved = new System.Collections.Generic.Dictionary<string, object>();

		protected override void OnCreate()
		{
			base.OnCreate();
			foreach (PropertyInfo property in Preferences())
			{
				JToken stored = World.LocalStorage.Get<JToken>(StorageKey + property.Name);
				if (stored != null)
					property.SetValue(this, stored.ToObject(property.PropertyType));
				saved[property.Name] = property.GetValue(this);
			}
		}

		/// <summary>
		/// Sets the preference of that name; an unknown name changes nothing.
		/// </summary>
		public void SetUserPreference(string name, object value)
		{
			PropertyInfo property = Preference(name);
			if (property != null)
				property.SetValue(this, Convert.ChangeType(value, property.PropertyType, System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Whether the player plays on the public test realm (the profile says so).
		/// </summary>
		public bool IsPTRU()
		{
			return World.GetProfile()?.IsPTRU ?? false;
		}

		public void SaveUserPreferences()
		{
			foreach (PropertyInfo property in Preferences())
			{
				saved[property.Name] = property.GetValue(this);
				World.LocalStorage.Set(StorageKey + property.Name, JToken.FromObject(saved[property.Name]));
			}
			World.LocalStorage.Save();
		}

		public void RevertUserPreferences()
		{
			foreach (PropertyInfo property in Preferences())
				property.SetValue(this, saved[property.Name]);
		}

		PropertyInfo Preference(string name)
		{
			PropertyInfo property = GetType().GetProperty(name);
			return property != null && property.DeclaringType == typeof(GamePreferencesComponent) && property.CanWrite ? property : null;
		}

		PropertyInfo[] Preferences() => typeof(GamePreferencesComponent).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
	}
}
