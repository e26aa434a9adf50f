using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The base of the menu and cutscene character animations (victory, boss and hero intros): it
	/// creates a hero's character at a marker object, in the given outfit, for the subclass to
	/// animate.
	/// </summary>
	abstract class MenuCharacterAnimationComponent : Component
	{
		protected GameDatabase gameDatabase;

		protected override void OnCreate()
		{
			base.OnCreate();
			gameDatabase = World.GetGameDatabase();
		}

		/// <summary>
		/// Creates the hero's character at the marker's position and rotation, with the outfit
		/// (none: the default look); null for an unknown hero.
		/// </summary>
		protected async Task<GameObject> CreateCharacter(string heroID, GameObject transform, CancellationToken ct, string outfitID = null, int outfitLevel = 0)
		{
			HeroData heroData = gameDatabase.GetHeroData(heroID);
			if (heroData == null)
				return null;

			GameObject character = await World.Root.AddGameObjectFromFileAsync(heroData.TemplatePath, heroID,
				transform?.WorldPosition ?? Vector3.Zero, transform?.WorldRotation ?? Quaternion.Identity, CreateOptions.Default, ct);
			character?.GetComponent<CharacterOutfitComponent>()?.ApplyOutfit(outfitID, outfitLevel, false);
			return character;
		}

		protected static int irg(FastTokenKey fastTokenKey, int level)
		{
			return __ne3d4c169e652bd281002979e(fastTokenKey, level);
		}
	}
}
