using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
	/// <summary>
	/// Watches characters for a skill: the skill's sequence hears when a watched character is
	/// hurt or dies (a watched character that dies stops being watched).
	/// </summary>
	[Component("Skills/Skill Character Monitor", false)]
	[Scriptable]
	public class SkillCharacterMonitorComponent : SkillEffectComponent
	{
		readonly Dictionary<GameObject, HealthComponent> monitored = new Dictionary<GameObject, HealthComponent>();

		[Scriptable]
		public event EventHandler<DamageReceivedEventArgs> MonitoredCharacterDamagedEvent;

		[Scriptable]
		public event EventHandler<DamageReceivedEventArgs> MonitoredCharacterDeathEvent;

		public IEnumerable<GameObject> MonitoredCharacters => monitored.Keys;

		/// <summary>
		/// Starts watching the character (again, when restart is set and it is watched already).
		/// </summary>
		[Scriptable]
		public void StartMonitoring(GameObject character, IScriptContext context, bool restart)
		{
			if (!IsValidTarget(character))
				return;
			if (monitored.ContainsKey(character))
			{
				if (!restart)
					return;
				StopMonitoringImpl(character, context, false);
			}
			HealthComponent health = character.GetComponent<HealthComponent>();
			monitored[character] = health;
			if (health != null)
			{
				health.DamageReceivedEvent += OnDamageReceived;
				health.DeathEvent += OnDeath;
			}
		}

		[Scriptable]
		public void StopMonitoring(GameObject character, IScriptContext context)
		{
			StopMonitoringImpl(character, context, false);
		}

		/// <summary>
		/// Stops watching the character; a character being taken out of play is not touched.
		/// </summary>
		protected void StopMonitoringImpl(GameObject character, IScriptContext context, bool removed)
		{
			if (character == null || !monitored.TryGetValue(character, out HealthComponent health))
				return;
			monitored.Remove(character);
			if (health != null && !removed)
			{
				health.DamageReceivedEvent -= OnDamageReceived;
				health.DeathEvent -= OnDeath;
			}
		}

		[Scriptable]
		public void StopAllMonitoring()
		{
			foreach (GameObject character in monitored.Keys.ToList())
				StopMonitoringImpl(character, null, false);
		}

		void OnDamageReceived(object sender, DamageReceivedEventArgs e)
		{
			MonitoredCharacterDamagedEvent?.Invoke(this, e);
		}

		void OnDeath(object sender, DamageReceivedEventArgs e)
		{
			StopMonitoringImpl((sender as HealthComponent)?.GameObject, null, false);
			MonitoredCharacterDeathEvent?.Invoke(this, e);
		}

		public override void OnStop()
		{
			StopAllMonitoring();
			base.OnStop();
		}
	}
}
