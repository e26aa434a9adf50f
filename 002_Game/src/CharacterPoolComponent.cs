using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	/// <summary>
	/// Makes the characters that spawners and the party bring into a fight, from their templates.
	/// </summary>
	[Component("Game Specific/Character Pool")]
	public class CharacterPoolComponent : Component
	{
		/// <summary>
		/// Whether whole characters are reused (a spawner then enables a pawn at once).
		/// </summary>
		public bool RecycleEntireCharacters { get; set; }

		/// <summary>
		/// A character made from its template under the parent, named and placed.
		/// </summary>
		public GameObject GetCharacter(string template, GameObject parent, string name, Vector3 position, Quaternion rotation, CreateOptions options, string characterName = null, FactionComponent faction = null)
		{
			GameObject character = (parent ?? World.Root).AddGameObjectFromFile(template, characterName ?? name, position, rotation, options);
			if (faction != null)
				character.GetComponent<CharacterComponent>()?.SetFaction(faction);
			return character;
		}

		public Task<GameObject> GetCharacterAsync(string template, GameObject parent, string name, Vector3 position, Quaternion rotation, CreateOptions options, string characterName = null)
		{
			return Task.FromResult(GetCharacter(template, parent, name, position, rotation, options, characterName));
		}

		public Task<GameObject> GetCharacterAsync(string template, string name, Vector3 position, Quaternion rotation, CreateOptions options, FactionComponent faction = null)
		{
			return Task.FromResult(GetCharacter(template, null, name, position, rotation, options, null, faction));
		}

		/// <summary>
		/// A character made from a template built in code on a template file (a hero's with its
		/// overrides): the character of the file it derives from.
		/// </summary>
		public Task<GameObject> GetCharacterAsync(TObject template, string name, Vector3 position, Quaternion rotation, CreateOptions options, FactionComponent faction = null)
		{
			TObject fileTemplate = template;
			while (string.IsNullOrEmpty(fileTemplate.SourceName) && fileTemplate.DeclaredBase != null)
				fileTemplate = fileTemplate.DeclaredBase;
			return GetCharacterAsync(fileTemplate.SourceName, name, position, rotation, options, faction);
		}
	}
}
