using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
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

		/// <summary>
		/// The room's own set pieces (the fusion's cinematic hides and shows the first one's first child).
		/// </summary>
		public List<GameObject> RoomObjects { get; set; } = new List<GameObject>();

		/// <summary>
		/// What stands behind the heroes: the room's own backdrop, a scene the menu names, or nothing (the menu's
		/// own background shows through).
		/// </summary>
		public enum RoomBackgroundType
		{
			Default,
			Predefined,
			Seethrough,
		}

		public RoomBackgroundType BackgroundType { get; set; }

		/// <summary>
		/// The backdrop: its children are the scenes by name; its materials take the hero's universe image.
		/// </summary>
		public GameObject Background { get; set; }

		/// <summary>
		/// The backdrop materials' properties that take the image and its vertical offset.
		/// </summary>
		public string BackgroundSampler { get; set; } = "DiffuseSampler";

		public string BackgroundOffsetY { get; set; } = "OffsetY";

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

		/// <summary>
		/// Shows the hero at the spawn position and sends it the message once it stands there.
		/// </summary>
		public async Task<GameObject> SpawnCharacterAt(int positionIndex, string heroID, MorphemeMessage? messageToSend = null, string outfitItemId = null, int? outfitItemLevel = null)
		{
			GameObject character = await SpawnCharacterAt(CancellationToken, positionIndex, heroID, outfitItemId, outfitItemLevel ?? 0);
			if (character != null && messageToSend.HasValue)
				character.GetComponent<CharacterAnimatorComponent>()?.SendMorphemeMessage(messageToSend.Value);
			return character;
		}

		/// <summary>
		/// Shows the hero as an ally's or an enemy's: its skill markers take the side's colour.
		/// </summary>
		public async Task<GameObject> SpawnAllyEnemyCharacterAt(int positionIndex, string heroID, CharacterRole characterRole, MorphemeMessage? messageToSend = null, string outfitItemId = null, int? outfitItemLevel = null)
		{
			GameObject character = await SpawnCharacterAt(positionIndex, heroID, messageToSend, outfitItemId, outfitItemLevel);
			if (character != null)
				character.AllComponents.OfType<SkillMarkerComponent>().ForEach(x => x.CharacterRole = characterRole);
			return character;
		}

		/// <summary>
		/// Sends the message to the heroes standing at the spawn position.
		/// </summary>
		public void PlayAnimationAt(int positionIndex, MorphemeMessage message)
		{
			if (positionIndex < 0 || positionIndex >= SpawnPositions.Count)
				return;
			foreach (GameObject character in SpawnPositions[positionIndex].Children.ToList())
				character.GetComponent<CharacterAnimatorComponent>()?.SendMorphemeMessage(message);
		}

		/// <summary>
		/// Turns the spawn position (and the hero on it) about the vertical axis, one degree a unit (a drag's pixels).
		/// </summary>
		public void RotatePositionAt(int positionIndex, float deltaX)
		{
			if (positionIndex < 0 || positionIndex >= SpawnPositions.Count)
				return;
			GameObject spawnPosition = SpawnPositions[positionIndex];
			spawnPosition.LocalRotation = Quaternion.FromAngleAxis(Angle.FromDegrees(deltaX), Vector3.Up) * spawnPosition.LocalRotation;
		}

		/// <summary>
		/// Moves the spawn position (and the hero on it) by the offset.
		/// </summary>
		public void AddOffsetAt(int positionIndex, Vector3 offset)
		{
			if (positionIndex < 0 || positionIndex >= SpawnPositions.Count)
				return;
			SpawnPositions[positionIndex].LocalPosition += offset;
		}

		/// <summary>
		/// Makes this the room shown: the other rooms are put away and its camera becomes the main one.
		/// </summary>
		public void SetAsCurrent()
		{
			foreach (MainMenuRoomComponent room in World.Root.AllComponents.OfType<MainMenuRoomComponent>().Where(x => x != this).ToList())
				room.DeactivateRoom();
			GameObject.Enabled = true;
			if (Active)
				SetMainCamera();
			else
				Active = true;
		}

		public void DeactivateRoom()
		{
			Active = false;
		}

		/// <summary>
		/// Shows the backdrop's scene of that name (none for a see-through room).
		/// </summary>
		public void ChangeBackgroundScene(string sceneName)
		{
			if (Background == null)
				return;
			Background.Enabled = BackgroundType != RoomBackgroundType.Seethrough;
			foreach (GameObject scene in Background.Children)
				scene.Enabled = scene.Name == sceneName;
		}

		/// <summary>
		/// Puts the image on the backdrop, shifted up by the offset (universes share an image, one in each half).
		/// </summary>
		public void ChangeBackgroundImage(string imagePath, float offsetY)
		{
			if (Background == null)
				return;
			foreach (MaterialComponent material in Background.AllComponents.OfType<MaterialComponent>())
			{
				material.SetPropertyValue(BackgroundSampler, imagePath);
				material.SetPropertyValue(BackgroundOffsetY, offsetY);
			}
		}

		private EmbeddedAnimatorComponent CameraAnimator => GameObject.AllComponents.OfType<CameraComponent>().FirstOrDefault()?.GetComponent<EmbeddedAnimatorComponent>();

		public void PlayCameraAnimation(string clipName, bool loop = false)
		{
			EmbeddedAnimatorComponent animator = CameraAnimator;
			if (animator == null)
				return;
			animator.Loop = loop;
			animator.CurrentClipName = clipName;
			animator.Enabled = true;
		}

		public void PauseCameraAnimation()
		{
			EmbeddedAnimatorComponent animator = CameraAnimator;
			if (animator != null)
				animator.Enabled = false;
		}

		public void ResumeCameraAnimation()
		{
			EmbeddedAnimatorComponent animator = CameraAnimator;
			if (animator != null)
				animator.Enabled = true;
		}

		/// <summary>
		/// Readies a hero shown in a menu's effect as a room would: its materials take the menus' technique, its
		/// animator plays its spawn when it is new (else the menu state); with an element, it wears that element.
		/// </summary>
		public static void SetupSkinAndVFXForMenuHierarchy(GameObject hierarchy, bool spawned, Element? element = null)
		{
			if (hierarchy == null)
				return;
			foreach (CharacterAnimatorComponent animator in hierarchy.AllComponents.OfType<CharacterAnimatorComponent>())
				animator.CharacterStateIndex = spawned ? MorphemeCharacterState.Spawn : MorphemeCharacterState.Menu;
			if (element.HasValue)
			{
				foreach (CharacterComponent character in hierarchy.AllComponents.OfType<CharacterComponent>())
					character.Element = element.Value;
			}
			hierarchy.AllComponents.OfType<MaterialComponent>()
				.Where(x => x.FileName.Contains("Characters") && (x.Technique == "Menus_Dialogue" || x.Technique == "Menus_Fade"))
				.ForEach(x => x.Technique = "Menus");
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
