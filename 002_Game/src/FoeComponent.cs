using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The foes a character's skills marked (a duel, a mark): the character hears when one of them
	/// dies, and it stops being a foe then.
	/// </summary>
	[Component("Game Specific/Foe")]
	public class FoeComponent : Component
	{
		readonly List<GameObject> foes = new List<GameObject>();

		public bool HasFoe => foes.Count > 0;

		public event EventHandler<FoeDeathEventArgs> FoeDeathEvent;

		public bool IsFoe(GameObject go) => go != null && foes.Contains(go);

		public void AddFoe(GameObject foe)
		{
			if (foe == null || foes.Contains(foe))
				return;
			foes.Add(foe);
			HealthComponent health = foe.GetComponent<HealthComponent>();
			if (health != null)
				health.DeathEvent += OnFoeDeath;
		}

		/// <summary>
		/// Takes the foe off the list (and tells of its death when it died).
		/// </summary>
		public void RemoveFoe(GameObject foe, bool died, DamageReceivedEventArgs damage = null)
		{
			if (!foes.Remove(foe))
				return;
			HealthComponent health = foe.GetComponent<HealthComponent>();
			if (health != null)
				health.DeathEvent -= OnFoeDeath;
			if (died)
				FoeDeathEvent?.Invoke(this, new FoeDeathEventArgs { Foe = foe, Damage = damage });
		}

		void OnFoeDeath(object sender, DamageReceivedEventArgs e)
		{
			RemoveFoe((sender as HealthComponent)?.GameObject, true, e);
		}

		public override void OnStop()
		{
			base.OnStop();
			foreach (GameObject foe in foes.ToArray())
				RemoveFoe(foe, false);
		}
	}
}
