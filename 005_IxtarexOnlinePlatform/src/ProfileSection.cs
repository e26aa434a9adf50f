/*
 * Holds one selector's slice of a stored profile as a JObject and moves it to and from the storage
 * service. Load replaces JsonProfile with what the server returns, records the response ETag and
 * sets IsLoaded. Save sends a deep copy with the read-only fields removed, passing Etag along with
 * it. A subclass sets includeFields, which both limits the field names Load asks for and names the
 * fields Save strips. LoadSections and SaveSections await their sections one after another, in
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// One section of a stored profile, named by its selector, kept as a JSON object.
	/// </summary>
	public abstract class ProfileSection
	{
		/// <summary>
		/// A key the section reads; a read-only one is kept by the server and never written back.
		/// </summary>
		public class Field
		{
			public Field(string name, bool readOnly)
			{
				Name = name;
				ReadOnly = readOnly;
			}

			public string Name { get; private set; }
			public bool ReadOnly { get; private set; }
		}

		/// <summary>
		/// When null, Load passes null as the field list and Save strips nothing.
		/// </summary>
		protected List<Field> includeFields;

		protected ProfileSection(Profile profile, string selector)
		{
			Profile = profile;
			Selector = selector;
			JsonProfile = new JObject();
		}

		public Profile Profile { get; private set; }
		public Session Session => Profile.Session;
		public Credential Credential => Profile.Credential;
		public string Selector { get; private set; }
		public virtual string Scope => "storage";
		public bool IsLoaded { get; private set; }

		public JObject JsonProfile { get; protected set; }

		protected string ProfileString
		{
			get { return JsonProfile.ToString(Newtonsoft.Json.Formatting.None); }
			set { JsonProfile = Json.LoadObject(value); }
		}

		/// <summary>
		/// A subclass can override this to send another tag on Save. By default it is the tag from
		/// the last Load, and null before any Load.
		/// </summary>
		protected virtual EntityTagHeaderValue Etag => loadedEtag;

		private EntityTagHeaderValue loadedEtag;

		public async Task Load(CancellationToken ct, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
		{
			using (var request = StorageApi.GetProfileRequest(Session, Credential, Scope, Selector, includeFields?.Select(x => x.Name)))
			{
				var response = await Session.JsonRequest(request, ct, file, member, line);
				// A body that isn't a JSON object, such as an array or null, leaves an empty
				// object here rather than null.
				JsonProfile = response.Token as JObject ?? new JObject();
				loadedEtag = response.HttpResponseMessage.Headers.ETag;
				IsLoaded = true;
			}
		}

		public static async Task LoadSections(IEnumerable<ProfileSection> sections, CancellationToken ct)
		{
			foreach (var section in sections)
			{
				// Sections load one at a time, so the first failure stops the loop and leaves the
				// later sections unloaded.
				await section.Load(ct);
			}
		}

		public static async Task SaveSections(IEnumerable<ProfileSection> sections, CancellationToken ct, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
		{
			foreach (var section in sections.Where(x => x != null))
			{
				// The caller's file, member and line are forwarded, so the request is attributed
				// to whoever called SaveSections rather than to this loop.
				await section.Save(ct, file, member, line);
			}
		}

		public virtual Task Save(CancellationToken ct, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
		{
			return Save(StorageApi.Operation.Set, ct, file, member, line);
		}

		public async Task Save(StorageApi.Operation operation, CancellationToken ct, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
		{
			// Stripping runs on a deep copy, so the read-only fields stay in JsonProfile itself.
			// For example, with fields a (read-only) and b, only b is sent, and JsonProfile still
			// holds a.
			var data = (JObject)JsonProfile.DeepClone();
			foreach (var field in includeFields?.Where(x => x.ReadOnly) ?? Enumerable.Empty<Field>())
			{
				data.Remove(field.Name);
			}
			using (var request = StorageApi.SetProfileRequest(Session, Credential, Scope, Json.ToCompactString(data), Selector, null, operation, Etag))
			{
				await Session.Federation.SendRequest(request, ct, file, member, line);
			}
		}
	}
}
