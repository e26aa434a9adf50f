/*
 * Sets the owning game object's world rotation from the faction of the character that the main
 * character manager follows. At post-start it looks up the "Player" and "Enemy" faction components
 * and the first main character manager. If no character is followed yet, it waits for the
 * character-changed event. If that character has no faction yet, it waits for the faction-changed
 * event. Each handler removes itself once it fires with a non-null value, and OnStop detaches any
 * handler still attached.
 */
using Ixtarex.Engine;
using System.Linq;

namespace Game
{
	[KeepInHeadlessMode(false)]
	internal class MOBAEnvironmentRotationComponent : Component
	{
		public Quaternion PlayerFactionRotation { get; set; } = Quaternion.Identity;
		/// <summary>
		/// The default is a half turn (pi) around the up axis from the player rotation.
		/// </summary>
		public Quaternion EnemyFactionRotation { get; set; } = Quaternion.FromAngleAxis(Angle.Pi, Vector3.Up);

		private MainCharacterManagerComponent mainCharacterManager;
		private FactionComponent playerFaction;
		private FactionComponent enemyFaction;

		public override void OnPostStart()
		{
			base.OnPostStart();

			// FirstOrDefault leaves a field null when no active faction has that name;
			// UpdateRotation only compares non-null factions, so a null field never matches.
			playerFaction = World.EnumerateActiveComponents<FactionComponent>().FirstOrDefault(x => x.Name == "Player");
			enemyFaction = World.EnumerateActiveComponents<FactionComponent>().FirstOrDefault(x => x.Name == "Enemy");

			mainCharacterManager = World.EnumerateActiveComponents<MainCharacterManagerComponent>().FirstOrDefault();
			// Without a manager nothing subscribes and the rotation stays at its current value.
			if (mainCharacterManager != null)
			{
				if (mainCharacterManager.CharacterFollowed != null)
				{
					UpdatePerFaction();
				}
				else
				{
					mainCharacterManager.CharacterChangedEvent += MainCharacterChangedEvent;
				}
			}
		}

		public override void OnStop()
		{
			base.OnStop();

			if (mainCharacterManager != null)
			{
				mainCharacterManager.CharacterChangedEvent -= MainCharacterChangedEvent;

				if (mainCharacterManager.CharacterFollowed != null)
				{
					mainCharacterManager.CharacterFollowed.CharacterFactionChangedEvent -= MainCharacterFactionChanged;
				}

			}
		}

		private void MainCharacterChangedEvent(object sender, MainCharacterChangedEventArgs e)
		{
			if (e.CharacterFollowed != null)
			{
				// One-shot: only the first non-null character applies the rotation, so later
				// character changes are ignored.
				mainCharacterManager.CharacterChangedEvent -= MainCharacterChangedEvent;

				UpdatePerFaction();
			}
		}

		private void UpdatePerFaction()
		{
			if (mainCharacterManager.CharacterFollowed != null)
			{
				if (mainCharacterManager.CharacterFollowed.Faction != null)
				{
					UpdateRotation();
				}
				else
				{
					mainCharacterManager.CharacterFollowed.CharacterFactionChangedEvent += MainCharacterFactionChanged;
				}
			}
		}
		private void UpdateRotation()
		{
			if (mainCharacterManager.CharacterFollowed?.Faction != null)
			{
				// A faction matching neither field leaves the rotation unchanged.
				if (mainCharacterManager.CharacterFollowed.Faction == playerFaction)
				{
					GameObject.WorldRotation = PlayerFactionRotation;
				}
				else if (mainCharacterManager.CharacterFollowed.Faction == enemyFaction)
				{
					GameObject.WorldRotation = EnemyFactionRotation;
				}
			}
		}


		private void MainCharacterFactionChanged(PlayerComponent source, FactionComponent newFaction)
		{
			if (newFaction != null)
			{
				// One-shot, like the character handler: only the first non-null faction triggers a
				// rotation.
				mainCharacterManager.CharacterFollowed.CharacterFactionChangedEvent -= MainCharacterFactionChanged;

				UpdateRotation();
			}
		}
	}
}
