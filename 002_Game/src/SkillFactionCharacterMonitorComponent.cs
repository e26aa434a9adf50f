using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Geometry;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using System.Threading;
using Ixtarex.Templates;

namespace Game
{
	/// <summary>
	/// Monitors the living characters of Faction, follows characters as they join or leave it, and
	/// stops all monitoring when the owning character dies.
	/// </summary>
	[Component("Skills/Skill Faction Character Monitor", false)]
	[Scriptable]
	[FastAccessAttribute]
	internal class SkillFactionCharacterMonitorComponent : SkillCharacterMonitorComponent
	{
		#region Fields

		private FactionComponent faction = null;

		#endregion

		#region Properties

		[TemplateIgnore(true)]
		[Scriptable]
		public FactionComponent Faction
		{
			get
			{
				return faction;
			}
			set
			{
				// Reassigning the same faction returns here. Without this check the handlers would
				// be removed and added again and monitoring restarted.
				if (faction == value)
				{
					return;
				}

				// Monitoring and handlers for the old faction are dropped before the switch, so no
				// character stays monitored under two factions.
				if (faction != null)
				{
					foreach (CharacterComponent character in faction.AliveCharactersInTheFaction)
					{
						StopMonitoring(character.GameObject, null);
					}

					faction.OnCharacterAdded -= OnCharacterAddedToFaction;
					faction.OnCharacterRemoved -= OnCharacterRemovedFromFaction;
				}

				faction = value;

				if (faction != null)
				{
					foreach (CharacterComponent character in faction.AliveCharactersInTheFaction)
					{
						StartMonitoring(character.GameObject, null, false);
					}

					faction.OnCharacterAdded += OnCharacterAddedToFaction;
					faction.OnCharacterRemoved += OnCharacterRemovedFromFaction;
				}
			}
		}

		#endregion

		#region Active Monitoring Methods

		public override void OnStart()
		{
			base.OnStart();

			Character.Health.DeathEvent += CharacterDeathEvent;
		}

		public override void OnStop()
		{
			base.OnStop();

			Character.Health.DeathEvent -= CharacterDeathEvent;
		}

		private void OnCharacterAddedToFaction(object sender, CharacterComponent e)
		{
			// if character is dead or he will die in this tick then dont monitor him
			if (Character.IsDead)
			{
				return;
			}

			//If spawn is complete, add to monitor list.
			if (e.IsSpawned)
			{
				StartMonitoring(e.GameObject, null, false);
			}
			else
			{
				// Character is not spawn so wait until next tick for it to spawn
				World.Context.Post((x) =>
				{
					StartMonitoring(e.GameObject, null, false);
				}, null);
			}
		}

		private void OnCharacterRemovedFromFaction(object sender, CharacterComponent e)
		{
			// Added as fix for crash, it does not guarantee OnStopMonitoring won't crash in other cases.
			//This can happen if the game object is destroyed while the skill filter is still checking the transform
			StopMonitoringImpl(e.GameObject, null, true);
		}

		private void CharacterDeathEvent(object sender, DamageReceivedEventArgs e)
		{
			StopAllMonitoring();
		}

		#endregion
	}
}
