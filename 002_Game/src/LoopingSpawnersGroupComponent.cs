/*
 * Runs the looping spawners on one game object one at a time, in ascending Order. OnStart collects
 * and stops them all, and each SwitchSpawner call then stops the current spawner and starts the
 * next with its Timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Aspects;

namespace Game
{
	[Component("Gameplay/Encounter/Looping Spawner Group", false), Scriptable]
	internal class LoopingSpawnersGroupComponent : Component, IFastAccess
	{
		public override void OnStart()
		{
			base.OnStart();
			this.spawners = base.GameObject.AllComponents.OfType<LoopingSpawnerComponent>().OrderBy((LoopingSpawnerComponent x) => x.Order).ToList<LoopingSpawnerComponent>();
			this.spawners.ForEach(delegate(LoopingSpawnerComponent x)
			{
				x.StopSpawn();
			});
		}

		[Scriptable]
		public void SwitchSpawner()
		{
			// The index is clamped to the last spawner, so calls after that do nothing. With no
			// spawners, Min(0, -1) gives -1, which equals the start index, so nothing happens.
			int num = GameMath.Min(this.currentSpawnerIndex + 1, this.spawners.Count - 1);
			if (num != this.currentSpawnerIndex)
			{
				Time? timer = null;
				if (this.currentSpawnerIndex >= 0)
				{
					this.spawners[this.currentSpawnerIndex].StopSpawn();
					timer = new Time?(this.spawners[this.currentSpawnerIndex].Timer);
				}
				this.currentSpawnerIndex = num;
				this.spawners[this.currentSpawnerIndex].StartSpawn(timer);
			}
		}

		[Scriptable]
		public void StopSpawner()
		{
			// The index is kept, so a later SwitchSpawner still moves on to the next spawner.
			if (this.currentSpawnerIndex > -1 && this.currentSpawnerIndex < this.spawners.Count)
			{
				this.spawners[this.currentSpawnerIndex].StopSpawn();
			}
		}

		private List<LoopingSpawnerComponent> spawners;

		private int currentSpawnerIndex = -1;
	}
}
