using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The buffs and debuffs on a character: each applied buff keeps its instances (stacks) by the
	/// buff's stacking rule, a timed instance runs out by itself, and the stats of the active
	/// instances count in the character's combat stats.
	/// </summary>
	[Component("Game Specific/Buff")]
	public class BuffComponent : Component, IStatModifier
	{
		public class BuffEventArgs : EventArgs
		{
			public BuffData Buff { get; set; }

			public BuffInstance Instance { get; set; }

			public Time? Duration { get; set; }

			public GameObject Affecter { get; set; }

			/// <summary>
			/// Whether the buff was taken off (purge, cleanse, removal) rather than run out.
			/// </summary>
			public bool ForcedRemoval { get; set; }
		}

		readonly HashSet<BuffData> immunities = new HashSet<BuffData>();

		CharacterComponent character;

		public Dictionary<BuffData, List<BuffInstance>> Buffs { get; } = new Dictionary<BuffData, List<BuffInstance>>();

		public event EventHandler<BuffEventArgs> OnBuffAdded;

		public event EventHandler<BuffEventArgs> OnBuffRemoved;

		public event EventHandler<BuffEventArgs> OnBuffResisted;

		public event EventHandler StatModifierChanged;

		public override void OnStart()
		{
			base.OnStart();
			character = GetComponent<CharacterComponent>();
			character?.Stats?.AddStatModifier(CalculatedStatLevel.Combat, this);
		}

		public override void OnStop()
		{
			character?.Stats?.RemoveStatModifier(CalculatedStatLevel.Combat, this);
			base.OnStop();
		}

		public bool IsBuffActive(BuffData buff) => buff != null && Buffs.TryGetValue(buff, out List<BuffInstance> instances) && instances.Count > 0;

		public bool IsBuffTypeApplied(BuffType type) => Buffs.Any(b => (b.Key.Type & type) != 0 && b.Value.Count > 0);

		public int NbBuffs() => Buffs.Where(b => (b.Key.Type & BuffTypeExtensions.Buffs) != 0).Sum(b => b.Value.Count);

		public int NbDebuffs() => Buffs.Where(b => (b.Key.Type & BuffTypeExtensions.Debuffs) != 0).Sum(b => b.Value.Count);

		public void AddImmunity(BuffData buff) => immunities.Add(buff);

		public void RemoveImmunity(BuffData buff) => immunities.Remove(buff);

		/// <summary>
		/// Applies a buff for the given duration (the buff's default duration when none is given,
		/// no end when it has none). A forced buff ignores immunities. Returns whether the buff
		/// was applied.
		/// </summary>
		public bool AddBuff(BuffData buff, bool forced = false, Time? duration = null, GameObject attacker = null, BuffInstance.BuffInstanceRemovalDelegate onRemove = null)
		{
			if (buff == null || (!forced && immunities.Contains(buff)))
				return false;
			if (duration == null && buff.DefaultDuration.HasValue)
				duration = Time.FromSeconds(buff.DefaultDuration.Value);
			if (!Buffs.TryGetValue(buff, out List<BuffInstance> instances))
				Buffs[buff] = instances = new List<BuffInstance>();
			if (instances.Count > 0)
			{
				switch (buff.StackingType)
				{
					case StackingType.KeepCurrent:
						return false;
					case StackingType.KeepLongest:
						if (instances[0].RemainingTime == null || (duration.HasValue && instances[0].RemainingTime >= duration))
							return false;
						instances[0].RemainingTime = duration;
						return Added(buff, instances[0], duration, attacker);
					case StackingType.ResetTimer:
						instances[0].RemainingTime = duration;
						return Added(buff, instances[0], duration, attacker);
					case StackingType.AddTime:
						if (instances[0].RemainingTime.HasValue && duration.HasValue)
							instances[0].RemainingTime += duration.Value;
						return Added(buff, instances[0], duration, attacker);
					case StackingType.KeepNewest:
						RemoveInstance(buff, instances[0], false);
						break;
					case StackingType.StackAndReset:
						foreach (BuffInstance instance in instances)
							instance.RemainingTime = duration;
						break;
				}
				if (buff.MaximumNumberOfStacks.HasValue && instances.Count >= buff.MaximumNumberOfStacks.Value)
					RemoveInstance(buff, instances[0], false);
			}
			BuffInstance added = new BuffInstance(World.TotalTime, duration, attacker, onRemove);
			if (!Buffs.TryGetValue(buff, out instances))
				Buffs[buff] = instances = new List<BuffInstance>();
			instances.Add(added);
			return Added(buff, added, duration, attacker);
		}

		bool Added(BuffData buff, BuffInstance instance, Time? duration, GameObject attacker)
		{
			StatModifierChanged?.Invoke(this, EventArgs.Empty);
			OnBuffAdded?.Invoke(this, new BuffEventArgs { Buff = buff, Instance = instance, Duration = duration, Affecter = attacker });
			attacker?.GetComponent<CharacterComponent>()?.NotifyBuffApplied(buff, true);
			return true;
		}

		void RemoveInstance(BuffData buff, BuffInstance instance, bool forced)
		{
			if (!Buffs.TryGetValue(buff, out List<BuffInstance> instances) || !instances.Remove(instance))
				return;
			if (instances.Count == 0)
				Buffs.Remove(buff);
			instance.OnRemove?.Invoke(GameObject, buff);
			StatModifierChanged?.Invoke(this, EventArgs.Empty);
			OnBuffRemoved?.Invoke(this, new BuffEventArgs { Buff = buff, Instance = instance, Duration = instance.RemainingTime, Affecter = instance.Affecter, ForcedRemoval = forced });
			instance.Affecter?.GetComponent<CharacterComponent>()?.NotifyBuffApplied(buff, false);
		}

		/// <summary>
		/// Takes off up to count instances of a buff (all with a negative count), the oldest first;
		/// with an owner, only the instances it applied.
		/// </summary>
		public bool RemoveBuff(BuffData buff, int count = -1, GameObject owner = null, GameObject remover = null)
		{
			if (buff == null || !Buffs.TryGetValue(buff, out List<BuffInstance> instances))
				return false;
			List<BuffInstance> removed = instances.Where(i => owner == null || i.Affecter == owner).ToList();
			if (count >= 0)
				removed = removed.Take(count).ToList();
			foreach (BuffInstance instance in removed)
				RemoveInstance(buff, instance, true);
			return removed.Count > 0;
		}

		/// <summary>
		/// Takes off count stacks (all with a negative count) of every buff of the given types.
		/// </summary>
		bool RemoveStacks(BuffType types, int count)
		{
			bool any = false;
			foreach (BuffData buff in Buffs.Keys.Where(b => (b.Type & types) != 0).ToList())
				any |= RemoveBuff(buff, count);
			return any;
		}

		/// <summary>
		/// Takes off the beneficial buffs (count stacks of each, all with a negative count).
		/// </summary>
		public bool Purge(GameObject remover, int count) => RemoveStacks(BuffType.Buff, count);

		/// <summary>
		/// Takes off the debuffs (count stacks of each, all with a negative count).
		/// </summary>
		public bool Cleanse(GameObject remover, int count) => RemoveStacks(BuffType.Debuff, count);

		/// <summary>
		/// Takes off every stack of the beneficial buff that has the most stacks.
		/// </summary>
		public bool PurgeMaxStack(GameObject remover, bool legendary)
		{
			BuffType types = legendary ? BuffType.Buff | BuffType.LegendaryBuff : BuffType.Buff;
			BuffData most = Buffs.Where(b => (b.Key.Type & types) != 0).OrderByDescending(b => b.Value.Count).Select(b => b.Key).FirstOrDefault();
			return most != null && RemoveBuff(most, -1, null, remover);
		}

		/// <summary>
		/// Takes off the count most recently applied instances of the given types.
		/// </summary>
		public bool RemoveNewestBuffs(BuffType types, int count, GameObject remover)
		{
			var newest = Buffs.Where(b => (b.Key.Type & types) != 0).SelectMany(b => b.Value.Select(i => (buff: b.Key, instance: i))).OrderByDescending(x => x.instance.Timestamp).Take(count).ToList();
			foreach (var x in newest)
				RemoveInstance(x.buff, x.instance, true);
			return newest.Count > 0;
		}

		/// <summary>
		/// Takes off one random instance of the given types, and gives its id and the time it had
		/// left.
		/// </summary>
		public bool RemoveRandomBuff(BuffType types, GameRandom random, GameObject remover, out string removedBuffID, out Time? removedBuffDuration)
		{
			var candidates = Buffs.Where(b => (b.Key.Type & types) != 0).SelectMany(b => b.Value.Select(i => (buff: b.Key, instance: i))).ToList();
			removedBuffID = null;
			removedBuffDuration = null;
			if (candidates.Count == 0)
				return false;
			var chosen = candidates[random.Next(0, candidates.Count)];
			removedBuffID = chosen.buff.Id;
			removedBuffDuration = chosen.instance.RemainingTime;
			RemoveInstance(chosen.buff, chosen.instance, true);
			return true;
		}

		/// <summary>
		/// Takes off the count instances of a buff that have the least time left (of the owner's
		/// instances when one is given), and gives the time they had left together.
		/// </summary>
		public bool RemoveBuffsWithSmallestTimeRemaining(BuffData buff, int count, GameObject owner, out Time remainingTime)
		{
			remainingTime = Time.Zero;
			if (buff == null || !Buffs.TryGetValue(buff, out List<BuffInstance> instances))
				return false;
			List<BuffInstance> removed = instances.Where(i => i.RemainingTime.HasValue && (owner == null || i.Affecter == owner)).OrderBy(i => i.RemainingTime.Value).Take(count).ToList();
			foreach (BuffInstance instance in removed)
			{
				remainingTime += instance.RemainingTime.Value;
				RemoveInstance(buff, instance, true);
			}
			return removed.Count > 0;
		}

		public void NotifyBuffResisted(BuffData buff, GameObject applier)
		{
			OnBuffResisted?.Invoke(this, new BuffEventArgs { Buff = buff, Affecter = applier });
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			Time dt = World.DeltaTime;
			foreach (KeyValuePair<BuffData, List<BuffInstance>> buff in Buffs.ToList())
				foreach (BuffInstance instance in buff.Value.ToList())
				{
					if (!instance.RemainingTime.HasValue)
						continue;
					instance.RemainingTime -= dt;
					if (instance.RemainingTime <= Time.Zero)
						RemoveInstance(buff.Key, instance, false);
				}
		}

		Dictionary<Stats.Type, StatValue> IStatModifier.GetModifiedStats(CalculatedStatLevel statLevel)
		{
			Dictionary<Stats.Type, StatValue> result = new Dictionary<Stats.Type, StatValue>();
			foreach (KeyValuePair<BuffData, List<BuffInstance>> buff in Buffs)
				foreach (StatValue value in buff.Key.AffectedStats)
				{
					if (!result.TryGetValue(value.Type, out StatValue sum))
						result[value.Type] = sum = new StatValue { Type = value.Type };
					sum.Flat += value.Flat * buff.Value.Count;
					sum.Percent += value.Percent * buff.Value.Count;
				}
			return result;
		}
	}
}
