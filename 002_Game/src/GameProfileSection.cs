using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Game
{
	/// <summary>
	/// The game's own section of the stored profile: the saved properties of the player profile
	/// component (every public one that can be set, less those that templates ignore), as JSON.
	/// </summary>
	public class GameProfileSection : ProfileSection
	{
		// Leaves out what is not the profile's own data: the engine's objects and what templates
		// ignore.
		class SavedPropertiesResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				return objectType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
					.Where(p => p.GetIndexParameters().Length == 0 && p.CanRead && p.SetMethod != null)
					.Where(p => p.GetCustomAttribute<TemplateIgnoreAttribute>()?.Ignore != true && p.GetCustomAttribute<JsonIgnoreAttribute>() == null)
					.Where(p => !typeof(Component).IsAssignableFrom(p.PropertyType) && !typeof(GameObject).IsAssignableFrom(p.PropertyType) && !typeof(World).IsAssignableFrom(p.PropertyType)
						&& !typeof(Delegate).IsAssignableFrom(p.PropertyType) && p.DeclaringType != typeof(Component) && p.DeclaringType.Assembly == typeof(GameProfileSection).Assembly
						&& !p.DeclaringType.Namespace.StartsWith("Ixtarex"))
					.Cast<MemberInfo>().ToList();
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var property = base.CreateProperty(member, memberSerialization);
				property.Writable = true;
				return property;
			}
		}

		static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
		{
			ContractResolver = new SavedPropertiesResolver(),
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			Error = (sender, e) => e.ErrorContext.Handled = true,
		});

		// The JSON last loaded or saved, to tell whether the profile changed since.
		string storedString;
		bool useEtag = true;

		public GameProfileSection(Profile profile) : base(profile, GameApplication.Instance.GameProfileSelector)
		{
			ProfileString = "{}";
			storedString = ProfileString;
		}

		public event Action<GameProfileSection> SectionLoaded;

		public bool IsModified => ProfileString != storedString;

		protected override System.Net.Http.Headers.EntityTagHeaderValue Etag => useEtag ? base.Etag : null;

		public new async Task Load(CancellationToken ct)
		{
			await base.Load(ct);
			storedString = ProfileString;
			SectionLoaded?.Invoke(this);
		}

		public Task Save(CancellationToken ct)
		{
			return Save(true, ct);
		}

		public async Task Save(bool useEtag, CancellationToken ct)
		{
			this.useEtag = useEtag;
			try
			{
				await base.Save(ct);
				storedString = ProfileString;
			}
			finally
			{
				this.useEtag = true;
			}
		}

		public void FromGameObject(GameObject gameObject)
		{
			var profile = gameObject.GetComponent<PlayerProfileComponent>();
			if (profile != null)
				JsonProfile = ToJson(profile);
		}

		public void ToGameObject(GameObject gameObject)
		{
			var profile = gameObject.GetComponent<PlayerProfileComponent>();
			if (profile != null)
				Populate(JsonProfile, profile);
		}

		// The profile's saved properties, as the section and the device's copy keep them.
		public static JObject ToJson(PlayerProfileComponent profile)
		{
			return JObject.FromObject(profile, serializer);
		}

		public static void Populate(JObject json, PlayerProfileComponent profile)
		{
			using (var reader = json.CreateReader())
				serializer.Populate(reader, profile);
		}

		// The starter packs that the matchers section listed move to the game's section, which
		// keeps them from now on.
		public async Task ReplaceStarterPackMatcher(ProfileSection matchersSection, CancellationToken ct)
		{
			JsonProfile["StarterPacks"] = matchersSection.JsonProfile["StarterPacks"];
			matchersSection.JsonProfile.Remove("StarterPacks");
			await Save(ct);
		}
	}
}
