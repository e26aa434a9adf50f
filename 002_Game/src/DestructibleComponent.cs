using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
	/// <summary>
	/// A breakable prop of a level: skills may target it; when its health runs out it breaks
	/// (pushed away from what broke it), then its pieces shrink away after a delay.
	/// </summary>
	[Component("Gameplay/Destructible")]
	public class DestructibleComponent : Component, ITargetable
	{
		/// <summary>
		/// The objects that shrink away once it is broken.
		/// </summary>
		protected List<GameObject> toShrink = new List<GameObject>();

		/// <summary>
		/// The time left until the broken pieces are gone (zero while it is whole).
		/// </summary>
		protected Time timer;

		public float ShrinkDelay { get; set; } = 3f;

		public float ShrinkDuration { get; set; } = 1f;

		public float Radius { get; set; } = 0.5f;

		public bool Destroyed { get; private set; }

		public HealthComponent Health => GetComponent<HealthComponent>();

		public bool IsDead => Destroyed || (Health != null && !Health.Alive);

		public TransformComponent Transform => GetComponent<TransformComponent>();

		public bool CanBeSelected => !IsDead;

		public bool IsNearlyCircular() => true;

		public float GetRadius() => Radius;

		public bool CanBeSelectedBy(CharacterComponent character, bool mustSee) => CanBeSelected;

		HealthComponent health;

		public class DestructibleDeathEventArgs : System.EventArgs
		{
			public DestructibleComponent Destructible { get; set; }

			public GameObject Killer { get; set; }
		}

		/// <summary>
		/// A destructible broke (the world hears of every one).
		/// </summary>
		public static readonly RoutedEvent<DestructibleDeathEventArgs> DestructibleDeathEvent = new RoutedEvent<DestructibleDeathEventArgs>();

		public override void OnStart()
		{
			base.OnStart();
			health = Health;
			if (health != null)
				health.DeathEvent += OnDeath;
		}

		public override void OnStop()
		{
			base.OnStop();
			if (health != null)
				health.DeathEvent -= OnDeath;
		}

		void OnDeath(object sender, DamageReceivedEventArgs e)
		{
			Vector3 direction = e.Inflictor != null ? (GameObject.WorldPosition - e.Inflictor.WorldPosition).WithY(0) : Vector3.Zero;
			ActivateDestructible(direction.IsZero ? direction : direction.GetNormalized());
			World.RaiseEvent(DestructibleDeathEvent, new DestructibleDeathEventArgs { Destructible = this, Killer = e.Inflictor });
		}

		/// <summary>
		/// Breaks it, pushed in the given direction.
		/// </summary>
		[Scriptable]
		public virtual void ActivateDestructible(Vector3 impulseDirection)
		{
			if (Destroyed)
				return;
			Destroyed = true;
			timer = Time.FromSeconds(ShrinkDelay + ShrinkDuration);
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			if (timer <= Time.Zero)
				return;
			timer -= World.DeltaTime;
			float scale = ShrinkDuration > 0 ? GameMath.Clamp(timer.Seconds / ShrinkDuration, 0f, 1f) : 0f;
			foreach (GameObject piece in toShrink)
			{
				piece.LocalScale = Vector3.One * scale;
				if (timer <= Time.Zero)
					piece.Enabled = false;
			}
		}
	}
}
