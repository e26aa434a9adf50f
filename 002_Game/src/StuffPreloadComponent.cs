/*
 * Stores a list of component names and, after start, enumerates the active zone, destructible and
 * skill projectile components once. Its other lifecycle overrides only call their base.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.Animation;
using Ixtarex.Engine.Math;
using Ixtarex.OnlinePlatform;
using static Ixtarex.Engine.GameMath;

namespace Game
{
	/// <summary>
	/// Component to ensure preloading of certain engine components, or optimizing load time
	/// </summary>
	[Component("Util/Component Preload")]
	class StuffPreloadComponent : Component
	{
		/// <summary>
		/// The getter returns the backing list itself, so callers edit it in place. The setter
		/// stores the given list as it is, without copying it.
		/// </summary>
		public List<string> ComponentsToPrePool
		{
			get { return componentsToPrePool; }
			set { componentsToPrePool = value; }
		}

		private List<string> componentsToPrePool = new List<string>();

		protected override void OnCreate()
		{
			base.OnCreate();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		public override void OnPostStart()
		{
			base.OnPostStart();

			var zones = World.EnumerateActiveComponents<ZoneComponent>();
			// touch right away
			var destrs = World.EnumerateActiveComponents<DestructibleComponent>();
			var skillprojs = World.EnumerateActiveComponents<SkillProjectileComponent>();
		}

		public override void OnPostUpdate()
		{
			base.OnPostUpdate();
		}
	}
}
