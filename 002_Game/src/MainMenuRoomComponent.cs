using Ixtarex.Engine;
using Ixtarex.Sequences;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
	/// <summary>
	/// A room of the menus: heroes and effects are shown at its spawn positions, and its camera is the main one while it is active.
	/// </summary>
	[Scriptable]
	public class MainMenuRoomComponent : Component
	{
		private readonly Dictionary<int, GameObject> spawnedCharacters = new Dictionary<int, GameObject>();

		/// <summary>
		/// The room shown when the menus start.
		/// </summary>
		public bool DefaultRoom { get; set; }

		public bool UseMenusShaders { get; set; } = true;

		/// <summary>
		/// Heroes shown in the room replace the players' own representative heroes.
		/// </summary>
		public bool OverrideRepHero { get; set; }

		public List<GameObject> SpawnPositions { get; set; } = new List<GameObject>();

		public override void OnStart()
		{
			base.OnStart();
			if (DefaultRoom && Active)
				SetMainCamera();
		}

		public override void OnActivate()
		{
			base.OnActivate();
			SetMainCamera();
		}

		protected virtual void SetMainCamera()
		{
			CameraComponent camera = GameObject.AllComponents.OfType<CameraComponent>().FirstOrDefault();
			if (camera != null)
				camera.Main = true;
		}

		/// <summary>
		/// Shows the hero at the spawn position (in place of the one there), wearing the outfit at its level when one is given.
		/// </summary>
		public async Task<GameObject> SpawnCharacterAt(CancellationToken ct, int positionIndex, string heroID, string outfitItemId = null, int outfitItemLevel = 0)
		{
			UnspawnCharacterAt(positionIndex);
			if (string.IsNullOrEmpty(heroID) || positionIndex < 0 || positionIndex >= SpawnPositions.Count)
				return null;

			OutfitDef outfit = null;
			if (!string.IsNullOrEmpty(outfitItemId))
			{
				outfit = new OutfitDef { OutfitID = outfitItemId };
				outfit.SetLevel(outfit.Element, outfitItemLevel);
			}
			GameObject character = await World.GetGlobalComponent<PlayerPartySpawnerComponent>().SpawnPlayerCharacterAsync(ct, heroID, 0, 0, initialSpawn: false, outfit: outfit);
			ct.ThrowIfCancellationRequested();
			if (character != null)
			{
				GameObject spawnPosition = SpawnPositions[positionIndex];
				character.Parent = spawnPosition;
				character.WorldPosition = spawnPosition.WorldPosition;
				character.WorldRotation = spawnPosition.WorldRotation;
				spawnedCharacters[positionIndex] = character;
			}
			return character;
		}

		public Task<GameObject> SpawnCharacterAt(int positionIndex, string heroID, string messageToSend = null, string outfitItemId = null, int outfitItemLevel = 0)
		{
			return SpawnCharacterAt(CancellationToken, positionIndex, heroID, outfitItemId, outfitItemLevel);
		}

		public void UnspawnCharacterAt(int positionIndex)
		{
			if (spawnedCharacters.TryGetValue(positionIndex, out GameObject character))
			{
				spawnedCharacters.Remove(positionIndex);
				if (!character.IsDisposed())
					character.Destroy();
			}
		}

		/// <summary>
		/// Adds the effect template at the spawn position.
		/// </summary>
		public Task<GameObject> SpawnVFXAtPosition(int positionIndex, string templatePath)
		{
			GameObject spawnPosition = SpawnPositions[positionIndex];
			return spawnPosition.AddGameObjectFromFileAsync(templatePath, null, null, null, CreateOptions.Default, CancellationToken);
		}
	}
}
